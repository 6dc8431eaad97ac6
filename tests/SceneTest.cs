/*
 * Base for the scene tests: the constructor moves the process into a fresh temporary directory and
 * captures console output, and helpers load an editor scene and read its cells, walls and active
 * children. Both the working directory and Console output are process-wide, which is why the
 * assembly turns off parallel tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own working directory (its own Assets folder) and the console's output.
/// </summary>
public class SceneTest
{
    /// <summary>
    /// Holds everything written to Console after construction, so tests can check it.
    /// </summary>
    protected readonly StringWriter console = new StringWriter();

    public SceneTest()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(console);
    }

    protected static MazeModer EditorScene(int column, int row, int level)
    {
        Program.LoadScene(new[] { "editor", column.ToString(), row.ToString(), level.ToString() });
        // Works on the Maze.instance that LoadScene sets up, building the cell matrix before the
        // moder is initialized.
        Maze.instance.GetComponent<BlankMazeGenerator>().CreateMazeCellMatrix();
        MazeModer mazeModer = Maze.instance.GetComponent<MazeModer>();
        mazeModer.InitializeMazeMatrixModer();
        return mazeModer;
    }

    protected static MazeCell Cell(int col, int row)
    {
        return Maze.instance.GetComponent<BlankMazeGenerator>().mazeCellMatrix[col, row];
    }

    protected static bool[] Walls(MazeCell cell)
    {
        // Order is top, bottom, left, right, so index 0 is the top wall.
        return new[] { cell.wallTop, cell.wallBottom, cell.wallLeft, cell.wallRight };
    }

    protected static GameObject[] ActiveChildren(Component parent, string name)
    {
        // Looks only at direct children with an exact name match, using each child's own active
        // flag rather than its parents'.
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject)
            .Where(child => child.activeSelf && child.name == name).ToArray();
    }
}
