/*
 * Describes one outer wall by the side it faces and measures, along that side, the distance to the
 * nearest other wall. The side turns a quarter clockwise on each rotation. The runtime rotation
 * also refreshes the cast direction, while the editor rotation changes only the side. CheckWalls
 * answers only for its own side and returns 999 otherwise.
 */
using UnityEngine;

[System.Serializable]

public class WallManager : MonoBehaviour

{   
    [SerializeField]
    public Direction side;

    private Vector3 checkingDirection;

    private float wallSize;

    private void Awake()
    {
        // wallSize is read once from the x scale, so later scaling does not change the cast width;
        // the collider is set to 0.95 by 0.9 by 1 in local units.
        wallSize = transform.localScale.x;
        GetComponent<BoxCollider>().size = new Vector3(0.95f,0.9f,1);
    }
    
    
    private void Start()
    {
        SetCheckingDirection();
    }


    /// <summary>
    /// Turns Up to Right, Right to Down, Down to Left and Left to Up; None logs an error and keeps
    /// the side.
    /// </summary>
    public void ChangeSidesAfterRotation()
    {
        if (side == Direction.Up)
        {
            side = Direction.Right;
        }
        else if (side == Direction.Right)
        {
            side = Direction.Down;
        }
        else if (side == Direction.Down)
        {
            side = Direction.Left;
        }
        else if (side == Direction.Left)
        {
            side = Direction.Up;
        }
        else
        {
            if (side == Direction.None)
            {
                Debug.LogError("no side");
            }
        }

        SetCheckingDirection();
    }

    public void ChangeSidesAfterRotationEditor()
    {
        if (side == Direction.Up)
        {
            side = Direction.Right;
        }
        else if (side == Direction.Right)
        {
            side = Direction.Down;
        }
        else if (side == Direction.Down)
        {
            side = Direction.Left;
        }
        else if (side == Direction.Left)
        {
            side = Direction.Up;
        }
        else
        {
            if (side == Direction.None)
            {
                Debug.LogError("no side");
            }
        }
    }

    /// <summary>
    /// Maps the side to a world axis; for None the previous direction is kept and an error is
    /// logged.
    /// </summary>
    private void SetCheckingDirection()
    {
        if (side == Direction.Up)
        {
            
            checkingDirection = new Vector3(0,1,0);
        }
        else if (side == Direction.Right)
        {
            checkingDirection = new Vector3(1,0,0);
        }
        else if (side == Direction.Down)
        {
            checkingDirection = new Vector3(0,-1,0);
        }
        else if (side == Direction.Left)
        {
            checkingDirection = new Vector3(-1,0,0);
        }
        else
        {
            if (side == Direction.None)
            {
                Debug.LogError("WALL SIDE NOT SET");
            }
        }

    }

    public int CheckWalls(Direction direction)
    {
            float distance = 999; 
            if (side == direction)
            {
                // The box is nearly as wide as the wall (wallSize 3 gives a half width of 1.45),
                // very thin on its second local axis and 2.3 deep. It is cast up to 200 units in
                // the wall's rotation.
                RaycastHit[] hits = Physics.BoxCastAll(transform.position, new Vector3(wallSize/2 - 0.05f, 0.01f, 2.3f), checkingDirection, transform.rotation, 200);
                for(int i = 0; i < hits.Length;i++)
                {
                    // Walls sharing this wall's parent are skipped so it does not measure its own
                    // element, and the nearest remaining hit is kept.
                    if (hits[i].transform.tag == "Wall" && (hits[i].transform.parent != transform.parent || hits[i].transform.parent == null))
                    {
                        if (hits[i].distance < distance )
                        {
                            distance = hits[i].distance;
                        }
                    }
                }
            }
            // The distance is truncated, so 2.8 becomes 2; 999 means no wall was found or the side
            // did not match.
            return (int)distance;
    }
}
