/*
 * xUnit tests of the editor workflow. Each test builds an editor-mode scene through the SceneTest
 * base and drives MazeModer, MazeCell and MazeDataManager directly, or through Program.Execute as
 * typed lines. The tests check cell wall flags, the pooled wall sprites drawn for them and the
 * contents of the saved level asset. Where a method reports a problem by logging, the captured
 * console text is checked instead.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class EditorTests : SceneTest
{
    [Fact]
    public void BlankMazeLaysOutNamedCellsWithEveryWallDrawn()
    {
        EditorScene(4, 3, 1);

        // A 4 x 3 grid gives 12 cells, each parented to the Maze.
        Assert.Equal(12, Maze.instance.t_transform.childCount);
        Assert.Equal("MazeCell_3_2", Cell(3, 2).gameObject.name);
        // The cell step is 0.40, and the grid is centred on the Maze. So cell (3,2) sits at x = (3
        // - 1.5) * 0.4 = 0.6 and y = -(2 - 1) * 0.4 = -0.4.
        Assert.Equal(0.6, Cell(3, 2).t_transform.position.x, 3);
        Assert.Equal(-0.4, Cell(3, 2).t_transform.position.y, 3);
        // A blank maze keeps all four walls in every cell, so each cell has four wall sprites.
        Assert.All(Maze.instance.GetComponent<BlankMazeGenerator>().mazeCellMatrix.Cast<MazeCell>(), cell => Assert.Equal(4, ActiveChildren(cell, "Wall(Clone)").Length));
    }

    [Fact]
    public void SettingAWallSetsTheNeighboursSideAndRefreshRedrawsFromTheFlags()
    {
        MazeModer mazeModer = EditorScene(3, 3, 1);
        // Rows count down in y, so the top side of (1,1) is the bottom side of (1,0). Each change
        // here is checked on the neighbour below.
        mazeModer.SetCellWallTop(1, 1, false);
        mazeModer.SetCellWallBot(1, 1, false);
        mazeModer.SetCellWallLeft(1, 1, false);
        mazeModer.SetCellWallRight(1, 1, false);
        mazeModer.MarkVisitedCell(1, 1);
        mazeModer.RefreshMaze();

        Assert.False(Cell(1, 0).wallBottom);
        Assert.False(Cell(1, 2).wallTop);
        Assert.False(Cell(0, 1).wallRight);
        Assert.False(Cell(2, 1).wallLeft);
        Assert.Empty(ActiveChildren(Cell(1, 1), "Wall(Clone)"));
        // Cell (1,0) lost only its bottom wall, so it draws three sprites after the refresh.
        Assert.Equal(3, ActiveChildren(Cell(1, 0), "Wall(Clone)").Length);
        Assert.True(mazeModer.IsVisitedCell(1, 1));
        Assert.False(mazeModer.IsVisitedCell(0, 0));
    }

    [Fact]
    public void ClearWallInsideMazeLeavesOnlyTheBorder()
    {
        MazeModer mazeModer = EditorScene(3, 3, 1);
        mazeModer.ClearWallInsideMaze();

        // The flags read top, bottom, left, right. Corner (0,0) keeps only its top and left
        // border, and the centre cell keeps none.
        Assert.Equal(new[] { true, false, true, false }, Walls(Cell(0, 0)));
        Assert.Equal(new[] { false, false, false, false }, Walls(Cell(1, 1)));
        Assert.Equal(new[] { false, true, false, true }, Walls(Cell(2, 2)));
    }

    [Fact]
    public void ACellOutsideTheGridIsNullToGetMazeCellAndThrowsElsewhere()
    {
        MazeModer mazeModer = EditorScene(2, 2, 1);

        // Column 2 is past a 2-wide grid and row -1 comes before it, so both give null.
        Assert.Null(mazeModer.GetMazeCell(2, 0));
        Assert.Null(mazeModer.GetMazeCell(0, -1));
        Assert.Throws<ArgumentOutOfRangeException>(() => mazeModer.SetCellWallTop(0, 2, true));
        Assert.Contains("Unlocated Row:2 Column:0", console.ToString());
    }

    [Fact]
    public void SavedWallsLoadAtTheColumnMajorIndex()
    {
        // A 3 x 2 grid saved as level 4; a cell's data sits at index column * 2 + row.
        MazeModer mazeModer = EditorScene(3, 2, 4);
        mazeModer.ClearWallInsideMaze();
        mazeModer.SetCellWallRight(1, 0, true);
        MazeDataManager.instance.SaveMazeData();
        Cell(2, 1).wallTop = true;
        Cell(2, 1).SaveWall();
        MazeDataManager.instance.RefreshAssets();

        Assert.True(File.Exists("Assets/Resources/Level_Data/Level_4.asset"));
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        Assert.Equal((3, 2), (mazeData.column, mazeData.row));
        // Setting the right wall of (1,0), at index 2, also set the left wall of (2,0), at index
        // 4.
        Assert.True(mazeData.mazeCells[1 * 2 + 0].wallRight);
        Assert.True(mazeData.mazeCells[2 * 2 + 0].wallLeft);
        // Cell (1,1), at index 3, stays open because only (1,0) was walled after the interior was
        // cleared.
        Assert.False(mazeData.mazeCells[1 * 2 + 1].wallRight);
        // Cell (2,1)'s flag was changed directly, and SaveWall stored it at index 5.
        Assert.True(mazeData.mazeCells[2 * 2 + 1].wallTop);
    }

    [Fact]
    public void AMissingLevelLogsAndIsNull()
    {
        // No asset exists for level 8.
        EditorScene(2, 2, 8);

        Assert.Null(MazeDataManager.instance.GetMazeData());
        Assert.Contains("There is no data for level 8 yet!", console.ToString());
    }

    [Fact]
    public void RunnerStartsAreStoredInTheLevel()
    {
        EditorScene(4, 3, 2);
        MazeDataManager.instance.SaveMazeData();
        Cell(1, 2).SetFirstMazeRunnerInHere();
        Cell(3, 0).SetSecondMazeRunnerInHere();

        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        // The first runner starts at column 1, row 2, and the second at column 3, row 0.
        Assert.Equal((1, 2, 3, 0), (mazeData.MR1Col, mazeData.MR1Row, mazeData.MR2Col, mazeData.MR2Row));
    }

    [Fact]
    public void ItemsTypedTwiceKeepOnePerCellAndRemoveTakesThemAway()
    {
        EditorScene(4, 3, 2);
        MazeDataManager.instance.SaveMazeData();
        // Typed lines test the argument parsing too: "Left" becomes a Direction, "false" a bool
        // and "1.5" a float. Each item is added twice on one cell, and only the later values must
        // remain.
        foreach (string line in new[] { "MazeCell_2_1.AddDoorHere Left 7 false", "MazeCell_2_1.AddDoorHere Top 8 true", "MazeCell_3_2.AddKeyHere 7", "MazeCell_3_2.AddKeyHere 8", "MazeCell_1_0.AddBombHere", "MazeCell_1_0.AddBombHere", "MazeCell_0_2.AddWallSawHere Top 2 1.5", "MazeCell_0_2.AddWallSawHere Right 1 1", "MazeCell_3_0.AddPathSawHere Bot 3 1", "MazeCell_3_0.AddPathSawHere Left 2 1", "MazeDataManager.RefreshAssets" })
        {
            Program.Execute(line);
        }

        // Execute prints any caught exception, so empty output means every line ran without error.
        Assert.Equal("", console.ToString());
        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        LockDoor door = Assert.Single(mazeData.lockDoors);
        Assert.Equal((2, 1, Direction.Top, 8, true), (door.doorPos.col, door.doorPos.row, door.doorDirection, door.doorCode, door.isAuto));
        Assert.Equal(8, Assert.Single(mazeData.keys).keyCode);
        Assert.Equal(new MazeCellPos(1, 0), Assert.Single(mazeData.bombPos));
        Assert.Equal(Direction.Right, Assert.Single(mazeData.wallSaws).patrolDirection);
        Assert.Equal(Direction.Left, Assert.Single(mazeData.pathSaws).patrolDirection);

        Cell(2, 1).RemoveDoorHere();
        Cell(3, 2).RemoveKeyHere();
        Cell(1, 0).RemoveBombHere();
        Cell(0, 2).RemoveWallSawHere();
        Cell(3, 0).RemovePathSawHere();
        // The removals show in the mazeData object read above, so it is the same object the cells
        // edit.
        Assert.Empty(mazeData.lockDoors);
        Assert.Empty(mazeData.keys);
        Assert.Empty(mazeData.bombPos);
        Assert.Empty(mazeData.wallSaws);
        Assert.Empty(mazeData.pathSaws);
    }

    [Fact]
    public void ClearMazeDataExceptWallKeepsWallsBombsAndSawsAndTakesItemsAgain()
    {
        EditorScene(2, 2, 3);
        MazeDataManager.instance.SaveMazeData();
        Cell(1, 1).SetFirstMazeRunnerInHere();
        Cell(1, 0).AddKeyHere(1);
        Cell(1, 0).AddDoorHere(Direction.Top, 1, false);
        Cell(0, 1).AddBombHere();
        Cell(0, 1).AddWallSawHere(Direction.Left, 1, 1);
        Cell(0, 0).AddPathSawHere(Direction.Right, 2, 1);
        // cleared is read before the clear, and it loses its keys and doors too.
        MazeData cleared = MazeDataManager.instance.GetMazeData();
        MazeDataManager.instance.ClearMazeDataExceptWall();
        Assert.Empty(cleared.keys);
        Assert.Empty(cleared.lockDoors);

        MazeData mazeData = MazeDataManager.instance.GetMazeData();
        Assert.Empty(mazeData.keys);
        Assert.Empty(mazeData.lockDoors);
        // The first runner's start is back at (0,0).
        Assert.Equal((0, 0), (mazeData.MR1Col, mazeData.MR1Row));
        Assert.Single(mazeData.bombPos);
        Assert.Single(mazeData.wallSaws);
        Assert.Single(mazeData.pathSaws);
        Assert.True(mazeData.mazeCells[0].wallTop);
        // Keys and doors can be added again after the clear.
        Cell(1, 0).AddKeyHere(2);
        Cell(1, 0).AddDoorHere(Direction.Top, 2, false);
        Assert.Single(mazeData.keys);
        Assert.Single(mazeData.lockDoors);
    }
}
