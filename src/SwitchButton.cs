/*
 * Lets a button push the wall switchers next to it. Press casts a short line in each direction
 * enabled by the up, down, right and left flags and calls Go on any WallSwitcher it hits. Each
 * enabled direction that hits nothing plays an empty-click sound. The return value tells whether
 * any switcher was reached.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class SwitchButton : MonoBehaviour
{
    /// <summary>
    /// Layer mask for the linecasts; only colliders on layers set in it can be hit.
    /// </summary>
    private int layerCable = 0b100000000000000;
    private Game_Manager gameManager;
    private Transform buttonTransform;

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

    public bool Press()
    {
        RaycastHit hit;
        bool pressed = false;

        // Directions are checked independently, so several flags can trigger several switchers and
        // several click sounds in one press. Each line runs 3 units along the object's own axes,
        // so it turns with the object.
        if (up)
        {
            if (Physics.Linecast(transform.position, transform.position + transform.up * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
                pressed = true;
            }
            else
            {
               MasterAudio.PlaySound("block-wall-mover-empty-click");
            }
        }
        if (down)
        {
            if (Physics.Linecast(transform.position, transform.position - transform.up * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
                pressed = true;
            }
            else
            {
                MasterAudio.PlaySound("block-wall-mover-empty-click");
            }
        }
        if (right)
        {
            if (Physics.Linecast(transform.position, transform.position + transform.right * 3, out hit, layerCable)) 
            {
               SendGo(hit.transform.GetComponent<WallSwitcher>());
               pressed = true;
            }
            else
            {
                MasterAudio.PlaySound("block-wall-mover-empty-click");
            }
        }
        if (left)
        {
            if (Physics.Linecast(transform.position, transform.position - transform.right * 3, out hit, layerCable)) 
            {
                SendGo(hit.transform.GetComponent<WallSwitcher>());
                pressed = true;
            }
            else
            {
                MasterAudio.PlaySound("block-wall-mover-empty-click");
            }
        }

        // True if at least one enabled direction reached a switcher, even when others missed.
        return pressed;
    }
    
    private void SendGo(WallSwitcher wallSwitcher)
    {
        wallSwitcher.Go(); 
    }
}
