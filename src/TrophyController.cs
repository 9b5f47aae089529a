/*
 * Runs the leaderboard panel. Start wires the buttons by method name, hides the online buttons
 * without a Google Play connection and slides the panel into view. CoDisplayHighscore checks
 * connectivity, stores the chosen board and opens the friends tab. Friends and Global call
 * RequestHighscore, which clears old rows and asks AndroidHighscoreManager for scores.
 * DisplayHighscore reads the board for selectedLeaderBoardID from GooglePlayManager, decodes each
 * packed score and builds up to 30 rows under content; DisplayFakeScores builds placeholder rows
 * instead. canChangeLeaderBoard is cleared by each tab change and set again when rows are built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using Holoville.HOTween.Core;
using SA.Common.Pattern;

public class TrophyController : MonoBehaviour
{
    public tk2dUIItem achievementButton;
    public tk2dUIItem friendsButton;
    public tk2dUIItem globalButton;
    public tk2dUIItem closeButton;
    public tk2dTextMesh descText;
    public tk2dTextMesh errorText;
    public tk2dUIScrollableArea scrollUI;
    public Transform content;
    public GameObject highscoreItemPrefab;
    public GCHighscoreManager gcHighscoreManager;
    public AndroidHighscoreManager androidHighscoreManager;
    /// <summary>
    /// Set by RequestHighscore and read by DisplayHighscore, so the rows shown come from the board
    /// requested last.
    /// </summary>
    public string selectedLeaderBoardID;
    public GPLeaderBoard leaderBoardType;
    /// <summary>
    /// Serves both as the active tab (FRIENDS or PUBLIC) and as the collection type passed to
    /// Google Play.
    /// </summary>
    public GPCollectionType highscoreReach;
    public MenuRopeAnimationController menuRopeAnimationController;
    public MapController mapController;
    /// <summary>
    /// Starts as none and is set by CoDisplayHighscore or DisplayFakeScores. Its int value builds
    /// the "heist.N.name" title key.
    /// </summary>
    private TrophyController.LeaderBoardType activeLeaderBoardType = TrophyController.LeaderBoardType.none;
    /// <summary>
    /// While false, Friends and Global do nothing; it is cleared when a tab request starts and set
    /// again once rows are displayed.
    /// </summary>
    public bool canChangeLeaderBoard = true;
    /// <summary>
    /// Rows currently under content; RequestHighscore destroys and clears them before each new
    /// request.
    /// </summary>
    public List<TrophyItemController> highscoreItems = new List<TrophyItemController>();

    //Your google play leaderboard ID
    string leaderBoardIDBlackManor = "YOUR_LEADERBOARD_ID_BLACKMANOR";
    string leaderBoardIDCastleWolfskull = "YOUR_LEADERBOARD_ID_CASTLEWOLFSKULL";
    string leaderBoardIDCastleOwlclaw = "YOUR_LEADERBOARD_ID_CASTLEOWLCLAW";
    string leaderBoardIDCastleRedeye = "YOUR_LEADERBOARD_ID_CASTLEREDEYE";

    /// <summary>
    /// Member order matters, because the int value goes into the "heist.N.name" key: blackmanor is
    /// 0 and none is 4.
    /// </summary>
    public enum LeaderBoardType
    {
        blackmanor,
        castlewolfskull,
        castleowlclaw,
        castleredeye,
        none
    };

    public enum LeaderBoardReach
    {
        friends,
        global
    };

    /// <summary>
    /// Each member name is appended to "trophy.error." to form a text key, so renaming a member
    /// changes which text is looked up.
    /// </summary>
    public enum ErrorType
    {
        loading,
        authFailed,
        leaderboardEmpty,
        noinet,
        leaderboardLoadFail,
        empty,
        login
    };

    public void DisplayErrorText(TrophyController.ErrorType type)
    {
        errorText.SetText(LanguageManager.GetText("trophy.error." + type.ToString()));
    }

    /// <summary>
    /// Colors the tab buttons from highscoreReach: the selected tab is white and the other a dim
    /// gray-blue. Any other collection value leaves both colors unchanged.
    /// </summary>
    void ToggleButtons()
    {
        Color32 activeColor = new Color32(255, 255, 255, 255);
        Color32 inactiveColor = new Color32(85, 85, 107, 255);

        switch (highscoreReach)
        {
            case GPCollectionType.FRIENDS:
                friendsButton.GetComponent<tk2dSprite>().color = activeColor;
                globalButton.GetComponent<tk2dSprite>().color = inactiveColor;
                break;
            case GPCollectionType.PUBLIC:
                friendsButton.GetComponent<tk2dSprite>().color = inactiveColor;
                globalButton.GetComponent<tk2dSprite>().color = activeColor;
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The buttons call methods on this object by name, so the private Achievements and Close
        // methods must keep these exact names.
        achievementButton.sendMessageTarget = gameObject;
        achievementButton.SendMessageOnClickMethodName = "Achievements";

        globalButton.sendMessageTarget = gameObject;
        globalButton.SendMessageOnClickMethodName = "Global";

        friendsButton.sendMessageTarget = gameObject;
        friendsButton.SendMessageOnClickMethodName = "Friends";

        closeButton.sendMessageTarget = gameObject;
        closeButton.SendMessageOnClickMethodName = "Close";

        // Without a Google Play connection the achievement and both tab buttons are hidden,
        // leaving close.
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            achievementButton.gameObject.SetActive(false);
            globalButton.gameObject.SetActive(false);
            friendsButton.gameObject.SetActive(false);
        }

        androidHighscoreManager = GetComponent<AndroidHighscoreManager>();

        // Moves the panel to y equal to minus half the screen height over one second; for example,
        // a 1920-pixel-high screen gives -960.
        HOTween.To(transform, 1f, "localPosition", new Vector3(0, -(UIUtility.GetScreenHeight() / 2), 0), false, EaseType.EaseInOutSine, 0);
        menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());

    }

    /// <summary>
    /// On success it opens the friends tab for the given board; otherwise it shows the noinet or
    /// login error.
    /// </summary>
    public IEnumerator CoDisplayHighscore(TrophyController.LeaderBoardType type)
    {
        DisplayErrorText(TrophyController.ErrorType.loading);

        //Check INternet connectivity
        bool InternetConnectivity = false;

        // When the device reports no network, the flag stays false and noinet is shown without
        // sending a request.
        if (Application.internetReachability == NetworkReachability.NotReachable) //No Internet check. It gives result in ~20-30 frames.
        {
        }
        else
        { //Check by sending the request

            // A real request confirms access. The coroutine resumes once the request completes,
            // and any error text counts as offline.
            WWW www = new WWW("http://www.google.com"); //Try sending any request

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
            activeLeaderBoardType = type;

            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                // highscoreReach is set to PUBLIC first so that Friends does not skip itself for
                // already being on the friends tab.
                highscoreReach = GPCollectionType.PUBLIC;
                Friends();
            }
            else
            {
                DisplayErrorText(TrophyController.ErrorType.login);
            }
        }
        else
        {
            DisplayErrorText(TrophyController.ErrorType.noinet);
        }

    }


    private void Achievements()
    {
        // Opens the Google Play achievements screen through the GooglePlayManager singleton.
        Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// Switches to the global tab unless a request is still pending or the global tab is already
    /// active.
    /// </summary>
    public void Global()
    {
        bool execute = true;

        if (!canChangeLeaderBoard)
        {
            execute = false;
        }

        if (highscoreReach == GPCollectionType.PUBLIC)
        {
            execute = false;
        }

        if (execute)
        {
            // The title is the board name from "heist.N.name", with N the int value of
            // activeLeaderBoardType, and the tab name on a second line.
            descText.SetText(LanguageManager.GetText("heist." + (int)activeLeaderBoardType + ".name") + "\n" + LanguageManager.GetText("trophy.global"));
            // Stays locked until rows are displayed, so repeated taps cannot start overlapping
            // requests.
            canChangeLeaderBoard = false;
            RequestHighscore(TrophyController.LeaderBoardReach.global);
            ToggleButtons();
        }

    }

    /// <summary>
    /// Works like Global for the friends tab; CoDisplayHighscore calls it directly so friends
    /// scores show first.
    /// </summary>
    public void Friends()
    {
        bool execute = true;

        if (!canChangeLeaderBoard)
        {
            execute = false;
        }

        if (highscoreReach == GPCollectionType.FRIENDS)
        {
            execute = false;
        }

        if (execute)
        {
            descText.SetText(LanguageManager.GetText("heist." + (int)activeLeaderBoardType + ".name") + "\n" + LanguageManager.GetText("trophy.friends"));
            canChangeLeaderBoard = false;
            RequestHighscore(TrophyController.LeaderBoardReach.friends);
            ToggleButtons();
        }

    }

    private void Close()
    {
        StartCoroutine(CoClose());
    }

    /// <summary>
    /// Hides the rows and slides the panel up to y 1200 over 0.5 s. It also moves the map back
    /// button down by 250 and re-enables the "button" UI buttons.
    /// </summary>
    private IEnumerator CoClose()
    {
        content.gameObject.SetActive(false);
        HOTween.To(gameObject.transform, 0.5f, "localPosition", new Vector3(0, 1200, 0), false, EaseType.EaseInSine, 0f);

        HOTween.To(mapController.backButton.transform, 0.4f, "localPosition", new Vector3(mapController.backButton.transform.localPosition.x, mapController.backButton.transform.localPosition.y - 250, 0f), false, EaseType.EaseOutSine, 0f);
        UIUtility.ToggleButtons(true, "button");
        yield return new WaitForSeconds(0.5f);
        // Destroy comes after the 0.5 s wait so the slide-out is seen first.
        Destroy(gameObject);
    }

    /// <summary>
    /// Maps the reach to a Google Play collection type and requests scores for the active board.
    /// With activeLeaderBoardType none no case matches, so no request is sent and
    /// canChangeLeaderBoard stays false.
    /// </summary>
    public void RequestHighscore(TrophyController.LeaderBoardReach reach)
    {
        if (highscoreItems.Count > 0)
        {
            foreach (TrophyItemController o in highscoreItems)
            {
                Destroy(o.gameObject);
            }

            highscoreItems.Clear();
        }

        DisplayErrorText(TrophyController.ErrorType.loading);

        // Scrolls content back to the top so the new list starts at its first row.
        content.transform.localPosition = new Vector3(content.transform.localPosition.x, 0, content.transform.localPosition.z);

        switch (reach)
        {
            case TrophyController.LeaderBoardReach.friends:
                highscoreReach = GPCollectionType.FRIENDS;
                break;
            case TrophyController.LeaderBoardReach.global:
                highscoreReach = GPCollectionType.PUBLIC;
                break;
        }

        switch (activeLeaderBoardType)
        {
            case TrophyController.LeaderBoardType.blackmanor:
                selectedLeaderBoardID = leaderBoardIDBlackManor;
                androidHighscoreManager.RequestHighscores(highscoreReach, selectedLeaderBoardID);
                break;
            case TrophyController.LeaderBoardType.castlewolfskull:
                selectedLeaderBoardID = leaderBoardIDCastleWolfskull;
                androidHighscoreManager.RequestHighscores(highscoreReach, selectedLeaderBoardID);
                break;
            case TrophyController.LeaderBoardType.castleowlclaw:
                selectedLeaderBoardID = leaderBoardIDCastleOwlclaw;
                androidHighscoreManager.RequestHighscores(highscoreReach, selectedLeaderBoardID);
                break;
            case TrophyController.LeaderBoardType.castleredeye:
                selectedLeaderBoardID = leaderBoardIDCastleRedeye;
                androidHighscoreManager.RequestHighscores(highscoreReach, selectedLeaderBoardID);
                break;
        }

    }

    /// <summary>
    /// Builds 30 placeholder rows, ranked 1 to 30, with score "99" and name "FAKER". It uses the
    /// same layout as DisplayHighscore and unlocks the tabs at the end.
    /// </summary>
    public void DisplayFakeScores(LeaderBoardType type) {
        activeLeaderBoardType = type;
        DisplayErrorText(TrophyController.ErrorType.empty);
        descText.SetText(LanguageManager.GetText("heist." + (int)activeLeaderBoardType + ".name") + "\n" + LanguageManager.GetText("trophy.friends"));

        int x = 0;
        int y = 0;
        int scores = 50;

        // The row count used is 30; the 50 set above is overwritten.
        scores = 30;

        for (int i=1;i<=scores;i++){
            TrophyItemController HighscoreItemController = Instantiate(highscoreItemPrefab).GetComponent<TrophyItemController>();
            HighscoreItemController.transform.parent = content;
            HighscoreItemController.transform.localPosition = new Vector3(x, y, 6);
            HighscoreItemController.rankText.SetText(i.ToString() + ".");
            string scoreText = "99";
            HighscoreItemController.scoreText.SetText(scoreText);
            string username = "FAKER";
            // Removes every run of characters that is not an ASCII letter, digit or whitespace;
            // for example, "Äb_c 1!" becomes "bc 1".
            string normalized = System.Text.RegularExpressions.Regex.Replace(username, "[^0-9a-zA-Z\\s]+", string.Empty);
            HighscoreItemController.playerText.SetText(normalized);

            // Rows stack downward 285 units apart, so row 3 sits at y -570.
            y -= 285;

            highscoreItems.Add(HighscoreItemController);
        }

        if (highscoreItems.Count > 0)
        {

            if (highscoreItems.Count > 4)
            {
                scrollUI.CalculateContentLength();
            }

            // The last row hides its divider so the list ends without a trailing line.
            highscoreItems[highscoreItems.Count - 1].divider.gameObject.SetActive(false);
        }

        content.transform.localPosition = new Vector3(content.transform.localPosition.x, 0, content.transform.localPosition.z);
        canChangeLeaderBoard = true;
    }

    /// <summary>
    /// Builds rows from ranks 1 to 30 of the board for selectedLeaderBoardID, or shows
    /// leaderboardEmpty when that board is missing.
    /// </summary>
    public void DisplayHighscore()
    {

        // get leaderboard by it's id from the list
        GPLeaderBoard _currentLeaderBoard = Singleton<GooglePlayManager>.Instance.GetLeaderBoard(selectedLeaderBoardID);


        if (_currentLeaderBoard != null)
        {

            //Display empty error text just in case
            DisplayErrorText(TrophyController.ErrorType.empty);

            int x = 0;
            int y = 0;
            int scores = 50;

            scores = 30;

            for (int i = 1; i <= scores; i++)
            {
                // Null ranks and rejected scores add no row and move y by nothing, so the list has
                // no gaps, but each shown row keeps its real rank number.
                GPScore score = _currentLeaderBoard.GetScore(i, GPBoardTimeSpan.ALL_TIME, highscoreReach);
                if (score != null)
                {

                    // Scores are packed as digits. Digit 0 is the format version, digits 1-3 the
                    // score and 4-6 the chest count, followed by three 4-digit equipment ids at 7,
                    // 11 and 15. For example, 1012005000300079999 gives version 1, score 12, chest
                    // 5, and equipment 3, 7 and 9999.
                    string longValue = score.LongScore.ToString();

                    // remove the "," from the score
                    string cleanLongValue = longValue.Replace(",", string.Empty);
                    bool isAccepatbleScore = true;

                    // Shorter values cannot hold every field and would make Substring throw, so
                    // they are skipped.
                    if (cleanLongValue.Length < 19)
                    {
                        continue;
                    }

                    int scoreVersion = int.Parse(cleanLongValue[0].ToString());

                    int scoreValue = int.Parse(cleanLongValue.Substring(1, 3));
                    int scoreValueChest = int.Parse(cleanLongValue.Substring(4, 3));

                    int equipmentOne = int.Parse(cleanLongValue.Substring(7, 4));
                    int equipmentTwo = int.Parse(cleanLongValue.Substring(11, 4));
                    int equipmentThree = int.Parse(cleanLongValue.Substring(15, 4));

                    // Only format version 1 is accepted.
                    if (scoreVersion != 1)
                    {
                        isAccepatbleScore = false;
                    }

                    // An equipment id above 11 rejects the score unless it is 9999, so 0012
                    // rejects while 0011 and 9999 pass.
                    if (equipmentOne != 9999 && equipmentOne > 11 || equipmentTwo != 9999 && equipmentTwo > 11 || equipmentThree != 9999 && equipmentThree > 11)
                    {
                        isAccepatbleScore = false;
                    }

                    if (isAccepatbleScore)
                    {

                        TrophyItemController HighscoreItemController = Instantiate(highscoreItemPrefab).GetComponent<TrophyItemController>();
                        HighscoreItemController.transform.parent = content;
                        HighscoreItemController.transform.localPosition = new Vector3(x, y, 6);
                        HighscoreItemController.rankText.SetText(i.ToString() + ".");
                        HighscoreItemController.scoreText.SetText(scoreValue.ToString());
                        HighscoreItemController.chestText.SetText(scoreValueChest.ToString());

                        int[] items = { equipmentOne, equipmentTwo, equipmentThree };

                        for (int n = 0; n < items.Length; n++)
                        {
                            // An id of 9999 leaves that icon as it is; any other id sets sprite
                            // "equipmentCardIconN" and makes the icon fully opaque.
                            if (items[n] != 9999)
                            {
                                HighscoreItemController.equipmentIcons[n].SetSprite("equipmentCardIcon" + items[n]);
                                HighscoreItemController.equipmentIcons[n].color = new Color32(255, 255, 255, 255);
                            }
                        }

                        string username = score.Player.name;
                        string normalized = System.Text.RegularExpressions.Regex.Replace(username, "[^0-9a-zA-Z\\s]+", string.Empty);
                        HighscoreItemController.playerText.SetText(normalized);

                        // The avatar is added only when the player has an icon image;
                        // DisplayAvatar also ignores a null texture.
                        if (score.Player.hasIconImage)
                        {
                            HighscoreItemController.DisplayAvatar(score.Player.icon);
                        }

                        y -= 285;

                        highscoreItems.Add(HighscoreItemController);
                        
                    }
                }
            }


            if (highscoreItems.Count > 0)
            {

                if (highscoreItems.Count > 4)
                {
                    scrollUI.CalculateContentLength();
                }

                highscoreItems[highscoreItems.Count - 1].divider.gameObject.SetActive(false);
            }

            content.transform.localPosition = new Vector3(content.transform.localPosition.x, 0, content.transform.localPosition.z);

        }
        else
        {
            DisplayErrorText(TrophyController.ErrorType.leaderboardEmpty);
        }

        // This runs on both branches so a missing board does not leave the tabs locked.
        canChangeLeaderBoard = true;
    }
}
