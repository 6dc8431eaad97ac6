/*
 * Represents one maze cell. It draws its four wall flags as pooled wall objects and can put a door
 * on one side or a key at its centre. It also edits the current level's MazeData asset for items
 * placed at its own grid position. That position is read from the GameObject name: after splitting
 * at '_', the second part is the column and the third is the row. Each Add*Here method calls the
 * matching Remove*Here before appending its new entry. SaveWall copies the flags into the asset's
 * flat cell array. ResetCell turns the cell back into a blank, fully walled cell so it can be
 * reused.
 */
using BRIVONOR;
using UnityEngine;

public class MazeCell : BaseMonoBehaviour
{
    /// <summary>
    /// Read and set by MazeModer's IsVisitedCell and MarkVisitedCell; ResetCell sets it back to
    /// false.
    /// </summary>
    public bool isVisited;
    /// <summary>
    /// A true flag means a wall is present. InitializeCell draws one wall for each true flag, and
    /// MazeModer's wall setters keep the neighbouring cell's matching flag in step.
    /// </summary>
    public bool wallTop = true;
    public bool wallLeft = true;
    public bool wallRight = true;
    public bool wallBottom = true;

    /// <summary>
    /// These values are shared by every cell. CreateWall scales a wall to (cellSize / 0.08,
    /// wallSize) = (6.5, 1.5), and MazeModer uses wallSize * 0.08 = 0.12 as the wall thickness in
    /// world units.
    /// </summary>
    public static float cellSize = 0.52f;
    public static float wallSize = 1.5f;

    /// <summary>
    /// Only adds walls and never removes old ones; ResetCell is what deactivates earlier children.
    /// Each wall sits half a cell (0.26) from the centre, rotated 0 for top, 180 for bottom, 90 for
    /// left and -90 for right.
    /// </summary>
    public void InitializeCell()
    {
        if (wallTop)
        {
            CreateWall(new Vector2(0, cellSize / 2), 0);
        }
        if (wallBottom)
        {
            CreateWall(new Vector2(0, -cellSize / 2), 180);
        }
        if (wallLeft)
        {
            CreateWall(new Vector2(-cellSize / 2, 0), 90);
        }
        if (wallRight)
        {
            CreateWall(new Vector2(cellSize / 2, 0), -90);
        }
    }
    /// <summary>
    /// Builds a wall on the chosen side using the same offsets and rotations as InitializeCell,
    /// then attaches a DoorScript carrying the code and auto flag. That extra component is what
    /// ResetCell later looks for and removes.
    /// </summary>
    public void CreateLockedDoor(Direction direction, int code, bool isAutoDoor)
    {
        Transform wall = null;
        if (direction == Direction.Top)
        {
            wall = CreateWall(new Vector2(0, cellSize / 2), 0);
        }
        if (direction == Direction.Bot)
        {
            wall = CreateWall(new Vector2(0, -cellSize / 2), 180);
        }
        if (direction == Direction.Left)
        {
            wall = CreateWall(new Vector2(-cellSize / 2, 0), 90);
        }
        if (direction == Direction.Right)
        {
            wall = CreateWall(new Vector2(cellSize / 2, 0), -90);
        }

        wall.gameObject.AddComponent<DoorScript>();
        wall.GetComponent<DoorScript>().doorCode = code;
        wall.GetComponent<DoorScript>().isAutoDoor = isAutoDoor;
    }
    /// <summary>
    /// Places a pooled key at the cell centre as a child and copies the code into its KeyScript.
    /// </summary>
    public void CreateKey(int code)
    {
        Transform key = PoolingHelper.SpawnObject(ObjectPoolID.Key).transform;
        key.SetParent(t_transform);
        key.localPosition = Vector3.zero;
        key.gameObject.GetComponent<KeyScript>().code = code;
    }
    /// <summary>
    /// Children are deactivated rather than destroyed, so the pool can hand them out again. The
    /// DoorScript added by CreateLockedDoor is removed so a reused wall stops acting as a door;
    /// Unity's Destroy on a component takes effect at the end of the frame.
    /// </summary>
    public void ResetCell()
    {
        wallTop = true;
        wallLeft = true;
        wallRight = true;
        wallBottom = true;
        isVisited = false;
        for (int i = 0; i < t_transform.childCount; i++)
        {
            if (t_transform.GetChild(i).gameObject.GetComponent<DoorScript>())
            {
                Destroy(t_transform.GetChild(i).gameObject.GetComponent<DoorScript>());
            }
            t_transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Example: the top wall gets local position (0, 0.26), rotation 0 and scale (6.5, 1.5). The
    /// transform is returned so CreateLockedDoor can add components to it.
    /// </summary>
    private Transform CreateWall(Vector2 pos, float rotation)
    {
        Transform wall = PoolingHelper.SpawnObject(ObjectPoolID.Wall).transform;
        wall.SetParent(t_transform);
        wall.localPosition = pos;
        wall.SetLocalRotationZ( rotation );
        wall.SetScaleXY( cellSize/0.08f, wallSize);
        return wall;
    }

    /// <summary>
    /// GetMazeData returns null when no asset exists for the level, and the field assignments here
    /// would then throw.
    /// </summary>
    public void SetFirstMazeRunnerInHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        mazeData.MR1Col = col;
        mazeData.MR1Row = row;
    }
    public void SetSecondMazeRunnerInHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        mazeData.MR2Col = col;
        mazeData.MR2Row = row;
    }

