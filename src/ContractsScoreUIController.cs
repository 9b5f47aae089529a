/*
 * Fetches and shows the leaderboard for the contract selected in the info panel. UpdateScoreUI
 * restarts CoRequestContractData, which clears old rows and builds a request from the contract's
 * thief and date. It checks connectivity and deserializes the JSON through ContractDataObject,
 * ContractData and ContractHighscore. It then places at most two rows, the top score and the local
 * player's score. It also writes the player count and a percentile line, and each failure path
 * shows a localized error and clears the rank text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One deserialized leaderboard entry: rank is displayed as received, replay is the ID a row uses
/// to fetch its replay, and equipmentCards is a '/'-separated card list.
/// </summary>
public class ContractHighscore {
    public int userid { get; set; }
    public string username { get; set; }
    public int score { get; set; }
    public int chest { get; set; }
    public int rank { get; set; }
    public string replay { get; set;}
    public string equipmentCards { get; set; }
}

/// <summary>
/// The displayed player count comes from contractHighscores.Count, not from players.
/// </summary>
public class ContractData {
    public int players { get; set; }
    public List<ContractHighscore> contractHighscores { get; set; }
}

/// <summary>
/// Root object of the response, wrapping a single contractData member.
/// </summary>
public class ContractDataObject {
    public ContractData contractData { get; set; }
}

public class ContractsScoreUIController : MonoBehaviour {

    public tk2dTextMesh playersText;
    public tk2dTextMesh heistsText;
    public tk2dTextMesh scoreItemTopText;
    public tk2dTextMesh scoreItemPlayerText;
    public tk2dTextMesh playerScoreText;
    public tk2dTextMesh rankText;

    public tk2dUIItem highscoreButton;
    public tk2dTextMesh highscoreButtonText;

    public ContractsMenuController contractsMenuController;
	public GameObject contractsScoreItemPrefab;
	public GameObject ContractsHighscoreMenuPrefab;
    /// <summary>
    /// Holds the last parsed response; CreateScoreItem reads entries from it, so it has to be set
    /// before any row is created.
    /// </summary>
    public ContractDataObject contractData;

	/// <summary>
	/// Row anchors in local space: anchor 0 at y -89 for the top score and anchor 1 at y -222 for
	/// the player's score, both at x -588.
	/// </summary>
	private List<Vector2> scoreItemPositions = new List<Vector2>{new Vector2(-588f, -89f), new Vector2(-588f, -222f)};
	/// <summary>
	/// Rows made by the latest request, destroyed when the next request starts.
	/// </summary>
	private List<GameObject> scoreItems = new List<GameObject>();
    private Coroutine scoreRequest;

    /// <summary>
    /// Stops a request still in flight before starting a new one, so a late response for a
    /// previously selected contract cannot overwrite the panel.
    /// </summary>
    public void UpdateScoreUI() {
        if (scoreRequest != null) {
            StopCoroutine(scoreRequest);
            scoreRequest = null;
        }
        scoreRequest = StartCoroutine(CoRequestContractData());
    }

    private void Start() {
        highscoreButton.sendMessageTarget = gameObject;
        highscoreButton.SendMessageOnClickMethodName = "Highscore";
        highscoreButtonText.SetText(LanguageManager.GetText("button.daily.highscores"));
    }

    private void Highscore() {
        ContractsHighscoreMenuController contractsHighscoreMenu = Instantiate(ContractsHighscoreMenuPrefab).GetComponent<ContractsHighscoreMenuController>();
        contractsHighscoreMenu.contractsMenuController = contractsMenuController;
		// The coroutine runs on the new menu's own object, so it is not tied to this controller.
		contractsHighscoreMenu.StartCoroutine(contractsHighscoreMenu.CoDisplay());
    }

    private IEnumerator CoRequestContractData() {
        // These placeholder texts stay until the request ends; every outcome below overwrites
        // them.
        playerScoreText.SetTextWithMaxLines(LanguageManager.GetText("error.load"), 2);
		scoreItemTopText.SetTextWithMaxLines(LanguageManager.GetText("error.load"),1);
        scoreItemPlayerText.SetTextWithMaxLines(LanguageManager.GetText("error.load"),1);
        rankText.SetText(string.Empty);

        foreach(GameObject item in scoreItems) {
            Destroy(item);
        }

        scoreItems.Clear();

        // The selected card's ID doubles as the index into the current contracts list.
        Contract currentContract = ContractsManager.Instance.currentContracts.contracts[contractsMenuController.contractsInfoUIController.currentInfoCard.ID];
        var thiefID = currentContract.thiefID;
        DateTime time = Convert.ToDateTime(currentContract.creationDate);
        // Unlocked contracts are looked up by unlock date and locked ones by creation date;
        // Convert.ToDateTime parses with the current culture.
        if (currentContract.isUnlocked) {
            time = Convert.ToDateTime(currentContract.unlockDate);
        }

        string url = String.Empty;
        url = "http://www.game-server.example/CardThief/contracts/getHighscores.php?year=" + time.Year + 
            "&month=" + time.Month + 
            "&day=" + time.Day +
            "&thiefid=" + thiefID;

        bool InternetConnectivity = false;

        // Connectivity counts as present only when the device reports a network and a request to
        // an external site finishes without an error.
        if (Application.internetReachability == NetworkReachability.NotReachable) { 
            InternetConnectivity = false;
        }
        else {

            WWW pingServer = new WWW ("http://www.google.com");
            yield return pingServer;

            try{
                if(!string.IsNullOrEmpty(pingServer.error)) {             
                    InternetConnectivity = false;    
                }
                else { 
                    InternetConnectivity = true;
                }
            }catch{
                InternetConnectivity = false;
            }
        }

        if (InternetConnectivity) {
            WWW www = new WWW(url);
            yield return www;

            if (www.error == null) {
                string response = www.text;

                // A response that is not valid JSON makes DeserializeObject throw, ending the
                // coroutine before any text below is written.
                contractData = Newtonsoft.Json.JsonConvert.DeserializeObject<ContractDataObject>(response);

                int players = 0;
                if( contractData.contractData.contractHighscores.Count > 0) {
                    players = contractData.contractData.contractHighscores.Count;
                }
                playersText.SetTextWithMaxLines(players.ToString() + " " + LanguageManager.GetText("contract.players"), 1);

                if (contractData.contractData.contractHighscores.Count > 0) {
                    scoreItemTopText.SetText(string.Empty);
                    // The first list entry is taken as the top score and placed at anchor 0.
                    CreateScoreItem(0, 0, 0);

                    bool hasPlayerScore = false;
					int index = 0;

                    // Without a stored ID the player row is never shown; the scan keeps the last
                    // entry whose userid equals the stored ID parsed as an int.
                    if (!string.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ID"))) {
                        for ( int i = 0; i < contractData.contractData.contractHighscores.Count; i++ ) {
                            if ( contractData.contractData.contractHighscores[i].userid == int.Parse(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ID"))) {
                                hasPlayerScore = true;
                                index = i;
                            }
                        }

                    }

                    if (hasPlayerScore) {
                        playerScoreText.SetText(string.Empty);
                        scoreItemPlayerText.SetText(string.Empty);
						// The player's entry goes to anchor 1; if the player holds first place,
						// the same entry appears in both rows.
						CreateScoreItem(1,1, index);

                        int totalPlayers = contractData.contractData.contractHighscores.Count;
                        int scoreBelow = 0;

                        // scoreBelow ends as count - index - 1; with 10 entries and index 3 it is
                        // 6, giving 6 / 10 * 100 = 60%.
                        for (int i = 0; i < contractData.contractData.contractHighscores.Count; i++) {
                            if (i > index) {
                                scoreBelow++;
                            }
                        }

                        int percentageAvailable = 0;
                        // First place is set to 100% directly instead of using the formula, which
                        // would give (count - 1) / count.
                        if (index == 0) {
                            percentageAvailable = 100;
                        } else {
                            float percentageMath = (float)scoreBelow/(float)totalPlayers*100;
                            percentageAvailable = Mathf.RoundToInt(percentageMath);
                        }
                 
                        rankText.SetText(LanguageManager.GetText("contract.youarebetter")
						    + " " + percentageAvailable.ToString() + "%"
						    + LanguageManager.GetText("contract.ofallplayers"));

                    }
					else {
						// The list has entries, but none of them belongs to this player.
						playerScoreText.SetTextWithMaxLines(LanguageManager.GetText("contract.noplayerscore"),2);
					    scoreItemPlayerText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"),1);
                        rankText.SetText(string.Empty);
					}
				}
				else {
					// An empty leaderboard gets placeholder texts in all three slots.
					playerScoreText.SetTextWithMaxLines(LanguageManager.GetText("contract.noplayerscore"),2);
					scoreItemTopText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"),1);
					scoreItemPlayerText.SetTextWithMaxLines(LanguageManager.GetText("contract.notopscore"),1);
                    rankText.SetText(string.Empty);
				}
            }else {
                // The score request itself failed.
                playerScoreText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 2);
				scoreItemTopText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 1);
				scoreItemPlayerText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 1);
                rankText.SetText(string.Empty);
            }
        } else {
            // No connectivity, so the score request is never sent; the texts match the
            // server-error case.
            playerScoreText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 2);
            scoreItemTopText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 1);
            scoreItemPlayerText.SetTextWithMaxLines(LanguageManager.GetText("error.highscores.load"), 1);
            rankText.SetText(string.Empty);
        }
        yield return null;
    }

	/// <summary>
	/// Creates one row under this object from the entry at index; x selects the anchor's x and y
	/// the anchor's y, so the calls (0,0) and (1,1) use anchors 0 and 1.
	/// </summary>
	private void CreateScoreItem(int x, int y, int index) {
		ContractsScoreItemController newItem = Instantiate(contractsScoreItemPrefab).GetComponent<ContractsScoreItemController>();
		newItem.transform.parent = transform;
		newItem.transform.localPosition = new Vector3(scoreItemPositions[x].x, scoreItemPositions[y].y, 0f);
		newItem.rankText.SetTextWithMaxLines(contractData.contractData.contractHighscores[index].rank.ToString() + ".", 1);
		newItem.playerText.SetTextWithMaxLines((contractData.contractData.contractHighscores[index].username).ToString(),1);
		newItem.treasureText.SetText(contractData.contractData.contractHighscores[index].score.ToString());
		newItem.chestText.SetText(contractData.contractData.contractHighscores[index].chest.ToString());
		newItem.replayString = contractData.contractData.contractHighscores[index].replay;
		scoreItems.Add(newItem.gameObject);

        // Resets every icon to the empty sprite first, since only the cards listed below replace
        // it.
        for (int i = 0; i < newItem.equipmentIcons.Length; i++) {
            newItem.equipmentIcons[i].SetSprite("equipmentCardIconEmpty");
        }

        if (contractData.contractData.contractHighscores[index].equipmentCards != null) {
            // Token i fills icon i by position, so empty tokens leave gaps: "3//5" sets icons 0
            // and 2 and leaves icon 1 empty. The list must not hold more tokens than there are
            // icons.
            var cards = contractData.contractData.contractHighscores[index].equipmentCards.Split('/').ToList();

            for (int i = 0; i < cards.Count; i++) {
                if (!string.IsNullOrEmpty(cards[i])) {
                    newItem.equipmentIcons[i].SetSprite("equipmentCardIcon" + cards[i]);
                }
            }
        }
	}
}
