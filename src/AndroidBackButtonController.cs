using PathologicalGames;
using UnityEngine;

/// <summary>
/// Survives scene loads so the back key works in every scene.
/// </summary>
public class AndroidBackButtonController : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			// Each scene closes its open menu first and only leaves or quits when none is open.
			switch (LoadManager.Instance.GetCurrentScene())
			{
			case "MainScene":
			{
				//Close menu if main menu or quit if not
				if (GameObject.Find ("SettingsMenu")) {
					if (GameObject.Find ("SettingsMenu").gameObject.activeInHierarchy) {
						StartCoroutine (GameObject.Find ("SettingsMenu").GetComponent<SettingsMenuController> ().CoToggleMenu (false));
					}
				} else if (GameObject.Find ("DailyResultMenu")) {
					if (GameObject.Find ("DailyResultMenu").gameObject.activeInHierarchy) {
						StartCoroutine (GameObject.Find ("DailyResultMenu").GetComponent<DailyResultMenuController> ().CoToggle (false));
					}
				} else if (GameObject.Find ("UsernameMenu")) {
					if(GameObject.Find("UsernameMenu").gameObject.activeInHierarchy) {
						GameObject.Find ("UsernameMenu").GetComponent<UsernameMenuController> ().Cancle();
					}
				} else {
				
					Application.Quit (); //Note: Application.Quit doesn't work in the editor
				}
				break;
			}
			case "MapScene":
			case "LessonsScene":
			case "GuildMasterScene":
			case "VaultScene":
			{
				//Head back to the main menu
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("sceneToLoad", "MainScene");
				LoadManager.Instance.LoadScene("LoadScene", 250);
				break;
			}
			case "GameScene":
			{
				//Close menu if game or quit if not
				if (GameObject.Find ("PauseMenu")) {
					if (GameObject.Find ("PauseMenu").gameObject.activeInHierarchy) {
						StartCoroutine (GameObject.Find ("PauseMenu").GetComponent<PauseMenuController> ().CoToggleMenu (false));
					}
				} else if (GameObject.Find ("ResultMenu")) {
					if (GameObject.Find ("ResultMenu")) {
						GameObject.Find("ResultMenu").GetComponent<ResultMenuController>().Quit();
					}
				} else {
					// During play with no menu open, back pauses the game.
					GameController.Instance.uiController.Pause ();
				}
				break;
			}
			case "HideoutScene":
			{
				//Close menu if highscore menu or head back to main menu
				if (GameObject.Find ("ContractHighscoreMenu")) {
					if (GameObject.Find ("ContractHighscoreMenu")) {
						StartCoroutine (GameObject.Find ("ContractHighscoreMenu").GetComponent<ContractsHighscoreMenuController> ().CoToggleMenu (false));
					}
				}else{
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("sceneToLoad", "MainScene");
					LoadManager.Instance.LoadScene("LoadScene", 250);
				}
				break;
			}
			}

		}
	}

}
