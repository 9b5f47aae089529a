/// <summary>
/// One board slot of a move path.
/// </summary>
public class ReplayMoveInput
{
    public ReplayMoveInput(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int x { get; set; }
    public int y { get; set; }
}