    /// <summary>
    /// Scans lockDoors and replaces the array with the result of RemoveAt for an entry whose
    /// doorPos equals this cell. Matching is by position only, so the door's direction is ignored.
    /// </summary>
    public void RemoveDoorHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        for (int i = 0; i < mazeData.lockDoors.Length; i++)
        {
            if (mazeData.lockDoors[i].doorPos.col == col && mazeData.lockDoors[i].doorPos.row == row)
            {
                mazeData.lockDoors = mazeData.lockDoors.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Removes any door already stored for this cell before appending. For example, cell (2,4) with
    /// direction Left and code 7 stores LockDoor((2,4), Left, 7, isAuto).
    /// </summary>
    public void AddDoorHere(Direction direction, int code, bool isAuto)
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        RemoveDoorHere();
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        LockDoor lockDoor = new LockDoor(new MazeCellPos(col,row), direction, code, isAuto);
        mazeData.lockDoors = mazeData.lockDoors.AddElement(lockDoor);
    }

    /// <summary>
    /// Same matching pattern as RemoveDoorHere, applied to keys.keyPos.
    /// </summary>
    public void RemoveKeyHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        for (int i = 0; i < mazeData.keys.Length; i++)
        {
            if (mazeData.keys[i].keyPos.col == col && mazeData.keys[i].keyPos.row == row)
            {
                mazeData.keys = mazeData.keys.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Keys are stored as a position plus a code; the code is later copied into the spawned key by
    /// MazeCell.CreateKey.
    /// </summary>
    public void AddKeyHere(int keyCode)
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        RemoveKeyHere();
        Key key = new Key(new MazeCellPos(col, row), keyCode);
        mazeData.keys = mazeData.keys.AddElement(key);
    }

    /// <summary>
    /// Bombs are stored only as cell positions, so removing one means matching col and row.
    /// </summary>
    public void RemoveBombHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        for (int i = 0; i < mazeData.bombPos.Length; i++)
        {
            if (mazeData.bombPos[i].col == col && mazeData.bombPos[i].row == row)
            {
                mazeData.bombPos = mazeData.bombPos.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// RemoveBombHere runs first and looks up the position on its own.
    /// </summary>
    public void AddBombHere()
    {
        RemoveBombHere();
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        MazeCellPos pos = new MazeCellPos(col, row);
        mazeData.bombPos = mazeData.bombPos.AddElement(pos);
    }

    /// <summary>
    /// Wall saws are matched by their start cell only.
    /// </summary>
    public void RemoveWallSawHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        for (int i = 0; i < mazeData.wallSaws.Length; i++)
        {
            if (mazeData.wallSaws[i].startCell.col == col && mazeData.wallSaws[i].startCell.row == row)
            {
                mazeData.wallSaws = mazeData.wallSaws.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Stores a PatrolSaw that starts at this cell. MazeModer.CreateWallSaw later turns the range,
    /// direction and speed into patrol points.
    /// </summary>
    public void AddWallSawHere(Direction direction,int partrolRange,float speed)
    {
        RemoveWallSawHere();
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        PatrolSaw patrolSaw = new PatrolSaw(new MazeCellPos(col, row), partrolRange, direction,speed);
        mazeData.wallSaws = mazeData.wallSaws.AddElement(patrolSaw);
    }

    /// <summary>
    /// Works like RemoveWallSawHere, but on the separate pathSaws array.
    /// </summary>
    public void RemovePathSawHere()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        for (int i = 0; i < mazeData.pathSaws.Length; i++)
        {
            if (mazeData.pathSaws[i].startCell.col == col && mazeData.pathSaws[i].startCell.row == row)
            {
                mazeData.pathSaws = mazeData.pathSaws.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Uses the same PatrolSaw struct as wall saws. MazeModer.CreatePathSaw interprets it
    /// differently, moving the saw from the cell centre instead of along a wall.
    /// </summary>
    public void AddPathSawHere(Direction direction, int partrolRange, float speed)
    {
        RemovePathSawHere();
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        PatrolSaw patrolSaw = new PatrolSaw(new MazeCellPos(col, row), partrolRange, direction, speed);
        mazeData.pathSaws = mazeData.pathSaws.AddElement(patrolSaw);
    }

    /// <summary>
    /// For a name that splits into [prefix, "3", "5"], this gives col 3 and row 5. int.Parse throws
    /// on a non-numeric part, and the indexing throws if there are fewer than three parts.
    /// </summary>
    private void GetMazeCellIndex(out int col, out int row)
    {
        string[] indexes = this.gameObject.name.Split('_');
        col = int.Parse(indexes[1]);
        row = int.Parse(indexes[2]);
    }


    /// <summary>
    /// Writes to the flat column-major index col * Maze.instance.row + row. For example, with 5
    /// rows, cell (2,3) maps to 13. Unlike ClearMazeDataExceptWall, this method does not call
    /// RefreshAssets.
    /// </summary>
    public void SaveWall()
    {
        int col, row;
        GetMazeCellIndex(out col, out row);
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        int index = col * Maze.instance.row + row;
        mazeData.mazeCells[index].wallBot = wallBottom;
        mazeData.mazeCells[index].wallTop = wallTop;
        mazeData.mazeCells[index].wallLeft = wallLeft;
        mazeData.mazeCells[index].wallRight = wallRight;

        Debug.Log(col * Maze.instance.row + row);

    }


}

/// <summary>
/// A column and row pair used by the asset data to locate items; it is serialized inside MazeData.
/// </summary>
[System.Serializable]
public struct MazeCellPos
{
    public int col;
    public int row;
    public MazeCellPos(int c, int r)
    {
        col = c;
        row = r;
    }
}
