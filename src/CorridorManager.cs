/*
 * Manages one corridor piece built from child pins, lines and connectors. It lights its lines once
 * no working pins remain and takes part in a closed-pattern check across neighbouring corridors. A
 * check round counts correctly only when ResetCheck runs before CheckNumberOfConnections, because
 * the count is cleared only in ResetCheck. ConnectionsCantBeClosed then spreads through
 * Connector.SendCantBeClosed to every reachable unchecked neighbour and clears their
 * inClosedPattern.
 */
using UnityEngine;

public class CorridorManager : MonoBehaviour
{
    public PinManager[] pinManagers;
    public LinesManager[] linesManagers;

    public Connector[] connectors;

    public bool inClosedPattern;

    public bool startingTurnedOn;

    private bool isChecked;

    private int numberOfConnections;
    private int numberOfConnectors;

    private bool isTurnedOn;

    private int[] patternsNumber;

    private bool noLines = false;

    void Awake()
    {
        
    }

    void Start()
    {

        // The child arrays are filled only here in Start, so any earlier call that uses them finds
        // them null.
        pinManagers = GetComponentsInChildren<PinManager>();
        linesManagers = GetComponentsInChildren<LinesManager>();
        connectors = GetComponentsInChildren<Connector>();

        numberOfConnectors = connectors.Length;

        for (int i = 0; i < linesManagers.Length; i++)
        {
            
                linesManagers[i].TurnOn(false);
                isTurnedOn = false;
            

        }

       // Corridors flagged in the Inspector, or with no pins at all, are lit at once, overriding
       // the switch-off just above.
       if(startingTurnedOn == true || pinManagers.Length == 0)
        {
            isTurnedOn = true;

            for (int i = 0; i < linesManagers.Length; i++)
            {

                linesManagers[i].TurnOnFast(true);

            }

        }
           
        
        
        
    }

    public void HighlightConnected (bool highlight)
    {
        if (noLines) return;

        for (int i = 0; i < linesManagers.Length; i++)
        {
            

                linesManagers[i].HighlightConnected(highlight);


        }
    }



    public void ResetCheck()
    {
        inClosedPattern = true;
        isChecked = false;
        numberOfConnections = 0;
    }

    /// <summary>
    /// Adds to the running total rather than recounting, so a second call without ResetCheck counts
    /// each connector twice.
    /// </summary>
    public void CheckNumberOfConnections()
    {
        for(int i = 0; i < connectors.Length; i++)
        {
            if (connectors[i].IsConnected())
            {
                numberOfConnections++;
            }
        }
    }

    /// <summary>
    /// True when at least one connector lacks a lit, unwalled neighbour. For example, 3 connectors
    /// with 2 connected gives true and also clears inClosedPattern.
    /// </summary>
    public bool IsPotentialCloseKiller()
    {
        if(numberOfConnectors > numberOfConnections)
        {
            inClosedPattern = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ConnectionsCantBeClosed()
    {
        // Marking this corridor before spreading ends the recursion, because a neighbour linking
        // back finds IsChecked true and stops.
        isChecked = true;

        for(int i = 0; i < connectors.Length; i++)
        {
            connectors[i].SendCantBeClosed();
        }

    }

    /// <summary>
    /// Counts pins whose IsDead is false, so a corridor with no pins counts as 0.
    /// </summary>
    public int NumberOfWorkingPins()
    {
        int number = 0;
        for (int i = 0; i < pinManagers.Length; i++)
        {
            if (pinManagers[i].IsDead() == false)
            {
                number = number + 1;
            }
        }

        return number;
    }

    /// <summary>
    /// Acts once: only when no working pin is left and the lines are still off. Setting isTurnedOn
    /// afterwards blocks any repeat.
    /// </summary>
    public void CheckIfEmtyAndTurnLinesOn()
    {
        if(NumberOfWorkingPins()== 0 && isTurnedOn == false)
        {
            for (int i = 0; i < linesManagers.Length; i++)
            {
                
                    linesManagers[i].TurnOn(true);
                

            }

            isTurnedOn = true;
        }
    }

    public void CheckIfEmtyAndTurnNoLinesOn()
    {
        if (NumberOfWorkingPins() == 0 && isTurnedOn == false)
        {
            
            for (int i = 0; i < linesManagers.Length; i++)
            {

                linesManagers[i].NoLinesOn();

            }

            isTurnedOn = true;
            // From here on HighlightConnected returns early, and the corridor counts as part of a
            // closed pattern.
            noLines = true;
            SetInClosedPattern(true);
        }
    }

    

    public void SetInClosedPattern(bool z)
    {
        inClosedPattern = z;

    }

    public bool IsTurnedOn()
    {
        return isTurnedOn;
    }

    public bool IsChecked()
    {
        return isChecked;
    }

    public bool IsInClosedPattern()
    {
        return inClosedPattern;
    }
}
