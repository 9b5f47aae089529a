// Stand-in for Stan's Assets (Android Native / Google Play plugin): sign-in, leaderboards, achievements, dialogs and sharing, kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool succeeded) { IsSucceeded = succeeded; }

        public bool IsSucceeded { get; private set; }
    }
}

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : class, new()
    {
        static T instance;

        /// <summary>
        /// Made here as a plain object on first use, while Stan's Assets' singleton is a component
        /// on a GameObject of its own.
        /// </summary>
        public static T Instance { get { return instance ?? (instance = new T()); } }
    }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { PUBLIC, FRIENDS }

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess { get { return code == 0; } }
    /// <summary>0 for success.</summary>
    public int code { get; private set; }

    public GooglePlayConnectionResult(int code) { this.code = code; }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public static GPConnectionState State { get; private set; }

    /// <summary>Signs in at once and reports success.</summary>
    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult(0));
    }

    public void Disconnect() { State = GPConnectionState.STATE_DISCONNECTED; }
}

public class GooglePlayResult : SA.Common.Models.Result
{
    public GooglePlayResult(bool succeeded) : base(succeeded) { }
}

public class GooglePlayerTemplate
{
    /// <summary>
    /// A fixed name and no icon here, where the plugin gives the signed-in player's display name
    /// and avatar.
    /// </summary>
    public string name { get { return "Player"; } }
    public bool hasIconImage { get { return false; } }
    public Texture2D icon { get { return null; } }
}

public class GPScore
{
    public GPScore(long score) { LongScore = score; }

    public long LongScore { get; private set; }
    public GooglePlayerTemplate Player { get; } = new GooglePlayerTemplate();
}

public class GPLeaderBoard
{
    /// <summary>Every score submitted to this board, in order.</summary>
    public readonly List<long> Submitted = new List<long>();

    /// <summary>The rank-th (from 1) entry; the board has one player, who holds their best score.</summary>
    public GPScore GetScore(int rank, GPBoardTimeSpan span, GPCollectionType collection)
    {
        if (rank != 1 || Submitted.Count == 0) return null;
        long best = long.MinValue;
        foreach (long s in Submitted) best = Math.Max(best, s);
        return new GPScore(best);
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static Action<GooglePlayResult> ActionScoresListLoaded;

    readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
    /// <summary>Achievement ids unlocked, in order.</summary>
    public readonly List<string> UnlockedAchievements = new List<string>();
    /// <summary>How often the achievements screen was asked for.</summary>
    public int AchievementsUIShown { get; private set; }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        if (!boards.TryGetValue(leaderboardId, out board)) boards[leaderboardId] = board = new GPLeaderBoard();
        return board;
    }

    public void SubmitScoreById(string leaderboardId, long score) { GetLeaderBoard(leaderboardId).Submitted.Add(score); }

    public void UnlockAchievement(string achievementId)
    {
        if (!UnlockedAchievements.Contains(achievementId)) UnlockedAchievements.Add(achievementId);
    }

    /// <summary>The scores are at hand already; loading succeeds while signed in.</summary>
    public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        // The callback runs before LoadTopScores returns here, while the plugin raises it later,
        // once Google Play answers.
        if (ActionScoresListLoaded != null) ActionScoresListLoaded(new GooglePlayResult(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
    }

    public void ShowAchievementsUI()
    {
        AchievementsUIShown++;
        // Only writes the unlocked ids to the console, where the plugin opens Google Play's
        // achievements screen.
        Console.WriteLine("[Achievements] unlocked: " + string.Join(", ", UnlockedAchievements));
    }
}

/// <summary>Saved games: snapshots by name, kept in memory.</summary>
public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    public readonly Dictionary<string, byte[]> Snapshots = new Dictionary<string, byte[]>();

    public void CreateNewSnapshot(string name, string description, byte[] data)
    {
        Snapshots[name] = data;
    }
}

public class AndroidDialog
{
    /// <summary>The dialog opened last; Answer closes it with the player's choice.</summary>
    public static AndroidDialog Last { get; private set; }

    public Action<AndroidDialogResult> ActionComplete;
    public string Title { get; private set; }
    public string Message { get; private set; }

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Console.WriteLine("[Dialog] " + title + ": " + message + " [" + yes + " / " + no + "]");
        return Last = new AndroidDialog { Title = title, Message = message };
    }

    public void Answer(AndroidDialogResult result)
    {
        if (ActionComplete != null) ActionComplete(result);
    }
}

public class AndroidRateUsPopUp
{
    /// <summary>The rate-us pop-up opened last; Answer closes it with the player's choice.</summary>
    public static AndroidRateUsPopUp Last { get; private set; }

    public Action<AndroidDialogResult> ActionComplete;
    public string Title { get; private set; }
    public string Message { get; private set; }

    public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
    {
        Console.WriteLine("[Rate us] " + title + ": " + message + " [" + yes + " / " + later + " / " + no + "]");
        return Last = new AndroidRateUsPopUp { Title = title, Message = message };
    }

    public void Answer(AndroidDialogResult result)
    {
        // The url given to Create is never opened here, while the plugin opens it when the player
        // chooses to rate.
        if (ActionComplete != null) ActionComplete(result);
    }
}

public class AndroidMessage
{
    /// <summary>The message shown last.</summary>
    public static AndroidMessage Last { get; private set; }

    public string Title { get; private set; }
    public string Message { get; private set; }

    public static AndroidMessage Create(string title, string message)
    {
        Console.WriteLine("[Message] " + title + ": " + message);
        return Last = new AndroidMessage { Title = title, Message = message };
    }
}

public static class AndroidSocialGate
{
    public static Action<bool, string> OnShareIntentCallback;

    /// <summary>What was shared last, and whether an image came with it.</summary>
    public static string LastSharedText { get; private set; }
    public static bool LastSharedImage { get; private set; }

    public static void StartShareIntent(string caption, string message, string packageNamePattern) { Share(caption, message, false); }

    /// <summary>
    /// packageNamePattern is ignored and success is reported at once, while the plugin opens
    /// Android's share chooser filtered by that pattern and reports afterwards.
    /// </summary>
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern) { Share(caption, message, texture != null); }

    static void Share(string caption, string message, bool image)
    {
        LastSharedText = message;
        LastSharedImage = image;
        Console.WriteLine("[Share] " + caption + ": " + message + (image ? " (with image)" : ""));
        if (OnShareIntentCallback != null) OnShareIntentCallback(true, "");
    }
}
