/*
 * Drives a pause menu drawn as an arm holding a sheet of paper, spawned and despawned through
 * PoolManager. Awake routes five tk2d buttons to methods on this object by message name, labels
 * them through LanguageManager, and hides restart in the tutorial, daily and replay modes.
 * CoToggleMenu(true) lifts the menu above the current sort layers, saves the tutorial tap flags,
 * blocks taps, slides the pause button up and swings the arm in. CoToggleMenu(false) reverses
 * this, restores taps after 0.3 seconds and despawns the object. ToggleSound and ToggleMusic flip
 * a stored flag and its category volume, while Restart and Quit clear the saved game state for the
 * current mode and heist first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using CodeStage.AntiCheat.ObscuredTypes;

public class PauseMenuController : MonoBehaviour
{
	/// <summary>
	/// Quit also reads the arm's sorting order to place the load screen above the menu.
	/// </summary>
	public tk2dSprite arm;
	public tk2dSprite thumb,indexFinger,smallFinger,paper,shadow,thumbShadow;

	public tk2dUIItem closeButton;
	public tk2dTextMesh closeButtonText;

	public tk2dUIItem quitButton;
	public tk2dSlicedSprite quitButtonBg;
	public tk2dTextMesh quitButtonText;

	public tk2dUIItem restartButton;
	public tk2dSlicedSprite restartButtonBg;
	public tk2dTextMesh restartButtonText;

	public tk2dUIItem soundButton;
	public tk2dSlicedSprite soundButtonBg;
	public tk2dTextMesh soundText;

	public tk2dUIItem musicButton;
	public tk2dSlicedSprite musicButtonBg;
	public tk2dTextMesh musicText;
	/// <summary>
	/// Holds tutorialController.canTap, tutorialController.tapBlocked and GameController.canTap in
	/// that order. It is assigned only when the menu opens in tutorial mode, so closing in tutorial
	/// mode expects an earlier open.
	/// </summary>
	private bool[] tutorialSettings;

	/// <summary>
	/// Sets the BoxCollider of every object tagged "pauseButton" in the scene, not only this menu's
	/// children. Each tagged object needs a BoxCollider, or GetComponent returns null.
	/// </summary>
	public void ToggleButtons(bool active){
		GameObject[] pauseButtons = GameObject.FindGameObjectsWithTag("pauseButton");
		foreach(GameObject button in pauseButtons){
			button.GetComponent<BoxCollider>().enabled = active;
		}
	}

	/// <summary>
	/// Runs when the pool spawns this object again, re-enabling the colliders that closing or
	/// quitting turned off.
	/// </summary>
	void OnSpawned(){
		ToggleButtons(true);
	}

    /// <summary>
    /// tk2dUIItem sends the named message to this gameObject on click, so these strings must match
    /// the method names below exactly.
    /// </summary>
    void Awake()
    { 
		name = "PauseMenu";
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";
		quitButton.sendMessageTarget = gameObject;
		quitButton.SendMessageOnClickMethodName = "Quit";
		restartButton.sendMessageTarget = gameObject;
		restartButton.SendMessageOnClickMethodName = "Restart";
		soundButton.sendMessageTarget = gameObject;
		soundButton.SendMessageOnClickMethodName = "ToggleSound";
		musicButton.sendMessageTarget = gameObject;
		musicButton.SendMessageOnClickMethodName = "ToggleMusic";

		ToggleButtons(true);
		quitButtonText.SetText(LanguageManager.GetText("button.quit"));
		restartButtonText.SetText(LanguageManager.GetText("button.restart"));

		// Only the labels follow the stored prefs here; no volume is set.
		if(ObscuredPrefs.GetBool("sound")){
			soundText.SetText(LanguageManager.GetText("button.sound.on"));
		}else{
			soundText.SetText(LanguageManager.GetText("button.sound.off"));
		}

		if(ObscuredPrefs.GetBool("music")){
			musicText.SetText(LanguageManager.GetText("button.music.on"));
		}else{
			musicText.SetText(LanguageManager.GetText("button.music.off"));
		}

		// In these three modes restart is hidden and quit moves into its slot.
		if(ObscuredPrefs.GetString("gameMode") == "tutorial" || ObscuredPrefs.GetString("gameMode") == "daily" || ObscuredPrefs.GetString("gameMode") == "replay"){
			quitButton.transform.localPosition = restartButton.transform.localPosition;
			restartButton.gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// Writes the opposite of the stored flag, updates the label, sets the "Sound" category to 0 or
	/// 1, then saves.
	/// </summary>
	void ToggleSound(){
		if(ObscuredPrefs.GetBool("sound")){
			ObscuredPrefs.SetBool("sound", false);
			soundText.SetText(LanguageManager.GetText("button.sound.off"));
			AudioController.SetCategoryVolume("Sound", 0.0f);
		}else{
			ObscuredPrefs.SetBool("sound", true);
			soundText.SetText(LanguageManager.GetText("button.sound.on"));
			AudioController.SetCategoryVolume("Sound", 1.0f);
		}

		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Turning music on starts atmo3 again. It also starts the theme for the current mode if that
	/// theme isn't playing: gameThemeContract at 0.5 in contract mode, gameTheme at 0.2 otherwise,
	/// each fading in over one second.
	/// </summary>
	void ToggleMusic(){
		if(ObscuredPrefs.GetBool("music")){
			ObscuredPrefs.SetBool("music", false);
			musicText.SetText(LanguageManager.GetText("button.music.off"));
			AudioController.SetCategoryVolume("Music", 0.0f);
		}else{
			ObscuredPrefs.SetBool("music", true);
			musicText.SetText(LanguageManager.GetText("button.music.on"));
			AudioController.SetCategoryVolume("Music", 1.0f);

			if(AudioController.GetCategoryVolume("Music") != 0){
				AudioController.Play("atmo3").FadeIn(1f);
			}

			if(ObscuredPrefs.GetString("gameMode") == "contract"){
				if(!AudioController.IsPlaying("gameThemeContract")){
		            if(AudioController.GetCategoryVolume("Music") != 0){
		                AudioController.Play("gameThemeContract", 0.5f).FadeIn(1f);
		            }
		        }
			}else{
		        if(!AudioController.IsPlaying("gameTheme")){
		            if(AudioController.GetCategoryVolume("Music") != 0){
		                AudioController.Play("gameTheme", 0.2f).FadeIn(1f);
		            }
		        }
	        }
		}

		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Only starts the closing coroutine, which handles colliders, tap flags and the despawn.
	/// </summary>
	void Close(){
		StartCoroutine(CoToggleMenu(false));
	}

	void Restart(){
		// The key joins mode and heist id, so mode "contract" with heist 7 gives
		// "hasGameStatecontract7".
		ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, false);
		ObscuredPrefs.Save();

		// canTap stays false until CoToggleMenu(false) restores it after the closing slide.
		GameController.Instance.canTap = false;
		GameController.Instance.restartFromPause = true;
		GameController.Instance.Restart(true);
		StartCoroutine(CoToggleMenu(false));
	}

	/// <summary>
	/// Disabling the colliders first stops a second click from landing while the scene changes.
	/// </summary>
	void Quit(){
		ToggleButtons(false);

		ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, false);
		ObscuredPrefs.SetBool("gameActive", false);
		ObscuredPrefs.Save();

		// Sets "sceneToLoad". The first finished game goes to MainScene and resets
		// selectedEquipmentCards to "0". After that, tutorial goes to LessonsScene, replay and
		// daily to MainScene, contract to HideoutScene, and any other mode to MapScene.
		if(ObscuredPrefs.GetString("gameMode") == "tutorial"){
			if(!ObscuredPrefs.GetBool("firstGameDone")){
				ObscuredPrefs.SetBool("firstGameDone", true);
				ObscuredPrefs.SetString("selectedEquipmentCards", "0");
				ObscuredPrefs.Save();
	            ObscuredPrefs.SetString("sceneToLoad", "MainScene");
			}else{
				ObscuredPrefs.SetString("sceneToLoad", "LessonsScene");
			}
		}else{
			// Non-tutorial quits report this heist to the statistics with false.
			StatisticsManager.Instance.UpdateHeistData(HeistDataManager.Instance.currentHeistID, false);

			if(!ObscuredPrefs.GetBool("firstGameDone")){
				ObscuredPrefs.SetBool("firstGameDone", true);
				ObscuredPrefs.SetString("selectedEquipmentCards", "0");
				ObscuredPrefs.Save();
				ObscuredPrefs.SetString("sceneToLoad", "MainScene");
			}else{
				if(ObscuredPrefs.GetString("gameMode") == "replay"){
					ObscuredPrefs.SetString("sceneToLoad", "MainScene");
				}else if (ObscuredPrefs.GetString("gameMode") == "contract"){
					ObscuredPrefs.SetString("sceneToLoad", "HideoutScene");
				}else if (ObscuredPrefs.GetString("gameMode") == "daily"){
					ObscuredPrefs.SetString("sceneToLoad", "MainScene");
				}else{
					ObscuredPrefs.SetString("sceneToLoad", "MapScene");
				}
			}
		}

		// Twenty above the arm, the highest menu sprite, so the load screen draws over the menu.
		int sortingNum = arm.SortingOrder + 20;

		// Each running theme fades out over one second before the load starts.
		if(AudioController.IsPlaying("gameTheme")){
            AudioController.Stop("gameTheme", 1f);
        }

        if(AudioController.IsPlaying("gameThemeContract")){
            AudioController.Stop("gameThemeContract", 1f);
        }

        if(AudioController.IsPlaying("gameThemeEnd")){
            AudioController.Stop("gameThemeEnd", 1f);
        }

		LoadManager.Instance.LoadScene("LoadScene", sortingNum);
	}

	/// <summary>
	/// Must run through StartCoroutine. Opening waits 0.15 s before rotating. Closing waits 0.3 s,
	/// the length of its slide, before restoring input and despawning.
	/// </summary>
	public IEnumerator CoToggleMenu (bool display){
		if(display){
			this.name = "PauseMenu";
			UpdateSortingOrder();

            // Tutorial flags are saved before they are overwritten so closing can restore them
            // exactly.
            if(ObscuredPrefs.GetString("gameMode") == "tutorial"){
                tutorialSettings = new bool[3]{
                    GameController.Instance.tutorialController.canTap,
                    GameController.Instance.tutorialController.tapBlocked,
                    GameController.Instance.canTap
                };

                GameController.Instance.tutorialController.canTap = false;
                GameController.Instance.tutorialController.tapBlocked = true;
            }

			GameController.Instance.canTap = false;
			Transform pButton = GameController.Instance.uiController.pauseButton.transform;
			// Opening moves the pause button 200 up and closing moves it 200 down, so each open
			// must pair with one close to keep its position.
			HOTween.To(pButton, 1f, "localPosition", new Vector3(pButton.localPosition.x, pButton.localPosition.y + 200, pButton.localPosition.z), false, EaseType.EaseOutBack, 0);

			if(AudioController.GetCategoryVolume("Sound") != 0){
				AudioController.Play("swoosh").volume = 0.15f;
			}
			// The menu starts tilted at -30 degrees with the thumb at -10, and both tween back to
			// 0, which produces the swing.
			transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -30f));
			thumb.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -10f));

			// Defaults to 100. A GetScreenOffset result of 2 or more replaces it, plus 100 on
			// iPhone X; a result of 40 on iPhone X gives 140 and a target y of -height - 140.
			float offset = 100f;
			if(UIUtility.GetScreenOffset() >= 2){
				offset = UIUtility.GetScreenOffset();

				if(UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex){
					offset = offset + 100;
				}
			}

			HOTween.To(this.gameObject.transform, 0.7f, "localPosition", new Vector3(-400f, -UIUtility.GetScreenHeight() - offset, 0f), false, EaseType.EaseOutSine, 0);

			yield return new WaitForSeconds(0.15f);
			HOTween.To(transform, 1f, "localRotation", new Vector3(0, 0, 0), false, EaseType.EaseOutBack, 0);
			HOTween.To(thumb.transform, 0.8f, "localRotation", new Vector3(0, 0, 0), false, EaseType.EaseOutSine, 0);
		}else{
			ToggleButtons(false);

			if(AudioController.GetCategoryVolume("Sound") != 0){
				AudioController.Play("swoosh").volume = 0.15f;
			}

			// Slides down to twice the negative screen height in 0.3 s, matching the wait below.
			HOTween.To(this.gameObject.transform, 0.3f, "localPosition", new Vector3(-400f, (-UIUtility.GetScreenHeight()) * 2, 0f), false, EaseType.EaseInOutSine, 0);

			HOTween.To(transform, 1f, "localRotation", new Vector3(0, 0, -30f), false, EaseType.EaseOutBack, 0);
			HOTween.To(thumb.transform, 0.8f, "localRotation", new Vector3(0, 0, -10f), false, EaseType.EaseOutSine, 0);

			Transform pButton = GameController.Instance.uiController.pauseButton.transform;
			HOTween.To(pButton, 1f, "localPosition", new Vector3(pButton.localPosition.x,  pButton.localPosition.y - 200, pButton.localPosition.z), false, EaseType.EaseOutBack, 0);

			yield return new WaitForSeconds(0.3f);

            if(ObscuredPrefs.GetString("gameMode") == "tutorial"){
                GameController.Instance.tutorialController.canTap = tutorialSettings[0];
                GameController.Instance.tutorialController.tapBlocked = tutorialSettings[1];
                GameController.Instance.canTap = tutorialSettings[2];

                Debug.Log("tut can tap: " + GameController.Instance.tutorialController.canTap);
                Debug.Log("tut can tapBlocked: " + GameController.Instance.tutorialController.tapBlocked);
                Debug.Log("can tap: " + GameController.Instance.canTap);
            }else{
                // Outside the tutorial, taps are turned on whatever their state was before
                // opening.
                GameController.Instance.canTap = true;	
            }
			
			GameController.Instance.replayController.isPaused = false;
			GameController.Instance.uiController.pauseButton.GetComponent<BoxCollider>().enabled = true;
			// Returns this transform under the pool's own transform; OnSpawned re-enables the
			// buttons on the next use.
			PoolManager.Pools["Pool"].Despawn(this.transform, PoolManager.Pools["Pool"].transform);
		}
	}

	/// <summary>
	/// Places every part above the highest sort layer in use plus 99. With next layer 10 the base
	/// is 109: shadow 110, small finger 111, index 112, paper 113, thumb shadow, close label and
	/// button backgrounds 114, thumb and button texts 115, arm 116.
	/// </summary>
	void UpdateSortingOrder(){
		int sortingNum = GameController.Instance.layerManager.GetNextHighestSortLayer() + 99;

		shadow.SortingOrder = sortingNum + 1;
		smallFinger.SortingOrder = sortingNum + 2;
		indexFinger.SortingOrder = sortingNum + 3;
		paper.SortingOrder = sortingNum + 4;
		thumb.SortingOrder = sortingNum + 6;
		thumbShadow.SortingOrder = sortingNum + 5;
		arm.SortingOrder = sortingNum + 7;

		closeButtonText.SortingOrder = sortingNum + 5;
		quitButtonBg.SortingOrder = sortingNum + 5;
		quitButtonText.SortingOrder = sortingNum + 6;
		restartButtonBg.SortingOrder = sortingNum + 5;
		restartButtonText.SortingOrder = sortingNum + 6;
		soundButtonBg.SortingOrder = sortingNum + 5;
		soundText.SortingOrder = sortingNum + 6;
		musicButtonBg.SortingOrder = sortingNum + 5;
		musicText.SortingOrder = sortingNum + 6;
	}
}
