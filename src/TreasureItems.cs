using System.Collections.Generic;

/// <summary>
/// The treasures kept for the vault. The list is empty, never null, after construction.
/// </summary>
public class TreasureItems
{
    public List<TreasureItem> items { get; set; }

    public TreasureItems()
    {
        items = new List<TreasureItem>();
    }
}
