/*
 * Drives a menu that offers to resume a saved game. The buttons call LoadGame or Close by method
 * name. Both put lastHeistID into the heist manager, write sceneToLoad and slide the menu up
 * before LoadManager switches to LoadScene, where sceneToLoad picks the next scene. Close also
 * clears the saved-state flag and heads to MainScene.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadSaveMenuController : MonoBehaviour
{
	public tk2dUIItem closeButton;
	public tk2dUIItem okButton;
	public tk2dTextMesh okButtonText;
	public tk2dTextMesh descText;
	
	public MenuRopeAnimationController menuRopeAnimationController;

	private void Start()
	{
		// Clicks reach the private methods through SendMessage by name, so renaming LoadGame or
		// Close silently unhooks the buttons.
		okButton.sendMessageTarget = gameObject;
		okButton.SendMessageOnClickMethodName = "LoadGame";
		
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		descText.SetText(LanguageManager.GetText("loadsave.desc"));
		
		StartCoroutine(CoToggleMenu(true));
	}

	private void Close()
	{
		HeistDataManager.Instance.currentHeistID = ObscuredPrefs.GetInt("lastHeistID");
		// Key joins prefix, game mode and heist id, e.g. mode normal and heist 2 give
		// hasGameStatenormal2.
		ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, false);
		
		ObscuredPrefs.SetBool("gameActive", false);
		ObscuredPrefs.Save();
		ObscuredPrefs.SetString("sceneToLoad", "MainScene");
		ObscuredPrefs.SetInt("lastSelectedMainScreen", 0);
		
		StartCoroutine(CoToggleMenu(false));
	}
	
	private void LoadGame()
	{
		HeistDataManager.Instance.currentHeistID = ObscuredPrefs.GetInt("lastHeistID");
		ObscuredPrefs.SetString("gameMode", "normal");
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");

		StartCoroutine(CoToggleMenu(false));
	}

	private IEnumerator CoToggleMenu(bool display)
	{
		if (display)
		{
			menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
				
			HOTween.To(transform, 1f, "localPosition", new Vector3(0, 0, 0), false, EaseType.EaseInOutSine, 0f);
		}
		else
		{
			// Waits out the 0.5 s slide before requesting LoadScene, which reads the sceneToLoad
			// written above.
			HOTween.To(transform, 0.5f, "localPosition", new Vector3(0, 3100, 0), false, EaseType.EaseInSine, 0f);
			yield return new WaitForSeconds(0.5f);
			
			LoadManager.Instance.LoadScene("LoadScene");
		}
	}
}
