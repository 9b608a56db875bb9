/*
 * Turns one wall group a quarter turn. RotateEditor lets each PatternChecker on this object or its
 * children adjust its pattern, then subtracts 90 degrees from the local z angle.
 */
using UnityEngine;

public class RotatingWall : MonoBehaviour {

  PatternChecker[] patternCheckers;
  WallManager[] wallManager;

  
	void Start () {
		
	}

  /// <summary>
  /// Searches again on every call; inactive children are skipped by default.
  /// </summary>
  public PatternChecker[] GetPatternCheckers(){
    return GetComponentsInChildren<PatternChecker>();
  }

  public void RotateEditor(){

    patternCheckers = GetComponentsInChildren<PatternChecker>();

    for(int i=0; i<patternCheckers.Length; i++){
      patternCheckers[i].ChangePatternAfterRotationEditor();
    }

    transform.localEulerAngles = 
      new Vector3(
      transform.localEulerAngles.x,
      transform.localEulerAngles.y,
      transform.localEulerAngles.z-90
    );
  }
}
