/*
 * Menu for connecting to or disconnecting from Google Play. Start parks it above the screen,
 * disables the main menu buttons, sets the single action button by connection state and slides the
 * menu in. Login waits for a connection result event; Close slides the menu away and re-enables
 * the buttons.
 */
using UnityEngine;
using System.Collections;
using HoloToolkit.Unity;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;

public class LoginMenuController : MonoBehaviour {
	public tk2dUIItem closeButton;
	public tk2dUIItem GPButton;
	public tk2dTextMesh GPButtonText;
	public tk2dTextMesh descText;
	public GameObject MenuParticlePrefab;
	public MenuRopeAnimationController menuRopeAnimationController;
	public void Start()
	{
		transform.localPosition = new Vector3(0, 1700, 0);
		// Close button
		closeButton.sendMessageTarget = this.gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";
		UIUtility.ToggleButtons(false, "button");
		ToggleGPButton();
		StartCoroutine(CoToggleMenu(true));
	}
	
	/// <summary>
	/// Points the one button at Logout or Login and swaps its label and description; called again
	/// after each change of state.
	/// </summary>
	void ToggleGPButton()
	{
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GPButton.sendMessageTarget = this.gameObject;
			GPButton.SendMessageOnClickMethodName = "Logout";
			GPButtonText.SetText(LanguageManager.GetText("loginmenu.logout"));
			descText.SetText(LanguageManager.GetText("loginmenu.desc.logout"));
			
		}
		else
		{
			GPButton.sendMessageTarget = this.gameObject;
			GPButton.SendMessageOnClickMethodName = "Login";
			GPButtonText.SetText(LanguageManager.GetText("loginmenu.login"));
			descText.SetText(LanguageManager.GetText("loginmenu.desc.login"));
		}
		
		
	}
	
	
	void Close(){
		StartCoroutine(CoToggleMenu(false));
	}
	void Logout()
	{
		SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
		ToggleGPButton();
		// Records that the player chose to log out so auto login stays off.
		ObscuredPrefs.SetBool("androidDisableAutoLogin", true);
		ObscuredPrefs.Save();
	}
	public void Login()
	{
		// The handler must be subscribed before Connect so the result is not missed; it removes
		// itself on the first call.
		GooglePlayConnection.ActionConnectionResultReceived+= ActionConnectionResultReceived;
		SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
	}
	
	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;// we need to unregister the listener to avoid multiplie calls
		// Results arriving outside MainScene are dropped without touching the menu. Failure shows
		// the error code under the description.
		if(LoadManager.Instance.GetCurrentScene() == "MainScene")
		{
			if(result.IsSuccess) {
				ObscuredPrefs.SetBool("authBefore", true);
				ObscuredPrefs.SetBool("androidDisableAutoLogin", false);
				ObscuredPrefs.Save();
				ToggleGPButton();
				
			}else{
				string text = LanguageManager.GetText("loginmenu.desc.error");
				text += "\n Error: ";
				text += result.code.ToString();
				descText.SetText(text);
			}
			
		}
		
	}
	IEnumerator CoToggleMenu(bool display)
	{
		if(display)
		{
			menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
			HOTween.To(transform, 1.0f, "localPosition",  new Vector3(0, 0,0), false, EaseType.EaseInOutSine, 0.0f);
			
		}
		else
		{
			HOTween.To(transform, 0.5f, "localPosition",  new Vector3(0, 1700,0), false, EaseType.EaseInSine, 0.0f);
			yield return new WaitForSeconds(0.5f);
			
			UIUtility.ToggleButtons(true, "button");
			
			Destroy (gameObject);
		}
	}
}
