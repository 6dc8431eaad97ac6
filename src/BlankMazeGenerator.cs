using UnityEngine;

/// <summary>
/// Lays out Maze.column x Maze.row cells centred on the Maze, column towards +x and row towards -y,
/// one cell step (cellSize less the shared wall, 0.40) apart.
/// </summary>
public class BlankMazeGenerator : MonoBehaviour
{
    public MazeCell[,] mazeCellMatrix;

    public void CreateMazeCellMatrix()
    {
        int column = Maze.instance.column;
        int row = Maze.instance.row;
        float step = MazeCell.cellSize - MazeCell.wallSize * 0.08f;
        mazeCellMatrix = new MazeCell[column, row];
        for (int i = 0; i < column; i++)
        {
            for (int j = 0; j < row; j++)
            {
                MazeCell cell = new GameObject("MazeCell_" + i + "_" + j).AddComponent<MazeCell>();
                cell.t_transform.SetParent(Maze.instance.t_transform);
                cell.t_transform.localPosition = new Vector2((i - (column - 1) / 2f) * step, -(j - (row - 1) / 2f) * step);
                mazeCellMatrix[i, j] = cell;
            }
        }
        CreateMazeCellMatrixWall();
    }

    /// <summary>
    /// Sends every cell's wall sprites back to the pool and draws them again from the flags it had.
    /// </summary>
    public void CreateMazeCellMatrixWall()
    {
        foreach (MazeCell cell in mazeCellMatrix)
        {
            bool[] flags = { cell.wallTop, cell.wallBottom, cell.wallLeft, cell.wallRight, cell.isVisited };
            cell.ResetCell();
            cell.wallTop = flags[0];
            cell.wallBottom = flags[1];
            cell.wallLeft = flags[2];
            cell.wallRight = flags[3];
            cell.isVisited = flags[4];
            cell.InitializeCell();
        }
    }
}
