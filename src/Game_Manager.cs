/*
 * Reads mouse button 0 each frame and routes it to puzzle blocks. A press picks an ElementManager
 * or an outsider button by raycast. Dragging past a threshold turns the drag angle into a
 * Direction and calls Check once. A press released before the threshold triggers Rotate or
 * PressSwitchButton. While paused is set, or LevelManager reports the level ending, Update ignores
 * all input. pickedElementManager, isElementClicked and the outsider flags carry state between the
 * down, hold and up phases of one gesture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DarkTonic.MasterAudio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game_Manager : MonoBehaviour
{
    private Vector2 firstPressPos;
    private Vector2 currentSwipe;
    private Vector2 secondPressPos;

    public bool isElementClicked = false;

    RaycastHit hit;

    private RaycastHit hitInfo;
    /// <summary>
    /// Layer bit masks: 256 is layer 8, used for blocks, and 32768 is layer 15, searched when a
    /// press hits nothing else.
    /// </summary>
    private int layerMaskElement = 256;
    private int layerMaskBigCollider = 32768;

    public ElementManager pickedElementManager = null;

    private Camera mainCam;
    private LevelManager levelManager;

    private Vector3 touchDownPosition;
    private Vector3 currentMousePos;
    public bool paused = false;

    private bool swiped = false;

    private bool switchOutsiderClicked;
    private bool rotateOutsiderClicked;

    /// <summary>
    /// Units per second that every ElementManager reads in Awake to time its moves.
    /// </summary>
    private float moveSpeed = 60;

    /// <summary>
    /// Replaced by 0.045 in Awake. It is compared with distances in viewport coordinates, where the
    /// screen spans 0 to 1.
    /// </summary>
    private float minSwipeLength = 1.21f;
    private float radAngle;
    private float degAngle;
    private Direction currentDirection = Direction.Right;

    private SwitchButtonOutsider switchButtonOutsider;
    private RotateButtonOutsider rotateButtonOutsider;

    private bool tooShortSwipe = false;

    /// <summary>
    /// Angle boundaries in degrees between direction sectors. Awake sets them, overriding inspector
    /// values.
    /// </summary>
    public float swipeValueA;
    public float swipeValueB;
    private void Awake()
    {
        mainCam = Camera.main;
        levelManager = FindObjectOfType<LevelManager>();
        minSwipeLength = 0.045f;
        swipeValueA = 35;
        swipeValueB = 145;
    }

    public float GetMoveSpeed()
    {
        return moveSpeed;
    }

    bool CheckIsLevelEnding()
    {
        if (levelManager == null)
        {
            return false;
        }
        return levelManager.IsLevelEnding();
    }

    private void Update()
    {
        // While the level is ending or a block tween holds the pause, nothing is read, including
        // button releases.
        if (CheckIsLevelEnding())
            return;

        if (paused) return;

        if (Input.GetMouseButtonDown(0)) 
        {
            if (levelManager != null)
            {
                // A press outside any UI element closes the open menu. The press is still
                // processed as a game tap.
                if (levelManager.IsMenuOn() && !IsPointerOverUIObject())
                {
                    levelManager.TurnMenu(false);
                }
            }
            switchOutsiderClicked = false;
            rotateOutsiderClicked = false;
            touchDownPosition = mainCam.ScreenToViewportPoint(Input.mousePosition);

            bool clickToEmpty = true;

            // A block hit on the block layer takes priority. The outsider buttons are only looked
            // for when this ray misses.
            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMaskElement))
            {
                pickedElementManager = hit.transform.GetComponent<ElementManager>();
                pickedElementManager.Highlight(true, false);
                isElementClicked = true;
                MasterAudio.PlaySound("block-tap");
                clickToEmpty = false;
            }
            else
            {
                // Default-mask ray. An object carrying both outsider components sets both flags.
                if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
                {
                    if (hit.transform.GetComponent<SwitchButtonOutsider>() != null)
                    {
                        switchButtonOutsider = hit.transform.GetComponent<SwitchButtonOutsider>();
                        switchOutsiderClicked = true;
                        clickToEmpty = false;
                    }

                    if (hit.transform.GetComponent<RotateButtonOutsider>() != null)
                    {
                        rotateButtonOutsider = hit.transform.GetComponent<RotateButtonOutsider>();
                        rotateOutsiderClicked = true;
                        clickToEmpty = false;
                    }
                }
            }
            if (clickToEmpty)
            {
                RaycastHit[] hitCheck = Physics.RaycastAll(mainCam.ScreenPointToRay(Input.mousePosition),
                                        Mathf.Infinity, layerMaskBigCollider);

                // Exactly one hit is required; overlapping large colliders pick nothing. The
                // components are looked up on the collider's parent.
                if (hitCheck.Length == 1)
                {
                    for (int i = 0; i < hitCheck.Length; i++)
                    {
                        if (hitCheck[i].transform.parent.transform.GetComponent<ElementManager>() != null)
                        {
                            pickedElementManager = hitCheck[i].transform.parent.transform.GetComponent<ElementManager>();
                        }

                        if (hitCheck[i].transform.parent.transform.GetComponent<SwitchButtonOutsider>() != null)
                        {
                            switchButtonOutsider = hitCheck[i].transform.parent.transform.GetComponent<SwitchButtonOutsider>();
                            switchOutsiderClicked = true;
                        }

                        if (hitCheck[i].transform.parent.transform.GetComponent<RotateButtonOutsider>() != null)
                        {
                            rotateButtonOutsider = hitCheck[i].transform.parent.transform.GetComponent<RotateButtonOutsider>();
                            rotateOutsiderClicked = true;
                        }
                    }
                }
                if (pickedElementManager != null)
                {
                    pickedElementManager.Highlight(true, false);
                    isElementClicked = true;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (isElementClicked)
            {
                currentMousePos = mainCam.ScreenToViewportPoint(Input.mousePosition);
                // Atan2 gives -180 to 180 degrees once converted, measured from the press point to
                // the current pointer.
                radAngle = Mathf.Atan2(currentMousePos.y - touchDownPosition.y, currentMousePos.x - touchDownPosition.x);

                // Example: a drag from (0.50, 0.50) to (0.55, 0.55) covers about 0.071 > 0.045 at
                // 45 degrees, which falls in [35, 145) and means Up. A drag at -20 degrees means
                // Right.
                if (Vector2.Distance(touchDownPosition, currentMousePos) > minSwipeLength) // Due to clicking
                {
                    tooShortSwipe = false;
                    degAngle = radAngle * Mathf.Rad2Deg;

                    if (degAngle >= 0 && degAngle < swipeValueA)
                    {
                        currentDirection = Direction.Right;
                    }
                    else if (degAngle >= swipeValueA && degAngle < swipeValueB)
                    {
                        currentDirection = Direction.Up;
                    }
                    else if (degAngle >= swipeValueB && degAngle <= 180)
                    {
                        currentDirection = Direction.Left;
                    }
                    else if (degAngle >= -180 && degAngle < -swipeValueB)
                    {
                        currentDirection = Direction.Left;
                    }
                    else if (degAngle >= -swipeValueB && degAngle < -swipeValueA)
                    {
                        currentDirection = Direction.Down;
                    }
                    else if (degAngle >= -swipeValueA && degAngle < 0)
                    {
                        currentDirection = Direction.Right;
                    }
                    // The gesture ends as soon as one direction is resolved. Check runs once, the
                    // block is released, and the return skips this frame's release handling, so a
                    // swipe never also counts as a tap.
                    if (isElementClicked)
                    {
                        pickedElementManager.Check(currentDirection);
                        pickedElementManager.Highlight(false, false);
                        pickedElementManager = null;
                        isElementClicked = false;
                        return;
                    }
                }
                else
                {
                    // A held press still under the threshold is marked as a tap candidate for the
                    // release.
                    if (isElementClicked)
                    {
                        tooShortSwipe = true;
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (pickedElementManager != null)
            {
                // A tap can both rotate and press a switch if the block is both a rotator and a
                // switch.
                if (tooShortSwipe)
                {
                    if (pickedElementManager.IsRotator())
                    {
                        pickedElementManager.Rotate();
                    }
                    if (pickedElementManager.IsSwitchButton())
                    {
                        pickedElementManager.PressSwitchButton();
                    }
                }
            }

            if (switchOutsiderClicked)
            {
                switchButtonOutsider.Press();
            }

            if (rotateOutsiderClicked)
            {
                rotateButtonOutsider.Press();
            }

            if (pickedElementManager != null)
            {
                pickedElementManager.Highlight(false, false);
            }
            // Clears all gesture state, whatever happened, so the next press starts fresh.
            pickedElementManager = null;
            isElementClicked = false;
            rotateOutsiderClicked = false;
            switchOutsiderClicked = false;

        }
    }

    public bool IsPaused()
    {
        return paused;
    }

    public void Pause(bool p)
    {
        paused = p;
    }

    /// <summary>
    /// Raycasts the UI at the pointer through the current EventSystem and reports true if any UI
    /// element is hit.
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
