using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
using Xunit;

// The result screen after a normal heist (heist 0, seed 1, water arrow and noise arrow in hand).
public class ResultTests
{
	const string Table = "{\"1.0\":1,\"highscoreTablenormal0\":\"{\\\"highscores\\\":{\\\"scores\\\":[{\\\"score\\\":9,\\\"chest\\\":3,\\\"equipmentCardsUsed\\\":\\\"1,empty,empty\\\"}]}}\"}";

	static Session Heist(string prefs = null)
	{
		var s = new Session(null, prefs).Do("wait 25");
		UnityEngine.Random.InitState(1);
		ObscuredPrefs.SetString("gameMode", "normal");
		ObscuredPrefs.SetString("selectedEquipmentCards", "2,0");
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");
		HeistDataManager.Instance.currentHeistID = 0;
		LoadManager.Instance.LoadScene("LoadScene", 250);
		return s.Do("wait 10");
	}

	// With the deck's piles emptied the first move (Sneak, Warden) deals the exit and the chest; the
	// second walks the Guard, takes the chest (value 1) into the free hand slot and leaves with 4 treasure.
	static Session Win(string prefs, System.Action before = null)
	{
		var s = Heist(prefs);
		before?.Invoke();
		var deck = GameController.Instance.GetComponent<DeckCreator>();
		foreach (var pile in new[] { deck.enemies, deck.torches, deck.obstacles, deck.sneaks, deck.hides, deck.treasures }) pile.Clear();
		return s.Do("tap slot01", "tap slot11", "hold slot00", "wait 5", "tap slot10", "tap slot00", "tap slot01", "hold slot11", "wait 2");
	}

	static Inventory Slot(int i) => ChestDataManager.Instance.chests.chest[0].inventory[i];

	[Fact]
	public void AWinShowsTheResultKeepsTheScoreStoresTheChestAndLeadsToTheGuildMaster()
	{
		Singleton<GooglePlayConnection>.Instance.Connect();
		var s = Win(null, () => { Slot(0).hasChest = "true"; Slot(0).rank = "7"; });
		Assert.Contains("highscoreFloaterPrefab(Clone)/text: \"New highscore!\"", s.Do("wait 3").Show());
		var screen = s.Do("wait 6").Show();
		Assert.Contains("ResultMenu/resultHeaderText: \"Black Manor\"", screen);
		Assert.Contains("ResultMenu/resultText: \"Heist successful!\"", screen);
		Assert.Contains("playerResultUI/playerTreasureText: \"4\"", screen);
		Assert.Contains("playerResultUI/playerChestText: \"1\"", screen);
		Assert.Contains("playerResultUI/equipmentIcon0: [equipmentCardIcon0]", screen);
		Assert.Contains("playerResultUI/equipmentIcon1: [equipmentCardIcon2]", screen);
		Assert.Contains("content/resultMenuItemPrefab(Clone)/scoreText: \"4\"", screen);
		Assert.DoesNotContain("replayButton", screen);
		Assert.Matches("ResultMenu/slots0/Chest / [0-9]+/cardValueText: \"7\"", screen);
		Assert.Contains("ResultMenu/slots1/", screen);
		Assert.Contains("\"score\":4,\"chest\":1", ObscuredPrefs.GetString("highscoreTablenormal0"));
		Assert.Equal(new[] { "true", "0", "1" }, new[] { Slot(1).hasChest, Slot(1).type, Slot(1).rank });
		Assert.Contains("\"hasChest\":\"true\",\"type\":\"0\",\"rank\":\"1\"", ObscuredPrefs.GetString("chestData"));
		Assert.Equal("4", HeistDataManager.Instance.GetCurrentHeist(0).highscore);
		s.Do("tap guildMasterButton");
		Assert.Equal("GuildMasterScene", ObscuredPrefs.GetString("sceneToLoad"));
		Assert.Equal(2, ObscuredPrefs.GetInt("lastGuildMasterMenu"));
		Assert.Contains("Chests/chestInventorySlot1/Chest /0 /1/valueText: \"1\"", s.Do("wait 8").Show());
	}

	// Caught with stealth 1 by the Guard on slot10: the top ten is shown as it was and kept, the loss
	// not among it; Retry deals a new heist.
	[Fact]
	public void ALossLeavesTheTopTenAsItWasAndRetryDealsAgain()
	{
		var s = Heist(Table);
		GameController.Instance.stealth = GameController.Instance.currentStealth = 1;
		var screen = s.Do("tap slot10", "tap slot20", "hold slot00", "wait 12").Show();
		Assert.Contains("ResultMenu/resultText: \"You were caught!\"", screen);
		Assert.DoesNotContain("playerTreasureText", screen);
		Assert.Equal("9", Assert.Single(screen.Split('\n').Where(l => l.Contains("resultMenuItemPrefab(Clone)/scoreText"))).Split('"')[1]);
		Assert.Contains("\"score\":9", ObscuredPrefs.GetString("highscoreTablenormal0"));
		Assert.DoesNotContain("\"score\":0", ObscuredPrefs.GetString("highscoreTablenormal0"));
		screen = s.Do("tap playButton", "wait 10").Show();
		Assert.DoesNotContain("ResultMenu", screen);
		Assert.Contains("GameController/deckText: \"12\"", screen);
		Assert.False(GameController.Instance.gameEnd);
	}

	// A normal win while signed out asks to sign in: Yes signs in and submits the packed score
	// (version 1, treasure 004, chest 001, cards 0002 0000 and 9999 for none); No turns auto-login off.
	[Theory, InlineData(true), InlineData(false)]
	public void AfterAWinWhileSignedOutTheLoginRequestSubmitsTheScoreOrTurnsAutoLoginOff(bool yes)
	{
		Singleton<GooglePlayConnection>.Instance.Disconnect();
		var board = Singleton<GooglePlayManager>.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID_BLACKMANOR").Submitted;
		int before = board.Count;
		var s = Win("{\"firstGameDone\":1}").Do("wait 9");
		Assert.Contains("GPLoginRequestMenuPrefab(Clone)/descText: \"Sign in to see the highscores?\"", s.Show());
		s.Do(yes ? "tap GPButtonYes" : "tap GPButtonNo", "wait 1");
		Assert.Equal(yes, GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED);
		Assert.Equal(yes ? 1004001000200009999L : (long?)null, board.Skip(before).Cast<long?>().SingleOrDefault());
		Assert.Equal(!yes, ObscuredPrefs.GetBool("androidDisableAutoLogin"));
		Assert.DoesNotContain("GPLoginRequestMenu", s.Show());
		Assert.Contains("scene: MapScene", s.Do("tap quitButton", "wait 10").Show());
	}
}
