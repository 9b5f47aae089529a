/*
 * Connects to Google Play through the plugin's singleton connection and passes the outcome to a
 * TrophyController on the same GameObject. On a successful sign-in it records the sign-in flags in
 * ObscuredPrefs. RequestHighscores subscribes to the score-list event on every call, and the
 * handler unsubscribes itself. Awake has to run before Init or RequestHighscores, because both
 * result handlers call into trophyController.
 */
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;


public class AndroidHighscoreManager : MonoBehaviour {

    public TrophyController trophyController;
    public void Awake () {
        trophyController = GetComponent<TrophyController> ();
    }

    public void Init () {
        // The handler is attached before Connect so that a result raised during or right after the
        // call still reaches it.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        Singleton<GooglePlayConnection>.Instance.Connect ();
    }

    private void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
        if (result.IsSuccess) {
            ObscuredPrefs.SetBool ("authBefore", true);
            ObscuredPrefs.SetBool ("autoConnectDisabled", false);
            ObscuredPrefs.Save ();
            trophyController.Friends ();
        } else {
            trophyController.DisplayErrorText (TrophyController.ErrorType.authFailed);
        }
    }

    public void RequestHighscores (GPCollectionType reach, string selectedleaderBoardID) {
        GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived;
        // The board is loaded with the all-time span for the caller's collection, with 30 passed
        // as the count; the result comes back through ActionScoresListLoaded.
        Singleton<GooglePlayManager>.Instance.LoadTopScores (selectedleaderBoardID, GPBoardTimeSpan.ALL_TIME, reach, 30);
    }

    private void ActionScoreRequestReceived (GooglePlayResult result) {
        // The handler detaches itself first because RequestHighscores attaches it again on each
        // call, and that would otherwise make it run several times.
        GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived;
        if (result.IsSucceeded) {
            trophyController.DisplayHighscore ();
        } else {
            // canChangeLeaderBoard is set back to true only on the failure path.
            trophyController.canChangeLeaderBoard = true;
            trophyController.DisplayErrorText (TrophyController.ErrorType.leaderboardLoadFail);
        }
    }
}
