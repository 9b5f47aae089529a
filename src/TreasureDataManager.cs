using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent singleton that keeps the treasure items for the vault as JSON under "treasureData".
/// </summary>
public class TreasureDataManager : MonoBehaviour
{
    public static TreasureDataManager Instance { get; private set; }

    public TreasureItems treasureItems = new TreasureItems();

    void Start()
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

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Init()
    {
        if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("treasureData")))
        {
            treasureItems = JsonConvert.DeserializeObject<TreasureItems>(ObscuredPrefs.GetString("treasureData"));
        }
    }

    /// <summary>
    /// Writes the whole item list back, overwriting the stored JSON.
    /// </summary>
    public void Save()
    {
        string json = JsonConvert.SerializeObject(treasureItems);
        ObscuredPrefs.SetString("treasureData", json);
        ObscuredPrefs.Save();
    }
}
