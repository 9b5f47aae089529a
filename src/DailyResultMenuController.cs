/*
 * Shows the daily heist leaderboard after the player has finished the day's deck. Display wires
 * the buttons and slides the menu in; once it arrives, two coroutines fetch the top table and the
 * player's own row for the day stored under "fixedDailyTime". Switch flips both requests to the
 * day before that and back, clearing the rows it built. Replay buttons on the rows call
 * CoStartReplay, and Close slides the menu out and gives input back to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HoloToolkit.Unity;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameCircleSDK;
using Holoville.HOTween;

public class DailyResultMenuController : MonoBehaviour {
	public tk2dTextMesh descText;
	public tk2dUIItem closeButton;
	public tk2dTextMesh errorText;
	public tk2dUIItem switchButton;
	public tk2dTextMesh switchButtonText;
	public tk2dUIScrollableArea scrollUI;
	public Transform content;
	public GameObject resultItemPrefab;
	public ResultItemController playerScore;
	public tk2dTextMesh playerErrorText;
	public MenuRopeAnimationController menuRopeAnimationController;
	/// <summary>
	/// Holds the table rows spawned by CoDisplayDailyScores so Switch can destroy them before the
	/// other day's rows are loaded.
	/// </summary>
	string replayID;
	List<GameObject> listItems =  new List<GameObject>();
	/// <summary>
	/// Server time set by the caller before Display runs; DisplayTimeForNextDaily counts down from
	/// it.
	/// </summary>
	public DateTime time;
	/// <summary>
	/// True while the menu shows the stored daily date, false while it shows the day before; Switch
	/// flips it.
	/// </summary>
	bool isToday = true;
	/// <summary>
	/// The day before the stored daily date, set by Switch and used when the fetch coroutines get
	/// showSpecificDate = true.
	/// </summary>
	private DateTime specificTime = new DateTime();
	/// <summary>
	/// Entry point after instantiation. `time` must already be set, since DisplayTimeForNextDaily
	/// reads it here. The fetches start only after the slide-in in CoToggle, so the loading text
	/// set here stays until they answer.
	/// </summary>
	public void Display(){
		name = "DailyResultMenu";
		
		
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";
		
		errorText.SetText(LanguageManager.GetText("error.loading.highscores"));
		playerErrorText.SetText(LanguageManager.GetText ("error.loading.highscores"));
		switchButton.sendMessageTarget = this.gameObject;
		switchButton.SendMessageOnClickMethodName = "Switch";
		switchButtonText.SetText(LanguageManager.GetText("button.yesterday"));
		DisplayTimeForNextDaily ();
		playerScore.gameObject.SetActive(false);
		StartCoroutine(CoToggle(true));
	}
	void DisplayTimeForNextDaily()
	{
		string text = LanguageManager.GetText("error.done");
		
		text += "\n";
		
		TimeSpan differenceInTime = new TimeSpan();
		// Measures to 23:59:59 of the same calendar day as `time`. For 18:30:00 the text reads "5h
		// 29m 59s"; only hours, minutes and seconds are printed.
		DateTime now = new DateTime(time.Year, time.Month, time.Day, 23,59,59);
		differenceInTime = now - time;
		
		
		text += differenceInTime.Hours.ToString() +"h "+differenceInTime.Minutes.ToString()+"m "+differenceInTime.Seconds.ToString()+"s";
		descText.SetText(text);
	}
	IEnumerator CoDisplayDailyScores(bool showSpecificDate = false)
	{
		errorText.SetText(LanguageManager.GetText("error.loading.highscores"));
		
		DateTime fixedDailyTime = new DateTime();
		fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString ("fixedDailyTime"));
		string url = string.Empty;
		// Both URLs send year, month and day as plain numbers; only the source date differs.
		if(!showSpecificDate)
		{
			url = "http://www.game-backend.example/CardThief/Daily/getDailyScoresWithReplay.php?year="+fixedDailyTime.Year+"&month="+fixedDailyTime.Month+"&day="+fixedDailyTime.Day;
		}
		else
		{
			url = "http://www.game-backend.example/CardThief/Daily/getDailyScoresWithReplay.php?year="+specificTime.Year+"&month="+specificTime.Month+"&day="+specificTime.Day;
		}
		
		WWW www = new WWW(url);
		
		yield return www;
		
		if(www.error == null)
		{
			
			DailyHighscoreTable dailyHighscoreTable = JsonConvert.DeserializeObject<DailyHighscoreTable>(www.text);
			// A null result from deserialization is treated as an empty table.
			if(dailyHighscoreTable == null)
			{
				errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
			}
			else
			{
				// Rows start at x 640, y 0 and step down 160 each, so the third row sits at y
				// -320.
				int xPos = 640;
				int yPos = 0;
				
				for(int i = 0; i < dailyHighscoreTable.dailyHighscores.Count; i++)
				{
					
					ResultItemController resultItem = Instantiate(resultItemPrefab).GetComponent<ResultItemController>();
					
					resultItem.transform.parent = content;
					resultItem.transform.localPosition = new Vector3(xPos, yPos, 0);
					int rank = dailyHighscoreTable.dailyHighscores[i].rank;
					
					resultItem.rankText.SetText(rank+"."); // Row
					resultItem.playerText.SetTextWithMaxLines(dailyHighscoreTable.dailyHighscores[i].username, 1); // Player
					
					resultItem.scoreText.SetText(dailyHighscoreTable.dailyHighscores[i].dailyScore.ToString()); // Score
					
					
					resultItem.chestText.SetText(dailyHighscoreTable.dailyHighscores[i].dailyChest.ToString()); // Chest
					// The server marks rows without a replay with the text "empty"; for those the
					// replay button is hidden.
					if(dailyHighscoreTable.dailyHighscores[i].replayID != "empty")
					{
						resultItem.dailyResultMenuController = this;										
						resultItem.SetupReplayButton(dailyHighscoreTable.dailyHighscores[i].replayID);
					}
					else
					{
						resultItem.replayButton.gameObject.SetActive(false);
					}
					yPos = yPos - 160;
					listItems.Add(resultItem.gameObject);
				}
				
				if(dailyHighscoreTable.dailyHighscores.Count > 0)
				{
					// Content length is recalculated only for more than four rows.
					if(dailyHighscoreTable.dailyHighscores.Count > 4)
					{
						scrollUI.CalculateContentLength(20);
					}
					errorText.SetText(string.Empty);
					
				}
				else
				{
					errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
				}
			}
		}
		else
		{
			errorText.SetText(LanguageManager.GetText("error.highscores.load"));
		}
		yield return null;
	}
	IEnumerator CoDisplayPlayerScore(bool showSpecificDate = false)
	{
		playerErrorText.SetText(LanguageManager.GetText ("error.loading.highscores"));
		DateTime fixedDailyTime = new DateTime();
		fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString ("fixedDailyTime"));
		string url = string.Empty;
		
		if(!showSpecificDate)
		{
			url = "http://www.game-backend.example/CardThief/Daily/getUserScore.php?year="+fixedDailyTime.Year+"&month="+fixedDailyTime.Month+"&day="+fixedDailyTime.Day+"&id="+ObscuredPrefs.GetString ("ID");
		}
		else
		{
			url = "http://www.game-backend.example/CardThief/Daily/getUserScore.php?year="+specificTime.Year+"&month="+specificTime.Month+"&day="+specificTime.Day+"&id="+ObscuredPrefs.GetString ("ID");
		}
		WWW www = new WWW(url);
		
		yield return www;
		
		if(www.error == null)
		{
			string res = www.text.Trim();
			// The server answers "empty" in plain text when the player has no score that day;
			// otherwise the reply is the same table format, and only its first row is shown.
			if(res == "empty")
			{
				playerErrorText.SetText(LanguageManager.GetText("daily.player.empty"));
			}else
			{
				DailyHighscoreTable jsonTable = JsonConvert.DeserializeObject<DailyHighscoreTable>(res);
				if(jsonTable == null)
				{
					playerErrorText.SetText(LanguageManager.GetText("daily.player.empty"));
				}
				else
				{
					playerErrorText.SetText(string.Empty);
					playerScore.gameObject.SetActive(true);
					int rank = jsonTable.dailyHighscores[0].rank;
					
					playerScore.rankText.SetText(rank+".");
					playerScore.playerText.SetText(jsonTable.dailyHighscores[0].username);
					playerScore.scoreText.SetText(jsonTable.dailyHighscores[0].dailyScore.ToString());
					playerScore.chestText.SetText(jsonTable.dailyHighscores[0].dailyChest.ToString());
				}
			}
		}
		else
		{
			playerErrorText.SetText(LanguageManager.GetText("daily.player.error"));
		}
		yield return null;
	}
	void Switch()
	{
		// Rows from the earlier fetch are destroyed and the scroll content reset to y 0 before the
		// other day is loaded.
		if(listItems.Count > 0)
		{
			for(int i=0; i < listItems.Count; i++)
			{
				Destroy(listItems[i]);
			}
			listItems.Clear();
		}
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, 0, content.transform.localPosition.z);
		playerScore.gameObject.SetActive(false);
		errorText.SetText(LanguageManager.GetText("error.loading.highscores"));
		playerErrorText.SetText(LanguageManager.GetText ("error.loading.highscores"));
		if(isToday)
		{
			isToday = false;
			switchButtonText.SetText(LanguageManager.GetText("button.today"));
			DateTime fixedDailyTime = new DateTime();
			fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString ("fixedDailyTime"));
			specificTime = fixedDailyTime.AddDays(-1);
			// The date is shown in the short pattern of the culture built from the system
			// language's two-letter code.
			var provider = System.Globalization.CultureInfo.CreateSpecificCulture(LanguageHelper.Get2LetterISOCodeFromSystemLanguage());
			descText.SetText(specificTime.ToString(provider.DateTimeFormat.ShortDatePattern));
			StartCoroutine(CoDisplayDailyScores(true));
			StartCoroutine(CoDisplayPlayerScore(true));
		}
		else
		{
			switchButtonText.SetText(LanguageManager.GetText("button.yesterday"));
			isToday = true;
			DisplayTimeForNextDaily();
			StartCoroutine(CoDisplayDailyScores());
			StartCoroutine(CoDisplayPlayerScore());
		}
	}
	void Close(){

		StartCoroutine(CoToggle(false));
	}
	public IEnumerator CoToggle(bool display)
	{
		if(display)
		{
			// Showing: the rope swing and a one-second slide to the origin run together; scores
			// are fetched only after the slide ends.
			menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
			HOTween.To(gameObject.transform, 1.0f, "localPosition",  new Vector3(0, 0,0), false, EaseType.EaseInOutSine, 0.0f);
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(CoDisplayDailyScores());
			StartCoroutine(CoDisplayPlayerScore());
		}
		else
		{
			// Hiding: content is deactivated first, the menu slides up to y 1500, then main
			// buttons are re-enabled and the menu destroyed.
			content.gameObject.SetActive(false);
			HOTween.To(gameObject.transform, 0.5f, "localPosition",  new Vector3(0, 1500, 0), false, EaseType.EaseInSine, 0.0f);
			yield return new WaitForSeconds(0.5f);
			ToggleMainUIInteraction(true);
			Destroy (gameObject);
		}
	}
	void ToggleMainUIInteraction(bool active){
		GameObject[] sceneObjects = GameObject.FindGameObjectsWithTag("button");
		foreach(GameObject obj in sceneObjects)
		{
			// Every object tagged "button" is expected to carry a BoxCollider, since the component
			// is used without a check.
			obj.GetComponent<BoxCollider>().enabled = active;
		}
	}
	public IEnumerator CoStartReplay(string replayID){
		
		string url = "http://www.game-backend.example/CardThief/replay/getReplay.php?replayID="+replayID;
		WWW www = new WWW(url);
		yield return www;
		print(url);
		print(www.text);
		if(www.error == null)
		{
			// On success the downloaded replay text goes to ReplayManager, the mode is set to
			// "replay" and the loading scene opens; on failure only the error is printed.
			ReplayManager.Instance.NextReplay(www.text);
			ObscuredPrefs.SetString ("gameMode", "replay");
			ObscuredPrefs.SetString ("sceneToLoad", "GameScene");
			LoadManager.Instance.LoadScene ("LoadScene", 250);
		}
		else
		{
			print(www.error);
		}
		yield return null;
	}
}
