/*
 * Evaluates the puzzle state across every corridor in the scene and reacts to it. Awake caches all
 * corridors, elements and shadows plus the level and game managers. Check runs ordered passes over
 * turned-on corridors that reset them, count connections, flag corridors that stop closure and
 * then highlight by closed state, followed by the pattern check and any queued sounds. Other code
 * queues sounds through the Will methods, and Check plays at most one highlight and one
 * unhighlight sound per call. IsWin counts closed corridors and, when all are closed, starts
 * WinEffect, which animates the elements in order and loads the next level after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class SolutionManager : MonoBehaviour
{
    private Connector[] connectors;
    private CorridorManager[] corridorManagers;
    private PatternManager patternManager;
    private int numberOfConnectorsSolved;
    /// <summary>
    /// Sound flags are set by the Will methods between checks and cleared by the Play methods, so
    /// sounds requested during one check play once.
    /// </summary>
    private bool doWePlayHighlightSound = false;
    private bool doWePlayUnHighlightSound = false;
    private bool doWePlayActivatedSound = false;
    private bool doWePlayDeActivatedSound = false;
    private Game_Manager gameManager;
    public ElementManager[] elementManagers;
    public GameObject[] elements;
    private LevelManager levelManager;
    private GameObject[] shadows;


    void Awake()
    {
        corridorManagers = FindObjectsOfType<CorridorManager>();
        patternManager = GetComponent<PatternManager>();
        elementManagers = FindObjectsOfType<ElementManager>();
        shadows = GameObject.FindGameObjectsWithTag("Shadow");
        levelManager = FindObjectOfType<LevelManager>();
        gameManager = FindObjectOfType<Game_Manager>();
    }

    public void Start()
    {
        // Built in Start so it uses the managers cached in Awake; WinEffect later reorders this
        // array in place.
        elements = new GameObject[elementManagers.Length];
        for(int i =0; i < elementManagers.Length;i++)
        {
            elements[i] = elementManagers[i].gameObject;
        }
    }

    /// <summary>
    /// Comparers for Array.Sort: nulls sort before any object and two nulls are equal. Otherwise
    /// objects compare by world y here, and by world x in the comparer below.
    /// </summary>
    private int YPositionComparison(GameObject a, GameObject b)
    {
        if( a == null)
          return (b == null) ? 0 : -1;
        else if (b == null)
          return 1;
        else
        {
          float aY =  a.transform.position.y;   
          float bY =  b.transform.position.y;
          return aY.CompareTo(bY);
        }
    }

        private int XPositionComparison(GameObject a, GameObject b)
    {
        if( a == null)
          return (b == null) ? 0 : -1;
        else if (b == null)
          return 1;
        else
        {
          float aX =  a.transform.position.x;   
          float bX =  b.transform.position.x;
          return aX.CompareTo(bX);
        }
    }

    /// <summary>
    /// Each pass runs over all corridors before the next starts, so every corridor is reset before
    /// any counts, and all counts finish before closure and highlighting are decided. Corridors not
    /// turned on are skipped in every pass.
    /// </summary>
    public void Check()
    {
        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                corridorManagers[i].ResetCheck();
            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                corridorManagers[i].CheckNumberOfConnections();
            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                if (corridorManagers[i].IsPotentialCloseKiller())
                {
                    corridorManagers[i].ConnectionsCantBeClosed();
                }
            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                if (corridorManagers[i].IsInClosedPattern())
                {
                    corridorManagers[i].HighlightConnected(true);
                }
                else
                {
                    corridorManagers[i].HighlightConnected(false);
                }
            }
        }

        // Highlight sounds are played before unhighlight sounds, and both can sound in one call.
        patternManager.PatternCheck();
        PlayHiglightSound();
        PlayUnHiglightSound();
    }

    public void PatternCheck()
    {
        patternManager.PatternCheck();
    }

    /// <summary>
    /// Runs the same passes as Check, but without the pattern check or queued sounds, so any flags
    /// set meanwhile stay pending.
    /// </summary>
    public void Check2()
    {
        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                corridorManagers[i].ResetCheck();

            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                corridorManagers[i].CheckNumberOfConnections();
            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                if (corridorManagers[i].IsPotentialCloseKiller())
                {
                    corridorManagers[i].ConnectionsCantBeClosed();
                }
            }
        }

        for(int i = 0; i < corridorManagers.Length; i++)
        {
            if (corridorManagers[i].IsTurnedOn())
            {
                if (corridorManagers[i].IsInClosedPattern())
                {
                    corridorManagers[i].HighlightConnected(true);
                }
                else
                {
                    corridorManagers[i].HighlightConnected(false);
                }
            }
        }
    }

  

    public bool IsWin()
    {
        // Unlike Check, this counts every corridor, turned on or not. For example, 3 of 4 closed
        // returns false, and with no corridors at all 0 equals 0, so the level counts as won.
        numberOfConnectorsSolved = 0;
        for(int i = 0;i < corridorManagers.Length;i++)
        {
            if (corridorManagers[i].GetComponent<CorridorManager>().IsInClosedPattern())
            {
                numberOfConnectorsSolved += 1;
            }
        }    

        if (numberOfConnectorsSolved == corridorManagers.Length)
        {
            // The level is marked as ending before the win effect starts.
            levelManager.SetLevelEnding(true);
            WinEffect();
            return true;
        }
        else
        {
            return false;
        }   
    }

    /// <summary>
    /// Rehighlights every corridor by its closed state, including corridors that are not turned on.
    /// </summary>
    public void UnHiglightUnconnected()
    {
        for(int i = 0;i < corridorManagers.Length;i++)
        {
            if (corridorManagers[i].IsInClosedPattern())
            {
                corridorManagers[i].HighlightConnected(true);
            }
            else
            {
                corridorManagers[i].HighlightConnected(false);
            }
        }
    }

    public void WinEffect()
    {
        bool hadEndText = false;
        // End text, if present, lights up and lengthens the wait before the next level.
        if(FindObjectOfType<EndText>() != null)
        {
            FindObjectOfType<EndText>().LightUp();
            hadEndText = true;
        }

        MasterAudio.PlaySound("end-level-hit");

        // Plays one counted sound for 1 to 5 elements, a shared sound above 5, and none when there
        // are no elements.
        if (elements.Length == 1)
        {
            MasterAudio.PlaySound("end-level-1-block");
        }
        else if (elements.Length == 2)
        {
            MasterAudio.PlaySound("end-level-2-blocks");
        }
        else if (elements.Length == 3)
        {
            MasterAudio.PlaySound("end-level-3-blocks");
        }
        else if (elements.Length == 4)
        {
            MasterAudio.PlaySound("end-level-4-blocks");
        }
        else if (elements.Length == 5)
        {
            MasterAudio.PlaySound("end-level-5-blocks");
        }
        else if (elements.Length > 5)
        {
            MasterAudio.PlaySound("end-level-6-blocks-and-more");
        }        
        

        float delayCounter;


        // Shadows are detached so the elements' end animations do not carry them along.
        for(int i = 0; i < shadows.Length; i++)
        {
            shadows[i].transform.parent = null;
        }

        // The last sort decides the order, leaving the elements ordered by world x.
        System.Array.Sort(elements, YPositionComparison);
        System.Array.Sort(elements, XPositionComparison);

        // Each element starts 0.05 s after the previous one. For example, 4 elements start at 0,
        // 0.05, 0.1 and 0.15 s, leaving the counter at 0.2, so the next level loads after 4.2 s
        // with end text or 1.8 s without.
        delayCounter = 0;
        for( int i = 0; i < elements.Length; i++)
        {
            elements[i].GetComponent<ElementManager>().EndAnimation(delayCounter);
            delayCounter += 0.05f;
        }



        if(hadEndText)
        {
            StartCoroutine("LoadNext", delayCounter + 4f);
        }
        else
        {
            StartCoroutine("LoadNext", delayCounter + 1.6f);
        }


    }

    public void WillPlayHighlightSound()
    {
        doWePlayHighlightSound = true;
    }

    public void WillPlayUnHighlightSound()
    {
        doWePlayUnHighlightSound = true;
    }

    public void WillPlayActivatedSound()
    {
        doWePlayActivatedSound = true;
    }

    public void WillPlayDeActivatedSound()
    {
        doWePlayDeActivatedSound = true;
    }

    /// <summary>
    /// Deactivation takes precedence over a plain disconnect, and both flags are cleared whether or
    /// not a sound played.
    /// </summary>
    public void PlayUnHiglightSound()
    {
        if (doWePlayDeActivatedSound)
        {
            MasterAudio.PlaySound("block-deactivated");
        }
        else if (doWePlayUnHighlightSound)
        {
            MasterAudio.PlaySound("line-disconnected");
        }
        doWePlayDeActivatedSound = false;
        doWePlayUnHighlightSound = false;
    }

    /// <summary>
    /// Activation takes precedence over a plain connect, and both flags are then cleared.
    /// </summary>
    public void PlayHiglightSound()
    {
        if (doWePlayActivatedSound)
        {
            MasterAudio.PlaySound("block-activated");
        }
        else if (doWePlayHighlightSound)
        {
            MasterAudio.PlaySound("line-connected");
        }  
        doWePlayHighlightSound = false;
        doWePlayActivatedSound = false;
    }

    /// <summary>
    /// Started by name from WinEffect; waits the given seconds, then asks the level manager to load
    /// after the win.
    /// </summary>
    IEnumerator LoadNext(float delay)
    {
        yield return new WaitForSeconds(delay);
        levelManager.LoadAfterWin();
    }

    void Blur(float value)
    {
    }
}
