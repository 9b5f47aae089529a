using UnityEngine;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Persistent singleton that records the current run as a Replay. The run starts with StartReplay,
/// each normal deal opens a turn with AddNewTurn, and SaveReplay stores the replay next to the
/// saved game state so LoadLastReplay can restore it when that state is resumed. NextReplay holds
/// a downloaded replay for the replay mode.
/// </summary>
public class ReplayManager : MonoBehaviour
{
    public static ReplayManager Instance { get; private set; }

    public Replay currentReplay;
    public Replay nextReplayToShow;

    /// <summary>
    /// Set in Awake, so the game scene's Start methods already find the instance. A later copy
    /// destroys itself.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        currentReplay = new Replay();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void StartReplay()
    {
        currentReplay = new Replay();
    }

    /// <summary>
    /// Opens a new turn; the deal, moves and equipment that follow are added to the last turn.
    /// </summary>
    public void AddNewTurn()
    {
        currentReplay.turns.Add(new ReplayTurn());
    }

    /// <summary>
    /// The replay is kept per game mode and heist, like the game state it belongs to.
    /// </summary>
    public void SaveReplay()
    {
        ObscuredPrefs.SetString(GetReplayKey(), GetCurrentReplay());
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// A game state saved without a replay starts an empty one, so recording can go on.
    /// </summary>
    public void LoadLastReplay()
    {
        string json = ObscuredPrefs.GetString(GetReplayKey());

        if (string.IsNullOrEmpty(json))
        {
            currentReplay = new Replay();
        }
        else
        {
            currentReplay = JsonConvert.DeserializeObject<Replay>(json);
        }
    }

    public string GetCurrentReplay()
    {
        return JsonConvert.SerializeObject(currentReplay);
    }

    /// <summary>
    /// Parses a replay in the format GetCurrentReplay writes; the replay mode shows it next.
    /// </summary>
    public void NextReplay(string json)
    {
        nextReplayToShow = JsonConvert.DeserializeObject<Replay>(json);
    }

    string GetReplayKey()
    {
        return "lastReplay" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID;
    }
}
