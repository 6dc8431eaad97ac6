/*
 * When the game starts, builds the current level from its saved data. If the level has no data, it
 * stops and the Maze stays empty. Otherwise it sets the Maze size before CreateMazeCellMatrix
 * reads it, lays out blank cells, and then has MazeModer apply walls, redraw, add colliders, place
 * both runners in the two colours, and add doors, keys, bombs and saws.
 */
using UnityEngine;

/// <summary>
/// The game's start: builds the current level from its data through MazeModer.
/// </summary>
public class GameManager : MonoBehaviour
{
    public Color firstMazeRunnerColor = new Color(1, 0, 0);
    public Color secondMazeRunnerColor = new Color(0, 0, 1);

    void Start()
    {
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        // When the level has no data, GetMazeData logs a message and returns null, and no cells
        // are laid out, as AMissingLevelOnlyLogs checks.
        if (mazeData == null)
        {
            return;
        }
        Maze.instance.column = mazeData.column;
        Maze.instance.row = mazeData.row;
        GetComponent<BlankMazeGenerator>().CreateMazeCellMatrix();

        MazeModer mazeModer = GetComponent<MazeModer>();
        mazeModer.InitializeMazeMatrixModer();
        mazeModer.CreateWallFromMazeData(mazeData.mazeCells);
        mazeModer.RefreshMaze();
        mazeModer.CreateWallColliderFromMazeData(mazeData.mazeCells);
        mazeModer.PutMazeRunnerIntoMaze(mazeData, firstMazeRunnerColor, secondMazeRunnerColor);
        mazeModer.CreateLockedDoor(mazeData);
        mazeModer.CreateKey(mazeData);
        mazeModer.CreateBomb(mazeData);
        mazeModer.CreateWallSaw(mazeData.wallSaws);
        mazeModer.CreatePathSaw(mazeData.pathSaws);
    }
}
