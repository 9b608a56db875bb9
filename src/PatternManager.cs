using System.Collections.Generic;
using UnityEngine;


public class PatternManager : MonoBehaviour
{

    /// <summary>
    /// Found once in Awake; pieces created later are not part of any check.
    /// </summary>
    PatternChecker[] patternCheckers;

    public List<string> patterns = new List<string>();

    public string tempNumber;

    BlockerManager[] blockerManagers;

    // Use this for initialization
    void Awake()
    {
        patternCheckers = FindObjectsOfType<PatternChecker>();
        blockerManagers = FindObjectsOfType<BlockerManager>();

    }

    /// <summary>
    /// Rebuilds every path from scratch: clear, reset flags, then walk from each end piece (one
    /// connector) that is closed and unvisited.
    /// </summary>
    public void PatternCheck()
    {
        patterns.Clear();

        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].ResetCheck();

        }
        for (int i = 0; i < patternCheckers.Length; i++)
        {

            if (patternCheckers[i].GetNumberOfPatternConnectors() == 1 && patternCheckers[i].IsInClosedPattern() && !patternCheckers[i].IsChecked())
            {
                patternCheckers[i].AddPatternNumber();
                // Each walk ends by storing its digits in patterns, so one entry per open-ended
                // path.
                patternCheckers[i].CheckNext();
            }


        }



        // Runs after all paths are gathered, so blockers test against the full list.
        for (int i = 0; i < blockerManagers.Length; i++)
        {
            blockerManagers[i].CheckIfUnblocking();
        }

    }


    public void PatternFirstCheck()
    {
        patterns.Clear();

        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].ResetCheck();

        }


        for (int i = 0; i < patternCheckers.Length; i++)
        {

            if (patternCheckers[i].GetNumberOfPatternConnectors() == 1 && patternCheckers[i].IsInClosedPattern() && !patternCheckers[i].IsChecked())
            {
                patternCheckers[i].AddPatternNumber();
                patternCheckers[i].CheckNext();
            }


        }



        for (int i = 0; i < blockerManagers.Length; i++)
        {
            blockerManagers[i].CheckIfUnblocking();
        }

    }

    /// <summary>
    /// Digit-wise reversal: 123 gives 321. Zeros are lost, so 120 gives 21, and 0 or negatives give
    /// 0.
    /// </summary>
    public int ReverseInt(int num)
    {
        int rev = 0;
        while (num > 0)
        {
            rev = rev * 10 + num % 10;
            num = num / 10;
        }
        return rev;


    }

    public bool CheckIfContains(int blockerPattern)
    {
        // A path read from either end matches, so 12 and 21 count as the same pattern. Digits are
        // compared as text, so a zero at either end counts.
        string pattern = blockerPattern.ToString();
        char[] reversed = pattern.ToCharArray();
        System.Array.Reverse(reversed);
        if (patterns.Contains(pattern) || (patterns.Contains(new string(reversed))))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void EndOfPattern()
    {

        // The digits are stored as text, so "012" keeps its leading 0.
        patterns.Add(tempNumber);
        tempNumber = "";

    }

    public void AddPattern(string patternNumber)
    {
        tempNumber = tempNumber + patternNumber;

    }





}
