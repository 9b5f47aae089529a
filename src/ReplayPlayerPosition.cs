/// <summary>
/// The board slot the player starts on.
/// </summary>
public class ReplayPlayerPosition
{
    public ReplayPlayerPosition(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int x { get; set; }
    public int y { get; set; }
}
