/*
 * Sets the colour and material of every renderer under this object to show one line's state. Awake
 * loads the materials, takes the no-line setting from the ElementManager two levels up and starts
 * the lines transparent. TurnOn gives them the line colour and marks them on. The highlight
 * methods do nothing until a line is on. HighlightConnected tweens the colour and asks
 * SolutionManager for a sound only when the highlight state changes. ShakeLines bounces the object
 * in one direction and back.
 */
using DG.Tweening;
using UnityEngine;
using DarkTonic.MasterAudio;

public class LinesManager : MonoBehaviour
{


    private bool isTurnedOn = false;
    /// <summary>
    /// Tracks the last highlight state, so sounds play only on a change and not on each repeated
    /// call.
    /// </summary>
    private bool wasHighlined = false;



    /// <summary>
    /// GetComponentsInChildren includes this object's own transform as well as its children.
    /// </summary>
    private Transform[] childrenLines;
    private Renderer[] lineRenderers;

    public bool isWallLine;
    private bool noLine;

    /// <summary>
    /// Awake overwrites all four colours from hex strings, so values set in the inspector are
    /// replaced.
    /// </summary>
    public Color32 blueLineColor, highlightColor, blueLineColorTransparent, fullWhiteColor;
    public Material blueLine, blueLineHighlight;
    /// <summary>
    /// Loaded from Resources in Awake, replacing any inspector assignment.
    /// </summary>
    public Material basicMaterial, higlightMaterial, transparentBasicMaterial;

    private ElementManager elementManager;


    private SolutionManager solutionManager;

    private void Awake()
    {

        solutionManager = FindObjectOfType<SolutionManager>();

        blueLine = Resources.Load("Materials/Line_Blue", typeof(Material)) as Material;
        blueLineHighlight = Resources.Load("Materials/Line_Blue_Highlight", typeof(Material)) as Material;

        basicMaterial = Resources.Load("Materials/White_Box", typeof(Material)) as Material;
        higlightMaterial = Resources.Load("Materials/White_Box_Pressed", typeof(Material)) as Material;
        transparentBasicMaterial = Resources.Load("Materials/White_Box_Transparent", typeof(Material)) as Material;

        // The grandparent must have an ElementManager; wall lines never read the no-line setting
        // from it.
        elementManager = transform.parent.parent.GetComponent<ElementManager>();

        if (!isWallLine)
        {
            noLine = elementManager.isNoLine();
        }
        else
        {
            noLine = false;
        }


        childrenLines = GetComponentsInChildren<Transform>();
        lineRenderers = GetComponentsInChildren<Renderer>();

        fullWhiteColor = hexToColor("E8E8E8FF");

        highlightColor = hexToColor("FFD0D0FF");
        blueLineColor = hexToColor("FF8787FF");

        // Same as blueLineColor except the last byte, the alpha, is 00, so lines start invisible
        // and TurnOnFlashLine only has to restore alpha.
        blueLineColorTransparent = hexToColor("FF878700");


        if (noLine)
        {
            // Lines under a BlockerManager keep their own materials and colours.
            if (transform.parent.parent.GetComponent<BlockerManager>() == null)
            {
                for (int i = 0; i < lineRenderers.Length; i++)
                {
                    lineRenderers[i].material = transparentBasicMaterial;
                }
            }
        }
        else
        {
            if (transform.parent.parent.GetComponent<BlockerManager>() == null)
            {
                for (int i = 0; i < lineRenderers.Length; i++)
                {
                    // Renderer.material gives each renderer its own material instance, so this
                    // colour change does not spread to other objects using the shared asset.
                    lineRenderers[i].material.SetColor("_Color", blueLineColorTransparent);
                }

            }
        }

    }


    public void NoLinesOn()
    {
        // Setting isTurnedOn here lets HighlightNoLines swap between the basic and pressed
        // materials later.
        TurnBasicMaterialOn();
        isTurnedOn = true;
    }

