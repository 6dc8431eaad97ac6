/*
 * Edits and rebuilds a BlankMazeGenerator's cell grid, indexed [col,row], where a cell's top
 * neighbour is at row - 1. InitializeMazeMatrixModer must run first: it borrows the generator's
 * matrix and reads the size from Maze.instance. The wall setters keep both sides of a shared wall
 * in step. CreateWallFromMazeData restores the flags and RefreshMaze redraws them.
 * CreateWallColliderFromMazeData merges runs of walls into long colliders, and the other Create
 * methods spawn runners, doors, keys, bombs and saws from a MazeData.
 */
using UnityEngine;
using BRIVONOR;

/// <summary>
/// Lists the grid operations a maze builder needs: visiting cells, setting walls and redrawing.
/// </summary>
public interface IMazeModer
{
    void InitializeMazeMatrixModer();
    bool IsVisitedCell(int col, int row);
    void MarkVisitedCell(int col, int row);
    void SetCellWallTop(int col, int row, bool isOpen);
    void SetCellWallBot(int col, int row, bool isOpen);
    void SetCellWallRight(int col, int row, bool isOpen);
    void SetCellWallLeft(int col, int row, bool isOpen);
    void RefreshMaze();
}

public class MazeModer : MonoBehaviour, IMazeModer
{
    /// <summary>
    /// Both the grid and RefreshMaze's redraw come from this generator.
    /// </summary>
    private BlankMazeGenerator blankMaze;
    
    /// <summary>
    /// Holds the generator's own matrix rather than a copy, so every flag change here applies
    /// directly to the scene's cells.
    /// </summary>
    private MazeCell[,] mazeCells;

    /// <summary>
    /// Copied once at initialisation; GetMazeCell and CheckMazeMatrixRange both use these bounds.
    /// </summary>
    private int numRow;
    private int numCol;

