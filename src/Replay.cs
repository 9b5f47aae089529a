using System.Collections.Generic;

/// <summary>
/// A recorded run: the start position, the starting inventory, the deck size and one turn per
/// normal deal. Serialized with Json.NET; the lists and the inventory are never null after
/// construction.
/// </summary>
public class Replay
{
    public List<ReplayTurn> turns { get; set; }
    public ReplayPlayerPosition playerPosition { get; set; }
    public ReplayInventoryData inventoryData { get; set; }
    public int deckSize { get; set; }

    public Replay()
    {
        turns = new List<ReplayTurn>();
        inventoryData = new ReplayInventoryData();
    }
}
