using BRIVONOR;
using UnityEngine;

public class MazeDataManager : Singleton<MazeDataManager>
{
    public int level;
    public MazeCell[][] mazeCellMatrix;

    private static string dataFolderPath = "Assets/Resources/Level_Data/";

    public override void Awake()
    {
        base.Awake();
    }

    public void SaveMazeData()
    {
#if UNITY_EDITOR
        MazeData mazeData = ScriptableObject.CreateInstance<MazeData>();
        AssignMazeData(ref mazeData);
        UnityEditor.AssetDatabase.CreateAsset(mazeData, dataFolderPath + "Level_" + level + ".asset");
        RefreshAssets();
#endif
    }

    /// <summary>
    /// Copies scene wall flags into data using the same column-major index as MazeCell.SaveWall.
    /// </summary>
    private void AssignMazeData(ref MazeData mazeData)
    {
        mazeData.column = Maze.instance.column;
        mazeData.row = Maze.instance.row;
        mazeData.cellSize = MazeDesign.instance.cellSize;
        mazeData.wallSize = MazeDesign.instance.wallSize;
        MazeCell[,] mazeMatrix = FindObjectOfType<BlankMazeGenerator>().mazeCellMatrix;

        mazeData.mazeCells = new MazeCellData[mazeData.column * mazeData.row];

        for (int i = 0; i < mazeData.column; i++)
        {
            for (int j = 0; j < mazeData.row; j++)
            {
                int index = i * mazeData.row + j;
                mazeData.mazeCells[index].wallLeft = mazeMatrix[i, j].wallLeft;
                mazeData.mazeCells[index].wallRight = mazeMatrix[i, j].wallRight;
                mazeData.mazeCells[index].wallBot = mazeMatrix[i, j].wallBottom;
                mazeData.mazeCells[index].wallTop = mazeMatrix[i, j].wallTop;
            }
        }
    }

    /// <summary>
    /// Loads the asset for the current level through Resources, so edits made to it change that
    /// shared asset. Returns null if it is missing, after logging.
    /// </summary>
    public MazeData GetMazeData()
    {
        MazeData mazeData = Resources.Load<MazeData>("Level_Data/Level_" + level);
        if (mazeData == null )
        {
            Debug.LogError("There is no data for level " + level + " yet!");
        }
        return mazeData;
    }

    public void RefreshAssets()
    {
#if UNITY_EDITOR
        UnityEditor.AssetDatabase.SaveAssets();
        UnityEditor.AssetDatabase.Refresh();
#endif
    }

    /// <summary>
    /// Wall data, bombs and saws are kept; runner starts return to cell (0,0).
    /// </summary>
    public void ClearMazeDataExceptWall()
    {
        MazeData mazeData = GetMazeData();
        mazeData.keys = new Key[0];
        mazeData.lockDoors = new LockDoor[0];
        mazeData.MR1Col = 0;
        mazeData.MR1Row = 0;
        mazeData.MR2Col = 0;
        mazeData.MR2Row = 0;
        RefreshAssets();
    }

}
