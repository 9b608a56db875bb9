/*
 * Drives an ad SDK. Start stores a static instance, initializes the SDK and asks for contact
 * information; if that request calls its second callback, kfxxbtn is destroyed. Update counts down
 * two timers. Once init has finished, a banner is requested when its timer runs out and then every
 * 30 seconds, and an interstitial every 60 seconds. Escape calls the SDK's Exit.
 */
using UnityEngine;
using com.brirevio.sdk;
using DG.Tweening;
public class ads : MonoBehaviour
{

    /// <summary>
    /// Starts at 0, so the first banner is requested on the first frame after init finishes.
    /// </summary>
    public float bannertimer = 0;
    public float interTimer = 60;
    public static ads instance;
    private bool isInit = false;
    UserInfo user1;
    public GameObject kfxxbtn;
    string str;
    void Start()
    {
        instance = this;
        BrirevioSDK.GetInstance().Init(new IInitListener((UserInfo) =>
        {
            this.user1 = UserInfo;
            // Update checks isInit before any timed ad call. The timers keep running before init,
            // so both ads can fire on the first frame after it.
            isInit = true;
        }, message => Debug.Log(message)));
        BrirevioSDK.GetInstance().CSContactInformationAPI(new ICSPhoneUiListener((str) => this.str = str, () => Destroy(kfxxbtn)));
        ResetInterstitialShowTime();
    }
    public void yszc()
    {
        BrirevioSDK.GetInstance().PrivacyPolicy();
    }

    public void kfxx()
    {
        BrirevioSDK.GetInstance().CSContactInformationDialog("","");
    }

    void Update()
    {
        bannertimer -= Time.deltaTime;
        interTimer -= Time.deltaTime;


        if (bannertimer <= 0 && isInit)
        {
            BrirevioSDK.GetInstance().BannerAd();
            bannertimer = 30;
            print("BannerAd");
        }

        // Reset to 60 right after showing, so the interval is counted from each timed
        // interstitial.
        if (interTimer <= 0 && isInit)
        {
            BrirevioSDK.GetInstance().InterstitialAd();
            ResetInterstitialShowTime();
            print("InterstitialAd");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BrirevioSDK.GetInstance().Exit();
        }
    }

    /// <summary>
    /// Shows an interstitial at once without resetting interTimer, so the timed one still follows
    /// on schedule.
    /// </summary>
    public void InterstitialAd()
    {
        BrirevioSDK.GetInstance().InterstitialAd();
    }

    
    public void ResetInterstitialShowTime()
    {
        interTimer = 60;
    }
}
