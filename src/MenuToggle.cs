/*
 * A menu button handler that flips LevelManager's menu on or off and plays a sound, but ignores
 * taps while a level transition runs.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MenuToggle : MonoBehaviour
{

    LevelManager levelManager;
    private Game_Manager gameManager;
    
    private void Awake()
    {
        // The LevelManager must sit on this object or one of its parents.
        levelManager = GetComponentInParent<LevelManager>();
        gameManager = FindObjectOfType<Game_Manager>();
    }

    public void TurnMenuOn()
    {
        gameManager = FindObjectOfType<Game_Manager>();
        
        if (levelManager.IsLevelEnding())
            return;


        if (levelManager.IsMenuOn())
        {
            levelManager.TurnMenu(false);
        }
        else
        {
            levelManager.TurnMenu(true);
        }

        MasterAudio.PlaySound("block-unlocked");
    }
}
