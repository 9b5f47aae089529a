/*
 * Drives one heist card on the map. Setup fills in the name and highscore texts and wires the play
 * and highscores buttons to this object by method name. It then shows either the play UI or a
 * locked view with progress on the first unlock requirement. Play saves the map scroll position
 * and game mode, then goes to GameScene through LoadScene. Highscores raises the map's back button
 * and spawns a trophy menu that loads this heist's leaderboard. Setup must run before either
 * button is clicked, because heistID and mapController are assigned there.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class CastleMenuController : MonoBehaviour {

    public GameObject playUI;
    public tk2dUIItem playButton;
    public tk2dTextMesh playButtonText;
    public tk2dUIItem highscoresButton;
    public tk2dTextMesh castleText;

    //highscore
    public GameObject lockedMenu;
    public tk2dTextMesh lockedText;
    public tk2dSprite insiginaIcon;
    public GameObject highscoreMenu;
    public tk2dTextMesh highscoreChestText;
    public tk2dTextMesh highscoreText;

    public GameObject content;

    public GameObject trophyMenuPrefab;
    public Transform trophyMenuAnker;
    public MapController mapController;

    /// <summary>
    /// This is the index from MapController's loop. It serves as the HeistDataManager key, as the
    /// language-key prefix, and as the leaderboard type.
    /// </summary>
    private int heistID;

    private void Awake () {
       
    }

    public void Setup (int ID, MapController mC) {
        heistID = ID;
        mapController = mC;
		Heist heist = HeistDataManager.Instance.GetCurrentHeist (heistID);
        castleText.SetText (LanguageManager.GetText ("heist." + heistID + ".name"));
        highscoreText.SetText (LanguageManager.GetText("heist.highscore") + " " + heist.highscore);
        highscoreChestText.SetText (LanguageManager.GetText("heist.highscore.chest") + " " + heist.highscoreChest);
        // The buttons reach the private Play and Highscores methods by their name strings, so
        // renaming either method silently breaks the click.
        playButton.sendMessageTarget = gameObject;
        playButton.SendMessageOnClickMethodName = "Play";
        playButtonText.SetText (LanguageManager.GetText ("button.play"));
        highscoresButton.sendMessageTarget = gameObject;
        highscoresButton.SendMessageOnClickMethodName = "Highscores";

        // isUnlocked is stored as text, and bool.Parse accepts only "true" or "false" in any
        // letter case; any other value throws.
        if(bool.Parse(heist.isUnlocked)) {
			lockedMenu.SetActive(false);
			playUI.gameObject.SetActive(true);
		} else {
			lockedMenu.SetActive(true);
			playUI.gameObject.SetActive(false);
			// Only the locked branch hides the highscore menu and button; the unlocked branch
			// leaves them in their current state.
			highscoreMenu.gameObject.SetActive(false);
			highscoresButton.gameObject.SetActive(false);
			// Only the first unlock requirement is shown. The sprite name is "insignia" followed
			// by the needed type, e.g. type 2 gives "insignia2".
			insiginaIcon.SetSprite("insignia" + heist.heistUnlockRequirements[0].insigniaTypeNeeded);
			// The text shows progress as collected over needed, e.g. 3 and 10 give "3/10".
			lockedText.SetText(heist.heistUnlockRequirements[0].insigniaAmountCollected + "/" + heist.heistUnlockRequirements[0].insigniaAmountNeeded);
		}
    }

    private void Play () {
        // The saved y is read back by MapController.Awake, so the map reopens at the same scroll
        // position.
        ObscuredPrefs.SetFloat ("mapPosition", content.transform.localPosition.y);
        ObscuredPrefs.SetString ("gameMode", "normal");
        ObscuredPrefs.Save ();
        HeistDataManager.Instance.currentHeistID = heistID;
        if (AudioController.IsPlaying ("theme")) {
            AudioController.Stop ("theme", 1);
        }
        ObscuredPrefs.SetString ("sceneToLoad", "GameScene");
        LoadManager.Instance.LoadScene ("LoadScene", 250);
    }

    private void Highscores () {
        StartCoroutine (CoDisplayHighscoreMenu());
        // The back button moves up 250 units over 0.5 seconds and keeps its x.
        HOTween.To (mapController.backButton.transform, 0.5f, "localPosition", new Vector3 (mapController.backButton.transform.localPosition.x, mapController.backButton.transform.localPosition.y + 250, 0), false, EaseType.EaseInBack, 0);
    }

    private IEnumerator CoDisplayHighscoreMenu () {
        // The "button" controls are switched off while the trophy menu is coming in.
        UIUtility.ToggleButtons (false, "button");
        TrophyController tMenu = Instantiate (trophyMenuPrefab).GetComponent<TrophyController> ();
        tMenu.transform.parent = trophyMenuAnker;
        // The menu spawns 1000 units above its anchor.
        tMenu.transform.localPosition = new Vector3 (0, 1000, 0);
        tMenu.mapController = mapController;
        tMenu.descText.SetText(LanguageManager.GetText("heist." + heistID + ".name") + "\n" + LanguageManager.GetText("trophy.friends"));
        // The leaderboard request waits one second after the menu is spawned.
        yield return new WaitForSeconds (1);
		// The cast works only if the LeaderBoardType values line up with the heist indices given
		// by MapController.
		tMenu.StartCoroutine (tMenu.CoDisplayHighscore ((TrophyController.LeaderBoardType)heistID));
        yield return null;
    }
}
