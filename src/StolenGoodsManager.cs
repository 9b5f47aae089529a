using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One stolen good from a chest: its value and the heist (chest type) it came from.
/// </summary>
public class StolenGood
{
    public int value { get; set; }
    public int heistID { get; set; }
}

/// <summary>
/// The stolen goods the player holds, kept as JSON under "stolenGoodsData". Amounts count goods.
/// </summary>
public class StolenGoodsManager : MonoBehaviour
{
    public static StolenGoodsManager Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("stolenGoodsData")))
        {
            stolenGoods = JsonConvert.DeserializeObject<List<StolenGood>>(ObscuredPrefs.GetString("stolenGoodsData"));
        }
    }

    List<StolenGood> stolenGoods = new List<StolenGood>();

    void Save()
    {
        ObscuredPrefs.SetString("stolenGoodsData", JsonConvert.SerializeObject(stolenGoods));
        ObscuredPrefs.Save();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Add(int value, int heistID)
    {
        stolenGoods.Add(new StolenGood { value = value, heistID = heistID });
        Save();
    }

    public int GetAmountOfStolenGoodsFromHeistsWithValue(List<int> heists, int minValue)
    {
        return stolenGoods.Count(g => heists.Contains(g.heistID) && g.value >= minValue);
    }

    public int GetTotalAmountOfStolenGoodsFromHeist(List<int> heists)
    {
        return stolenGoods.Count(g => heists.Contains(g.heistID));
    }

    public int GetTotalAmountOfStolenGoods()
    {
        return stolenGoods.Count;
    }

    /// <summary>
    /// Spends the given number of goods from the heist, the earliest first.
    /// </summary>
    public void RemoveAmountOfStolenGoodsFromHeist(int amount, int heistID)
    {
        foreach (StolenGood good in stolenGoods.Where(g => g.heistID == heistID).Take(amount).ToList())
        {
            stolenGoods.Remove(good);
        }
        Save();
    }
}
