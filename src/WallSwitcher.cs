using UnityEngine;
using DG.Tweening;

/// <summary>
/// A cable (layer 14) that drives one wall between two places. Go moves the wall to its other place;
/// the game stays paused until the move ends. A press that reaches several cables ends once: a move
/// that ends after the level is already ending does nothing more.
/// </summary>
public class WallSwitcher : MonoBehaviour
{
    public Transform wall;
    public Vector3 offset;

    private bool isMoved = false;
    private Game_Manager gameManager;
    private SolutionManager solutionManager;
    private LevelManager levelManager;

    void Awake()
    {
        gameManager = FindObjectOfType<Game_Manager>();
        solutionManager = FindObjectOfType<SolutionManager>();
        levelManager = FindObjectOfType<LevelManager>();
    }

    public void Go()
    {
        Vector3 target = isMoved ? wall.position - offset : wall.position + offset;
        isMoved = !isMoved;
        wall.DOMove(target, 0.2f).OnComplete(AfterMove);
    }

    void AfterMove()
    {
        if (levelManager.IsLevelEnding())
        {
            return;
        }
        solutionManager.Check();
        if (!solutionManager.IsWin())
        {
            gameManager.Pause(false);
        }
    }
}
