/*
 * Keeps the equipment card list as one persistent object. On first run it copies the bundled JSON
 * into ObscuredPrefs under "equipmentData", then deserializes from prefs. Every change is written
 * back by serializing the whole object. Instance is assigned in Start, so it is null until this
 * object's Start has run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using Newtonsoft.Json;

public class EquipmentDataManager : MonoBehaviour {

	public TextAsset equipmentDataJson;
	public Equipment equipment;

	public static EquipmentDataManager Instance { get; private set; }

	void Start()
	{
		// The duplicate is destroyed and stops here, so it neither takes over Instance nor
		// runs Init.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject); 
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		Init();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
		
	void Init () {
		if(string.IsNullOrEmpty(ObscuredPrefs.GetString("equipmentData"))){
			var json = equipmentDataJson.ToString();
			// Spaces are stripped from the seed JSON before it is stored, and only on this
			// first-run path.
			json = json.Replace(" ", string.Empty);
			ObscuredPrefs.SetString("equipmentData", json);
			ObscuredPrefs.Save();
		}
		// Reads back from prefs rather than the local json, so both paths parse the same stored
		// text.
		Setup(ObscuredPrefs.GetString("equipmentData"));
	}

	void Setup(string json)
	{
		equipment = JsonConvert.DeserializeObject<Equipment>(json);
	}

	/// <summary>
	/// Scans every card without breaking, so with duplicate names the last match wins; returns an
	/// empty string when no card matches.
	/// </summary>
	public string GetIDForEquipmentByName(string name){
		string id = string.Empty;
		foreach(var equipmentcard in equipment.equipmentCards){
			if(equipmentcard.name == name){
				id = equipmentcard.ID;
			}
		}
		return id;
	}

	public void Save(){
		var json = JsonConvert.SerializeObject(equipment);
		ObscuredPrefs.SetString("equipmentData", json);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True when at least one locked card still has an unfilled requirement of this type; unlocked
	/// cards are ignored.
	/// </summary>
	public bool CheckIfCanDropInsigniaOfType(int type){
		bool canDrop = false;
		for(int i=0; i<equipment.equipmentCards.Count; i++){
			var equipmentCard = equipment.equipmentCards[i];
			if(!bool.Parse(equipmentCard.isUnlocked)){
				foreach(var req in equipmentCard.unlockRequirements){
					if(int.Parse(req.insigniaTypeNeeded) == type && int.Parse(req.insigniaAmountCollected) < int.Parse(req.insigniaAmountNeeded)){
						canDrop = true;
					}
				}
			}
		}
		return canDrop;
	}

	/// <summary>
	/// Adds one to every matching requirement on every locked card, with no cap at
	/// insigniaAmountNeeded, then persists the whole list.
	/// </summary>
	public void AddInsignia(int type){
		foreach(var equipmentCard in equipment.equipmentCards){
			if(!bool.Parse(equipmentCard.isUnlocked)){
				foreach(var req in equipmentCard.unlockRequirements){
					if(int.Parse(req.insigniaTypeNeeded) == type){
						req.insigniaAmountCollected = (int.Parse(req.insigniaAmountCollected) + 1).ToString();
					}
				}
			}
		}

		Save();
	}

	/// <summary>
	/// Scores one point per unlocked card, one per completed upgrade and one more if that upgrade
	/// is also upgraded. For example, an unlocked card with two completed upgrades, one of them
	/// upgraded, gives 1 + 2 + 1 = 4. Locked cards score nothing even if their upgrades are marked.
	/// </summary>
	public int GetProgress(){
		int progress = 0;
		foreach(var equipmentCard in equipment.equipmentCards){
			if(bool.Parse(equipmentCard.isUnlocked)){
				progress++;
				for (int i = 0; i < equipmentCard.upgrade.Count; i++)
				{
					if(bool.Parse(equipmentCard.upgrade[i].isCompleted)){
						progress++;
						if(bool.Parse(equipmentCard.upgrade[i].isUpgraded)){
							progress++;
						}
					}
				}
			}
		}
		return progress;
	}
}
