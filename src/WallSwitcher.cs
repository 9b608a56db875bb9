using UnityEngine;
using DG.Tweening;

/// <summary>
/// A cable (layer 14) that drives one wall between two places. Go moves the wall to its other place;
/// the game stays paused until the move ends.
/// </summary>
public class WallSwitcher : MonoBehaviour
{
    public Transform wall;
    public Vector3 offset;

    private bool isMoved = false;
    private Game_Manager gameManager;
    private SolutionManager solutionManager;

    void Awake()
    {
        gameManager = FindObjectOfType<Game_Manager>();
        solutionManager = FindObjectOfType<SolutionManager>();
    }

    public void Go()
    {
        Vector3 target = isMoved ? wall.position - offset : wall.position + offset;
        isMoved = !isMoved;
        wall.DOMove(target, 0.2f).OnComplete(AfterMove);
    }

    void AfterMove()
    {
        solutionManager.Check();
        if (!solutionManager.IsWin())
        {
            gameManager.Pause(false);
        }
    }
}
