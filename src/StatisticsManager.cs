/*
 * Keeps player statistics in a Statistics object that is saved as JSON under "statisticsData"
 * using Newtonsoft and ObscuredPrefs. One StatisticsManager survives scene loads as a singleton.
 * Every update method changes the object and saves it right away.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using Newtonsoft.Json;

public class Statistics
{
    public List<StatisticHeistData> heistData { get; set; }
    public int chestsOpened { get; set; }
    public int treasuresStolen { get; set; }
}

public class StatisticHeistData
{
    public StatisticHeistData(int id, int tG, int w, int l)
    {
        heistID = id;
        totalGames = tG;
        win = w;
        loss = l;
    }

    public int heistID { get; set; }
    public int totalGames { get; set; }
    public int win { get; set; }
    public int loss { get; set; }
}

public class StatisticsManager : MonoBehaviour 
{
    public Statistics statistics;

    #region Instance
    public static StatisticsManager Instance { get; private set; }

    /// <summary>
    /// The singleton is set in Start, not Awake, so Instance stays null for code that runs earlier.
    /// A second copy destroys itself before Init.
    /// </summary>
    void Start()
    {
        //init singleton
        if(Instance != null && Instance != this)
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
        if(Instance == this)
        {
            Instance = null;
        }
    }
    #endregion

    void Init()
    {
        // Restores saved data when present; otherwise it starts with an empty heist list and zero
        // counters.
        if(!string.IsNullOrEmpty(ObscuredPrefs.GetString("statisticsData")))
        {
            statistics = JsonConvert.DeserializeObject<Statistics>(ObscuredPrefs.GetString("statisticsData"));
        }
        else
        {
            statistics = new Statistics();
            statistics.heistData = new List<StatisticHeistData>();
        }
    }

    public void UpdateChestOpened()
    {
        statistics.chestsOpened++;
        Save();
    }

    public void UpdateTreasureStolen(int amount)
    {
        statistics.treasuresStolen += amount;
        Save();
    }

    /// <summary>
    /// The first loop only checks whether the id exists. The second loop then updates every entry
    /// with that id. For example, a first win on heist 3 adds (3, 1, 1, 0), and a later loss makes
    /// it (3, 2, 1, 1).
    /// </summary>
    public void UpdateHeistData(int heistID, bool result)
    {
        bool heistIDexists = false;

        foreach(StatisticHeistData data in statistics.heistData)
        {
            if(data.heistID == heistID)
            {
                heistIDexists = true;
            }
        }

        if(heistIDexists)
        {
            foreach(StatisticHeistData data in statistics.heistData)
            {
                if(data.heistID == heistID)
                {
                    data.totalGames++;
                    if(result)
                    {
                        data.win++;
                    }
                    else
                    {
                        data.loss++;
                    }
                }
            }

        }
        else
        {
            if(result)
            {
                statistics.heistData.Add(new StatisticHeistData(heistID, 1, 1, 0));
            }
            else
            {
                statistics.heistData.Add(new StatisticHeistData(heistID, 1, 0, 1));
            }
        }

        Save();
    }

    /// <summary>
    /// Each call rewrites the whole JSON string and saves prefs immediately.
    /// </summary>
    public void Save()
    {
        string json = JsonConvert.SerializeObject(statistics);
        ObscuredPrefs.SetString("statisticsData", json);
        ObscuredPrefs.Save();
    }
}
