/*
 * A singleton holding the grid size that BlankMazeGenerator reads.
 */
using BRIVONOR;

public class Maze : Singleton<Maze>
{
    public int column;
    public int row;
}
