/*
 * Backs a previous or next level button, chosen by isNext. It compares the highest reached level
 * in PlayerPrefs with the parent LevelManager's current level. UpdateButtonState sets whether the
 * button is interactable. ChangeLevel loads the neighbouring level, and sends the next button
 * through a rewarded ad when reachedLevel is not above the current level or the game is finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelChanger : MonoBehaviour
{
    public bool isNext;
    public bool isActive = false;
    
    private LevelManager levelManager;
    private Game_Manager gameManager;
    
    private Button button;

    void Awake()
    {
        // Found on an ancestor, so the button must sit under the LevelManager.
        levelManager = transform.GetComponentInParent<LevelManager>();
        gameManager = FindObjectOfType<Game_Manager>();
        button = GetComponent<Button>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Only ever enables a next button, never disables it. A previous button is disabled only on
    /// level 1 before the game is finished.
    /// </summary>
    public void UpdateButtonState()
    {
        print("ipdating reached " + PlayerPrefs.GetInt("reachedLevel") + $"curr " + levelManager.GetCurrentLevel() + $"is finished " + levelManager.IsGameFinished());
        if (isNext)
        {
            // Example: reachedLevel 5 on level 3 enables next. A missing key reads as 0, so next
            // stays in its existing state unless the game is finished.
            if (PlayerPrefs.GetInt("reachedLevel") > levelManager.GetCurrentLevel() || levelManager.IsGameFinished())
            {
                button.interactable = true;
            }
        }
        if (!isNext)
        {
            if (levelManager.GetCurrentLevel() == 1)
            {
                if (levelManager.IsGameFinished())
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
            }
            else
            {
                button.interactable = true;
            }
        }
    }

    public void ChangeLevel()
    {
        // Looked up again here in case the Awake reference is missing.
        gameManager = FindObjectOfType<Game_Manager>();
        // Level changes are ignored while the current level is ending.
        if (levelManager.IsLevelEnding())
            return;
        if (isNext)
        {
            // Example: reachedLevel 3 on level 3 takes the ad path, while reachedLevel 4 on level
            // 3 loads directly.
            if (PlayerPrefs.GetInt("reachedLevel") <= levelManager.GetCurrentLevel() || levelManager.IsGameFinished())
            {
                print("RewardedVideoAd");
                // The level loads only in the second callback given to the ad listener. The first
                // only logs.
                com.brirevio.sdk.BrirevioSDK.GetInstance().RewardedVideoAd(new com.brirevio.sdk.IAdsListener(
                        () => Debug.Log("onAdsLoad"),
                        ()=>
                        {
                            print("show RewardedVideoAd");
                            levelManager.LoadAfterWin();
                            DarkTonic.MasterAudio.MasterAudio.PlaySound("block-tap");
                        }
                    )
                );
            }
            else
            {
                print("isNext");
                levelManager.LoadNext();
                DarkTonic.MasterAudio.MasterAudio.PlaySound("block-tap");
            }
        }
        else
        {
            // Previous takes no reward check.
            levelManager.LoadPriev();
            DarkTonic.MasterAudio.MasterAudio.PlaySound("block-tap");
        }
    }
}
