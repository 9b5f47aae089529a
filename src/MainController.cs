/*
 * Drives the main menu scene. Awake points each tk2d button at a handler method on this object,
 * and it locks the daily and hideout buttons until the stored win count reaches 10 and 20. Until
 * the tutorial is done, it hides every button except one, which starts the tutorial. It also
 * restores the last chosen menu screen through MenuScrollController and swaps the background
 * music. Each scene handler first stores the target scene and return screen in ObscuredPrefs and
 * saves them, then hands off to LoadManager's loading scene. The settings and login menus are
 * created on demand under anchor.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class MainController : MonoBehaviour
{
	//Buttons
    public tk2dUIItem   settingsButton;
    public tk2dUIItem   GPloginButton;
    public tk2dUIItem   mapButton;
    public tk2dTextMesh mapText;
    public tk2dUIItem   lessonsButton;
    public tk2dTextMesh lessonsText;
    public tk2dUIItem   dailyButton;
    public tk2dTextMesh dailyText;
    public tk2dTextMesh dailyLockedText;
    public tk2dSprite   dailyLockedIcon;
    public tk2dUIItem   guildmasterButton;
    public tk2dTextMesh guildmasterText;
    public tk2dUIItem   hideoutButton;
    public tk2dTextMesh hideoutButtonText;
    public tk2dSprite   hideoutLockedIcon;
    public tk2dTextMesh hideoutLockedText;
    public GameObject   goblinAnim1;
    public GameObject   goblinAnim2;

    /// <summary>
    /// Taken from the same GameObject in Awake; it must be there before the screen restore runs.
    /// </summary>
    MenuScrollController menuScrollController;

    public GameObject SettingsMenuPrefab;
    public GameObject GPLoginMenuPrefab;
    public Transform anchor;
    /// <summary>
    /// Holds the open settings instance. SettingsMenuController destroys its own object on close,
    /// so the Unity null check in Settings becomes true again and the next click builds a fresh
    /// menu.
    /// </summary>
    GameObject settingsMenu;
    GameObject gpLoginMenu;

    /// <summary>
    /// Hidden by CheckHighscoreButton once the stored daily time falls on today's date.
    /// </summary>
    public GameObject dailyPost;

    void Awake()
    {
    	settingsButton.sendMessageTarget = gameObject;
        // The method name is sent by string to sendMessageTarget, so it must match a handler below
        // exactly; renaming a handler breaks its button.
        settingsButton.SendMessageOnClickMethodName = "Settings";

        mapButton.sendMessageTarget = gameObject;
        mapButton.SendMessageOnClickMethodName = "Map";

        lessonsButton.sendMessageTarget = gameObject;
        lessonsButton.SendMessageOnClickMethodName = "Lessons";

        // In the locked branch no click handler is assigned here, and the label shows progress,
        // for example 7 wins gives "7/10".
        if(ObscuredPrefs.GetInt("totalWins") >= 10) //overall wins has to be 10
        {
            dailyButton.sendMessageTarget = gameObject;
            dailyButton.SendMessageOnClickMethodName = "Daily";
            dailyLockedIcon.gameObject.SetActive(false);
            dailyLockedText.gameObject.SetActive(false);
        }
        else
        {
            dailyText.gameObject.SetActive(false);
            dailyLockedText.SetText(ObscuredPrefs.GetInt("totalWins") + "/10");
        }

        guildmasterButton.sendMessageTarget = gameObject;
        guildmasterButton.SendMessageOnClickMethodName = "Guildmaster";

        // Same gate at 20 wins; while locked, the goblin animations are also hidden.
        if(ObscuredPrefs.GetInt("totalWins") >= 20) //overall wins has to be 20
        {
            hideoutButton.sendMessageTarget = gameObject;
            hideoutButton.SendMessageOnClickMethodName = "Hideout";
            hideoutLockedIcon.gameObject.SetActive(false);
            hideoutLockedText.gameObject.SetActive(false);
        }
        else
        {
            hideoutButtonText.gameObject.SetActive(false);
            hideoutLockedText.SetText(ObscuredPrefs.GetInt("totalWins") + "/20");
            goblinAnim1.SetActive(false);
            goblinAnim2.SetActive(false);
        }

        GPloginButton.sendMessageTarget = gameObject;
        GPloginButton.SendMessageOnClickMethodName = "GPLogin";

        mapText.SetText(LanguageManager.GetText("button.map"));
        lessonsText.SetText(LanguageManager.GetText("button.lessons"));
        guildmasterText.SetText(LanguageManager.GetText("button.guildmaster"));
        hideoutButtonText.SetText(LanguageManager.GetText("button.hideout"));
        // This runs after the labels above so it can override them: the lessons button becomes
        // "play" and is rerouted to Tutorial, and every other button is hidden.
        if(!ObscuredPrefs.GetBool("tutorialDone"))
        {
            settingsButton.gameObject.SetActive(false);
            GPloginButton.gameObject.SetActive(false);
            mapButton.gameObject.SetActive(false);
            dailyButton.gameObject.SetActive(false);
            guildmasterButton.gameObject.SetActive(false);
            hideoutButton.gameObject.SetActive(false);
            lessonsText.SetText(LanguageManager.GetText("button.play"));
            lessonsButton.SendMessageOnClickMethodName = "Tutorial";
        }
        // Set before CheckHighscoreButton so that the highscores label can replace it on the same
        // day.
        dailyText.SetText(LanguageManager.GetText("button.daily"));

        CheckHighscoreButton();
        
        //init the scroll controller and move to the right screen
        menuScrollController = GetComponent<MenuScrollController>();
        // Falls back to Map when nothing is stored. The scene handlers below store the screen
        // before leaving, so the menu reopens where the player left it.
        menuScrollController.MoveMenuToScreen((MenuScrollController.CurrentScreen)ObscuredPrefs.GetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Map));

        //default audio
		if(AudioController.IsPlaying("atmo3"))
        {
            // Stops tracks that other scenes may leave running.
            AudioController.Stop("atmo3", 1);
        }
        if(AudioController.IsPlaying("guildMasterTheme"))
        {
            AudioController.Stop("guildMasterTheme", 1);
        }
        if(AudioController.IsPlaying("gameTheme"))
        {
            AudioController.Stop("gameTheme", 1);
        }
		// Starts the theme only if it is not already running and the music category is not muted,
		// so coming back from another scene does not restart it.
		if(!AudioController.IsPlaying("theme") && AudioController.GetCategoryVolume("Music") != 0)
        {
			AudioController.Play("theme", 0.6f, 0, Random.Range(0, 200)).FadeIn(1);
        }
        // atmo2 is held back while atmoNight plays; MenuScrollController.CoMoveMenu swaps the two
        // on the first touch of the intro.
        if(!AudioController.IsPlaying("atmoNight") && !AudioController.IsPlaying("atmo2") && AudioController.GetCategoryVolume("Music") != 0)
        {
            AudioController.Play("atmo2").FadeIn(3);
        }
    }

    /// <summary>
    /// Reruns the daily check when the app regains focus. The check can only switch to the
    /// highscores state, never back.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if(hasFocus)
        {
            CheckHighscoreButton();
        }
    }

    /// <summary>
    /// The date comparison ignores the time of day: any stored time on the current local calendar
    /// day counts as today.
    /// </summary>
    void CheckHighscoreButton()
    {
        if(!string.IsNullOrEmpty(ObscuredPrefs.GetString("fixedDailyTime")))
        {
            System.DateTime oldDate = System.Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
            System.DateTime newDate = System.DateTime.Now;

            if(oldDate.Day == newDate.Day && oldDate.Month == newDate.Month && oldDate.Year == newDate.Year)
            {
                dailyText.SetText(LanguageManager.GetText("button.daily.highscores"));
                dailyPost.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When the saved screen is intro, the overlay is left up here because MoveMenuToScreen hides
    /// it, on the first intro only. With no stored value, GetInt returns 0 (Start), so the overlay
    /// is hidden.
    /// </summary>
    void Start()
    {
        if(ObscuredPrefs.GetInt("lastSelectedMainScreen") != (int)MenuScrollController.CurrentScreen.intro)
        {
            LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay());
        }
    }

    void Settings()
    {
    	if(!settingsMenu)
        {
            settingsMenu = Instantiate(SettingsMenuPrefab);
            settingsMenu.transform.parent = anchor;
        }
    }

    void GPLogin()
    {
        if(!gpLoginMenu)
        {
            gpLoginMenu = Instantiate(GPLoginMenuPrefab);
            gpLoginMenu.transform.parent = anchor;
        }
    }

    void Map()
    {
        // Each scene handler calls this before writing prefs and loading.
        UIUtility.ToggleButtons(false);

        // Only Map sets gameMode to "normal"; Lessons, Guildmaster and Hideout leave the stored
        // mode untouched.
        ObscuredPrefs.SetString("gameMode", "normal");
        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Map);
        ObscuredPrefs.SetString("sceneToLoad", "MapScene");
        ObscuredPrefs.Save();
        // Prefs are saved before this call, so the stored target scene is already written when
        // loading begins.
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    void Lessons()
    {
        UIUtility.ToggleButtons(false);

        // Lessons returns to the Map screen; it has no screen of its own.
        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Map);
        ObscuredPrefs.SetString("sceneToLoad", "LessonsScene");
        ObscuredPrefs.Save();
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    void Tutorial()
    {
        UIUtility.ToggleButtons(false);

        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Map);
        ObscuredPrefs.SetString("sceneToLoad", "GameScene");
        ObscuredPrefs.SetString("gameMode", "tutorial");
        ObscuredPrefs.SetInt("currentLesson", 0);
        // Marked done before the game scene loads, so the next Awake shows the full menu.
        ObscuredPrefs.SetBool("tutorialDone", true);
        ObscuredPrefs.Save();
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    void Guildmaster()
    {
        UIUtility.ToggleButtons(false);

        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.GuildMaster);
        ObscuredPrefs.SetString("sceneToLoad", "GuildMasterScene");
        ObscuredPrefs.Save();

		// Only Guildmaster and Hideout stop the menu theme before leaving.
		if(AudioController.IsPlaying("theme"))
        {
			AudioController.Stop("theme", 1);
        }
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    void Hideout()
    {
        UIUtility.ToggleButtons(false);

        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Vault);
        ObscuredPrefs.SetString("sceneToLoad", "HideoutScene");
        ObscuredPrefs.Save();

		if(AudioController.IsPlaying("theme"))
        {
			AudioController.Stop("theme", 1);
        }
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    void Daily()
    {
        UIUtility.ToggleButtons(false);
        ObscuredPrefs.SetInt("lastSelectedMainScreen", (int)MenuScrollController.CurrentScreen.Map);
        ObscuredPrefs.Save();
        // No scene load happens here: the DailyHeistController on this same object runs its
        // coroutine, which is started on this component.
        StartCoroutine(GetComponent<DailyHeistController>().CoGetDailyHeist());
    }
}
