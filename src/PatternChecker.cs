/*
 * Holds one tile's pattern digit and walks to neighbouring tiles through its PatternConnector
 * children. Each tile reached appends its digit to PatternManager's current string. A tile is
 * marked checked before its neighbours are tried, so no tile is visited twice in one walk. A walk
 * ends, storing the string, at a tile with no unchecked closed neighbour. Rotating the tile cycles
 * the digit.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[System.Serializable]
public class PatternChecker : MonoBehaviour
{

    [SerializeField]
    public string patternNumber;

    bool isChecked;

    bool isInClosedPattern;

    public PatternConnector[] patternConnectors;

    CorridorManager corridorManager;
    PatternManager patternManager;

    // Use this for initialization
    void Start()
    {
        patternManager = FindObjectOfType<PatternManager>();
        patternConnectors = GetComponentsInChildren<PatternConnector>();

        corridorManager = transform.parent.GetComponent<CorridorManager>();
    }

    public void ResetCheck()
    {
        isInClosedPattern = false;

        isChecked = false;


    }







    /// <summary>
    /// Marks itself checked, but PatternFirstCheck resets every checker before walking, so the mark
    /// does not last.
    /// </summary>
    public void FirstCheck()
    {
        isChecked = true;
        patternManager.PatternFirstCheck();
    }

    public void AddPatternNumber()
    {
        patternManager.AddPattern(patternNumber);

    }

    public void EndOfPattern()
    {
        patternManager.EndOfPattern();

    }




    public void CheckNext()
    {
        // Marked before recursing, so a loop of tiles cannot lead back here and recurse forever.
        isChecked = true;



        int howManyContinued = 0;

        for (int i = 0; i < patternConnectors.Length; i++)
        {

            if (patternConnectors[i].CheckNext())
            {
                howManyContinued++;
            }

        }
        // No neighbour continued the path, so this tile ends it and the collected digits are
        // stored.
        if (howManyContinued == 0)
        {
            EndOfPattern();
        }


    }


    public void ChangePatternAfterRotation()
    {
        // Each quarter turn steps 1→2→3→4→1 and 5→6→7→8→5, and swaps 9 and 0; any other value
        // stays unchanged.
        if (patternNumber == "1")
        {
            patternNumber = "2";
        }
        else if (patternNumber == "2")
        {
            patternNumber = "3";
        }
        else if (patternNumber == "3")
        {
            patternNumber = "4";
        }
        else if (patternNumber == "4")
        {
            patternNumber = "1";
        }
        else if (patternNumber == "5")
        {
            patternNumber = "6";
        }
        else if (patternNumber == "6")
        {
            patternNumber = "7";
        }
        else if (patternNumber == "7")
        {
            patternNumber = "8";
        }
        else if (patternNumber == "8")
        {
            patternNumber = "5";
        }
        else if (patternNumber == "9")
        {
            patternNumber = "0";
        }
        else if (patternNumber == "0")
        {
            patternNumber = "9";
        }
    }

    public void ChangePatternAfterRotationEditor()
    {
        ChangePatternAfterRotation();
    }

    public void CheckIfInClosedPattern()
    {
        isInClosedPattern = corridorManager.IsInClosedPattern();
    }

    public bool IsInClosedPattern()
    {
        return corridorManager.IsInClosedPattern();
    }

    public string GetPatternNumber()
    {
        return patternNumber;
    }

    public void SetChecked()
    {
        isChecked = true;
    }

    public bool IsChecked()
    {
        return isChecked;
    }

    public int GetNumberOfPatternConnectors()
    {
        return patternConnectors.Length;
    }
}
