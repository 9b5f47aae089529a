using System.Collections.Generic;

/// <summary>
/// Root of the thief JSON kept under "thievesData". ThiefDataManager expects exactly 11 entries.
/// </summary>
public class Thieves
{
    public List<Thief> thief { get; set; }
}
