using System;
using UnityEngine;
using UnityEngine.UI;

public class InsidePin : MonoBehaviour
{
    
    
    /// <summary>
    /// Flattens local z to 0. The 8-character colour string makes its last pair the alpha.
    /// </summary>
    void Awake()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        GetComponentInChildren<SpriteRenderer>().color = hexToColor("FFFFFF85");
    }

    /// <summary>
    /// Needs at least 6 hex digits after stripping "0x" or "#". Fewer make Substring throw, and
    /// non-hex characters make byte.Parse throw. "#FF8000" gives 255, 128, 0 with alpha 255. Alpha
    /// is read only when exactly 8 digits remain.
    /// </summary>
    public Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }
}
