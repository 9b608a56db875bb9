/*
 * Drives one pin that sits inside a corridor of a movable element. It measures how far the element
 * can slide before the pin meets an inside wall, and watches whether the pin will pass over a
 * hole. CheckHole arms a distance watch that FixedUpdate compares with how far the element has
 * moved. Once that distance is reached, MoveDown plays effects, marks the pin dead, asks the
 * corridor to refresh its lines and then deactivates the pin. Check returns the free distance and
 * shakes the mesh when it is zero.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class PinManager : MonoBehaviour
{
    private Transform mesh = null;

    private InsidePin insidePin = null;

    public bool wentOutside = false;

    /// <summary>
    /// Distance in whole units to the hole found by CheckHole; 999 is the value for no hole found.
    /// </summary>
    private int holeDistance = 999;

    /// <summary>
    /// Set by CheckHole when a hole is found and cleared by FixedUpdate once the pin drops, so each
    /// found hole triggers MoveDown once.
    /// </summary>
    public bool checkWhenToGoDown = false;

    private bool markToDestroy = false;

    private bool isDead = false;

    private Transform elementParent;
    private ElementManager elementManager;
    private CorridorManager corridorManager;
    private Transform corridorParent;
    private Vector3 parentBeginPosition;

    private ParticleSystem particleSystem;

    private Material pin;
    private Material walls;

    private float distanceFromHole;

    /// <summary>
    /// Expects a pin, corridor, element hierarchy: the direct parent is stored as the corridor and
    /// the grandparent as the element. A child named Mesh carrying InsidePin is required. The root
    /// renderer is hidden so only the mesh child shows, and elements with no line switch the mesh
    /// to the walls material.
    /// </summary>
    void Awake()
    {
        pin  = Resources.Load("Materials/Pins",typeof(Material)) as Material;
        walls = Resources.Load("Materials/Walls",typeof(Material)) as Material;

        particleSystem = GetComponentInChildren<ParticleSystem>();
        corridorParent = transform.parent;
        GetComponent<MeshRenderer>().enabled = false;
        mesh = transform.Find("Mesh");
        insidePin = mesh.GetComponent<InsidePin>();
        elementParent = transform.parent.parent;
        if (elementParent.GetComponent<ElementManager>().isNoLine())
        {
            mesh.GetComponent<Renderer>().material = walls;
        }
        corridorManager = corridorParent.GetComponent<CorridorManager>();
        elementManager = elementParent.GetComponent<ElementManager>();
    }

    public void CheckHole(Direction direction)
    {
        // Reset first so a call that finds no hole leaves 999 rather than an earlier distance.
        holeDistance =  999;

        Vector3 directionToUse = new Vector3(0, 0, 0);

        // The ray points against the move direction; for example, Right casts along negative x.
        if (Direction.Right == direction)
        {
            directionToUse = new Vector3(-1, 0, 0);
        }
        else if (Direction.Left == direction)
        {
            directionToUse = new Vector3(1, 0, 0);
        }
        else if (Direction.Up == direction)
        {
            directionToUse = new Vector3(0, -1, 0);
        }
        else if (Direction.Down == direction)
        {
            directionToUse = new Vector3(0, 1, 0);
        }
        RaycastHit[] hits = Physics.RaycastAll(transform.position, directionToUse, 100);

        for (int i = 0; i < hits.Length; i++)
        {
            // Only holes whose third ancestor is this pin's element count, so holes of other
            // elements on the same ray are ignored. The first matching hit in the array wins and
            // its distance is truncated, so 2.7 becomes 2.
            if (hits[i].transform.tag == "Hole" && hits[i].transform.parent.parent.parent == elementParent)
            {
                checkWhenToGoDown = true;
                // The element's position at this moment is the origin that FixedUpdate measures
                // travel from.
                parentBeginPosition = elementParent.position;
                holeDistance = (int)hits[i].distance;
                return;
            }
        }
    }

    public int Check(Direction direction)
    {
        float  distance = 999;

        Vector3 directionToUse = new Vector3(0, 0, 0);

        if (Direction.Right == direction)
        {
            directionToUse = new Vector3(-1, 0, 0);
        }
        else if (Direction.Left == direction)
        {
            directionToUse = new Vector3(1, 0, 0);
        }
        else if (Direction.Up == direction)
        {
            directionToUse = new Vector3(0, -1, 0);
        }
        else if (Direction.Down == direction)
        {
            directionToUse = new Vector3(0, 1, 0);
        }
        RaycastHit[] hits = Physics.RaycastAll(transform.position, directionToUse, 100);

        for (int i = 0; i < hits.Length; i++)
        {
            // Inside walls count only when their grandparent is this element; 0.4 is taken off
            // each accepted hit before it is kept as the running value.
            if (hits[i].transform.tag == "Inside_Wall" && hits[i].transform.parent.parent == elementParent)
            {
                if (hits[i].distance < distance)
                {
                    distance = hits[i].distance - 0.4f;
                }
            }
        }

        // Rounding turns a wall 2.4 away (2.0 after the offset) into 2 free steps. A result of 0
        // means the pin is already against a wall, and 999 is returned when no wall was hit.
        distance = Mathf.Round(distance);
        if (distance == 0)
        {
            ShakePin(direction);
        }
        return (int)distance;
    }

    /// <summary>
    /// Tilts the mesh 10 degrees toward the blocked direction over 0.15 s and back to its starting
    /// angles over 0.1 s, as feedback for a move of zero.
    /// </summary>
    private void ShakePin(Direction direction)
    {
        Vector3 startFrom = mesh.eulerAngles;
        Sequence sequence = DOTween.Sequence();
        
        if (direction == Direction.Right)
        {
            sequence.Append(mesh.DORotate(startFrom + new Vector3(0,10,0), 0.15f)).SetEase(Ease.OutBounce);
            sequence.Append(mesh.DORotate(startFrom, 0.1f));
        }
        else if (direction == Direction.Left)
        {
            sequence.Append(mesh.DORotate(startFrom + new Vector3(0,-10,0), 0.15f)).SetEase(Ease.OutBounce);
            sequence.Append(mesh.DORotate(startFrom, 0.1f));
        }
        else if (direction == Direction.Up)
        {
            sequence.Append(mesh.DORotate(startFrom + new Vector3(10,0,0), 0.15f)).SetEase(Ease.OutBounce);
            sequence.Append(mesh.DORotate(startFrom, 0.1f));
        }
        else if (direction == Direction.Down)
        {
            sequence.Append(mesh.DORotate(startFrom + new Vector3(-10,0,0), 0.15f)).SetEase(Ease.OutBounce);
            sequence.Append(mesh.DORotate(startFrom, 0.1f));
        }
    }

    void FixedUpdate()
    {
        if (checkWhenToGoDown)
        {
            // Example: with holeDistance 2, the pin drops in the first physics step where the
            // element is at least 2 units from where CheckHole recorded it. The flag is then
            // cleared so MoveDown runs once.
            distanceFromHole = Vector3.Distance(parentBeginPosition, elementParent.position);

            if (holeDistance <= distanceFromHole)
            {
                MoveDown();
                checkWhenToGoDown = false;
            }
        }
    }


    /// <summary>
    /// Remembers the current parent before detaching so GoBackToParent can restore it; UnParent
    /// detaches without updating that stored parent.
    /// </summary>
    public void UnParentEditor()
    {
        corridorParent = transform.parent;
        transform.parent = null;
    }
    public void UnParent()
    {
        transform.parent = null;
    }

    /// <summary>
    /// Adds -90 degrees around the mesh's local z axis over 0.37 s, on top of its current rotation.
    /// </summary>
    public void RotateAllPins()
    {
        mesh.DOLocalRotate(new Vector3(0,0,-90), 0.37f, RotateMode.LocalAxisAdd);
    }

    /// <summary>
    /// Applies the same -90 z turn at once and looks up Mesh again instead of relying on the field
    /// set in Awake.
    /// </summary>
    public void RotateAllEditor()
    {
        mesh = transform.Find("Mesh");
        mesh.localEulerAngles = new Vector3(mesh.localEulerAngles.x, mesh.localEulerAngles.y, mesh.localEulerAngles.z -90);
    }


    public bool IsDead()
    {
        return isDead;
    }

    public void GoBackToParent()
    {
        transform.parent = corridorParent;
    }

    public void MoveDown()
    {
        // The particle system is detached so it keeps playing after this object is deactivated.
        particleSystem.transform.parent = null;
        particleSystem.Play();
        MasterAudio.PlaySound("block-unlocked");

        // isDead is set here and nothing in this class clears it.
        markToDestroy = true;
        isDead = true;
        CheckLines();
        // Tweening to the current position acts as a 0.06 s wait before TryDestroySelf runs.
        transform.DOMove(transform.position, 0.06f).OnComplete(TryDestroySelf);
    }

    /// <summary>
    /// Asks the corridor to check itself, choosing the no-line or line variant from the element's
    /// mode.
    /// </summary>
    public void CheckLines()
    {
        if (elementManager.isNoLine())
        {
            corridorManager.CheckIfEmtyAndTurnNoLinesOn();
        }
        else
        {
            corridorManager.CheckIfEmtyAndTurnLinesOn();
        }
    }

    /// <summary>
    /// Only acts after MoveDown has marked the pin; it detaches the pin from the corridor and
    /// deactivates it.
    /// </summary>
    public void TryDestroySelf()
    {
        if (markToDestroy)
        {
            UnParent();
            gameObject.SetActive(false);
        }
    }
}
