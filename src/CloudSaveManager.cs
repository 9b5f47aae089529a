/*
 * Keeps one persistent instance that stores the player's progress in a single Google Play
 * saved-games snapshot named by snapshotName. SaveCurrentStateToCloud copies values from
 * ObscuredPrefs into a CloudSaveState, serializes it to JSON and writes its UTF-8 bytes.
 * SaveCurrentSaveWithProgressCheck calls it only when signed in and when the cached snapshot is
 * missing or holds less progress. Progress is one number summed from three data managers.
 */
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saves the player's progress to Google Play saved games as one CloudSaveState snapshot.
/// </summary>
public class CloudSaveManager : MonoBehaviour
{
    public static CloudSaveManager Instance { get; private set; }

    const string snapshotName = "CloudSave";

    void Awake()
    {
        // A later copy destroys its GameObject and returns before it can take Instance.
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
        // Only the kept instance clears Instance, so destroying a duplicate leaves it set.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Saves without asking, when signed in and when this device has more progress than the
    /// saved game.
    /// </summary>
    public void SaveCurrentSaveWithProgressCheck()
    {
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        byte[] saved;
        // Example: a cached snapshot with progress 12 against local progress 10 or 12 returns
        // without saving, while local 13, or no cached snapshot, saves.
        if (SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.Snapshots.TryGetValue(snapshotName, out saved)
            && JsonConvert.DeserializeObject<CloudSaveState>(Encoding.UTF8.GetString(saved)).progress >= GetProgress())
        {
            return;
        }
        SaveCurrentStateToCloud(false);
    }

    public void SaveCurrentStateToCloud(bool showMessage)
    {
        CloudSaveState state = new CloudSaveState();
        state.date = DateTime.Now.ToString();
        // Stored so that the next progress check compares against this same sum.
        state.progress = GetProgress();
        state.version = ObscuredPrefs.GetString("version");
        state.totalWins = ObscuredPrefs.GetInt("totalWins");
        state.tutorialDone = ObscuredPrefs.GetBool("tutorialDone");
        state.heistsComplete = ObscuredPrefs.GetString("heistsComplete");
        state.unlockTimer = ObscuredPrefs.GetInt("unlockTimer");
        state.heistDataJSON = ObscuredPrefs.GetString("heistData");
        state.equipmentDataJSON = ObscuredPrefs.GetString("equipmentData");
        state.thiefDataJSON = ObscuredPrefs.GetString("thievesData");
        state.chestDataJSON = ObscuredPrefs.GetString("chestData");
        state.stolenGoodsDataJSON = ObscuredPrefs.GetString("stolenGoodsData");
        state.stolenGoodsCollectionJSON = ObscuredPrefs.GetString("stolenGoodsCollection");

        SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(snapshotName, state.date, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(state)));
        if (showMessage)
        {
            AndroidMessage.Create(LanguageManager.GetText("button.cloudsave"), LanguageManager.GetText("cloud.save.done"));
        }
    }

    int GetProgress()
    {
        return HeistDataManager.Instance.GetProgress() + EquipmentDataManager.Instance.GetProgress() + ThiefDataManager.Instance.GetProgress();
    }
}
