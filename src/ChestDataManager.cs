/*
 * Loads the chest data into one persistent manager. On first run the bundled JSON asset is copied
 * into ObscuredPrefs under chestData with every space character removed. That prefs string is then
 * deserialized into the Chests tree, whose values are all strings. Callers change chests in place
 * and call Save to serialize it back to the same key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class CurrentUnlock
{
	public string hasChest { get; set; }
	public string time { get; set; }
	public string type { get; set; }
	public string rank { get; set; }
}

public class Inventory
{
	public string slot { get; set; }
	public string hasChest { get; set; }
	public string type { get; set; }
	public string rank { get; set; }
}

public class Chest
{
	public List<CurrentUnlock> currentUnlock { get; set; }
	public List<Inventory> inventory { get; set; }
}

public class Chests
{
	public List<Chest> chest { get; set; }
}

public class ChestDataManager : MonoBehaviour
{
	public static ChestDataManager Instance { get; private set; }
	
	public TextAsset chestDataJson;
	public Chests chests;

	/// <summary>
	/// Instance is set here rather than in Awake, so it stays null until this object's first Start;
	/// a later duplicate destroys itself and the first one is kept.
	/// </summary>
	private void Start()
	{
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
		
		Init();
	}
	
	private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
	
	private void Init()
	{
		// A missing or empty entry triggers seeding from the asset; once the entry exists, the
		// asset is ignored on later launches.
		if (string.IsNullOrEmpty(ObscuredPrefs.GetString("chestData")))
		{
			string newJson = chestDataJson.ToString();
			newJson = newJson.Replace(" ", string.Empty);
			
			ObscuredPrefs.SetString("chestData", newJson);
			ObscuredPrefs.Save();
		}
		
		// Reads back from prefs, so first and later launches take the same deserialize path.
		Setup(ObscuredPrefs.GetString("chestData"));
	}

	private void Setup(string json)
	{
		chests = JsonConvert.DeserializeObject<Chests>(json);
	}

	public void Save()
	{
		string newJson = JsonConvert.SerializeObject(chests);

		ObscuredPrefs.SetString("chestData", newJson);
		ObscuredPrefs.Save();
	}
}
