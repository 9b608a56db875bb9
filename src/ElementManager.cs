/*
 * Drives one movable puzzle block. Awake caches the child wall, pin, corridor, line and pattern
 * components. Game_Manager then hands it swipe directions, which become a tweened move or a
 * blocked shake, and taps, which become a quarter turn or a switch-button press. Every move or
 * turn first detaches pins and clears pattern state through FirstCheckAndUnhighlight, then tweens
 * the transform; on completion it reattaches pins and asks SolutionManager to check the board.
 * Game_Manager's pause flag is shared state: Check, Rotate and PressSwitchButton set it, and tween
 * completion callbacks clear it, so input is ignored while a tween runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using UnityEngine.UI;
using DG.Tweening;


[Serializable]
public class ElementManager : MonoBehaviour
{
    /// <summary>
    /// The visible child named "LookMesh". Its Renderer gets the material swaps, and only it is
    /// shaken when a move is blocked, so the block's own position never changes on a failed swipe.
    /// </summary>
    public Transform lookMesh;
    public WallManager[] wallManagers;
    public PinManager[] pinManagers;
    public CorridorManager[] corridorManagers;
    public Game_Manager gameManager;
    public LinesManager[] linesManagers;
    private SolutionManager solutionManager;
    private PatternChecker[] patternCheckers;

    public bool canRotateAll = false;
    public bool rotateWithPin = false;
    public bool noLines = false;

    public Material basicMaterial;
    public Material higlightMaterial;
    private Renderer renderer;

    private bool isSelected = false;
    private int layerMaskElement = 512;

    public bool isRotator = false;

    /// <summary>
    /// Set in Start when a SwitchButton child exists; Game_Manager reads it through IsSwitchButton
    /// to decide what a tap does.
    /// </summary>
    private bool iSswitchButton = false;
    private Connector[] connectors;
    private float snapTo;
    private SwitchButton switchButton;

    /// <summary>
    /// Rest depth of the button, captured on each press so the press tween can return the button
    /// exactly there.
    /// </summary>
    private float switchButtonZ;
    /// <summary>
    /// Units per second, copied from Game_Manager in Awake; Move divides the distance by it to get
    /// the tween duration.
    /// </summary>
    private float moveSpeed;
    private Transform switchButtonTransform;

    private void Awake()
    {        
        connectors = GetComponentsInChildren<Connector>();
        if (noLines)
        {
            for (int i = 0; i < connectors.Length; i++)
            {
                connectors[i].gameObject.SetActive(false);
            }
        }
        // These loads overwrite any materials assigned in the inspector.
        basicMaterial = Resources.Load("Materials/White_Box", typeof(Material)) as Material;
        higlightMaterial = Resources.Load("Materials/White_Box_Pressed", typeof(Material)) as Material;
        lookMesh = transform.Find("LookMesh");
        // Awake needs a Game_Manager in the scene and a LookMesh child, because moveSpeed and
        // renderer are read from them straight away.
        gameManager = FindObjectOfType<Game_Manager>();
        wallManagers = GetComponentsInChildren<WallManager>();
        pinManagers = GetComponentsInChildren<PinManager>();
        moveSpeed = gameManager.GetMoveSpeed();
        corridorManagers = GetComponentsInChildren<CorridorManager>();
        linesManagers = GetComponentsInChildren<LinesManager>();
        solutionManager = FindObjectOfType<SolutionManager>();
        patternCheckers = GetComponentsInChildren<PatternChecker>();
        renderer = lookMesh.GetComponent<Renderer>();

        // Only z is forced to 0.12; x and y keep their scene placement.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.12f);
    }

    // Start is called before the first frame update
    void Start()
    {        
        // PressSwitchButton uses switchButtonTransform and needs this lookup to have found a
        // SwitchButton.
        if (transform.GetComponentInChildren<SwitchButton>() != null) 
        {
            switchButton = transform.GetComponentInChildren<SwitchButton>();
            iSswitchButton = true;
            switchButtonTransform = switchButton.GetButtonTransform();
        }
    }

    /// <summary>
    /// Queries the children on each call instead of returning the arrays cached in Awake, so
    /// components added later are included.
    /// </summary>
    public PatternChecker[] GetPatternCheckers()
    {
        return GetComponentsInChildren<PatternChecker>();
    }

    public WallManager[] GetWallManagers()
    {
        return GetComponentsInChildren<WallManager>();
    }

    /// <summary>
    /// Re-queries the children rather than trusting the Awake cache, updates pattern and wall
    /// sides, then turns the block instantly. Pins are detached around the turn so they keep their
    /// world position and rejoin afterwards.
    /// </summary>
    public void RotateEditor()
    {
        patternCheckers = GetComponentsInChildren<PatternChecker>();
        wallManagers = GetComponentsInChildren<WallManager>();
        pinManagers = GetComponentsInChildren<PinManager>();

        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].ChangePatternAfterRotationEditor();
        }
        for (int i = 0; i < wallManagers.Length; i++)
        {
            wallManagers[i].ChangeSidesAfterRotationEditor();
        }
        for (int i = 0; i < pinManagers.Length; i++)
        {
            pinManagers[i].UnParentEditor();
        }

        // Subtracts 90 degrees around z in one step, the same quarter turn that Rotate and
        // RotateAll tween.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - 90);

        for (int i = 0; i < pinManagers.Length; i++)
        {
            pinManagers[i].GoBackToParent();
        }
    }

    public bool IsSwitchButton()
    {
        return iSswitchButton;
    }

    public bool isNoLine()
    {
        return noLines;
    }

    public bool IsRotator()
    {
        return isRotator;
    }

    /// <summary>
    /// Tweened quarter turn that does nothing unless canRotateAll is set. Unlike Rotate, it never
    /// touches the pause flag.
    /// </summary>
    public void RotateAll()
    {
        if (!canRotateAll) return;
        Sequence sequence = DOTween.Sequence();

        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].ChangePatternAfterRotation();
        }
        for (int i = 0; i < wallManagers.Length; i++)
        {
            wallManagers[i].ChangeSidesAfterRotation();
        }
        // With rotateWithPin the pins stay attached and run their own RotateAllPins; without it
        // they are detached so the turn leaves them in place.
        if (!rotateWithPin)
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].UnParent();
            }
        }
        else
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].RotateAllPins();
            }
        }
        FirstCheckAndUnhighlight();

        // LocalAxisAdd adds -90 to the current angle instead of setting an absolute one, so each
        // call keeps turning; the tween lasts 0.34 s.
        transform.DOLocalRotate(new Vector3(0, 0, -90), 0.34f, RotateMode.LocalAxisAdd).OnComplete(SnapRotateAll);
    }

    /// <summary>
    /// Tap-triggered quarter turn. It pauses input first, and SnapRotate, run on tween completion,
    /// resumes it.
    /// </summary>
    public void Rotate()
    {
        MasterAudio.PlaySound("block-rotate");
        gameManager.Pause(true);
        Sequence sequence = DOTween.Sequence();

        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].ChangePatternAfterRotation();
        }
        for (int i = 0; i < wallManagers.Length; i++)
        {
            wallManagers[i].ChangeSidesAfterRotation();
        }
        for (int i = 0; i < pinManagers.Length; i++)
        {
            pinManagers[i].UnParent();
        }
        FirstCheckAndUnhighlight();

        transform.DOLocalRotate(new Vector3(0, 0, -90), 0.08f, RotateMode.LocalAxisAdd).OnComplete(SnapRotate);
    }
    /// <summary>
    /// Runs after the 0.08 s turn: re-checks the solution and win state, reattaches the pins
    /// detached in Rotate, and lifts the pause.
    /// </summary>
    public void SnapRotate()
    {
        solutionManager.Check();
        solutionManager.IsWin();
        for (int i = 0; i < pinManagers.Length; i++)
        {
            pinManagers[i].GoBackToParent();
        }
        gameManager.Pause(false);
    }

    /// <summary>
    /// Uses Check2 instead of Check plus IsWin, and reattaches pins only when RotateAll detached
    /// them.
    /// </summary>
    public void SnapRotateAll()
    {
        solutionManager.Check2();
        if (!rotateWithPin)
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].GoBackToParent();
            }
        }
    }

    /// <summary>
    /// Sinks the button 1.9 units along local z in 0.1 s, then PressSwitchButtonComplete raises it
    /// back in 0.05 s. When Press returns true, neither step schedules an unpause.
    /// </summary>
    public void PressSwitchButton()
    {
        gameManager.Pause(true);
        switchButtonZ = switchButtonTransform.localPosition.z;
        if (switchButton.Press())
        {
            switchButtonTransform.DOLocalMoveZ(switchButtonZ + 1.9f, 0.1f).OnComplete(() => PressSwitchButtonComplete(false));
        }
        else
        {
            switchButtonTransform.DOLocalMoveZ(switchButtonZ + 1.9f, 0.1f).OnComplete(() => PressSwitchButtonComplete(true));
        }
    }

    /// <summary>
    /// The flag only decides whether Unpouse runs once the button is back at switchButtonZ.
    /// </summary>
    public void PressSwitchButtonComplete(bool areWeUnpousing)
    {
        if (areWeUnpousing)
        {
            switchButtonTransform.DOLocalMoveZ(switchButtonZ, 0.05f).OnComplete(Unpouse);
        }
        else
        {
            switchButtonTransform.DOLocalMoveZ(switchButtonZ, 0.05f);
        }
    }

    /// <summary>
    /// Swaps the LookMesh material. For noLines blocks it also forwards the state to each
    /// LinesManager; the empty-array guard just skips an empty loop.
    /// </summary>
    public void Highlight(bool highlight, bool endSound)
    {
        if (highlight)
        {
            renderer.material = higlightMaterial;
            if (noLines)
            {
                if (linesManagers.Length != 0)
                {
                    for (int i = 0; i < linesManagers.Length; i++)
                    {
                        linesManagers[i].HighlightNoLines(true);
                    }
                }
            }
        }
        else
        {
            renderer.material = basicMaterial;
            if (noLines)
            {
                if (linesManagers.Length != 0)
                {
                    for (int i = 0; i < linesManagers.Length; i++)
                    {
                        linesManagers[i].HighlightNoLines(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skips the end animation when a BlockerManager on this object reports it is blocked. The
    /// coroutine is started by name with delay as its argument.
    /// </summary>
    public void EndAnimation(float delay)
    {
        if (GetComponent<BlockerManager>() != null && GetComponent<BlockerManager>().IsBlocked()) return;
        StartCoroutine("Fade", delay);
    }

    /// <summary>
    /// After the delay, a 5-loop sequence lifts the block to local z -1.5 and back to 0, 0.15 s
    /// each way, highlighting on the way out and clearing on the way back.
    /// </summary>
    IEnumerator Fade(float delay)
    {
        yield return new WaitForSeconds(delay);
        Sequence endSeq = DOTween.Sequence().SetLoops(5);
        endSeq.Append(transform.DOLocalMoveZ(-1.5f, 0.15f).OnComplete(()=> Highlight(true, true)));
        endSeq.Append(transform.DOLocalMoveZ(0, 0.15f).OnComplete(() => Highlight(false, true)));
    }

    private void PlayClick()
    {

    }

    /// <summary>
    /// Tries to move the block in a swipe direction and returns whether it moved. The allowed
    /// distance is the smallest one any wall or pin reports. Zero shakes the mesh; any other value
    /// moves the block that many units. Pause is set here and cleared by Unpouse, either at the end
    /// of the shake or in AfterMove.
    /// </summary>
    public bool Check(Direction direction)
    {
        gameManager.Pause(true);
        pinManagers = GetComponentsInChildren<PinManager>();

        Vector3 moveDirection = new Vector3(0, 0, 0);


        // A direction other than these four leaves a zero vector.
        if (direction == Direction.Right) moveDirection = new Vector3(1, 0, 0);
        if (direction == Direction.Left) moveDirection = new Vector3(-1, 0, 0);
        if (direction == Direction.Up) moveDirection = new Vector3(0, 1, 0);
        if (direction == Direction.Down) moveDirection = new Vector3(0, -1, 0);

        // 999 stands for "no limit". If there are no walls and no pins, the block moves 999 units.
        int minDistance = 999;
        int distance1 = 999;
        int distance2 = 999;

        //Walls
        distance1 = CheckWalls(direction);

        //Pins
        if (pinManagers.Length != 0)
        {
            // Pin managers are re-queried above, so pins added or destroyed since Awake are
            // counted. Each pin also runs CheckHole for the same direction.
            distance2 = CheckPin(direction);
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].CheckHole(direction);
            }
        }

        if (distance1 < minDistance) minDistance = distance1;
        if (distance2 < minDistance) minDistance = distance2;

        // Example: walls report 3 and a pin reports 0, so minDistance is 0, the mesh shakes and
        // Check returns false.
        if (minDistance == 0)
        {
            ShakeMesh(direction);
        }
        else Move(moveDirection, minDistance);
        if (minDistance == 0) { return false; }
        else { return true; }
    }

    private void ShakeLines(Direction direction)
    {
        if (linesManagers.Length != 0)
        {
            for (int i = 0; i < linesManagers.Length; i++)
            {
                linesManagers[i].ShakeLines(direction);
            }
        }
    }

    /// <summary>
    /// Pushes LookMesh 0.7 units toward the swipe with a bounce ease over 0.2 s, then back in 0.1
    /// s; the sequence completion unpauses input. The lines shake alongside.
    /// </summary>
    private void ShakeMesh(Direction direction)
    {
        MasterAudio.PlaySound("block-blocked");
        Vector3 target = lookMesh.transform.position;
        Sequence sequence = DOTween.Sequence();

        ShakeLines(direction);

        if (direction == Direction.Up)
        {
            sequence.Append(lookMesh.DOMove(target + new Vector3(0, 0.7f, 0), 0.2f)).SetEase(Ease.OutBounce);
            sequence.Append(lookMesh.DOMove(target, 0.1f)).OnComplete(Unpouse);
        }
        if (direction == Direction.Down)
        {
            sequence.Append(lookMesh.DOMove(target + new Vector3(0, -0.7f, 0), 0.2f)).SetEase(Ease.OutBounce);
            sequence.Append(lookMesh.DOMove(target, 0.1f)).OnComplete(Unpouse);
        }
        if (direction == Direction.Left)
        {
            sequence.Append(lookMesh.DOMove(target + new Vector3(-0.7f, 0, 0), 0.2f)).SetEase(Ease.OutBounce);
            sequence.Append(lookMesh.DOMove(target, 0.1f)).OnComplete(Unpouse);
        }
        if (direction == Direction.Right)
        {
            sequence.Append(lookMesh.DOMove(target + new Vector3(+0.7f, 0, 0), 0.2f)).SetEase(Ease.OutBounce);
            sequence.Append(lookMesh.DOMove(target, 0.1f)).OnComplete(Unpouse);
        }
    }

    /// <summary>
    /// Blocks carrying a BlockerManager get the big move sound. Pins are detached first so the
    /// tween leaves them where they are until AfterMove reattaches them.
    /// </summary>
    private void Move(Vector3 moveDirection, int distance)
    {
        if (GetComponent<BlockerManager>())
        {
            MasterAudio.PlaySound("block-move-big");

        }
        else
        {
            MasterAudio.PlaySound("block-move-small");
        }

        if (pinManagers.Length != 0)
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].UnParent();
            }
        }
        FirstCheckAndUnhighlight();
        // Duration is distance over moveSpeed. With the Game_Manager speed of 60, a 3-unit move
        // takes 0.05 s. AfterMove receives the same distance.
        transform.DOMove(transform.position + moveDirection * distance, distance / moveSpeed).OnComplete(()=> AfterMove(distance));
    }

    /// <summary>
    /// Resets corridor closure flags and the solution highlight, then pattern state, before the
    /// block leaves its cell. noLines blocks skip all of it.
    /// </summary>
    public void FirstCheckAndUnhighlight()
    {
        if (noLines) return;
        for (int i = 0; i < corridorManagers.Length; i++)
        {
            corridorManagers[i].ConnectionsCantBeClosed();
            corridorManagers[i].SetInClosedPattern(false);
        }
        solutionManager.UnHiglightUnconnected();
        FirstCheckAndUnpattern();
    }
    public void FirstCheckAndUnpattern()
    {
        if (noLines) return;
        for (int i = 0; i < patternCheckers.Length; i++)
        {
            patternCheckers[i].FirstCheck();
        }
    }
	
    void Unpouse()
    {
        gameManager.Pause(false);
    }
	
    IEnumerator UnpouseDelay()
    {
        yield return new WaitForSeconds(0.1f);
        gameManager.Pause(false);
    }
	
    /// <summary>
    /// Pins are reattached before TryDestroySelf runs, so each pin decides from its post-move
    /// parent and position. The solution and win checks follow, and input is unpaused last.
    /// </summary>
    void AfterMove(int distance)
    {
        if (pinManagers.Length != 0)
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].GoBackToParent();
            }
        }

        if (pinManagers.Length != 0)
        {
            for (int i = 0; i < pinManagers.Length; i++)
            {
                pinManagers[i].TryDestroySelf();
            }
        }

        solutionManager.Check();
        solutionManager.IsWin();

        Unpouse();
    }

    /// <summary>
    /// Smallest distance any wall reports for the direction, or 999 when there are no walls.
    /// </summary>
    int CheckWalls(Direction direction)
    {
        float minDistance = 999;
        for (int i = 0; i < wallManagers.Length; i++)
        {
            int temp = wallManagers[i].CheckWalls(direction);
            if (temp < minDistance) { minDistance = temp; }
        }
        return (int)minDistance;
    }

    /// <summary>
    /// Same minimum over the pins. Check calls it only when at least one pin exists.
    /// </summary>
    int CheckPin(Direction direction)
    {
        float minDistance = 999;
        for (int i = 0; i < pinManagers.Length; i++)
        {
            int temp = pinManagers[i].Check(direction);
            if (temp < minDistance) { minDistance = temp; }
        }
        return (int)minDistance;
    }
}
