/*
 * Keeps the current level, the furthest level reached and a finished flag in PlayerPrefs, and
 * loads the scene whose name is the level number. Every level change first sets the fader colour
 * from ColorChanger and fades the fader to opaque. A tween callback then loads the scene and fades
 * the fader out again, and LoadingEnded clears levelEnding. Other scripts read levelEnding through
 * IsLevelEnding to ignore input while a transition runs. TurnMenu and the Escape key show or hide
 * the menu buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;

using UnityEngine.UI;
public class LevelManager : MonoBehaviour
{

    public int currentLevel;
    /// <summary>
    /// Start and TurnMenu switch these on and off; infoButton, moreButton and rateButton may be
    /// left unassigned, but the others must be set or those calls throw.
    /// </summary>
    public Transform nextButton, prievButton, soundButton, PrivacyPolicyButton, CustomerServiceButton, menuToggle, infoButton, moreButton, rateButton;
    public Button demoButton, demoImageArmorButton;
    public Text demoText;
    public Image demoImageArmor, fader;

    bool iSMenuOn = false, gameFinished = false;
    private ColorChanger colorChanger;
    private Game_Manager gameManager;

    /// <summary>
    /// True from Awake until the first fade-in ends, and again from each level change until
    /// LoadingEnded runs.
    /// </summary>
    bool levelEnding;

    string statsMessage = string.Empty;

    public LevelChanger[] levelChangers;

    int reachedLevel;

    int howManyLevels;
	
	public bool DELETE_PREFS;

    private void Awake()
    {



        if (DELETE_PREFS)
        {
            PlayerPrefs.DeleteAll();
        }

        // A first run gets level 1, so scene "1" is loaded.
        currentLevel = PlayerPrefs.GetInt("currentLevel", 1);

        reachedLevel = PlayerPrefs.GetInt("reachedLevel", 1);

        if (PlayerPrefs.GetInt("finished", 0) == 1)
        {
            gameFinished = true;
        }

        if (gameFinished == true)
        {
            // Read only when finished, since LoadAfterWin writes this key only on the path where
            // no next scene exists.
            howManyLevels = PlayerPrefs.GetInt("howManyLevels");

        }

        if (DELETE_PREFS)
        {
            PlayerPrefs.DeleteAll();
        }

        levelEnding = true;

        Application.targetFrameRate = 60;

        Input.multiTouchEnabled = false;
        DOTween.Init();

        // Looked up once here; every transition asks it for the fader colour, so a ColorChanger
        // must exist when Awake runs.
        colorChanger = FindObjectOfType<ColorChanger>();

    }
    // Use this for initialization
    void Start()
    {
        nextButton.gameObject.SetActive(false);
        prievButton.gameObject.SetActive(false);
        soundButton.gameObject.SetActive(false);
        PrivacyPolicyButton.gameObject.SetActive(false);
        CustomerServiceButton.gameObject.SetActive(false);

        if (infoButton != null)
        {
            infoButton.gameObject.SetActive(false);
        }

        if (rateButton != null)
        {
            rateButton.gameObject.SetActive(false);
        }

        if(moreButton != null)
        {
            moreButton.gameObject.SetActive(false);
        }

        SceneManager.LoadScene(currentLevel.ToString());

        fader.color = colorChanger.GetFaderColor();

        // A zero-length fade makes the fader opaque at once, so the new scene is hidden until the
        // delayed fade below reveals it, 0.6 s in total.
        fader.DOFade(1, 0f);

        fader.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(LoadingEnded);

    }

    void UpdateLeveChangerButtons()
    {
        for (int i = 0; i < levelChangers.Length; i++)
        {
            levelChangers[i].UpdateButtonState();
        }
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public bool IsLevelEnding()
    {
        return levelEnding;
    }

    public void SetLevelEnding(bool isEnding)
    {
        levelEnding = isEnding;
    }

    public void LoadNext()
    {
        // A level counts as existing when a scene named by its number can be loaded, e.g. at level
        // 5 this checks scene "6".
        if (Application.CanStreamedLevelBeLoaded((currentLevel + 1).ToString()))
        {
            levelEnding = true;
            currentLevel++;
            PlayerPrefs.SetInt("currentLevel", currentLevel);
            UpdateLeveChangerButtons();
        }
        else
        {
            // The wrapped value is used by Load but is not written to PlayerPrefs on this path.
            currentLevel = 1;
        }

        ads.instance.ResetInterstitialShowTime();

        fader.color = colorChanger.GetFaderColor();
        // Load runs only after the 0.3 s fade to opaque, so the scene swap happens behind a
        // covered screen.
        fader.DOFade(1, 0.3f).OnComplete(Load);
    }

    public void LoadPriev()
    {
        if (Application.CanStreamedLevelBeLoaded((currentLevel - 1).ToString()))
        {
            levelEnding = true;
            currentLevel--;
            PlayerPrefs.SetInt("currentLevel", currentLevel);
            UpdateLeveChangerButtons();
        }
        else
        {
            // Wraps back to the level count that LoadAfterWin stored when the last level was won.
            currentLevel = PlayerPrefs.GetInt("howManyLevels");
        }

        ads.instance.ResetInterstitialShowTime();

        fader.color = colorChanger.GetFaderColor();
        fader.DOFade(1, 0.3f).OnComplete(Load);
    }

    /// <summary>
    /// Advances past a won level, or marks the game finished after the last one, and then fades
    /// before loading.
    /// </summary>
    public void LoadAfterWin()
    {
        bool loadLonger = false;

        if (Application.CanStreamedLevelBeLoaded((currentLevel + 1).ToString()))
        {
            currentLevel++;
            PlayerPrefs.SetInt("currentLevel", currentLevel);

            // reachedLevel only ever grows, so replaying an earlier level does not lower it.
            if (currentLevel > PlayerPrefs.GetInt("reachedLevel"))
            {
                PlayerPrefs.SetInt("reachedLevel", currentLevel);
            }

        }
        else
        {
            PlayerPrefs.SetInt("finished", 1);
            // The rate key moves from 0 to 1 only once; LoadingEnded moves 1 to 2, so the value 1
            // lasts just until the next load completes.
            if (PlayerPrefs.GetInt("rate", 0) == 0)
            {
                PlayerPrefs.SetInt("rate", 1);
            }

            loadLonger = true;

            gameFinished = true;

            // The last playable level becomes the level count, e.g. winning scene "20" with no
            // scene "21" stores 20.
            PlayerPrefs.SetInt("howManyLevels", currentLevel);

            howManyLevels = PlayerPrefs.GetInt("howManyLevels");

            currentLevel = 1;
        }

        // Checks the level about to load, so no interstitial follows a wrap to level 1 or any of
        // levels 1 to 3.
        if (currentLevel > 3)
        {
            ads.instance.InterstitialAd();
        }

        fader.color = colorChanger.GetFaderColor();

        // Finishing the game gives a 2.5 s fade instead of 0.5 s.
        if (loadLonger == true)
        {
            fader.DOFade(1, 2.5f).OnComplete(LoadAfterWinN);
        }
        else
        {
            fader.DOFade(1, 0.5f).OnComplete(LoadAfterWinN);
        }
    }

    void LoadAfterWinN()
    {
        GC.Collect();

        SceneManager.LoadScene(currentLevel.ToString());
        ads.instance.ResetInterstitialShowTime();

        // Level 1 is reached here only by wrapping after the final level, so it gets a slower 1 s
        // reveal.
        if (currentLevel == 1)
        {
            fader.DOFade(0, 1f).SetDelay(0.1f).OnComplete(LoadingEnded);
        }
        else
        {

            fader.DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(LoadingEnded);
        }
    }

    void Load()
    {
        GC.Collect();

        SceneManager.LoadScene(currentLevel.ToString());

        fader.DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(LoadingEnded);


    }

    void LoadingEnded()
    {
        levelEnding = false;

        // Turns the one-time value 1 set in LoadAfterWin into 2 once the following load completes.
        if (PlayerPrefs.GetInt("rate", 0) == 1)
        {
            PlayerPrefs.SetInt("rate", 2);
        }

        if (currentLevel == 17)
        {
        }

    }
    public bool IsMenuOn()
    {
        return iSMenuOn;
    }

    public bool IsGameFinished()
    {
        return gameFinished;
    }


    /// <summary>
    /// Swaps visibility between menuToggle and the menu buttons, and refreshes the level changer
    /// buttons on opening so they match the current level.
    /// </summary>
    public void TurnMenu(bool turnOn)
    {

        if (turnOn)
        {
            iSMenuOn = true;
            menuToggle.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(true);
            prievButton.gameObject.SetActive(true);
            soundButton.gameObject.SetActive(true);
            PrivacyPolicyButton.gameObject.SetActive(true);
            CustomerServiceButton.gameObject.SetActive(true);

            if (infoButton != null)
            {
                infoButton.gameObject.SetActive(true);
            }

            if (rateButton != null)
            {
                rateButton.gameObject.SetActive(true);
            }

            if (moreButton != null)
            {
                moreButton.gameObject.SetActive(true);
            }

            UpdateLeveChangerButtons();
        }
        else
        {
            iSMenuOn = false;
            menuToggle.gameObject.SetActive(true);
            nextButton.gameObject.SetActive(false);
            prievButton.gameObject.SetActive(false);
            soundButton.gameObject.SetActive(false);
            PrivacyPolicyButton.gameObject.SetActive(false);
            CustomerServiceButton.gameObject.SetActive(false);
            if (infoButton != null)
            {
                infoButton.gameObject.SetActive(false);
            }

            if (rateButton != null)
            {
                rateButton.gameObject.SetActive(false);
            }

            if (moreButton != null)
            {
                moreButton.gameObject.SetActive(false);
            }
        }

    }



    // Update is called once per frame
    void Update()
    {
        // Escape opens the menu, and a second Escape while it is open quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (iSMenuOn)
            {
                Application.Quit();
            }
            else if (!iSMenuOn)
            {
                TurnMenu(true);
            }
        }
    }


}
