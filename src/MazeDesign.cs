/*
 * A singleton that exposes MazeCell's cell and wall sizes as instance fields.
 */
using BRIVONOR;

public class MazeDesign : Singleton<MazeDesign>
{
    public float cellSize = MazeCell.cellSize;
    public float wallSize = MazeCell.wallSize;
}
