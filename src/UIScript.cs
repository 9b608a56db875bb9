/*
 * Holds a menu-open flag on an object that survives scene loads. Get finds and caches the
 * instance, ToggleMenu flips the flag and IsMenuOpened reads it.
 */
using UnityEngine;

public class UIScript : MonoBehaviour {
	
	private static UIScript instance;
	private bool isMenuVisible = false;
	
	/// <summary>
	/// Returns null when no UIScript exists, and then searches again on the next call.
	/// </summary>
	public static UIScript Get() {
		if (instance == null) {
			instance = GameObject.FindObjectOfType<UIScript> ();
		}
		return instance;
	}
	
	public bool IsMenuOpened() {
		return isMenuVisible;
	}
  
	public void ToggleMenu() {
		isMenuVisible = !isMenuVisible;
		if (isMenuVisible) {
		} else {
		}
	}

	void Start() {
		DontDestroyOnLoad(this);
	}

}
