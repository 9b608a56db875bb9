/*
 * Casts a ray 2 units along this object's up axis against layer 12. If the hit object's parent is
 * an unchecked PatternChecker in a closed pattern, it appends that checker's digit and continues
 * the walk from there.
 */
using UnityEngine;

public class PatternConnector : MonoBehaviour
{

    /// <summary>
    /// The mask 1 &lt;&lt; 12 selects only layer 12.
    /// </summary>
    int layerMaskPatternConnector = 1 << 12;



    // Use this for initialization
    void Start()
    {
    }

    public bool CheckNext()
    {
        RaycastHit hit;
        if (Physics.Linecast(transform.position, transform.position + transform.up * 2, out hit, layerMaskPatternConnector))
        {
            // The hit collider's parent must have a PatternChecker, or GetComponent returns null
            // and this line throws.
            if (hit.transform.parent.GetComponent<PatternChecker>().IsInClosedPattern() && !hit.transform.parent.GetComponent<PatternChecker>().IsChecked())
            {
                hit.transform.parent.GetComponent<PatternChecker>().AddPatternNumber();
                hit.transform.parent.GetComponent<PatternChecker>().CheckNext();
                return true;
            }
            else
            {
                return false;
            }
        }
        else return false;

    }




}
