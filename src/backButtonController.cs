/*
 * Clicking the linked button stores sceneToOpen under "sceneToLoad" in obscured prefs, then loads
 * LoadScene.
 */
using UnityEngine;

public class backButtonController : MonoBehaviour {

	public string sceneToOpen;

    public tk2dUIItem button;
	
	void Awake () {
	
        // Back is private but is reached by name when the button is clicked.
        button.sendMessageTarget = gameObject;
        button.SendMessageOnClickMethodName = "Back";
	}
	
    private void Back() {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("sceneToLoad", sceneToOpen);
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

}
