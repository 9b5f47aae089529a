/// <summary>
/// One item from an opened chest: type is "insignia" (with its insigniaType) or "treasure" (with
/// its value).
/// </summary>
public class Drop
{
    public string type { get; set; }
    public int insigniaType { get; set; }
    public int value { get; set; }
}
