/*
 * Handles a press of the mass-rotate button. The game is paused, the button child moves 1.9 units
 * along local z in 0.1 seconds, a sound plays and every ElementManager found in Awake gets
 * RotateAll. After 0.35 seconds a coroutine rechecks patterns, moves the button back and runs the
 * solution check. It unpauses only when the puzzle is not won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class RotateButtonOutsider : MonoBehaviour{
  Game_Manager gameManager;
  Transform buttonTransform;
  float switchButtonZ;
  public ElementManager[] elementManagers;
  SolutionManager solutionManager;


  void Awake(){
    elementManagers = FindObjectsOfType<ElementManager>();
    buttonTransform = GetComponentInChildren<button>().transform;
    gameManager = FindObjectOfType<Game_Manager>();
    solutionManager = FindObjectOfType<SolutionManager>();
  }

  public Transform GetButtonTransform(){
    return buttonTransform;
  }

  public void PressSwitchButtonComplete(){

  }

  public void Press(){

    gameManager.Pause(true);
    // Resting z, saved so that UnpouseDelay can move the button back to it.
    switchButtonZ = buttonTransform.localPosition.z;
    buttonTransform.DOLocalMoveZ(switchButtonZ+1.9f, .1f); 


    MasterAudio.PlaySound("block-mass-rotate");

    for(int i=0; i<elementManagers.Length; i++)
      elementManagers[i].RotateAll();

    // Started by name with a float argument, so the coroutine's name must match this string.
    StartCoroutine("UnpouseDelay", .35f);
      
  }

  IEnumerator UnpouseDelay(float t){

    yield return new WaitForSeconds(t);
    // Patterns are rechecked before Check; on a win the game stays paused.
    solutionManager.PatternCheck();
    buttonTransform.DOLocalMoveZ(switchButtonZ, .05f);

    solutionManager.Check();
    if(solutionManager.IsWin()){
    }else{
      gameManager.Pause(false);
    }


  }
}
