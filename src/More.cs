using UnityEngine;

public class More : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}

	public void Open(){

		// The market: scheme needs a store app to handle it, as on Android.
		Application.OpenURL("market://details?id=YOUR_APP_ID");
	}
}