    /// <summary>
    /// Until this method runs, mazeCells is null and the bounds are zero, so any other call fails.
    /// </summary>
    public void InitializeMazeMatrixModer()
    {
        blankMaze = GetComponent<BlankMazeGenerator>();
        mazeCells = blankMaze.mazeCellMatrix;
        numRow = Maze.instance.row;
        numCol = Maze.instance.column;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException outside the grid; GetMazeCell returns null instead.
    /// </summary>
    public bool IsVisitedCell(int col,int row)
    {
        CheckMazeMatrixRange(col, row);

        return mazeCells[col, row].isVisited;
    }

    public void MarkVisitedCell(int col, int row)
    {
        CheckMazeMatrixRange(col, row);

        mazeCells[col, row].isVisited = true;
    }

    /// <summary>
    /// isOpen is written as the wall flag itself, so passing true puts a wall there;
    /// ClearWallInsideMaze passes true to build the border. The cell above (row - 1) gets the same
    /// value on its bottom side, unless it lies outside the grid.
    /// </summary>
    public void SetCellWallTop(int col, int row, bool isOpen)
    {
        CheckMazeMatrixRange(col, row);

        mazeCells[col, row].wallTop = isOpen;
        if (GetMazeCell(col, row - 1) != null)
        {
            mazeCells[col, row - 1].wallBottom = isOpen;
        }
    }

    /// <summary>
    /// Mirrors onto the top side of the cell below (row + 1).
    /// </summary>
    public void SetCellWallBot(int col, int row, bool isOpen)
    {
        CheckMazeMatrixRange(col, row);

        mazeCells[col, row].wallBottom = isOpen;
        if (GetMazeCell(col, row + 1) != null)
        {
            mazeCells[col, row + 1].wallTop = isOpen;
        }
    }

    /// <summary>
    /// Mirrors onto the left side of the cell at col + 1.
    /// </summary>
    public void SetCellWallRight(int col, int row, bool isOpen)
    {
        CheckMazeMatrixRange(col, row);

        mazeCells[col, row].wallRight = isOpen;
        if (GetMazeCell(col + 1, row) != null)
        {
            mazeCells[col + 1, row].wallLeft = isOpen;
        }
    }

    /// <summary>
    /// Mirrors onto the right side of the cell at col - 1.
    /// </summary>
    public void SetCellWallLeft(int col, int row, bool isOpen)
    {
        CheckMazeMatrixRange(col, row);

        mazeCells[col, row].wallLeft = isOpen;
        if (GetMazeCell(col -1, row) != null)
        {
            mazeCells[col -1, row].wallRight = isOpen;
        }
    }

    /// <summary>
    /// Returns null instead of throwing, which lets the callers test whether a neighbour exists.
    /// </summary>
    public MazeCell GetMazeCell(int col, int row)
    {
        if (row >= numRow || row < 0 || col >= numCol || col < 0)
        {
            return null;
        }
        return mazeCells[col, row];
    }


    
    /// <summary>
    /// Flags change only the MazeCell fields; this call asks the generator to rebuild the wall
    /// objects from them.
    /// </summary>
    public void RefreshMaze()
    {
        blankMaze.CreateMazeCellMatrixWall();
    }

    /// <summary>
    /// Clears all four flags of every cell, then walls only the sides that face outside the grid.
    /// Each cell is cleared before its border walls are set, and the border setters find no
    /// neighbour to mirror, so later cells cannot undo them. On a 3x3 grid, the centre cell ends
    /// with no walls, and (0,0) keeps only its top and left.
    /// </summary>
    public void ClearWallInsideMaze()
    {
        for (int i = 0; i < numCol; i++)
        {
            for (int j = 0; j < numRow; j++)
            {
                ClearWall(mazeCells[i, j]);
                
                // Only edge cells can have a missing neighbour; the four null checks pick which
                // sides.
                if (i == 0 || i == numCol - 1 || j == 0 || j == numRow - 1)
                {
                    if (GetMazeCell(i, j - 1) == null)
                    {
                        SetCellWallTop(i, j, true);
                    }
                    if (GetMazeCell(i, j + 1) == null)
                    {
                        SetCellWallBot(i, j, true);
                    }
                    if (GetMazeCell(i + 1, j) == null)
                    {
                        SetCellWallRight(i, j, true);
                    }
                    if (GetMazeCell(i - 1, j) == null)
                    {
                        SetCellWallLeft(i,j, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The parameter hides the field, so this.mazeCells is the scene grid and mazeCells is the
    /// asset array. Only the right and bottom flags are copied, from index i * numRow + j. Top and
    /// left keep whatever the border pass gave them. For cells on the right or bottom edge, the
    /// copied value replaces the border wall set just before.
    /// </summary>
    public void CreateWallFromMazeData(MazeCellData[] mazeCells)
    {
        for (int i = 0; i < numCol; i++)
        {
            for (int j = 0; j < numRow; j++)
            {
                ClearWall(this.mazeCells[i, j]);

                if (i == 0 || i == numCol - 1 || j == 0 || j == numRow - 1)
                {
                    if (GetMazeCell(i, j - 1) == null)
                    {
                        SetCellWallTop(i, j, true);
                    }
                    if (GetMazeCell(i, j + 1) == null)
                    {
                        SetCellWallBot(i, j, true);
                    }
                    if (GetMazeCell(i + 1, j) == null)
                    {
                        SetCellWallRight(i, j, true);
                    }
                    if (GetMazeCell(i - 1, j) == null)
                    {
                        SetCellWallLeft(i, j, true);
                    }
                }
                this.mazeCells[i, j].wallRight = mazeCells[i * numRow + j].wallRight;
                this.mazeCells[i, j].wallBottom = mazeCells[i * numRow + j].wallBot;
            }
        }
    }

    /// <summary>
    /// After the four outer colliders, two passes merge runs of walls. The first covers every row
    /// except the last, scanning columns for consecutive wallBot flags. The second covers every
    /// column except the last, scanning rows for wallRight. Each run becomes one collider, so a
    /// line of three walls yields one piece, not three.
    /// </summary>
    public void CreateWallColliderFromMazeData(MazeCellData[] mazeCells)
    {
        // size is the wall thickness in world units (1.5 * 0.08 = 0.12); cellStep is the step
        // between neighbouring cells once the shared wall overlap is taken off (0.52 - 0.12 =
        // 0.40).
        float size = (MazeCell.wallSize * 0.08f);
        float cellStep = MazeCell.cellSize - size;
       
        //Create outside wall
        CreateWallCollider(  new Vector2(0,GetLenght(numRow / 2f) - size), GetLenght(numCol), size );
        // The top and bottom colliders sit at ±(GetLenght(numRow / 2) - size). With 10 rows that
        // is ±(2.12 - 0.12) = ±2.0, and each is GetLenght(numCol) wide.
        CreateWallCollider(new Vector2(0, -GetLenght(numRow / 2f) + size), GetLenght(numCol), size);
        CreateWallCollider(new Vector2(GetLenght(numCol / 2f) - size, 0), size, GetLenght(numRow));
        CreateWallCollider(new Vector2(-GetLenght(numCol / 2f) + size, 0), size, GetLenght(numRow));

        // count is the length of the current run of walls, in cells.
        int count = 0;
        for (int i = 0; i < numRow-1; i++)
        {
            for (int j = 0; j < numCol; j++)
            {
                // Column-major lookup: j is the column and i the row.
                if (mazeCells[j*numRow+i].wallBot == true)
                {
                    count++;
                }
                else if(count > 0)
                {
                    // The run ended at column j - 1, so it began at j - count. x is the run's
                    // midpoint, since cell centres are cellStep apart; y is the cell's bottom edge
                    // plus half the thickness. Example: count 3 moves x by 0.40 and gives width
                    // GetLenght(3) = 1.32.
                    Vector2 startPos = this.mazeCells[j - count, i].t_transform.position;
                    Vector2 posCreateCollider = new Vector2((startPos.x + (cellStep * (count-1)) / 2), (startPos.y - MazeCell.cellSize/2 + size / 2));
                    CreateWallCollider(  posCreateCollider, GetLenght(count),size);
                    count = 0;
                }
            }
            // A run that reaches the last column has no later gap to close it, so it is flushed
            // here, starting at numCol - count.
            if (count > 0)
            {
                Vector2 startPos = this.mazeCells[numCol - count, i].t_transform.position;
                Vector2 posCreateCollider = new Vector2((startPos.x + (cellStep * (count-1))/ 2), (startPos.y - MazeCell.cellSize / 2 + size / 2 ));
                CreateWallCollider(posCreateCollider, GetLenght(count), size);
            }
            // Runs never carry over from one row to the next.
            count = 0;
        }


         count = 0;
        for (int i = 0; i < numCol-1; i++)
        {
            for (int j = 0; j < numRow; j++)
            {
                // Vertical pass: i is the column and j the row.
                if (mazeCells[i *numRow + j].wallRight == true)
                {
                    count++;
                }
                else if (count > 0)
                {
                    // The midpoint lies below startPos, since the formula subtracts and rows
                    // advance downward. x is the cell's right edge minus half the thickness.
                    Vector2 startPos = this.mazeCells[i, j - count].t_transform.position;
                    Vector2 posCreateCollider = new Vector2((startPos.x + MazeCell.cellSize / 2 - size / 2), (startPos.y - (cellStep * (count-1))/ 2));
                    CreateWallCollider(  posCreateCollider, size, GetLenght(count));
                    count = 0;
                }
            }
            if (count > 0)
            {
                // A run that reaches the last row is flushed here, starting at row numRow - count.
                Vector2 startPos = this.mazeCells[i, numRow - count].t_transform.position;
                Vector2 posCreateCollider = new Vector2((startPos.x + MazeCell.cellSize / 2 - size / 2), (startPos.y - (cellStep * (count-1))/ 2));
                CreateWallCollider(  posCreateCollider, size, GetLenght(count));
            }
            count = 0;
        }
    }

    /// <summary>
    /// width and height are in world units and are turned into scale by dividing by 0.08. For
    /// example, the thickness 0.12 becomes a scale of 1.5.
    /// </summary>
    private void CreateWallCollider(Vector2 position,float width,float height)
    { 
        Transform wall = PoolingHelper.SpawnObject(ObjectPoolID.WallInGame).transform;
        wall.SetParent(Maze.instance.t_transform);
        wall.localPosition = position;
        wall.SetScaleXY(width / 0.08f, height / 0.08f);
    }


    /// <summary>
    /// The length of n adjoining cells whose shared walls overlap: n * 0.52 - 0.12 * (n - 1). n = 1
    /// gives 0.52 and n = 3 gives 1.32. A fractional n such as numRow / 2 gives half of the maze.
    /// </summary>
    private float GetLenght(float numMazeCell)
    {
        return MazeCell.cellSize * numMazeCell - (MazeCell.wallSize * 0.08f) * (numMazeCell-1);
    }

    /// <summary>
    /// The position is set before parenting, and Unity's SetParent keeps world position by default.
    /// The runners therefore stay on their start cells while becoming children of this object, not
    /// of the cells.
    /// </summary>
    public void PutMazeRunnerIntoMaze(MazeData mazeData,Color color1,Color color2)
    {
        Transform mazeRunner1 = PoolingHelper.SpawnObject(ObjectPoolID.MazeRunner).transform;
        Transform mazeRunner2 = PoolingHelper.SpawnObject(ObjectPoolID.MazeRunner).transform;
        mazeRunner1.position = mazeCells[mazeData.MR1Col, mazeData.MR1Row].t_transform.position;
        mazeRunner1.SetParent(this.transform);
        mazeRunner2.position = mazeCells[mazeData.MR2Col, mazeData.MR2Row].t_transform.position;
        mazeRunner2.SetParent(this.transform);

        mazeRunner1.GetComponent<SpriteRenderer>().color = color1;
        mazeRunner2.GetComponent<SpriteRenderer>().color = color2;
    }

    /// <summary>
    /// Each door is built by the cell at its stored position, on its stored side.
    /// </summary>
    public void CreateLockedDoor(MazeData mazeData)
    {
        foreach (var door in mazeData.lockDoors)
        {
            mazeCells[door.doorPos.col, door.doorPos.row].CreateLockedDoor(door.doorDirection, door.doorCode,door.isAuto);
        }
    }
    public void CreateKey(MazeData mazeData)
    {
        foreach (var key in mazeData.keys)
        {
            mazeCells[key.keyPos.col, key.keyPos.row].CreateKey(key.keyCode);
        }
    }
    /// <summary>
    /// The position is set first and parenting keeps it, so each bomb ends up at its cell's centre
    /// as a child of that cell.
    /// </summary>
    public void CreateBomb(MazeData mazeData)
    {
        foreach (var pos in mazeData.bombPos)
        {
            Transform bomb = PoolingHelper.SpawnObject(ObjectPoolID.Bomb).transform;
            bomb.position = mazeCells[pos.col,pos.row].t_transform.position;
            bomb.SetParent(mazeCells[pos.col,pos.row].t_transform);
        }
    }
    /// <summary>
    /// The saw starts at the cell centre, then moves onto the chosen side. It sits inside the edge
    /// by half a wall: 0.26 - 1.5 * 0.04 = 0.20. Top and Bot give a horizontal patrol, Left and
    /// Right a vertical one.
    /// </summary>
    public void CreateWallSaw(PatrolSaw[] wallSaws)
    {
        foreach (var wallSaw in wallSaws)
        {
            BaseSaw saw = PoolingHelper.SpawnObject(ObjectPoolID.WallSaw).GetComponent<BaseSaw>();
            saw.t_transform.SetParent(mazeCells[wallSaw.startCell.col, wallSaw.startCell.row].t_transform);
            saw.t_transform.localPosition = Vector2.zero;
            bool isHorizontal = false;
            switch (wallSaw.patrolDirection)
            {
                case Direction.Bot:
                    saw.t_transform.SetLocalY(-(MazeCell.cellSize / 2) + MazeCell.wallSize*0.04f);
                    isHorizontal = true;
                    break;
                case Direction.Top:
                    saw.t_transform.SetLocalY((MazeCell.cellSize / 2)-MazeCell.wallSize * 0.04f);
                    isHorizontal = true;
                    break;
                case Direction.Left:
                    saw.t_transform.SetLocalX(-(MazeCell.cellSize / 2)+ MazeCell.wallSize * 0.04f);
                    isHorizontal = false;
                    break;
                case Direction.Right:
                    saw.t_transform.SetLocalX((MazeCell.cellSize / 2) - MazeCell.wallSize * 0.04f);
                    isHorizontal = false;
                    break;
            }
            Vector2 startPoint = Vector2.zero;
            Vector2 endPoint = Vector2.zero;
            // Points are in the cell's local coordinates. A horizontal patrol starts at the left
            // edge and extends right by GetLenght(range); for range 3 that is 1.32. A vertical
            // patrol starts at the top edge and extends down by the same length.
            if (isHorizontal)
            {
                startPoint = new Vector2(saw.t_transform.localPosition.x - MazeCell.cellSize/2,saw.t_transform.localPosition.y);
                endPoint = new Vector2(startPoint.x +  MazeCell.cellSize * wallSaw.partrolRange - MazeCell.wallSize * 0.08f * (wallSaw.partrolRange - 1), saw.t_transform.localPosition.y);
            }
            else
            {
                startPoint = new Vector2(saw.t_transform.localPosition.x, saw.t_transform.localPosition.y + MazeCell.cellSize / 2);
                endPoint = new Vector2(saw.t_transform.localPosition.x, startPoint.y - MazeCell.cellSize * wallSaw.partrolRange + MazeCell.wallSize * 0.08f * (wallSaw.partrolRange - 1));
            }
            // The same speed and point-setting call are used for both orientations.
            saw.moveSpeed = wallSaw.speed;
            saw.SetPatrolPoint(startPoint, endPoint);
        }
    }
    /// <summary>
    /// A path saw starts at the centre of its start cell, and its endpoint lies in the chosen
    /// direction.
    /// </summary>
    public void CreatePathSaw(PatrolSaw[] pathSaws)
    {
        foreach (var pathSaw in pathSaws)
        {
            BaseSaw saw = PoolingHelper.SpawnObject(ObjectPoolID.PathSaw).GetComponent<BaseSaw>();
            Vector2 startPoint = Vector2.zero;
            Vector2 endPoint = Vector2.zero;
            saw.t_transform.SetParent(mazeCells[pathSaw.startCell.col, pathSaw.startCell.row].t_transform);
            saw.t_transform.localPosition = Vector2.zero;
            // The distance between the first and last cell centres is (range - 1) * (0.52 - 0.12).
            // For range 3 that gives 0.80, and for range 1 it gives zero.
            float partrolRange = ( (pathSaw.partrolRange - 1) * MazeCell.cellSize - MazeCell.wallSize * 0.08f * (pathSaw.partrolRange - 1));
            switch (pathSaw.patrolDirection)
            {
                case Direction.Bot:
                    endPoint = new Vector2(0, -partrolRange);
                    break;
                case Direction.Top:
                    endPoint = new Vector2(0, partrolRange);
                    break;
                case Direction.Left:
                    endPoint = new Vector2(-partrolRange, 0);
                    break;
                case Direction.Right:
                    endPoint = new Vector2(partrolRange, 0);
                    break;
            }
            saw.moveSpeed = pathSaw.speed;
            saw.SetPatrolPoint(startPoint, endPoint);
        }
    }

    /// <summary>
    /// Changes only the flags. Wall objects change only after RefreshMaze.
    /// </summary>
    private void ClearWall(MazeCell cell)
    {
        cell.wallTop = false;
        cell.wallBottom = false;
        cell.wallRight = false;
        cell.wallLeft = false;
    }
    /// <summary>
    /// Logs the rejected position, then throws, so callers never index outside the grid.
    /// </summary>
    private void CheckMazeMatrixRange(int col,int row)
    {
        if (row >= numRow || row < 0 || col >= numCol || col < 0)
        {
            Debug.Log("Unlocated Row:" + row + " Column:" + col);
            throw new System.ArgumentOutOfRangeException();
        }
    }

}
