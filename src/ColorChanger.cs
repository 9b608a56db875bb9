/*
 * Picks one of four colour schemes when the scene loads and applies it to the level: the sprite
 * colour of every active object tagged Shadow or Highlight, colour properties on the Floor, Walls
 * and Blocked_Line materials loaded from Resources, and the background of the Camera on this
 * object. Awake must collect the renderers, load the materials and fill all 32 colour fields
 * before it calls ChangeColors, which reads them. The getters let other scripts read the chosen
 * scheme's wall colours later, and hexToColor turns hex text into every colour stored here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;


public class ColorChanger : MonoBehaviour
{
    /// <summary>
    /// Scheme number 1 to 4, and Awake overwrites any Inspector value. Any other number makes
    /// ChangeColors change nothing, and every getter then returns the first scheme's front colour.
    /// </summary>
    public int colorSheme;
    /// <summary>
    /// Four rows of eight colours, one row per scheme. Awake assigns all of them from hex strings,
    /// so values edited in the Inspector are replaced at play time.
    /// </summary>
    public Color32 Walls_Front_1, Walls_Top_1, Walls_Right_1, Walls_Rim_1, Shadows_1, Floor_1, Highlight_1, Blocked_Line_1;
    public Color32 Walls_Front_2, Walls_Top_2, Walls_Right_2, Walls_Rim_2, Shadows_2, Floor_2, Highlight_2, Blocked_Line_2;
    public Color32 Walls_Front_3, Walls_Top_3, Walls_Right_3, Walls_Rim_3, Shadows_3, Floor_3, Highlight_3, Blocked_Line_3;
    public Color32 Walls_Front_4, Walls_Top_4, Walls_Right_4, Walls_Rim_4, Shadows_4, Floor_4, Highlight_4, Blocked_Line_4;

    private GameObject[] shadows;
    /// <summary>
    /// Rebuilt in Awake with one entry per Shadow-tagged object, in the same order as shadows. A
    /// tagged object without a SpriteRenderer leaves a null entry, and ChangeColors then throws on
    /// it.
    /// </summary>
    public SpriteRenderer[] shadowsRenderers;

    private GameObject[] highlights;
    public SpriteRenderer[] highlightsRenderers;

    /// <summary>
    /// Resources.Load returns the shared asset itself, so SetColor on these materials changes every
    /// renderer that uses them, not a single instance.
    /// </summary>
    public Material floor;
    public Material walls;
    public Material blocked_Line;

    private BlockerManager[] blockerManagers;



    void Awake()
    {

        // The scene named 1 always gets scheme 2. Random.Range with int arguments excludes the
        // upper bound, so every other scene gets 1, 2 or 3.
        if (SceneManager.GetActiveScene().name == "1")
        {
            colorSheme = 2;
        }
        else
        {
            colorSheme = Random.Range(1, 4);
        }
        


        // FindGameObjectsWithTag only returns active objects, so shadows that are inactive at this
        // point are never recoloured.
        shadows = GameObject.FindGameObjectsWithTag("Shadow");
        shadowsRenderers = new SpriteRenderer[shadows.Length];

        blockerManagers = FindObjectsOfType<BlockerManager>();

        for (int i =0; i < shadows.Length; i++)
        {
            shadowsRenderers[i] = shadows[i].GetComponent<SpriteRenderer>();
        }

        highlights = GameObject.FindGameObjectsWithTag("Highlight");
        highlightsRenderers = new SpriteRenderer[highlights.Length];

        for (int i = 0; i < highlights.Length; i++)
        {
            highlightsRenderers[i] = highlights[i].GetComponent<SpriteRenderer>();
        }

        floor = Resources.Load("Materials/Floor", typeof(Material)) as Material;
        walls = Resources.Load("Materials/Walls", typeof(Material)) as Material;
        blocked_Line = Resources.Load("Materials/Blocked_Line", typeof(Material)) as Material;

        // These colours must be set before the ChangeColors call at the end of Awake reads them.
        // Each hexToColor result converts implicitly from Color to Color32.
        Walls_Front_1 = hexToColor("8A8ECA00");
        Walls_Top_1 = hexToColor("7B7FBCFF");
        Walls_Right_1 = hexToColor("787BBF00");
        Walls_Rim_1 = hexToColor("5C60A300");
        Floor_1= hexToColor("BDBEDBFF");
        Shadows_1 = hexToColor("AAACD4FF");
        Highlight_1 = hexToColor("BDBFE1FF");
        Blocked_Line_1 = hexToColor("A5A8E1FF");

        Walls_Front_2 = hexToColor("70BEC100");
        Walls_Top_2 = hexToColor("70BEC100");
        Walls_Right_2 = hexToColor("4C7D8500");
        Walls_Rim_2 = hexToColor("50939E00");
        Floor_2 = hexToColor("8ECDD0FF");
        Shadows_2 = hexToColor("81BABDFF");
        Highlight_2 = hexToColor("99D9DBFF");
        Blocked_Line_2 = hexToColor("96DCDDFF");

        Walls_Front_3 = hexToColor("6EC58000");
        Walls_Top_3 = hexToColor("70C18100");
        Walls_Right_3 = hexToColor("53835D00");
        Walls_Rim_3 = hexToColor("689E7300");
        Floor_3 = hexToColor("9DD4ACFF");
        Shadows_3 = hexToColor("8CC598FF");
        Highlight_3 = hexToColor("A7E3B3FF");
        Blocked_Line_3 = hexToColor("B6EEC1FF");

        Walls_Front_4 = hexToColor("D27FB4FF");
        Walls_Top_4 = hexToColor("45454500");
        Walls_Right_4 = hexToColor("A54A8400");
        Walls_Rim_4 = hexToColor("BF679F00");
        Floor_4 = hexToColor("DFA4D2FF");
        Shadows_4 = hexToColor("DB93D0FF");
        Highlight_4 = hexToColor("F4C0E1FF");
        Blocked_Line_4 = hexToColor("DDB296FF");

        // Runs only this once, so objects spawned or tagged after Awake keep their own colours.
        ChangeColors(colorSheme);




    }



    /// <summary>
    /// Applies one scheme to the cached renderers, the three shared materials and this object's
    /// Camera background. A number outside 1 to 4 matches no branch and changes nothing. If this
    /// object has no Camera, GetComponent returns null and a valid scheme throws at the background
    /// line.
    /// </summary>
    void ChangeColors(int number)
    {
        if(number == 1)
        {
            for (int i = 0; i < shadowsRenderers.Length; i++)
            {
                shadowsRenderers[i].color = Shadows_1;
            }

            for (int i = 0; i < highlightsRenderers.Length; i++)
            {
                highlightsRenderers[i].color = Highlight_1;
            }

            walls.SetColor("_FrontColor", Walls_Front_1);
            walls.SetColor("_TopColor", Walls_Top_1);
            walls.SetColor("_RightColor", Walls_Right_1);
            walls.SetColor("_RimColor", Walls_Rim_1);
            floor.SetColor("_Color", Floor_1);
            blocked_Line.SetColor("_Color", Blocked_Line_1);

            // The camera background uses the scheme's wall front colour.
            transform.GetComponent<Camera>().backgroundColor = Walls_Front_1;
            
        }
        else if (number == 2)
        {
            for (int i = 0; i < shadowsRenderers.Length; i++)
            {
                shadowsRenderers[i].color = Shadows_2;
            }

            for (int i = 0; i < highlightsRenderers.Length; i++)
            {
                highlightsRenderers[i].color = Highlight_2;
            }

            walls.SetColor("_FrontColor", Walls_Front_2);
            walls.SetColor("_TopColor", Walls_Top_2);
            walls.SetColor("_RightColor", Walls_Right_2);
            walls.SetColor("_RimColor", Walls_Rim_2);
            transform.GetComponent<Camera>().backgroundColor = Walls_Front_2;
            floor.SetColor("_Color", Floor_2);
            blocked_Line.SetColor("_Color", Blocked_Line_2);
        }
        else if (number == 3)
        {
            for (int i = 0; i < shadowsRenderers.Length; i++)
            {
                shadowsRenderers[i].color = Shadows_3;
            }

            for (int i = 0; i < highlightsRenderers.Length; i++)
            {
                highlightsRenderers[i].color = Highlight_3;
            }

            walls.SetColor("_FrontColor", Walls_Front_3);
            walls.SetColor("_TopColor", Walls_Top_3);
            walls.SetColor("_RightColor", Walls_Right_3);
            walls.SetColor("_RimColor", Walls_Rim_3);
            transform.GetComponent<Camera>().backgroundColor = Walls_Front_3;
            floor.SetColor("_Color", Floor_3);
            blocked_Line.SetColor("_Color", Blocked_Line_3);
        }
        else if (number == 4)
        {
            for (int i = 0; i < shadowsRenderers.Length; i++)
            {
                shadowsRenderers[i].color = Shadows_4;
            }

            for (int i = 0; i < highlightsRenderers.Length; i++)
            {
                highlightsRenderers[i].color = Highlight_4;
            }

            walls.SetColor("_FrontColor", Walls_Front_4);
            walls.SetColor("_TopColor", Walls_Top_4);
            walls.SetColor("_RightColor", Walls_Right_4);
            walls.SetColor("_RimColor", Walls_Rim_4);
            transform.GetComponent<Camera>().backgroundColor = Walls_Front_4;
            floor.SetColor("_Color", Floor_4);
            blocked_Line.SetColor("_Color", Blocked_Line_4);
        }
    }

    /// <summary>
    /// Reads the stored field for the chosen scheme, not the material. It falls back to the scheme
    /// 1 front colour when colorSheme is outside 1 to 4.
    /// </summary>
    public Color32 GetFront()
    {
        if(colorSheme == 1)
        {
            return Walls_Front_1;
        }
        else if(colorSheme == 2)
        {
            return Walls_Front_2;
        }
        else if (colorSheme == 3)
        {
            return Walls_Front_3;
        }
        else if (colorSheme == 4)
        {
            return Walls_Front_4;
        }

        return Walls_Front_1;
    }

    public Color32 GetTop()
    {
        if (colorSheme == 1)
        {
            return Walls_Top_1;
        }
        else if (colorSheme == 2)
        {
            return Walls_Top_2;
        }
        else if (colorSheme == 3)
        {
            return Walls_Top_3;
        }
        else if (colorSheme == 4)
        {
            return Walls_Top_4;
        }

        // Out-of-range schemes get the scheme 1 front colour here, not a top colour, and GetRight
        // and GetRim behave the same way.
        return Walls_Front_1;
    }

    public Color32 GetRight()
    {
        if (colorSheme == 1)
        {
            return Walls_Right_1;
        }
        else if (colorSheme == 2)
        {
            return Walls_Right_2;
        }
        else if (colorSheme == 3)
        {
            return Walls_Right_3;
        }
        else if (colorSheme == 4)
        {
            return Walls_Right_4;
        }

        return Walls_Front_1;
    }

    public Color32 GetRim()
    {
        if (colorSheme == 1)
        {
            return Walls_Rim_1;
        }
        else if (colorSheme == 2)
        {
            return Walls_Rim_2;
        }
        else if (colorSheme == 3)
        {
            return Walls_Rim_3;
        }
        else if (colorSheme == 4)
        {
            return Walls_Rim_4;
        }

        return Walls_Front_1;
    }

    /// <summary>
    /// Reads the live _FrontColor from the shared walls material, so it returns whatever SetColor
    /// last wrote there, as a Color with components from 0 to 1.
    /// </summary>
    public Color GetFaderColor()
    {
        return walls.GetColor("_FrontColor");
    }

    public int GetColorNumber()
    {
        return colorSheme;
    }

    /// <summary>
    /// Parses RGB or RGBA hex text after removing every 0x and # wherever they appear. For example,
    /// "#102030" becomes r 16, g 32, b 48 with alpha 255, and "10203080" gives alpha 128. Fewer
    /// than six characters make Substring throw, and non-hex digits make byte.Parse throw a
    /// FormatException.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", "");
        hex = hex.Replace("#", "");
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        // Any length other than 8 keeps alpha at 255, and characters after the sixth are ignored.
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }


}
