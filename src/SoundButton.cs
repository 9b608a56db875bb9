/*
 * Toggles game audio from a UI button and keeps the choice in PlayerPrefs under the sound key,
 * where 1 means on and is the default when nothing was saved. The button image is at full alpha
 * when sound is on and dimmed when it is off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class SoundButton : MonoBehaviour
{

    bool isOn;
    private Button button;
    private ColorBlock col;
    private Image img;

    void Awake()
    {
        this.button = GetComponent<Button>();
        img = GetComponent<Image>();

        col = button.colors;
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            isOn = true;
            // DOFade with a duration of 0 sets the alpha at once.
            img.DOFade(1,0);
            MasterAudio.UnmuteEverything();

        }
        else
        {
            MasterAudio.MuteEverything();
            isOn = false;
            img.DOFade(0.45f,0);
        }
        
    }

    public void Change()
    {
        if (isOn)
        {
            isOn = false;
            img.DOFade(0.45f,0);
            PlayerPrefs.SetInt("sound", 0);
            MasterAudio.MuteEverything();
        }
        else
        {
             isOn = true;
             img.DOFade(1,0);
             PlayerPrefs.SetInt("sound", 1);
             MasterAudio.UnmuteEverything();
             // The tap sound plays after unmuting so it is heard.
             MasterAudio.PlaySound("block-tap");
        }
    }

    /// <summary>
    /// Parses RRGGBB or RRGGBBAA after stripping a 0x or # prefix; for example, #FF8000 gives 255,
    /// 128, 0 with alpha 255. The alpha pair is used only when exactly 8 characters remain, and
    /// fewer than 6 characters make Substring throw.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if(hex.Length == 8){
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r,g,b,a);
    }
}
