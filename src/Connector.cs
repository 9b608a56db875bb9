/*
 * Probes two units along this object's up axis with Physics.Linecast to find what lies next to a
 * corridor opening. It reports whether a wall blocks the way and whether the neighbouring corridor
 * is turned on. It also passes the "cannot be closed" mark on to neighbours that are not yet
 * checked.
 */
using UnityEngine;

public class Connector : MonoBehaviour
{

    /// <summary>
    /// Layer masks passed to Linecast, one for connector colliders and one for inside-wall
    /// colliders.
    /// </summary>
    private int layerMaskConnector = 512;
    private int layerInsideWall = 8192;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    public bool IsWallBetween()
    {
        RaycastHit hit;
        if (Physics.Linecast(transform.position, transform.position + transform.up * 2, out hit, layerInsideWall))
        {
            
            return true;
           
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A wall hit always wins and gives false. For a connector hit, the collider's parent must
    /// exist and carry a CorridorManager, or this throws.
    /// </summary>
    public bool IsConnected()
    {
        if(IsWallBetween() == true)
        {
            return false;
        }
        else
        {
            RaycastHit hit;
            if (Physics.Linecast(transform.position, transform.position + transform.up * 2, out hit, layerMaskConnector))
            {
                if (hit.transform.parent.GetComponent<CorridorManager>().IsTurnedOn())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

       
    }

    /// <summary>
    /// Skipping neighbours that are already checked keeps the mark from bouncing back and forth
    /// between two corridors forever.
    /// </summary>
    public void SendCantBeClosed()
    {
        RaycastHit hit;
        if (Physics.Linecast(transform.position, transform.position + transform.up * 2, out hit, layerMaskConnector))
        {
            if (hit.transform.parent.GetComponent<CorridorManager>().IsChecked() == false)
            {
                hit.transform.parent.GetComponent<CorridorManager>().SetInClosedPattern(false);

                hit.transform.parent.GetComponent<CorridorManager>().ConnectionsCantBeClosed();
            }
        }
        
    }

}
