/// <summary>
/// Equipment from inventory slot invIndex used on the board slot x, y.
/// </summary>
public class ReplayEquipmentInput
{
    public ReplayEquipmentInput(int invIndex, int x, int y)
    {
        this.invIndex = invIndex;
        this.x = x;
        this.y = y;
    }

    public int invIndex { get; set; }
    public int x { get; set; }
    public int y { get; set; }
}
