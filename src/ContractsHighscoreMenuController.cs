/*
 * Shows a menu that drops in from above, lists the three contracts generated for a chosen day, and
 * lets the player change the day or the contract so that a separate highscore view refreshes.
 * Awake parks the menu off screen and routes button clicks to the private handlers. CoDisplay
 * slides the menu in and then fills it through Setup for today. Older and Newer move the date by
 * one day and run Setup again. The contract handlers move the indicator and pass the index on to
 * ContractsHighscoreUIController. CoToggleMenu(false) reverses the entry and destroys the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Holoville.HOTween;
using UnityEngine;

public class ContractsHighscoreMenuController : MonoBehaviour
{
	public tk2dUIItem closeButton;

	public Transform[] thiefSlots;

	public int[] currentThiefCards;

	public tk2dTextMesh[] thiefNameTexts;

	public tk2dSprite[] thiefimages;

	public tk2dSprite[] indicators;

	public tk2dUIItem contractButton0;

	public tk2dUIItem contractButton1;

	public tk2dUIItem contractButton2;

	public ContractsHighscoreUIController contractsHighscoreUIController;

	public ContractsMenuController contractsMenuController;

	public DateTime currentDate;

	public tk2dTextMesh currentDateText;

	public tk2dUIItem olderButton;

	public tk2dUIItem newerButton;

	public GameObject[] masks;

	public bool canUpdate = true;

	public MenuRopeAnimationController menuRopeAnimationController;

	public int selectedContractID;

	private void Awake()
	{
		// Turns off the "button" UI group while this menu is open. CoToggleMenu(false) turns it
		// back on just before the menu slides away.
		UIUtility.ToggleButtons(false, "button");
		// Starts 4000 units above the origin, out of view, and CoToggleMenu(true) later tweens it
		// down to zero.
		base.transform.localPosition = new Vector3(0f, 4000f, 0f);
		// Each tk2dUIItem delivers its click by method name, so these strings must match the
		// private handler names below.
		closeButton.sendMessageTarget = base.gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";
		contractButton0.sendMessageTarget = base.gameObject;
		contractButton0.SendMessageOnClickMethodName = "Contract0";
		contractButton1.sendMessageTarget = base.gameObject;
		contractButton1.SendMessageOnClickMethodName = "Contract1";
		contractButton2.sendMessageTarget = base.gameObject;
		contractButton2.SendMessageOnClickMethodName = "Contract2";
		olderButton.sendMessageTarget = base.gameObject;
		olderButton.SendMessageOnClickMethodName = "Older";
		newerButton.sendMessageTarget = base.gameObject;
		newerButton.SendMessageOnClickMethodName = "Newer";
		// The masks stay hidden until the slide-in has finished, and CoToggleMenu turns them on
		// after its one-second move.
		GameObject[] array = masks;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
		base.name = "ContractHighscoreMenu";
	}

	public IEnumerator CoDisplay()
	{
		// Raises the back and loot buttons by 250 units, and the hide branch lowers them by the
		// same amount. Both offsets are taken from the current position, so a tween that is still
		// running shifts where they end up.
		HOTween.To(contractsMenuController.backButton.transform, 0.2f, "localPosition", new Vector3(contractsMenuController.backButton.transform.localPosition.x, contractsMenuController.backButton.transform.localPosition.y + 250f, contractsMenuController.backButton.transform.localPosition.z), false, EaseType.EaseOutSine, 0f);
		HOTween.To(contractsMenuController.lootButton.transform, 0.2f, "localPosition", new Vector3(contractsMenuController.lootButton.transform.localPosition.x, contractsMenuController.lootButton.transform.localPosition.y + 250f, contractsMenuController.lootButton.transform.localPosition.z), false, EaseType.EaseOutSine, 0f);
		StartCoroutine(CoToggleMenu(true));
		// The two-second wait is longer than the one-second slide, so the slots fill after the
		// menu is in place.
		yield return new WaitForSeconds(2f);
		Setup(DateTime.Now);
	}

	public void Setup(DateTime time)
	{
		currentDate = time;
		// Formats the date with the short date pattern of the culture matching the system
		// language's two-letter code.
		CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(LanguageHelper.Get2LetterISOCodeFromSystemLanguage());
		currentDateText.SetText(currentDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern));
		newerButton.gameObject.SetActive(true);
		olderButton.gameObject.SetActive(true);
		// Hiding Newer on today and Older on two days back limits browsing to three days, for
		// example today, yesterday and the day before.
		if (currentDate.Date == DateTime.Now.Date)
		{
			newerButton.gameObject.SetActive(false);
		}
		if (currentDate.Date == DateTime.Now.AddDays(-2.0).Date)
		{
			olderButton.gameObject.SetActive(false);
		}
		// Only the first three entries are read, so the list and the three slot arrays each need
		// at least three elements.
		List<int> list = ContractsManager.Instance.GeneratePossibleContracts(currentDate);
		for (int i = 0; i < 3; i++)
		{
			currentThiefCards[i] = int.Parse(ThiefDataManager.Instance.thieves.thief[list[i]].ID);
			thiefNameTexts[i].SetText(LanguageManager.GetText("cardType." + ThiefDataManager.Instance.thieves.thief[list[i]].name));
			thiefimages[i].SetSprite("thief" + ThiefDataManager.Instance.thieves.thief[list[i]].ID);
			// Fades each thief image to opaque white over 0.2 seconds.
			HOTween.To(thiefimages[i], 0.2f, "color", new Color(1f, 1f, 1f, 1f), false, EaseType.EaseOutSine, 0f);
		}
		// Every call to Setup, including a change of day, resets the view to contract 0.
		UpdateIndicator(0);
		contractsHighscoreUIController.UpdateContract(0);
	}

	private void Older()
	{
		if (canUpdate)
		{
			Setup(currentDate.AddDays(-1.0));
		}
	}

	private void Newer()
	{
		if (canUpdate)
		{
			Setup(currentDate.AddDays(1.0));
		}
	}

	private void Contract0()
	{
		// The click is ignored while canUpdate is false or when this contract is already the
		// selected one. Otherwise the click clears canUpdate, which also blocks Older and Newer
		// until it is set to true again.
		if (canUpdate && selectedContractID != 0)
		{
			canUpdate = false;
			UpdateIndicator(0);
			contractsHighscoreUIController.UpdateContract(0);
		}
	}

	private void Contract1()
	{
		if (canUpdate && selectedContractID != 1)
		{
			canUpdate = false;
			UpdateIndicator(1);
			contractsHighscoreUIController.UpdateContract(1);
		}
	}

	private void Contract2()
	{
		if (canUpdate && selectedContractID != 2)
		{
			canUpdate = false;
			UpdateIndicator(2);
			contractsHighscoreUIController.UpdateContract(2);
		}
	}

	private void Close()
	{
		StartCoroutine(CoToggleMenu(false));
	}

	private void UpdateIndicator(int index)
	{
		// Fades the chosen indicator in and fades all the others to zero alpha, each over 0.2
		// seconds.
		for (int i = 0; i < indicators.Length; i++)
		{
			if (i == index)
			{
				HOTween.To(indicators[i], 0.2f, "color", new Color(1f, 1f, 1f, 1f), false, EaseType.EaseOutSine, 0f);
			}
			else
			{
				HOTween.To(indicators[i], 0.2f, "color", new Color(1f, 1f, 1f, 0f), false, EaseType.EaseOutSine, 0f);
			}
		}
	}

	public IEnumerator CoToggleMenu(bool display)
	{
		if (display)
		{
			// Swings the rope, then tweens the menu to the origin over one second before it shows
			// the masks.
			menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
			HOTween.To(base.transform, 1f, "localPosition", new Vector3(0f, 0f, 0f), false, EaseType.EaseInOutSine, 0f);
			yield return new WaitForSeconds(1f);
			GameObject[] array = masks;
			foreach (GameObject gameObject in array)
			{
				gameObject.SetActive(true);
			}
			yield break;
		}
		HOTween.To(contractsMenuController.backButton.transform, 0.2f, "localPosition", new Vector3(contractsMenuController.backButton.transform.localPosition.x, contractsMenuController.backButton.transform.localPosition.y - 250f, contractsMenuController.backButton.transform.localPosition.z), false, EaseType.EaseOutSine, 0f);
		HOTween.To(contractsMenuController.lootButton.transform, 0.2f, "localPosition", new Vector3(contractsMenuController.lootButton.transform.localPosition.x, contractsMenuController.lootButton.transform.localPosition.y - 250f, contractsMenuController.lootButton.transform.localPosition.z), false, EaseType.EaseOutSine, 0f);
		// Hides the highscore content and the masks before the slide-out.
		contractsHighscoreUIController.content.gameObject.SetActive(false);
		GameObject[] array2 = masks;
		foreach (GameObject gameObject2 in array2)
		{
			gameObject2.SetActive(false);
		}
		UIUtility.ToggleButtons(true, "button");
		HOTween.To(base.transform, 0.5f, "localPosition", new Vector3(0f, 4000f, 0f), false, EaseType.EaseInSine, 0f);
		yield return new WaitForSeconds(0.5f);
		// Destruction waits until the half-second slide-out has finished, so a new instance is
		// needed to show the menu again.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
