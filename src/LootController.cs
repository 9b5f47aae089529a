/*
 * Rolls the contents of a chest. GetLootForChest makes three drops, each either an insignia of the
 * chest's type or a treasure whose value follows the chest rank. An insignia is allowed when the
 * equipment or heist data manager permits that type, and every insignia after the first must also
 * pass a percentage roll based on rank. Awake parses the three JSON assets into their data
 * objects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class LootController : MonoBehaviour {

	public TextAsset dropAmountJson;
	public DropAmounts dropAmounts;
	public TextAsset lootJson;
	public LootData lootData;
	public TextAsset lootTableJson;
	public LootTableData lootTableData;

	//-------------------------------------
	//SETUP
	//-------------------------------------
	int GetAmountOfItemsToDropForRank(int chestRank) {
		int amount = 3;
		
		return amount;
	}

	bool CheckIfCanDropInsigniaOfType(int type) {
		bool canDrop = false;
		// Type -1 never allows an insignia; other types ask the equipment manager first and fall
		// back to the heist manager.
		if (type == -1) {
			
		} else {
			canDrop = EquipmentDataManager.Instance.CheckIfCanDropInsigniaOfType(type);
			if (!canDrop) {
				canDrop = HeistDataManager.Instance.CheckIfCanDropInsigniaOfType(type);
			}
		}
		return canDrop;
	}

	/// <summary>
	/// The second insignia is rolled against chance1 and the third against chance2. Ranks above 10
	/// or below 0 take the default row, and with three or more already spawned the result is false.
	/// </summary>
	bool CheckIfCanDropAnotherInsignia(int amountOfSpawnedInsignias, int chestRank) {
		bool canDrop = false;

		List<Chance> chances = new List<Chance>();
		Chance chance1 = new Chance();
		Chance chance2 = new Chance();
		switch (chestRank) {
			case 0:
				chance1.chance = "0";
				chance2.chance = "0";
				break;
			case 1:
				chance1.chance = "5";
				chance2.chance = "1";
				break;
			case 2:
				chance1.chance = "20";
				chance2.chance = "3";
				break;
			case 3:
				chance1.chance = "30";
				chance2.chance = "5";
				break;
			case 4:
				chance1.chance = "45";
				chance2.chance = "10";
				break;
			case 5:
				chance1.chance = "65";
				chance2.chance = "15";
				break;
			case 6:
				chance1.chance = "70";
				chance2.chance = "25";
				break;
			case 7:
				chance1.chance = "80";
				chance2.chance = "35";
				break;
			case 8:
				chance1.chance = "85";
				chance2.chance = "40";
				break;
			case 9:
				chance1.chance = "90";
				chance2.chance = "45";
				break;
			case 10:
				chance1.chance = "95";
				chance2.chance = "65";
				break;
			default:
				chance1.chance = "100";
				chance2.chance = "75";
				break;
		}
		chances.Add(chance1);
		chances.Add(chance2);

		if (amountOfSpawnedInsignias < 3) {
			// rand runs from 0 to 100. For rank 3 with one insignia spawned, the roll passes when
			// rand is below 30.
			int rand = Mathf.RoundToInt(UnityEngine.Random.value * 100);
			if (rand < int.Parse(chances[amountOfSpawnedInsignias - 1].chance)) {
				canDrop = true;
			} else {
				canDrop = false;
			}
		}

		return canDrop;
	}

	Drop GetDropForChestTypeWithRank(int type, int rank, bool canDropInsigina) {
		Drop drop = new Drop();
		if(canDropInsigina) {
			drop.type = "insignia";
			drop.insigniaType = type;
		} else {
			drop.type = "treasure";
			// The int overload of Range excludes its upper bound, so value runs from rank-3 to
			// rank. Results at or below 0 become 1; for example, rank 2 draws from -1 to 2, and -1
			// and 0 become 1.
			drop.value = UnityEngine.Random.Range(rank - 3, rank + 1);
			if (drop.value <= 0) {
				drop.value = 1;
			}
		}
		return drop;
	}

	//-------------------------------------
	//GET
	//-------------------------------------
	void Awake() {
		dropAmounts = JsonConvert.DeserializeObject<DropAmounts>(dropAmountJson.ToString());
		lootData = JsonConvert.DeserializeObject<LootData>(lootJson.ToString());
		lootTableData = JsonConvert.DeserializeObject<LootTableData>(lootTableJson.ToString());
	}

	public List<Drop> GetLootForChest(int chestType, int chestRank) {
		List<Drop> drops = new List<Drop>();
		int amountOfSpawnedInsignias = 0;

		int amountToDrop = GetAmountOfItemsToDropForRank(chestRank);
		for (int i = 0; i < amountToDrop; i++) {
			bool canDrop = CheckIfCanDropInsigniaOfType(chestType);
			if(amountOfSpawnedInsignias > 0 && canDrop) {
				canDrop = CheckIfCanDropAnotherInsignia(amountOfSpawnedInsignias, chestRank);
			}
			// The count rises before the -1/-2 override below, so for type -2 a permitted insignia
			// still counts toward later rolls even though a treasure drops.
			if(canDrop) {
				amountOfSpawnedInsignias++;
			}
			
			if(chestType == -1 || chestType == -2) {
				canDrop = false;
			}
			
			Debug.Log("candropisigina: " + canDrop);
			drops.Add(GetDropForChestTypeWithRank(chestType, chestRank, canDrop));
		}

	return drops;	
	}
}
