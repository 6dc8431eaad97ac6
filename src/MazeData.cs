/*
 * Defines the serializable ScriptableObject that stores one level: its size, per-cell wall flags,
 * two runner start cells and item lists. Wall flags live in a flat column-major array, where cell
 * (col,row) sits at col * row + row. MazeDataManager and MazeCell write it, and MazeModer reads it
 * to rebuild the scene.
 */
using UnityEngine;

[System.Serializable]
public class MazeData : ScriptableObject
{
    //maze's size
    public int column;
    /// <summary>
    /// Besides the maze height, this value is the stride of the mazeCells index.
    /// </summary>
    public int row;
    public float cellSize;
    public float wallSize;

    //maze's block
    public MazeCellData[] mazeCells;

    //maze runner
    public int MR1Col;
    /// <summary>
    /// MR1Col/MR1Row and MR2Col/MR2Row are the cells where MazeModer.PutMazeRunnerIntoMaze spawns
    /// the two runners.
    /// </summary>
    public int MR1Row;
    public int MR2Col;
    public int MR2Row;

    //maze's item


    public LockDoor[] lockDoors;
    public Key[] keys;
    /// <summary>
    /// Bombs have no settings beyond their cell.
    /// </summary>
    public MazeCellPos[] bombPos;
    /// <summary>
    /// Both saw arrays share one struct. Wall saws run along a wall edge, while path saws travel
    /// between cell centres.
    /// </summary>
    public PatrolSaw[] wallSaws;
    public PatrolSaw[] pathSaws;
}

[System.Serializable]
public struct LockDoor
{
    public MazeCellPos doorPos;
    public Direction doorDirection;
    public bool isAuto;
    public int doorCode;

    public LockDoor(MazeCellPos pos, Direction direction, int code, bool isAuto)
    {
        doorPos = pos;
        doorDirection = direction;
        doorCode = code;
        this.isAuto = isAuto;
    }
}
[System.Serializable]
public struct Key
{
    public MazeCellPos keyPos;
    public int keyCode;

    public Key(MazeCellPos pos, int code)
    {
        keyPos = pos;
        keyCode = code;
    }
}

[System.Serializable]
public struct PatrolSaw
{
    public MazeCellPos startCell;
    /// <summary>
    /// Counted in cells. MazeModer turns it into a world distance that accounts for the overlap of
    /// shared walls.
    /// </summary>
    public int partrolRange;
    public Direction patrolDirection;
    public float speed;

    public PatrolSaw(MazeCellPos startCellPos, int range, Direction patrolDirection, float speed)
    {
        startCell = startCellPos;
        partrolRange = range;
        this.patrolDirection = patrolDirection;
        this.speed = speed;
    }
}

/// <summary>
/// In MazeModer's grid, Top points to row - 1 and Bot to row + 1. In MazeCell's local space, Top is
/// +y.
/// </summary>
public enum Direction
{
    Top,
    Bot,
    Left,
    Right
}

/// <summary>
/// Stored per cell in column-major order; a true value means the wall exists.
/// </summary>
[System.Serializable]
public struct MazeCellData
{
    public bool wallTop;
    public bool wallBot;
    public bool wallLeft;
    public bool wallRight;
}
