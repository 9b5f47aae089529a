using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The hideout's contracts, with the game's server stand-in hosted here on a free loopback port.
public class HideoutTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	readonly string url;

	public HideoutTests() { url = DailyTests.Serve(server); }

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		server.Stop();
	}

	static Contract Slot(int i) => ContractsManager.Instance.currentContracts.contracts[i];

	static string Name(int thief) => ThiefDataManager.Instance.thieves.thief[thief].name;

	static int Need => int.Parse(Slot(0).unlockRequirement.Split(',')[0]);

	// Past the main menu with 20 wins into the hideout; with `lack` given, holding that many fewer
	// stolen goods from contract 0's heist than it needs.
	static Session Hideout(int lack = -1)
	{
		var s = new Session(null, "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":20}").Do("wait 25");
		for (int i = 0; lack >= 0 && i < Need - lack; i++) StolenGoodsManager.Instance.Add(1, int.Parse(Slot(0).unlockRequirement.Split(',')[1]));
		return s.Do("tap hideoutButton", "wait 5");
	}

	// Wins the contract being played with the given treasure and chest, as reaching the exit does.
	static string Win(Session s, int gold, int chest)
	{
		var gc = GameController.Instance;
		gc.chestCollected = true;
		gc.gold = gold;
		gc.chestScore = chest;
		gc.StartCoroutine(gc.CoGameEnd(true));
		return s.Do("wait 15").Show();
	}

	static Session Again(Session s) =>
		new Session(null, System.IO.File.ReadAllText(s.PrefsFile)).Do("wait 25", "tap hideoutButton", "wait 5", "tap playButton", "wait 10");

	[Fact]
	public void TheDaysThreeContractsAreBrowsedWithTheArrows()
	{
		var s = Hideout();
		Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(Slot(2).creationDate).Date);
		var screen = s.Show();
		for (int i = 0; i < 3; i++) Assert.Contains("thiefSlots" + i + "/" + Name(Slot(i).thiefID) + " / " + i + "/image: [thiefLocked]", screen);
		Assert.Contains("lockDescText: \"Steal a total of " + Slot(0).unlockRequirement.Split(',')[0] + " stolen goods from", screen);
		Assert.DoesNotContain("buttonLeft", screen);
		s.Do("tap buttonRight", "tap buttonRight");
		Assert.Contains("thiefDescText: \"" + LanguageManager.GetText("contract.desc." + Name(Slot(2).thiefID)), s.Show());
		Assert.DoesNotContain("buttonRight", s.Show());
		Assert.Equal(2, ObscuredPrefs.GetInt("lastSelectedContract"));
	}

	[Fact]
	public void StolenGoodsFromTheNamedHeistUnlockAContractForADay()
	{
		var s = Hideout(lack: 1);
		Assert.Contains("progressText: \"" + (Need - 1) + "/" + Need + "\"", s.Show());
		Assert.DoesNotContain("unlockButton", s.Show());
		s = Hideout(lack: 0).Do("tap unlockButton");
		Assert.True(Slot(0).isUnlocked);
		Assert.Equal(0, StolenGoodsManager.Instance.GetTotalAmountOfStolenGoods());
		var screen = s.Show();
		Assert.Contains("image: [thief" + Slot(0).thiefID + "]", screen);
		Assert.Contains("timeLeftText: \"Time left:\\n23h 59m", screen);
		// When the day is up the slot gets a new, locked contract.
		Slot(0).endDate = DateTime.Now.AddSeconds(-1).ToString();
		s.Do("tap buttonRight", "tap buttonLeft", "wait 2");
		Assert.False(Slot(0).isUnlocked);
		Assert.Contains("thiefSlots0/" + Name(Slot(0).thiefID) + " / 0/image: [thiefLocked]", s.Show());
		// Unlocked on a device set to US English, the day still runs after a switch to British English.
		using (new Culture("en-US")) s = Hideout(lack: 0).Do("tap unlockButton", "wait 2");
		using (new Culture("en-GB")) s = new Session(null, System.IO.File.ReadAllText(s.PrefsFile)).Do("wait 25", "tap hideoutButton", "wait 5");
		Assert.Contains("timeLeftText: \"Time left:\\n23h 59m", s.Show());
	}

	// The first time a name is asked (offline none comes, and the contracts can still be browsed);
	// then the contract plays with its thief, and a win is uploaded only when it beats the player's
	// own score, and kept on the device when offline.
	[Fact]
	public void AnUnlockedContractPlaysWithItsThiefAndUploadsABetterWin()
	{
		var s = Hideout(lack: 0).Do("tap unlockButton", "tap playButton", "wait 2", "tap buttonRight");
		Assert.Equal(1, ObscuredPrefs.GetInt("lastSelectedContract"));
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		s.Do("tap buttonLeft", "tap playButton", "wait 2", "type textInput bob", "tap okButton", "wait 10");
		Assert.Equal("bob", ObscuredPrefs.GetString("username"));
		Assert.Equal("contract", ObscuredPrefs.GetString("gameMode"));
		Assert.Equal(-2, HeistDataManager.Instance.currentHeistID);
		var deck = ObscuredPrefs.GetString("contractDeck");
		Assert.Contains("seededDeck", deck);
		var hand = ThiefDataManager.Instance.thieves.thief[Slot(0).thiefID].selectedEquipmentCards.Split(',')
			.Select(id => "/" + EquipmentDataManager.Instance.equipment.equipmentCards[int.Parse(id)].name + " / ").ToList();
		var screen = s.Show();
		for (int i = 0; i < 3; i++) Assert.Contains(hand, h => screen.Contains("slots/hand" + i + h));
		Assert.Contains("playerText: \"bob\"", Win(s, 20, 3));
		var board = "/CardThief/contracts/getHighscores.php?year=" + DateTime.Now.Year + "&month=" + DateTime.Now.Month + "&day=" + DateTime.Now.Day + "&thiefid=" + Slot(0).thiefID;
		string Board() { using (var http = new HttpClient()) return http.GetStringAsync(url + board).Result; }
		Assert.Contains("\"score\":20,\"chest\":3", Board());
		// Played again with the saved name: a worse win is not uploaded, an offline one kept.
		Win(Again(s), 20, 2);
		Assert.Equal(deck, ObscuredPrefs.GetString("contractDeck"));
		Assert.Contains("\"score\":20,\"chest\":3", Board());
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Win(Again(s), 5, 1);
		Assert.Contains("\"username\":\"bob\",\"score\":5,\"chest\":1", ObscuredPrefs.GetString("contractHighscoreBackup"));
	}

	// Contract 0 played with thief 10 as Play starts it, its deck and deal seeded by `seed`.
	internal static Session ThiefTenContract(int seed)
	{
		var s = new Session(null, DailyTests.Player).Do("wait 25");
		Slot(0).thiefID = 10;
		UnityEngine.Random.InitState(seed);
		ObscuredPrefs.SetInt("currentContractID", 0);
		ObscuredPrefs.SetString("gameMode", "contract");
		ObscuredPrefs.SetString("contractDeck", new UnityEngine.GameObject().AddComponent<SeededDeckCreator>().GetSeededDeckJson(seed));
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");
		HeistDataManager.Instance.currentHeistID = -2;
		LoadManager.Instance.LoadScene("LoadScene", 250);
		return s.Do("wait 10");
	}

	// Thief 10's gold follows the path: the preview adds a sneak's value once, as the walk does.
	[Fact]
	public void ThiefTenPreviewsTheGoldThatThePathGives()
	{
		// Seed 5 deals the thief on slot10, a Traitor below it and a Sneak of 1 beside that.
		var s = ThiefTenContract(5);
		Assert.Contains("playerGoldText: \"10+1\"", s.Do("tap slot11", "wait 1", "tap slot21").Show());
		Assert.Contains("playerGoldText: \"11\"", s.Do("hold slot10", "wait 5").Show());
	}

	// The summary of contract 0's board with the player's own row, the highscore menu by day and
	// thief, and a replay started from one of its rows.
	[Fact]
	public async System.Threading.Tasks.Task ContractScoresShowTheSummaryTheDaysBoardsAndAReplay()
	{
		var d = DateTime.Now;
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var s = new Session(null, "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":20,\"ID\":\"1\",\"username\":\"abc\"}").Do("wait 25");
		using (var http = new HttpClient())
			foreach (var (id, name, score) in new[] { ("1", "abc", "12"), ("7", "zed", "20"), ("8", "amy", "5") })
				(await http.PostAsync(url + "/CardThief/contracts/uploadContractScoreWithReplay.php", new FormUrlEncodedContent(new Dictionary<string, string> {
					["userid"] = id, ["username"] = name, ["score"] = score, ["chest"] = "3", ["date"] = d.Year + "-" + d.Month + "-" + d.Day,
					["thiefid"] = Slot(0).thiefID.ToString(), ["replay"] = "{}", ["equipmentCards"] = "0/1/2" }))).EnsureSuccessStatusCode();
		var screen = s.Do("tap hideoutButton", "wait 5").Show();
		Assert.Contains("Hideout/playersText: \"3 players\"", screen);
		Assert.Contains("Hideout/contractsScoreItemPrefab(Clone)/playerText: \"zed\"", screen);
		Assert.Contains("Hideout/rankText: \"You are better than 33% of all players.\"", screen);
		screen = s.Do("tap highscoreButton", "wait 4").Show();
		Assert.Contains("content/contractsScoreItemPrefab(Clone)/playerText: \"amy\"", screen);
		Assert.Contains("contractsHighscoreUIController/contractsScoreItemPrefab(Clone)/rankText: \"2.\"", screen);
		var yesterday = ContractsManager.Instance.GeneratePossibleContracts(d.AddDays(-1));
		screen = s.Do("tap olderButton", "wait 2").Show();
		Assert.Contains("thiefimages2: [thief" + yesterday[2] + "]", screen);
		Assert.Contains("loadText: \"No scores yet.\"", screen);
		s.Do("tap newerButton", "wait 2", "tap content/contractsScoreItemPrefab(Clone)/replayButton", "wait 5");
		Assert.Equal("replay", ObscuredPrefs.GetString("gameMode"));
		Assert.NotNull(ReplayManager.Instance.nextReplayToShow);
	}
}