    public void TurnBasicMaterialOn()
    {
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].material = basicMaterial;
        }
    }

    /// <summary>
    /// Does nothing until NoLinesOn or TurnOnFlashLine has run.
    /// </summary>
    public void HighlightNoLines(bool doHighlight)
    {
        if (!isTurnedOn)
            return;

        if (doHighlight)
        {
            for (int i = 0; i < lineRenderers.Length; i++)
            {
                lineRenderers[i].material = higlightMaterial;
            }
        }
        else
        {
            for (int i = 0; i < lineRenderers.Length; i++)
            {
                lineRenderers[i].material = basicMaterial;
            }
        }
    }


    public void TurnOn(bool turnedOn)
    {
        if (turnedOn)
        {
            TurnOnFlashLine();
        }

    }

    public void TurnOnFast(bool turnedOn)
    {
        if (turnedOn)
        {
            TurnOnFlashLineFast();
        }
    }

    public void TurnOnFlashLine()
    {
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].material.SetColor("_Color", blueLineColor);
            // Set inside the loop, so a line with no renderers stays off.
            isTurnedOn = true;
        }
    }

    public void TurnOnFlashLineFast()
    {
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].material.SetColor("_Color", blueLineColor);
            isTurnedOn = true;
        }
    }

    void SetTurnedOn()
    {
        isTurnedOn = true;
    }


    /// <summary>
    /// Strips a 0x or # prefix and parses two hex digits for each channel, e.g. "#11223344" gives r
    /// 17, g 34, b 51, a 68. Six digits keep alpha at 255. Fewer than six digits make Substring
    /// throw.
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

    public void HighlightConnected(bool turn)
    {
        if (!isTurnedOn)
        {
            return;
        }
        else
        {
            if (turn)
            {
                // The highlight sound plays only when the state goes from not highlighted to
                // highlighted.
                if (!wasHighlined)
                {
                    solutionManager.WillPlayHighlightSound();
                }
                for (int i = 0; i < lineRenderers.Length; i++)
                {
                    // A 0.07 s tween of the shader's _Color property, not an instant change.
                    lineRenderers[i].material.DOColor(highlightColor, "_Color", 0.07f);
                    wasHighlined = true;
                }


            }
            else
            {
                if (wasHighlined)
                {
                    solutionManager.WillPlayUnHighlightSound();
                }
                for (int i = 0; i < lineRenderers.Length; i++)
                {
                    lineRenderers[i].material.DOColor(blueLineColor, "_Color", 0.07f);
                    wasHighlined = false;
                }
            }
        }
    }

    /// <summary>
    /// Moves 0.7 units in the given direction over 0.2 s and back over 0.1 s. SetEase is called on
    /// the sequence returned by Append, so OutBounce applies to the whole sequence.
    /// </summary>
    public void ShakeLines(Direction direction)
    {

        Vector3 startPos = transform.position;

        Sequence seq = DOTween.Sequence();
        if (direction == Direction.Up)
        {
            seq.Append(transform.DOMove(startPos + new Vector3(0, 0.7f, 0), 0.2f)).SetEase(Ease.OutBounce);
            seq.Append(transform.DOMove(startPos, 0.1f));
        }

        if (direction == Direction.Down)
        {
            seq.Append(transform.DOMove(startPos + new Vector3(0, -0.7f, 0), 0.2f)).SetEase(Ease.OutBounce);
            seq.Append(transform.DOMove(startPos, 0.1f));
        }

        if (direction == Direction.Left)
        {
            seq.Append(transform.DOMove(startPos + new Vector3(-0.7f, 0, 0), 0.2f)).SetEase(Ease.OutBounce);
            seq.Append(transform.DOMove(startPos, 0.1f));
        }

        if (direction == Direction.Right)
        {
            seq.Append(transform.DOMove(startPos + new Vector3(0.7f, 0, 0), 0.2f)).SetEase(Ease.OutBounce);
            seq.Append(transform.DOMove(startPos, 0.1f));
        }


    }

}
