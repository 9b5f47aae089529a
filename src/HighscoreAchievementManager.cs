using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// Hands scores and achievements on to Google Play; a score signs the player in first when needed.
/// </summary>

public class HighscoreAchievementManager : MonoBehaviour
{
    public enum AchievementType
    {
        pickpocket,
        fullpockets,
        boardclear,
        chest,
        heists
    }

    // One board per heist; callers cast the heist ID (0 to 3) to this type.
    public enum ScoreType
    {
        BlackManor = 0,
        CastleWolfskull = 1,
        CastleOwlclaw = 2,
        CastleRedeye = 3
    }

    public static HighscoreAchievementManager Instance { get; private set; }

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

    // The same boards the trophy menu loads (TrophyController), in ScoreType order.
    static readonly string[] leaderBoardIDs = { "YOUR_LEADERBOARD_ID_BLACKMANOR", "YOUR_LEADERBOARD_ID_CASTLEWOLFSKULL", "YOUR_LEADERBOARD_ID_CASTLEOWLCLAW", "YOUR_LEADERBOARD_ID_CASTLEREDEYE" };

    public void ReportAchievement(AchievementType achievementType)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            Singleton<GooglePlayManager>.Instance.UnlockAchievement(achievementType.ToString());
        }
    }

    public void SubmitScore(long score, ScoreType scoreType)
    {
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            Singleton<GooglePlayConnection>.Instance.Connect();
        }
        Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderBoardIDs[(int)scoreType], score);
    }
}
