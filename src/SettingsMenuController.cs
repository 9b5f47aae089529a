/*
 * Runs the settings panel that MainController instantiates. Awake disables the colliders of every
 * object tagged "button" so the menu behind cannot be clicked. It then parks the panel at y 2000,
 * wires its buttons, labels them from stored prefs, and slides it in. Each toggle flips a bool
 * pref, relabels its button, applies the change through AudioController or the frame rate, and
 * saves. Closing, or opening statistics, re-enables the main buttons, resets the bat animation,
 * slides the panel out and destroys it.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

using Holoville.HOTween;

public class SettingsMenuController : MonoBehaviour
{
    public tk2dUIItem closeButton;

    public tk2dUIItem soundButton;
    public tk2dTextMesh soundText;

    public tk2dUIItem musicButton;
    public tk2dTextMesh musicText;

    public tk2dUIItem staticButton;
    public tk2dTextMesh staticText;

    public tk2dUIItem cloudButton;
    public tk2dTextMesh cloudText;

    public tk2dUIItem statisticsButton;
    public tk2dTextMesh statisticsText;

    public MenuRopeAnimationController menuRopeAnimationController;

    public GameObject statisticsMenuPrefab;

    /// <summary>
    /// Every object tagged "button" must carry a BoxCollider. This is called with false on open and
    /// with true on close.
    /// </summary>
    void ToggleMainUIInteraction(bool active)
    {
        GameObject[] mainMenuButtons = GameObject.FindGameObjectsWithTag("button");

        foreach(GameObject o in mainMenuButtons)
        {
            o.GetComponent<BoxCollider>().enabled = active;
        }
    }

    void Awake()
    {
        // Renamed so the instance has a fixed name in the hierarchy.
        gameObject.name = "SettingsMenu";

        ToggleMainUIInteraction(false);

        transform.localPosition = new Vector3(0, 2000, 0); //move to the top

        closeButton.sendMessageTarget = gameObject;
        closeButton.SendMessageOnClickMethodName = "Close";

        soundButton.sendMessageTarget = gameObject;
        soundButton.SendMessageOnClickMethodName = "ToggleSound";

        musicButton.sendMessageTarget = gameObject;
        musicButton.SendMessageOnClickMethodName = "ToggleMusic";

        staticButton.sendMessageTarget = gameObject;
        staticButton.SendMessageOnClickMethodName = "ToggleStatic";

        cloudButton.sendMessageTarget = gameObject;
        cloudButton.SendMessageOnClickMethodName = "CloudSave";
        cloudText.SetText(LanguageManager.GetText("button.cloudsave"));

        statisticsButton.sendMessageTarget = gameObject;
        statisticsButton.SendMessageOnClickMethodName = "Statistics";
        statisticsText.SetText(LanguageManager.GetText("button.statistics"));

        // The labels follow the stored prefs, not the current category volumes.
        if(ObscuredPrefs.GetBool("sound"))
        {
            soundText.SetText(LanguageManager.GetText("button.sound.on"));
        }
        else
        {
            soundText.SetText(LanguageManager.GetText("button.sound.off"));
        }

        if(ObscuredPrefs.GetBool("music"))
        {
            musicText.SetText(LanguageManager.GetText("button.music.on"));
        }
        else
        {
            musicText.SetText(LanguageManager.GetText("button.music.off"));
        }

        if(ObscuredPrefs.GetBool("staticMode"))
        {
            staticText.SetText(LanguageManager.GetText("button.static.on"));
        }
        else
        {
            staticText.SetText(LanguageManager.GetText("button.static.off"));
        }

        StartCoroutine(CoToggleMenu());
    }

    void ToggleSound()
    {
        if(ObscuredPrefs.GetBool("sound"))
        {
            ObscuredPrefs.SetBool("sound", false);
            soundText.SetText(LanguageManager.GetText("button.sound.off"));
			// The sound category is set to 0 for off and 1 for on.
			AudioController.SetCategoryVolume("Sound", 0);
        }
        else
        {
            ObscuredPrefs.SetBool("sound", true);
            soundText.SetText(LanguageManager.GetText("button.sound.on"));
			AudioController.SetCategoryVolume("Sound", 1);
        }
        ObscuredPrefs.Save();
    }

    void ToggleMusic()
    {
        if(ObscuredPrefs.GetBool("music"))
        {
            ObscuredPrefs.SetBool("music", false);
            musicText.SetText(LanguageManager.GetText("button.music.off"));
            AudioController.SetCategoryVolume("Music", 0);
        }
        else
        {
            ObscuredPrefs.SetBool("music", true);
            musicText.SetText(LanguageManager.GetText("button.music.on"));
            AudioController.SetCategoryVolume("Music", 1);

			// Turning music on restarts theme and atmo2 if they are not running. Turning it off
			// only zeroes the volume and does not stop any track here.
			if(!AudioController.IsPlaying("theme") && AudioController.GetCategoryVolume("Music") != 0)
	        {
				AudioController.Play("theme", 0.6f, 0, Random.Range(0, 200)).FadeIn(1);
	        }
	        if(!AudioController.IsPlaying("atmo2") && AudioController.GetCategoryVolume("Music") != 0)
	        {
	            AudioController.Play("atmo2").FadeIn(3);
	        }
        }
        ObscuredPrefs.Save();
    }

    void ToggleStatic()
    {
        if(ObscuredPrefs.GetBool("staticMode"))
        {
            ObscuredPrefs.SetBool("staticMode", false);
            staticText.SetText(LanguageManager.GetText("button.static.off"));

            // energySave always mirrors staticMode and is read back just below.
            ObscuredPrefs.SetBool("energySave", false);
        }
        else
        {
            ObscuredPrefs.SetBool("staticMode", true);
            staticText.SetText(LanguageManager.GetText("button.static.on"));

            ObscuredPrefs.SetBool("energySave", true);
        }

        if(ObscuredPrefs.GetBool("energySave"))
        {
            // The frame rate applies immediately: 30 in static mode, 60 otherwise.
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }

        ObscuredPrefs.Save();
    }
    
    void Close()
    {
        StartCoroutine(CoToggleMenu(false));
    }

    void Statistics()
    {
        GameObject go = Instantiate(statisticsMenuPrefab);
        // The statistics menu is parented beside this panel, and this panel then closes itself.
        go.transform.parent = transform.parent.transform;
        StartCoroutine(CoToggleMenu(false));
    }

    /// <summary>
    /// Awake calls this with the default true. Passing false runs the close path, which ends by
    /// destroying the panel.
    /// </summary>
    public IEnumerator CoToggleMenu(bool display = true)
    {
        if(display)
        {
            // The rope swing runs on its own controller while the panel tweens from 2000 down to
            // the origin over one second.
            menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
            HOTween.To(transform, 1.0f, "localPosition", new Vector3(0, 0, 0), false, EaseType.EaseInOutSine, 0);
        }
        else
        {
            ToggleMainUIInteraction(true);
            // Requires an object named "settingsButton" with a BatTapAnim.
            GameObject.Find("settingsButton").GetComponent<BatTapAnim>().ToggleBat(false);

            HOTween.To(transform, 0.5f, "localPosition", new Vector3(0, 3100, 0), false, EaseType.EaseInSine, 0);
    
            // The wait matches the 0.5 second tween, so the panel is destroyed only after it
            // leaves the screen.
            yield return new WaitForSeconds(0.5f);

            Destroy(gameObject);
        }
    }

    void CloudSave()
    {
        // The confirmation dialog appears only with a connected Google Play session; otherwise a
        // login error message is shown.
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            AndroidDialog dialog = AndroidDialog.Create(LanguageManager.GetText("button.cloudsave"), LanguageManager.GetText("cloud.save.ios"),LanguageManager.GetText("button.yes"), LanguageManager.GetText("button.no"));
            dialog.ActionComplete+=OnDialogClose;
        }
        else
        {
            AndroidMessage.Create(LanguageManager.GetText("button.cloudsave"), LanguageManager.GetText("trophy.error.login"));
        }
    }

    void OnDialogClose(AndroidDialogResult result)
    {
        switch(result)
        {
            case AndroidDialogResult.YES:
                // Only YES triggers the cloud save; NO and any other result do nothing.
                CloudSaveManager.Instance.SaveCurrentStateToCloud(true);
                break;
            case AndroidDialogResult.NO:
                //do nothing
                break;
        }
    }
}
