/*
 * Asks the player whether to sign in before submitting a score. Display stores the score, wires
 * Yes and No, raises the menu above other layers and slides it in; either answer slides it out and
 * re-enables the main buttons.
 */
using UnityEngine;
using System.Collections;
using HoloToolkit.Unity;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;

public class LoginRequestMenuController : MonoBehaviour
{
	public tk2dUIItem GPButtonYes;
	public tk2dTextMesh GPButtonYesText;
	public tk2dUIItem GPButtonNo;
	public tk2dTextMesh GPButtonNoText;
	public tk2dTextMesh descText;
	
	public tk2dSprite bg;
	
	public tk2dSlicedSprite GPButtonYesSprite;
	public tk2dSlicedSprite GPButtonNoSprite;
	
	public string scoreString;
	
	public void Display(string sS)
	{
		UIUtility.ToggleButtons(false, "button");
		
		scoreString = sS;
		GPButtonYes.sendMessageTarget = this.gameObject;
		GPButtonYes.SendMessageOnClickMethodName = "Yes";
		GPButtonNo.sendMessageTarget = this.gameObject;
		GPButtonNo.SendMessageOnClickMethodName = "No";
		
		GPButtonYesText.SetText(LanguageManager.GetText("loginrequest.yes"));
		GPButtonNoText.SetText(LanguageManager.GetText("loginrequest.no"));
		descText.SetText(LanguageManager.GetText("loginrequest.desc"));
		
		// Sorting starts 30 above the highest layer in use: background at that layer, sprites and
		// description one above, button labels two above.
		MoveToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer() + 30);
		StartCoroutine(CoToggleMenu(true));
	}
	
	void MoveToLayer(int layer)
	{
		bg.SortingOrder = layer;
		descText.SortingOrder = layer + 1;
		GPButtonYesSprite.SortingOrder = layer + 1;
		GPButtonYesText.SortingOrder = layer + 2;
		GPButtonNoSprite.SortingOrder = layer + 1;
		GPButtonNoText.SortingOrder = layer + 2;
	}
	
	void Yes()
	{
		// scoreString must parse as a long; the current heist ID is cast directly to the score
		// type.
		HighscoreAchievementManager.Instance.SubmitScore(long.Parse(scoreString), (HighscoreAchievementManager.ScoreType)HeistDataManager.Instance.currentHeistID);
		StartCoroutine(CoToggleMenu(false));
	}
	void No()
	{
		// Declining turns auto login off.
		ObscuredPrefs.SetBool("androidDisableAutoLogin", true);
		ObscuredPrefs.Save();
		StartCoroutine(CoToggleMenu(false));
	}
	
	IEnumerator CoToggleMenu(bool display)
	{
		if(display)
		{
			// Slides to minus half the screen height.
			HOTween.To(transform, 1.0f, "localPosition",  new Vector3(0, -(UIUtility.GetScreenHeight()/2),0), false, EaseType.EaseOutBack, 0.0f);
		}
		else
		{
			HOTween.To(transform, 0.5f, "localPosition",  new Vector3(0, 1000,0), false, EaseType.EaseInSine, 0.0f);
			yield return new WaitForSeconds(0.5f);
			
			UIUtility.ToggleButtons(true, "button");
			Destroy (gameObject);
		}
	}
}
