using System.Collections.Generic;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The ledger of stolen goods: for each heist (a chest's type: the heist ID, -1 daily, -2 contract)
/// how many goods of each value, kept in the prefs under "stolenGoodsData" as
/// {"heist":{"value":count}}, e.g. {"0":{"3":2,"5":1}}. An amount is a number of goods.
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
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Read from the prefs on every call, so the ledger is whatever the prefs hold now.
    Dictionary<int, SortedDictionary<int, int>> Load()
    {
        string json = ObscuredPrefs.GetString("stolenGoodsData");
        return string.IsNullOrEmpty(json) ? new Dictionary<int, SortedDictionary<int, int>>() : JsonConvert.DeserializeObject<Dictionary<int, SortedDictionary<int, int>>>(json);
    }

    void Save(Dictionary<int, SortedDictionary<int, int>> goods)
    {
        ObscuredPrefs.SetString("stolenGoodsData", JsonConvert.SerializeObject(goods));
        ObscuredPrefs.Save();
    }

    int Count(List<int> heists, int minValue)
    {
        int amount = 0;
        foreach (KeyValuePair<int, SortedDictionary<int, int>> heist in Load())
        {
            if (heists == null || heists.Contains(heist.Key))
            {
                foreach (KeyValuePair<int, int> value in heist.Value)
                {
                    if (value.Key >= minValue)
                    {
                        amount += value.Value;
                    }
                }
            }
        }
        return amount;
    }

    public void Add(int value, int heistID)
    {
        Dictionary<int, SortedDictionary<int, int>> goods = Load();
        if (!goods.ContainsKey(heistID))
        {
            goods[heistID] = new SortedDictionary<int, int>();
        }
        goods[heistID].TryGetValue(value, out int count);
        goods[heistID][value] = count + 1;
        Save(goods);
    }

    public int GetAmountOfStolenGoodsFromHeistsWithValue(List<int> heists, int minValue)
    {
        return Count(heists, minValue);
    }

    public int GetTotalAmountOfStolenGoodsFromHeist(List<int> heists)
    {
        return Count(heists, int.MinValue);
    }

    public int GetTotalAmountOfStolenGoods()
    {
        return Count(null, int.MinValue);
    }

    /// <summary>
    /// Takes that many goods of the heist, the least valuable first.
    /// </summary>
    public void RemoveAmountOfStolenGoodsFromHeist(int amount, int heistID)
    {
        Dictionary<int, SortedDictionary<int, int>> goods = Load();
        if (!goods.ContainsKey(heistID))
        {
            return;
        }
        foreach (int value in new List<int>(goods[heistID].Keys))
        {
            int taken = Mathf.Min(amount, goods[heistID][value]);
            amount -= taken;
            goods[heistID][value] -= taken;
            if (goods[heistID][value] == 0)
            {
                goods[heistID].Remove(value);
            }
        }
        Save(goods);
    }
}
