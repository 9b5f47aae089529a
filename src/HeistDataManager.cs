/*
 * Loads the heist list from the ObscuredPrefs key "heistData", seeding it from the bundled JSON on
 * first run, and rewrites the whole serialized list after each change. Heists are unlocked through
 * insignia: AddInsignia counts them and sets isUnlocked when a requirement is met. currentHeistID
 * is a list index used by GetCurrentHeist() and by the "empty" branch of SetAbilityCardsForHeist.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class HeistDataManager : MonoBehaviour {

	public TextAsset heistDataJson;
	public Heists heists;
	/// <summary>
	/// Used as a position in heists.heist, not compared to Heist.ID.
	/// </summary>
	public int currentHeistID;
	
	public static HeistDataManager Instance { get; private set; }

	void Start()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		CheckInit();
	}
	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void CheckInit(){
		if (string.IsNullOrEmpty(ObscuredPrefs.GetString("heistData")))
		{
			Init();
		}
		else
		{
            Setup(ObscuredPrefs.GetString("heistData"));
		}
	}

	/// <summary>
	/// Unlike the equipment manager, the seed JSON is stored without removing spaces.
	/// </summary>
	void Init () {
		var json = heistDataJson.ToString();
        ObscuredPrefs.SetString("heistData", json);
        ObscuredPrefs.Save();
        Setup(ObscuredPrefs.GetString("heistData"));
	}

	void Setup(string json)
	{
		heists = JsonConvert.DeserializeObject<Heists>(json);
	}

	public void Save()
    {
		var json = JsonConvert.SerializeObject(heists);
        ObscuredPrefs.SetString("heistData", json);
        ObscuredPrefs.Save();
	}

    public void SetAbilityCardsForHeist(int ID, string cardIDs){
        // For "empty" the ID argument is ignored and the current heist is cleared by list position
        // instead.
        if(cardIDs != "empty"){
            foreach(var heist in heists.heist){
                if(int.Parse(heist.ID) == ID){
                    heist.equipmentCardIDs = cardIDs;
                }
            }
        }
        else{
            heists.heist[currentHeistID].equipmentCardIDs = "empty";
        }
		Save();
	}

	public Heist GetCurrentHeist(){
		return heists.heist[currentHeistID];
	}

	/// <summary>
	/// Indexes by list position, so it returns the heist with this ID only if IDs equal their
	/// positions.
	/// </summary>
	public Heist GetCurrentHeist(int ID){
		return heists.heist[ID];
	}

	/// <summary>
	/// Splits the stored string on commas; an "empty" value comes back as the single entry "empty",
	/// and an unknown ID gives an empty list.
	/// </summary>
	public List<string> GetEquipmentCardsForHeist(int ID){
		List<string> returnList = new List<string>();
		foreach(var heist in heists.heist){
			if(int.Parse(heist.ID) == ID){
				string[] temp = heist.equipmentCardIDs.Split(',');
				for (int i = 0; i < temp.Length; i++)
				{
					returnList.Add(temp[i]);
				}
			}
		}
		return returnList;
	}

	public bool CheckIfCanDropInsigniaOfType(int type){
		bool canDrop = false;
		for (int i = 0; i < heists.heist.Count; i++)
        {
            var heistunlock = heists.heist[i];
            if(!bool.Parse(heistunlock.isUnlocked)){
                foreach(var req in heistunlock.heistUnlockRequirements){
                    if(int.Parse(req.insigniaTypeNeeded) == type && int.Parse(req.insigniaAmountCollected) < int.Parse(req.insigniaAmountNeeded)){
                        canDrop = true;
                    }
                }
            }
        }

        return canDrop;
    }

    public void AddInsignia(int type)
    {
        foreach(var heist in heists.heist){
			if(!bool.Parse(heist.isUnlocked)){
				foreach(var req in heist.heistUnlockRequirements){
					if(int.Parse(req.insigniaTypeNeeded) == type){
						req.insigniaAmountCollected = (int.Parse(req.insigniaAmountCollected) + 1).ToString();
						// The check compares strings exactly, so it fires on the increment that
						// reaches the target. A heist with several requirements unlocks as soon as
						// any one of them is met.
						if (req.insigniaAmountNeeded == req.insigniaAmountCollected)
						{
							heist.isUnlocked = "true";
							CloudSaveManager.Instance.SaveCurrentSaveWithProgressCheck();
						}
					}
				}
			}
		}

		Save();
	}

	/// <summary>
	/// Counts unlocked heists only; partial requirement progress adds nothing.
	/// </summary>
	public int GetProgress()
    {
		int progress = 0;
		foreach(var heist in heists.heist){
			if(bool.Parse(heist.isUnlocked)){
				progress++;
			}
		}
		return progress;
	}	

}
