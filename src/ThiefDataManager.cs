using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ThiefDataManager : MonoBehaviour
{
    public TextAsset thiefDataJson;
    public Thieves thieves;
    public static ThiefDataManager Instance { get; private set; }

    void Start()
    {
        // Only the first instance keeps the static Instance and survives scene loads; a later
        // duplicate destroys its own GameObject before running Init.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        Init();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Init()
    {
        // Seeds storage from the bundled JSON on first run, removing every space character,
        // including any inside string values.
        if (string.IsNullOrEmpty(ObscuredPrefs.GetString("thievesData")))
        {
            string json = thiefDataJson.ToString();
            json = json.Replace(" ", string.Empty);
            ObscuredPrefs.SetString("thievesData", json);
            ObscuredPrefs.Save();
        }
        Thieves t = JsonConvert.DeserializeObject<Thieves>(ObscuredPrefs.GetString("thievesData"));

        // A stored list without exactly 11 thieves is replaced by the bundled JSON, so saved
        // changes are lost whenever the count differs.
        if (t.thief.Count != 11)
        {
            string json = thiefDataJson.ToString();
            json = json.Replace(" ", string.Empty);
            ObscuredPrefs.SetString("thievesData", json);
            ObscuredPrefs.Save();
        }

        // Reads the key again so that either reset above takes effect before deserializing into
        // thieves.
        Setup(ObscuredPrefs.GetString("thievesData"));
    }

    void Setup(string json)
    {
        thieves = JsonConvert.DeserializeObject<Thieves>(json);
    }

    /// <summary>
    /// Writes the whole thieves object under the same key that Init reads on the next start.
    /// </summary>
    public void Save()
    {
        string json = JsonConvert.SerializeObject(thieves);
        ObscuredPrefs.SetString("thievesData", json);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Counts every entry unconditionally, so the result equals thieves.thief.Count.
    /// </summary>
    public int GetProgress()
    {
        int progress = 0;
        foreach (Thief thief in thieves.thief)
        {

            progress++;
        }
        return progress;
    }
}

public class Prefix
{
    public string name { get; set; }
}

public class Item
{
    public string name { get; set; }
}

public class Treasure
{
    public string category { get; set; }
    public string name { get; set; }
    public List<Prefix> prefix { get; set; }
    public List<Item> items { get; set; }
}

public class Treasures
{
    public List<Treasure> treasure { get; set; }
}

public class TreasureItem
{
    public TreasureItem(int iQ)
    {
        itemQuality = iQ;
    }

    public int itemQuality { get; set; }
}

public class VaultData
{
}
