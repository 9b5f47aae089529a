/*
 * Keeps the three saved contracts and renews them from a date. At startup the single instance
 * loads the JSON saved under currentContracts, or creates three placeholders. It then fetches the
 * current time with a device-clock fallback and, after a one-second pause, runs GenerateContracts.
 * Each generation takes the day's thieves from a month-and-year seed and each requirement from a
 * date-and-slot seed. It replaces unlocked contracts whose end has passed and locked ones from
 * another day, then saves.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;

public class Contract
{
    /// <summary>
    /// New contracts carry a fixed past creation date, so the first GenerateContracts sees another
    /// day and replaces them.
    /// </summary>
    public Contract(int id)
    {
        this.isUnlocked = false;
        this.thiefID = id;
        this.creationDate = new System.DateTime(2000, 1, 1).ToString();
    }

    public string creationDate { get; set; }
    public int thiefID { get; set; }
    public bool isUnlocked { get; set; }
    /// <summary>
    /// Text form 'amount,heist' as GetUnlockRequirement builds it; endDate and unlockDate are
    /// sortable local-time strings set on unlock.
    /// </summary>
    public string unlockRequirement { get; set; }
    public string endDate { get; set; }
    public string unlockDate { get; set; }
}

public class Contracts
{
    public Contracts()
    {
        contracts = new List<Contract>();
    }

    public List<Contract> contracts { get; set; }
}

public class ContractsManager : MonoBehaviour
{
    public static ContractsManager Instance { get; private set; }
    /// <summary>
    /// Null until CoGetTime finishes; CoCheckContracts waits on it.
    /// </summary>
    public System.Nullable<System.DateTime> serverTime;
    public Contracts currentContracts;

    /// <summary>
    /// One generator per contract slot, indexed by contract ID, so IDs must stay below 3.
    /// </summary>
    System.Random[] seededRands = new System.Random[3];

    List<int> availableThieves = new List<int>();
    List<int> activeThieves = new List<int>();
    List<int> availableHeists = new List<int>();
    List<string> availableContractsPerDay = new List<string>();

    void Start()
    {
        // A second instance destroys itself, so the first one survives scene loads as Instance.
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
        // Without saved data, three placeholder contracts for thief 0 are made; otherwise the JSON
        // written by Save is read back.
        if (string.IsNullOrEmpty(ObscuredPrefs.GetString("currentContracts")))
        {
            currentContracts = new Contracts();
            currentContracts.contracts.Add(new Contract(0));
            currentContracts.contracts.Add(new Contract(0));
            currentContracts.contracts.Add(new Contract(0));
        }
        else
        {
            currentContracts = JsonConvert.DeserializeObject<Contracts>(ObscuredPrefs.GetString("currentContracts"));
        }

        StartCoroutine(CoCheckContracts());
    }

    public void Save()
    {
        // convert and save json string
        string currentContractsStr = JsonConvert.SerializeObject(currentContracts);
        ObscuredPrefs.SetString("currentContracts", currentContractsStr);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Each branch sets serverTime. It takes the time server's reply when the device is reachable,
    /// a probe request succeeds and the reply parses; otherwise it takes the device clock.
    /// </summary>
    IEnumerator CoGetTime()
    {
        bool InternetConnectivity = false;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetConnectivity = false;
        }
        else
        {
            WWW www = new WWW("http://www.google.com");
            yield return www;
            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    InternetConnectivity = false;
                }
                else
                {
                    InternetConnectivity = true;
                }
            }
            catch
            {
                InternetConnectivity = false;
            }
        }

        if (InternetConnectivity)
        {            
            string url = "http://www.melnorix.com/time.php";
            WWW servertime = new WWW(url);

            yield return servertime;

            if (servertime.error == null)
            {
                string responseString = Encoding.UTF8.GetString(servertime.bytes);
                // The response must be exactly "ddMMyyyyHHmmss" after trimming, or device time
                // is used instead.
                System.DateTime date;
                // TryParseExact gives an unspecified-kind value, which ToLocalTime treats as UTC,
                // so the reply is read as UTC and shifted to local time.
                if (System.DateTime.TryParseExact(responseString.Trim(), "ddMMyyyyHHmmss", null, System.Globalization.DateTimeStyles.None, out date))
                {
                    serverTime = date.ToLocalTime();
                }
                else
                {
                    serverTime = System.DateTime.Now;
                }
            }
            else
            {
                serverTime = System.DateTime.Now;
            }
        }
        else
        {
            serverTime = System.DateTime.Now;
        }
    }

    IEnumerator CoCheckContracts()
    {
        StartCoroutine(CoGetTime());
        // Polls once per frame until CoGetTime has set a value.
        while (!serverTime.HasValue)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        GenerateContracts(serverTime.Value);
    }

    /// <summary>
    /// availableThieves is today's triple, one thief per slot. Unlocked contracts are renewed once
    /// their end time is reached. Locked ones are renewed when the date differs from their creation
    /// date, so an untaken offer lasts until the day changes.
    /// </summary>
    public void GenerateContracts(System.DateTime currentDate)
    {
        availableThieves = GeneratePossibleContracts(currentDate);

        for (int i = 0; i < HeistDataManager.Instance.heists.heist.Count; i++)
        {
            availableHeists.Add(i);
        }

        for (int i = 0; i < currentContracts.contracts.Count; i++)
        {
            if (currentContracts.contracts[i].isUnlocked)
            {
                System.DateTime endTime = System.Convert.ToDateTime(currentContracts.contracts[i].endDate);
                if (currentDate >= endTime)
                {
                    GetNewContract(i, currentDate);
                }
            }
            else
            {
                System.DateTime creationDay = System.Convert.ToDateTime(currentContracts.contracts[i].creationDate);
                if (currentDate.Date != creationDay.Date)
                {
                    GetNewContract(i, currentDate);
                }
            }
        }

        Save();
    }

    /// <summary>
    /// The seed joins year, month, day and slot, at most nine digits, so it fits in an int, and the
    /// same date and slot give the same generator.
    /// </summary>
    void GetNewContract(int contractID, System.DateTime currentDate)
    {
        string seedString = string.Empty;

        seedString += currentDate.Year.ToString();
        seedString += currentDate.Month.ToString();
        seedString += currentDate.Day.ToString();
        seedString += contractID.ToString();

        seededRands[contractID] = new System.Random(int.Parse(seedString));

        currentContracts.contracts[contractID].thiefID = availableThieves[contractID];
        currentContracts.contracts[contractID].isUnlocked = false;
        currentContracts.contracts[contractID].unlockRequirement = GetUnlockRequirement(contractID);
        currentContracts.contracts[contractID].creationDate = currentDate.ToString("s");

        print("Thief: " + currentContracts.contracts[contractID].thiefID + ", Unlock: " + currentContracts.contracts[contractID].unlockRequirement);
    }

    string GetUnlockRequirement(int contractID)
    {
        string unlockRequirement = string.Empty;

        // chance runs from 1 to 100 and picks a band for an amount that is a multiple of 5: 1-9
        // gives 25-55, 10-19 gives 20-35, 20-39 gives 15-25, 40-59 gives 15-20, 60-79 gives 10-15
        // and 80-100 gives 10. A roll of 50 followed by Next(3,5) of 4 gives 20.
        int chance = seededRands[contractID].Next(1, 101);

        if (chance < 10)
        {
            unlockRequirement += (seededRands[contractID].Next(5, 12) * 5).ToString();
        }
        else if (chance < 20)
        {
            unlockRequirement += (seededRands[contractID].Next(4, 8) * 5).ToString();
        }
        else if (chance < 40)
        {
            unlockRequirement += (seededRands[contractID].Next(3, 6) * 5).ToString();
        }
        else if (chance < 60)
        {
            unlockRequirement += (seededRands[contractID].Next(3, 5) * 5).ToString();
        }
        else if (chance < 80)
        {
            unlockRequirement += (seededRands[contractID].Next(2, 4) * 5).ToString();
        }
        else if (chance < 101)
        {
            unlockRequirement += (seededRands[contractID].Next(2, 3) * 5).ToString();
        }

        unlockRequirement += ",";

        // The drawn entry is removed, so a later contract in the same pass cannot draw it again.
        int randomheist = seededRands[contractID].Next(0, availableHeists.Count);

        unlockRequirement += availableHeists[randomheist].ToString();

        availableHeists.RemoveAt(randomheist);

        return unlockRequirement;
    }

    /// <summary>
    /// Builds a schedule for all 31 days from a month-and-year seed, so every call within a month
    /// gives the same schedule, and returns the triple for currentDate's day. Thieves 1 to 10 are
    /// dealt three per day, without repeats, until the pool runs out.
    /// </summary>
    public List<int> GeneratePossibleContracts(System.DateTime currentDate)
    {
        string seedString = currentDate.Month.ToString() + string.Empty + currentDate.Year.ToString();
        System.Random rnd = new System.Random(int.Parse(seedString));

        List<int> idleThieveIDList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        List<string> thiefOrderList = new List<string>();

        List<int> selectedThiefIDs = new List<int>();

        bool noDoubles = false;

        for (int i = 0; i < 31; i++)
        {
            string daystring = string.Empty;
            selectedThiefIDs.Clear();

            // Days 1 to 3 take nine of the ten IDs; day 4 takes the last one, then finds the pool
            // empty.
            for (int j = 0; j < 3; j++)
            {
                if (!noDoubles)
                {
                    // When the pool empties mid-day, it is refilled. The rest of the day comes
                    // from IDs not used the previous day and not already picked today, and those
                    // picks also leave the new pool. noDoubles then skips the remaining passes.
                    if (idleThieveIDList.Count == 0)
                    {
                        idleThieveIDList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                        List<int> andereLijst = new List<int>(idleThieveIDList);

                        // The pool starts with ten IDs, so it cannot empty on the first day and i
                        // - 1 is never negative.
                        string previousDay = thiefOrderList[i - 1];
                        List<int> previousDayList = previousDay.Split(',').Select(int.Parse).ToList();

                        foreach (int value in previousDayList)
                        {
                            andereLijst.Remove(value);
                        }

                        foreach (int value in selectedThiefIDs)
                        {
                            idleThieveIDList.Remove(value);
                            andereLijst.Remove(value);
                        }

                        while (selectedThiefIDs.Count != 3)
                        {
                            int randomThiefID = rnd.Next(0, andereLijst.Count);
                            int value = andereLijst[randomThiefID];
                            selectedThiefIDs.Add(value);
                            idleThieveIDList.Remove(value);
                            andereLijst.Remove(value);
                        }

                        noDoubles = true;
                    }
                    else
                    {
                        int randomThiefID = rnd.Next(0, idleThieveIDList.Count);
                        int value = idleThieveIDList[randomThiefID];
                        selectedThiefIDs.Add(value);
                        idleThieveIDList.Remove(value);
                    }
                }
            }

            for (int k = 0; k < selectedThiefIDs.Count; k++)
            {
                daystring += selectedThiefIDs[k].ToString();
                if (k != 2)
                {
                    daystring += ",";
                }
            }

            thiefOrderList.Add(daystring);
            noDoubles = false;
        }

        string finalThiefString = string.Empty;

        // The day of the month picks the triple, and indexes 0 to 30 cover every month.
        List<int> todayList = thiefOrderList[currentDate.Day - 1].Split(',').Select(int.Parse).ToList();

        for (int i = 0; i < todayList.Count; i++)
        {
            finalThiefString += todayList[i];
            if (i != 2)
            {
                finalThiefString += ",";
            }
        }

        return todayList;
    }
}
