/*
 * Keeps a blocker's look and colliders in step with whether the shared PatternManager contains
 * this blocker's pattern number. Awake gathers the scene managers, loads materials and fills the
 * color fields. Start disables every BoxCollider, then GetBlockedColors reads the blocked palette
 * from the shared Walls material and runs CheckIfUnblocking. Each check tweens four shader colors
 * on the LookMesh material toward the open or the blocked palette and toggles the colliders. It
 * asks SolutionManager for a sound only when the state differs from wasBlocked, and IsBlocked
 * reports the latest result.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class BlockerManager : MonoBehaviour
{
    PatternManager patternManager;

    /// <summary>
    /// Pattern number passed to PatternManager.CheckIfContains; when it is contained the blocker is
    /// open, with colliders on and the light palette.
    /// </summary>
    public int blockerPattern;
    public Material blockedMaterial;
    public Material walls;
    public Material unBlockedMaterial;
    /// <summary>
    /// Renderer of the LookMesh child; its material is the target of every color tween.
    /// </summary>
    Renderer renderer;
    public Transform lookMesh;
    /// <summary>
    /// State from the previous check, so sounds play only on a change. Because it starts true, a
    /// first check that finds the pattern counts as a change and plays the activated sound.
    /// </summary>
    bool wasBlocked = true;

    // Base color when blocked
    public Color32 Blocked_Front;
    public Color32 Blocked_Top;
    public Color32 Blocked_Right;
    public Color32 Blocked_Rim;

    // end result when active state (Unblocked)
    public Color32 Unblocked_Front;
    public Color32 Unblocked_Top;

    public Color32 Unblocked_Right;
    public Color32 Unblocked_Rim;

    // end result when blocked state

    public Color32 Walls_Front_1;
    public Color32 Walls_Top_1;
    public Color32 Walls_Right_1;
    public Color32 Walls_Rim_1;

    public Color32 Walls_Front_2;
    public Color32 Walls_Top_2;
    public Color32 Walls_Right_2;
    public Color32 Walls_Rim_2;

    public Color32 Walls_Front_3;
    public Color32 Walls_Top_3;
    public Color32 Walls_Right_3;
    public Color32 Walls_Rim_3;

    public Color32 Walls_Front_4;
    public Color32 Walls_Top_4;
    public Color32 Walls_Right_4;
    public Color32 Walls_Rim_4;

    /// <summary>
    /// Every BoxCollider on this object; they are enabled only while the blocker is open.
    /// </summary>
    BoxCollider[] blockColliders;
    int colorNumber;
    [SerializeField]
    ColorChanger colorChanger;

    /// <summary>
    /// Result of the latest CheckIfUnblocking; false until the first check runs.
    /// </summary>
    bool isBlocked;

    SolutionManager solutionManager;

    /// <summary>
    /// Each lookup assumes one ColorChanger, PatternManager and SolutionManager in the scene and a
    /// child named LookMesh. A missing ColorChanger or LookMesh throws here, and a missing manager
    /// throws on the first check.
    /// </summary>
    void Awake()
    {
        colorChanger = FindObjectOfType<ColorChanger>();
        colorNumber = colorChanger.GetColorNumber();
        patternManager = FindObjectOfType<PatternManager>();
        blockedMaterial = Resources.Load("Materials/Blocked", typeof(Material)) as Material;
        unBlockedMaterial = Resources.Load("Materials/White_Box", typeof(Material)) as Material;
        solutionManager = FindObjectOfType<SolutionManager>();

        lookMesh = transform.Find("LookMesh");
        renderer = lookMesh.GetComponent<Renderer>();

        // These blocked colors are replaced in Start, when GetBlockedColors copies them from the
        // Walls material.
        Blocked_Front = hexToColor("45454500");
        Blocked_Top = hexToColor("36363600");
        Blocked_Right = hexToColor("36363600");
        Blocked_Rim = hexToColor("36363600");

        Unblocked_Front = hexToColor("F4F4F400");
        Unblocked_Top = hexToColor("FFFFFF00");
        Unblocked_Right = hexToColor("DFDFDF00");
        Unblocked_Rim = hexToColor("FFFFFF00");

        Walls_Front_1 = hexToColor("B2866B00");
        Walls_Top_1 = hexToColor("B2866B00");
        Walls_Right_1 = hexToColor("76564300");
        Walls_Rim_1 = hexToColor("89655000");

        Walls_Front_2 = hexToColor("70BEC100");
        Walls_Top_2 = hexToColor("70BEC100");
        Walls_Right_2 = hexToColor("4C7D8500");
        Walls_Rim_2 = hexToColor("50939E00");

        Walls_Front_3 = hexToColor("70C18100");
        Walls_Top_3 = hexToColor("70C18100");
        Walls_Right_3 = hexToColor("53835D00");
        Walls_Rim_3 = hexToColor("689E7300");

        Walls_Front_4 = hexToColor("C1707000");
        Walls_Top_4 = hexToColor("45454500");
        Walls_Right_4 = hexToColor("8B474700");
        Walls_Rim_4 = hexToColor("A7656500");

        // Collected in Awake so that Start and any later check work on the same array.
        blockColliders = GetComponents<BoxCollider>();


    }
    void Start()
    {

        // Colliders start disabled; the first check, run from GetBlockedColors, turns them back on
        // if the pattern is already present.
        for (int i = 0; i < blockColliders.Length; i++)
        {
            blockColliders[i].enabled = false;
        }
        GetBlockedColors();
    }

    public bool IsBlocked()
    {
        return isBlocked;
    }

    /// <summary>
    /// Copies the Walls material's shader colors into the blocked palette, taking the rim from the
    /// top color. It then reapplies the current state so the blocker tweens to those colors.
    /// </summary>
    public void GetBlockedColors()
    {
        walls = Resources.Load("Materials/Walls", typeof(Material)) as Material;
        Blocked_Front = walls.GetColor("_FrontColor");
        Blocked_Top = walls.GetColor("_TopColor");
        Blocked_Right = walls.GetColor("_RightColor");
        Blocked_Rim = walls.GetColor("_TopColor");

        CheckIfUnblocking();
    }

    /// <summary>
    /// Strips "0x" and "#", then reads two hex digits each for red, green and blue. Alpha stays 255
    /// unless exactly eight digits remain, in which case the last pair is alpha; for example
    /// "FF000080" gives 255, 0, 0, 128. Fewer than six digits make Substring throw, and non-hex
    /// characters make byte.Parse throw.
    /// </summary>
    public static Color hexToColor(string hex)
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

    public void CheckIfUnblocking()
    {
        if (patternManager.CheckIfContains(blockerPattern))
        {
            for (int i = 0; i < blockColliders.Length; i++)
            {
                blockColliders[i].enabled = true;
            }
            // Each DOColor tweens one named shader property over 0.2 seconds. Reading
            // renderer.material gives this renderer its own material instance, so other objects
            // using the same material keep their colors.
            renderer.material.DOColor(Unblocked_Front, "_FrontColor", .2f);
            renderer.material.DOColor(Unblocked_Top, "_TopColor", .2f);
            renderer.material.DOColor(Unblocked_Right, "_RightColor", .2f);
            renderer.material.DOColor(Unblocked_Rim, "_RimColor", .2f);
            isBlocked = false;

            // if false, that means that wall became blocked at some point, block was triggered and check succeeded -> need to play sound
            // if true then it didn't play setActivated before and by-default it needs to play. Do not play should in first CheckIfBlocking because it's just the scene start
            if (wasBlocked)
            {
                solutionManager.WillPlayActivatedSound();
            }
            // Updated after the sound decision so the next check compares against this state.
            wasBlocked = false;
        }else {
            for (int i = 0; i < blockColliders.Length; i++)
            {
                blockColliders[i].enabled = false;
            }
            // Same 0.2 second tweens, this time toward the palette read in GetBlockedColors.
            renderer.material.DOColor(Blocked_Front, "_FrontColor", .2f);
            renderer.material.DOColor(Blocked_Top, "_TopColor", .2f);
            renderer.material.DOColor(Blocked_Right, "_RightColor", .2f);
            renderer.material.DOColor(Blocked_Rim, "_RimColor", .2f);
            isBlocked = true;
            // only play deactivate if it wasn't blocked before. Indeed it could've been unblocked from the start
            if (!wasBlocked)
            {
                solutionManager.WillPlayDeActivatedSound();
            }
            wasBlocked = true;
        }
    }
}
