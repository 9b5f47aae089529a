using UnityEngine;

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

    public void ReportAchievement(AchievementType achievementType)
    {
    }

    public void SubmitScore(long score, ScoreType scoreType)
    {
    }
}
