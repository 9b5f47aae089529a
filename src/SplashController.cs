/*
 * Applies stored settings at launch: frame rate, language and audio mute. It writes default
 * preferences behind one-time flags and spawns the purchase manager when "isUnlocked" is not set.
 * After a short delay it either opens the load/save menu, when "gameActive" is set, or loads the
 * intro scene. Awake runs before Start, so every preference written here is in place before
 * CoStart reads "gameActive".
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
#pragma warning disable 

public class SplashController : MonoBehaviour {

	/* attributes   */
	public GameObject LoadSaveMenuPrefab;
	public GameObject PurchaseManagerPrefab;
	/* components   */

	/* privates     */

	/*----------------------------------------------------------------------------------
    * SplashController 1 Awake()
    *-------------------------------------------------------------------------------------*/
	private void Awake() {
		// Energy-save mode caps the frame rate at 30; otherwise it is 60.
		if (ObscuredPrefs.GetBool("energySave")) {
			Application.targetFrameRate = 30;
		} else {
			Application.targetFrameRate = 60;
		}

		// Only English and German are matched by name; any other system language falls back to the
		// English file.
		switch (Application.systemLanguage.ToString()) {
			case "English":
				LanguageManager.LoadLanguageFile(Language.English);
				break;
			case "German":
				LanguageManager.LoadLanguageFile(Language.German);
				break;
			default:
				LanguageManager.LoadLanguageFile(Language.English);
				break;
		}

		#region INITIAL TUTORIAL SETUP
		// The "1.0" flag is set at the start of this block, so these defaults are written only
		// while the flag is unset, as on a first launch.
		if (!ObscuredPrefs.GetBool("1.0")) {
			ObscuredPrefs.SetBool("1.0", true);
			ObscuredPrefs.SetInt("lastSelectedMainScreen", 0);
			ObscuredPrefs.SetInt("lastGuildMasterMenu", 0);

			ObscuredPrefs.SetBool("sound", true);
			ObscuredPrefs.SetBool("music", true);
			ObscuredPrefs.SetBool("authBefore", false);
			ObscuredPrefs.SetBool("androidDisableAutoLogin", false);
			
			ObscuredPrefs.SetBool("highscoreSynchedForHeistWithID0", true);
			ObscuredPrefs.SetBool("highscoreSynchedForHeistWithID1", true);
			ObscuredPrefs.SetBool("highscoreSynchedForHeistWithID2", true);
			ObscuredPrefs.SetBool("highscoreSynchedForHeistWithID3", true);

			ObscuredPrefs.SetString("heistsComplete", "0,0,0,0,0");
			ObscuredPrefs.SetBool("tutorialDone", false );

			ObscuredPrefs.SetInt("unlockTimer", 5);
			ObscuredPrefs.Save();
		}

		// A second one-time flag resets "heistsComplete" once more, even on installs that already
		// went through the "1.0" block.
		if (!ObscuredPrefs.GetBool("1.1")) {
			ObscuredPrefs.SetBool("1.1", true);
			ObscuredPrefs.SetString("heistsComplete", "0,0,0,0,0");
		}

		// Written on every launch, not only once.
		ObscuredPrefs.SetString("version", "1.2.3");
		#endregion

		// Cleared on every launch, so this flag never carries over from a previous session.
		ObscuredPrefs.SetBool("contractEquipment", false);

		// Only the off states are applied; when a flag is on, the category volume is left as it
		// is.
		if (!ObscuredPrefs.GetBool("sound")) {
			AudioController.SetCategoryVolume("Sound", 0f);
		}
		if (!ObscuredPrefs.GetBool("music")) {
			AudioController.SetCategoryVolume("Music", 0f);
		}

		// The purchase manager is created only while the unlock flag is false.
		if (!ObscuredPrefs.GetBool("isUnlocked")) {
			Instantiate(PurchaseManagerPrefab);
		}
	}

	/*----------------------------------------------------------------------------------
    * SplashController 1 Start()
    *-------------------------------------------------------------------------------------*/
	private void Start() {
		StartCoroutine(CoStart());
	}

	/*----------------------------------------------------------------------------------
    * SplashController 1 CoStart()
    *-------------------------------------------------------------------------------------*/
	private IEnumerator CoStart() {
		// Waits 0.1 seconds before choosing the next screen.
		yield return new WaitForSeconds(0.1f);


		// spawn loadsavemenu active
		if (ObscuredPrefs.GetBool("gameActive")) {
			// show loadsave menu
			LoadSaveMenuController loadSaveMenu = Instantiate(LoadSaveMenuPrefab).GetComponent<LoadSaveMenuController>();
			// The menu is spawned at local y 1500 rather than at the origin.
			loadSaveMenu.transform.localPosition = new Vector3(0f, 1500f, 0f);
		} else {
			// Sets "lastSelectedMainScreen" to 5 before loading the intro scene; the 250 is passed
			// through to LoadManager unchanged.
			ObscuredPrefs.SetInt("lastSelectedMainScreen", 5);
			LoadManager.Instance.LoadScene("IntroScene", 250);
		}
	}
}
