using System.Collections.Generic;

/// <summary>
/// The inventory at the start of a replay: the equipment string and one slot record per inventory
/// slot ("false"/"empty" for an empty one).
/// </summary>
public class ReplayInventoryData
{
    public string equipmentCardsUsedString { get; set; }
    public List<GameStateManager.Slot> slot { get; set; }

    public ReplayInventoryData()
    {
        slot = new List<GameStateManager.Slot>();
    }
}
