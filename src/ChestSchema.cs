/*
 * Plain nested data records for loot, chest and drop settings, with every value, numeric ones
 * included, held as a string. LootData holds per-rank insignia chances and, per chest type,
 * per-rank lists of table IDs with chances. LootTableData lists tables whose entries pair treasure
 * IDs with chances. DropAmounts holds per-rank lists of amount and chance pairs.
 */
using System.Collections.Generic;

public class Chance
{
	public string amount { get; set; }
	public string chance { get; set; }
}

public class Rank
{
	public string ID { get; set; }
	public List<Chance> chances { get; set; }
}

public class DropAmount
{
	public List<Rank> rank { get; set; }
}

public class DropAmounts
{
	public DropAmount dropAmount { get; set; }
}

public class LootChance
{
	public string rank { get; set; }
	public string insigniaChance { get; set; }
}

public class Table
{
	public string ID { get; set; }
	public string chance { get; set; }
}

public class LootTreasure
{
	public string rank { get; set; }
	public List<Table> tables { get; set; }
}

public class LootChest
{
	public string type { get; set; }
	public List<LootTreasure> lootTreasure { get; set; }
}

public class Loot
{
	public List<LootChance> lootChances { get; set; }
	public List<LootChest> lootChests { get; set; }
}

public class LootData
{
	public Loot loot { get; set; }
}


public class TreasureData
{
	public string ID { get; set; }
	public string chance { get; set; }
}

public class LootTable
{
	public string ID { get; set; }
	public List<TreasureData> treasureData { get; set; }
}

public class LootTableData
{
	public List<LootTable> lootTables { get; set; }
}
