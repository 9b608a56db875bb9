/*
 * Turns the whole board a quarter turn. Rotate searches the scene again for every PatternChecker,
 * WallManager and PinManager and lets each adjust its own data for the turn. It then subtracts 90
 * degrees from this transform's local z angle.
 */
using UnityEngine;

[System.Serializable]
public class RotateAll : MonoBehaviour {
	
	PatternChecker[] patternCheckers;
	WallManager[] wallManagers;
  PinManager[] pinManagers;

  void Awake(){
    patternCheckers = FindObjectsOfType<PatternChecker>();
    wallManagers = FindObjectsOfType<WallManager>();
    pinManagers = FindObjectsOfType<PinManager>();
   }

	public void Rotate () {

  	// Searched again here, not taken from Awake, so objects created since Awake are included.
  	patternCheckers = FindObjectsOfType<PatternChecker>();
  	wallManagers = FindObjectsOfType<WallManager>();
  	pinManagers = FindObjectsOfType<PinManager>();

    for(int i=0; i<patternCheckers.Length; i++){
      patternCheckers[i].ChangePatternAfterRotationEditor();
    }
    for(int i=0; i<wallManagers.Length; i++)
    	wallManagers[i].ChangeSidesAfterRotationEditor();

    for(int i=0; i<pinManagers.Length; i++)
      	pinManagers[i].RotateAllEditor();

    // From a z of 0, this sets -90, which Unity reads back as 270.
    transform.localEulerAngles = 
    	new Vector3(
    	transform.localEulerAngles.x,
    	transform.localEulerAngles.y,
    	transform.localEulerAngles.z-90
    );
  }

  /// <summary>
  /// Each getter runs a fresh scene-wide search instead of returning the cached arrays.
  /// </summary>
  public WallManager[] GetWallManagers(){
    return FindObjectsOfType<WallManager>();
  }

  public PatternChecker[] GetPatternCheckers(){
    return FindObjectsOfType<PatternChecker>();
  }

}
