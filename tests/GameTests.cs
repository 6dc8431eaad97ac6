/*
 * xUnit tests of game mode. PlayKnownLevel designs and saves level 1 in an editor scene, then
 * reloads the scene with game arguments so that GameManager builds the level from the saved data.
 * The tests check the built walls, wall colliders, runners, door, key and bomb, how the saws
 * patrol over simulated frames, and how pooled walls are reused. A last test checks that a missing
 * level only logs and leaves the maze empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
    /// <summary>
    /// 4 x 3, border only plus a right wall on (1,0) and (1,1) and bottom walls on (0,0), (1,0)
    /// and (3,0): four outer colliders, one vertical and two horizontal runs.
    /// </summary>
    private static MazeModer PlayKnownLevel()
    {
        MazeModer mazeModer = EditorScene(4, 3, 1);
        mazeModer.ClearWallInsideMaze();
        mazeModer.SetCellWallRight(1, 0, true);
        mazeModer.SetCellWallRight(1, 1, true);
        mazeModer.SetCellWallBot(0, 0, true);
        mazeModer.SetCellWallBot(1, 0, true);
        mazeModer.SetCellWallBot(3, 0, true);
        MazeDataManager.instance.SaveMazeData();
        Cell(0, 0).SetFirstMazeRunnerInHere();
        Cell(3, 2).SetSecondMazeRunnerInHere();
        Cell(2, 1).AddDoorHere(Direction.Left, 7, true);
        Cell(3, 2).AddKeyHere(7);
        Cell(1, 2).AddBombHere();
        Cell(0, 2).AddWallSawHere(Direction.Top, 2, 1.5f);
        Cell(3, 0).AddPathSawHere(Direction.Bot, 3, 1);
        MazeDataManager.instance.RefreshAssets();

        Program.LoadScene(new[] { "game", "1" });
        return Maze.instance.GetComponent<MazeModer>();
    }

    [Fact]
    public void ASavedLevelIsBuiltFromItsData()
    {
        PlayKnownLevel();

        Assert.Equal(new[] { true, true, false, true }, Walls(Cell(1, 0)));
        Assert.Equal(new[] { false, false, false, true }, Walls(Cell(1, 1)));
        Assert.Equal(3, ActiveChildren(Cell(1, 0), "Wall(Clone)").Length);
        // There are seven collider objects: four outer ones, one vertical run and two horizontal
        // runs.
        Assert.Equal(7, ActiveChildren(Maze.instance, "WallInGame(Clone)").Length);
        GameObject[] runners = ActiveChildren(Maze.instance, "MazeRunner(Clone)");
        // The runners are in spawn order: the first in red at (0,0), the second in blue at (3,2).
        Assert.Equal(Cell(0, 0).t_transform.position, runners[0].transform.position);
        Assert.Equal(Cell(3, 2).t_transform.position, runners[1].transform.position);
        Assert.Equal(new Color(1, 0, 0), runners[0].GetComponent<SpriteRenderer>().color);
        Assert.Equal(new Color(0, 0, 1), runners[1].GetComponent<SpriteRenderer>().color);
        // Exactly one wall sprite in cell (2,1) carries a DoorScript.
        DoorScript door = ActiveChildren(Cell(2, 1), "Wall(Clone)").Select(wall => wall.GetComponent<DoorScript>()).Single(script => script != null);
        Assert.Equal((7, true), (door.doorCode, door.isAutoDoor));
        Assert.Equal(7, ActiveChildren(Cell(3, 2), "Key(Clone)").Single().GetComponent<KeyScript>().code);
        Assert.Equal(Cell(1, 2).t_transform.position, ActiveChildren(Cell(1, 2), "Bomb(Clone)").Single().transform.position);
    }

    [Fact]
    public void SawsPatrolAndTurnBackAtTheirEnds()
    {
        PlayKnownLevel();
        Transform wallSaw = ActiveChildren(Cell(0, 2), "WallSaw(Clone)").Single().transform;
        Transform pathSaw = ActiveChildren(Cell(3, 0), "PathSaw(Clone)").Single().transform;
        Assert.Equal(0.2f, wallSaw.localPosition.y, 0.001f);

        // Fifty frames of 0.02 s make one second. The wall saw covers 1.5 (0.66 + 0.84) and the
        // path saw 1.0 (0.80 + 0.20), matching speeds 1.5 and 1.
        Program.Execute("tick 50");

        // The wall saw runs 0.66 right to its end, then back 0.84 towards -0.26.
        Assert.InRange(wallSaw.localPosition.x, -0.2f, -0.14f);
        Assert.Equal(0.2f, wallSaw.localPosition.y, 0.001f);
        // The path saw runs 0.80 down to its end, then back 0.20.
        Assert.InRange(pathSaw.localPosition.y, -0.64f, -0.58f);
    }

    [Fact]
    public void ARefreshSendsWallsBackToThePoolAndAReusedWallIsNoDoor()
    {
        MazeModer mazeModer = PlayKnownLevel();
        int walls = GameObject.scene.Count(g => g.name == "Wall(Clone)");

        mazeModer.RefreshMaze();

        // The redraw reuses the deactivated walls, so no new wall clones are made.
        Assert.Equal(walls, GameObject.scene.Count(g => g.name == "Wall(Clone)"));
        // After the redraw, no object in the scene keeps a DoorScript.
        Assert.DoesNotContain(GameObject.scene, g => g.GetComponent<DoorScript>() != null);
    }

    [Fact]
    public void AMissingLevelOnlyLogs()
    {
        Program.LoadScene(new[] { "game", "9" });

        Assert.Contains("There is no data for level 9 yet!", console.ToString());
        // GameManager stopped before laying out any cells.
        Assert.Equal(0, Maze.instance.t_transform.childCount);
    }
}
