/*
 * Downloads one day's contract highscores for the selected contract's thief and shows them as rows
 * in a scrollable list, plus a separate row for the local player when their user ID is among the
 * results. UpdateContract sets the loading text, records the selected contract on the menu
 * controller and starts the coroutine. The coroutine destroys the previous rows, waits for the web
 * response, deserializes it into contractData and calls CreateScoreItem for each row.
 * CreateScoreItem reads contractData by index, so it only works after a response has been parsed.
 * Once a response or error arrives, each branch sets the menu controller's canUpdate back to true.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class ContractsHighscoreUIController : MonoBehaviour 
{
	public tk2dUIScrollableArea scrollUI;
	public Transform content;

	public tk2dTextMesh loadText;
	public tk2dTextMesh playerLoadText;

	public GameObject contractsScoreItemPrefab;
	ContractDataObject contractData;

	/// <summary>
	/// Holds every spawned row, including the player row that is not under content, so the next
	/// request can destroy them all.
	/// </summary>
	System.Collections.Generic.List<GameObject> scoreItems = new System.Collections.Generic.List<GameObject>();

	public ContractsHighscoreMenuController contractsHighscoreMenuController;

	public void UpdateContract (int contractID) 
	{
		//update text loading text
		loadText.SetText(LanguageManager.GetText("error.load"));
		playerLoadText.SetText(LanguageManager.GetText("error.load"));

		contractsHighscoreMenuController.selectedContractID = contractID;

		StartCoroutine(CoRequestContractData(contractID));
	}

	IEnumerator CoRequestContractData(int contractID)
	{
		//remove all previous score items
		foreach(GameObject i in scoreItems)
		{
			Destroy(i);
		}

		scoreItems.Clear();

		// Resets the scroll content to the top before the new rows are laid out.
		content.transform.localPosition = Vector3.zero;

		// The thief ID is looked up by contractID and sent with the menu's current date as the
		// query.
		int thiefID = contractsHighscoreMenuController.currentThiefCards[contractID];

		DateTime time = contractsHighscoreMenuController.currentDate;

		string url = string.Empty;
			
		url = "http://www.highscores.example/CardThief/contracts/getHighscores.php?year=" + time.Year + "&month=" + time.Month + "&day=" + time.Day + "&thiefid=" + thiefID;
		WWW www = new WWW(url);

		yield return www;

		if (www.error == null)
		{
			// The response is parsed as sent, so spaces inside usernames and replay strings
			// are kept.
			string res = www.text;

			contractData = JsonConvert.DeserializeObject<ContractDataObject>(res);

			//set top 10 scores
			if(contractData.contractData.contractHighscores.Count > 0)
			{
				loadText.SetText(string.Empty);

				//create score items
				int x = 33;
				// dec from -80
				int y = -80;

				// Rows start at y = -80 and each placed row moves 120 lower, so the third placed
				// row sits at y = -320.
				for(int i = 0; i < contractData.contractData.contractHighscores.Count; i++)
				{
					//only create 100 scores
					if(contractData.contractData.contractHighscores[i].rank < 101)
					{
						CreateScoreItem(i, x, y);

						y -= 120;
					}
				}

				// Recomputed only after every row is placed, so the scroll length covers the whole
				// list.
				scrollUI.CalculateContentLength(20f);

				bool playerHighscore = false;

				int playerIndex = 0;

				if(!string.IsNullOrEmpty(ObscuredPrefs.GetString("ID")))
				{
					// The loop does not stop at a match, so if the stored ID appears more than
					// once, the last matching row becomes the player row.
					for(int i = 0; i < contractData.contractData.contractHighscores.Count; i++)
					{
						if(contractData.contractData.contractHighscores[i].userid == int.Parse(ObscuredPrefs.GetString("ID")))
						{
							playerHighscore = true;

							playerIndex = i;
						}
					}
				}

				//player score
				if(playerHighscore)
				{
					// The player row is created at the fixed position (-571, -1530) with isPlayer
					// set, so it stays outside the scrolling list.
					playerLoadText.SetText(string.Empty);

					//create score items
					CreateScoreItem(playerIndex, -571, -1530, true);
				}

				else
				{
					playerLoadText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"), 2);
				}

				contractsHighscoreMenuController.canUpdate = true;
			}

			//no highscores for this contract
			else
			{
				contractsHighscoreMenuController.canUpdate = true;

				playerLoadText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"), 2);
				
				loadText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"), 1);
			}
		}

		else 
		{
			contractsHighscoreMenuController.canUpdate = true;

			playerLoadText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 2);
			
			loadText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 1);
		}
	}

	void CreateScoreItem(int index, int x, int y, bool isPlayer = false)
	{
		ContractsScoreItemController scoreItem = Instantiate(contractsScoreItemPrefab).GetComponent<ContractsScoreItemController>();

		// Every row is parented to this object first; list rows are then moved under content,
		// while the player row stays here with z = -1 instead of 5.
		scoreItem.transform.parent = transform;

		int itemZ = 5;

		if(!isPlayer)
		{
			scoreItem.transform.parent = content;
		}

		else
		{
			itemZ = -1;
		}

		// Set after parenting, so the position is relative to the row's final parent.
		scoreItem.transform.localPosition = new Vector3(x, y, itemZ);
				
		scoreItem.rankText.SetTextWithMaxLines(contractData.contractData.contractHighscores[index].rank.ToString() + ".", 1);
		scoreItem.playerText.SetTextWithMaxLines(contractData.contractData.contractHighscores[index].username + "", 1);
		scoreItem.treasureText.SetText(contractData.contractData.contractHighscores[index].score.ToString());

		scoreItem.chestText.SetText(contractData.contractData.contractHighscores[index].chest.ToString());

		scoreItem.replayString = contractData.contractData.contractHighscores[index].replay;

		//update text colors
		scoreItem.rankText.color = new Color32 (255, 255, 255, 255);
		scoreItem.playerText.color = new Color32 (255, 255, 255, 255);
		scoreItem.treasureText.color = new Color32 (255, 255, 255, 255);
		scoreItem.chestText.color = new Color32 (255, 255, 255, 255);

		scoreItem.chestIcon.color = new Color32 (140, 157, 248, 255);
		scoreItem.treasureIcon.color = new Color32 (140, 157, 248, 255);

		scoreItems.Add(scoreItem.gameObject);

		scoreItem.MoveToLayer(91);

		//make all equip icons empty
		for(int i = 0; i < scoreItem.equipmentIcons.Length; i++)
		{
			// All slots are reset to the empty icon first, so slots that have no equipment ID keep
			// that look.
			scoreItem.equipmentIcons[i].SetSprite("equipmentCardIconEmpty");
			scoreItem.equipmentIcons[i].color = new Color32 (152, 173, 255, 255);
		}

		if(contractData.contractData.contractHighscores[index].equipmentCards != null)
		{
			// Segment i of the '/'-separated list fills icon slot i; for "3//7", slot 0 gets icon
			// 3, slot 1 stays empty and slot 2 gets icon 7.
			System.Collections.Generic.List<string> equipmentIDs = contractData.contractData.contractHighscores[index].equipmentCards.Split('/').ToList();

			for(int i = 0; i < equipmentIDs.Count; i++)
			{
				if(!string.IsNullOrEmpty(equipmentIDs[i]))
				{
					scoreItem.equipmentIcons[i].color = new Color32 (255, 255, 255, 255);
					scoreItem.equipmentIcons[i].SetSprite("equipmentCardIcon" + equipmentIDs[i]);
				}
			}
		}
	}
}
