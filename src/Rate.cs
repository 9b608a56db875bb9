/*
 * Opens the Play Store page for the id in PlayStoreRateId through a market link when Open is
 * called.
 */
using UnityEngine;

public class Rate : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
    public string iOSRateID;
    public string PlayStoreRateId;


    public void Open()
    {
        Application.OpenURL("market://details?id=" + PlayStoreRateId);
    }
}
