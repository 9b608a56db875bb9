/*
 * Works like the switch button, but each press also pauses the game and animates the button cap
 * before firing the wall switchers found along its enabled directions. Misses are silent and Press
 * returns nothing.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class SwitchButtonOutsider : MonoBehaviour
{
    private int layerCable = 0b100000000000000;
    private Game_Manager gameManager;
    private Transform buttonTransform;
    private float switchButtonZ;

    public bool up = false;
    public bool down = false;
    public bool right = false;
    public bool left = false;

    private void Awake()
    {
        buttonTransform = GetComponentInChildren<button>().transform;
        gameManager = FindObjectOfType<Game_Manager>();
    }

    public Transform GetButtonTransform()
    {
        return buttonTransform;
    }

    /// <summary>
    /// Returns the cap to the z recorded at the start of the press, over 0.05 s.
    /// </summary>
    public void PressSwitchButtonComplete()
    {
        buttonTransform.DOLocalMoveZ(switchButtonZ, 0.05f);
    }

    public void Press()
    {
        // The game is paused before any switcher is triggered, and nothing in this class unpauses
        // it.
        gameManager.Pause(true);

        // The rest z is saved before the tween so PressSwitchButtonComplete knows where to return;
        // the cap moves 1.9 units in 0.1 s and comes back when that finishes.
        switchButtonZ = buttonTransform.localPosition.z;

        buttonTransform.DOLocalMoveZ(switchButtonZ + 1.9f, 0.1f).OnComplete(PressSwitchButtonComplete);

        RaycastHit hit;

        // Uses the same 3-unit linecasts as SwitchButton along the object's local axes, with each
        // direction checked independently.
        if (up)
        {
            if (Physics.Linecast(transform.position, transform.position + transform.up * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
            }
        }
        if (down)
        {
            if (Physics.Linecast(transform.position, transform.position - transform.up * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
            }
        }
        if (right)
        {
            if (Physics.Linecast(transform.position, transform.position + transform.right * 3, out hit, layerCable)) 
            {
               SendGo(hit.transform.GetComponent<WallSwitcher>());
            }
        }
        if (left)
        {
            if (Physics.Linecast(transform.position, transform.position - transform.right * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
            }
        }
    }
    
    private void SendGo(WallSwitcher wallSwitcher)
    {
        wallSwitcher.Go(); 
    }
}
