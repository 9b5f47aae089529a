/*
 * Exercises the map scene in two tests. The first checks an unlocked heist's title, highscore and
 * best chest, shows a locked heist's insignia progress with no play button, and starts the
 * unlocked heist. The second walks the trophy menu through its offline, signed-out and signed-in
 * states. Each instance hosts its own server and stops it in Dispose. GAME_SERVER is pointed at
 * that server only inside a test, so a test that leaves it unset sees no connection.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
using Xunit;

// The map: choosing a heist and its trophy menu, with the game's server stand-in hosted here for the
// connectivity check.
public class MapTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	readonly string url;

	/// <summary>
	/// The constructor only starts the server and keeps its base URL; nothing reaches it until a
	/// test sets GAME_SERVER.
	/// </summary>
	public MapTests() { url = DailyTests.Serve(server); }

	public void Dispose()
	{
		// Cleared before the server stops, so no later test reaches for a stopped server.
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		server.Stop();
	}

	const string Player = "{\"1.0\":1,\"1.1\":1,\"tutorialDone\":1}";

	static Session Map() => new Session(null, Player).Do("wait 25", "tap mapButton", "wait 3");

	[Fact]
	public void AnUnlockedHeistShowsItsScoresAndStartsALockedOneItsInsignias()
	{
		var s = new Session(null, Player).Do("wait 25");
		// Set after the main menu has loaded but before the map opens, so the map's highscore text
		// reads the changed value.
		HeistDataManager.Instance.GetCurrentHeist(0).highscore = "42";
		var screen = s.Do("tap mapButton", "wait 3").Show();
		Assert.Contains("castleMenus0/castleText: \"Black Manor\"", screen);
		Assert.Contains("castleMenus0/highscoreMenu/highscoreText: \"Highscore: 42\"", screen);
		Assert.Contains("castleMenus0/highscoreMenu/highscoreChestText: \"Best chest: 0\"", screen);
		Assert.Contains("castleMenus1/lockedMenu/lockedText: \"0/3\"", screen);
		Assert.Contains("castleMenus1/lockedMenu/insiginaIcon: [insignia0]", screen);
		Assert.DoesNotContain("castleMenus1/playUI", screen);
		// The play button sets the normal mode and heist 0, then loads GameScene.
		Assert.Contains("scene: GameScene", s.Do("tap castleMenus0/playUI/playButton", "wait 10").Show());
		Assert.Equal("normal", ObscuredPrefs.GetString("gameMode"));
		Assert.Equal(0, HeistDataManager.Instance.currentHeistID);
	}

	// The board holds what was submitted to it: treasure 42, chest 7, cards 3, 11 and none.
	[Fact]
	public void TheTrophyMenuNeedsTheInternetAndSignInThenListsTheBoard()
	{
		Singleton<GooglePlayConnection>.Instance.Disconnect();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		// With neither sign-in nor a server, the connection error shows. It yields to the sign-in
		// error once the server is reachable, so the internet check runs first.
		Assert.Contains("errorText: \"No internet connection.\"", Map().Do("tap castleMenus0/highscoresButton", "wait 2").Show());
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		Assert.Contains("errorText: \"Please sign in first.\"", Map().Do("tap castleMenus0/highscoresButton", "wait 2").Show());

		Singleton<GooglePlayConnection>.Instance.Connect();
		HighscoreAchievementManager.Instance.SubmitScore(1042007000399990011L, HighscoreAchievementManager.ScoreType.BlackManor);
		var s = Map().Do("tap castleMenus0/highscoresButton", "wait 2", "tap globalButton");
		var screen = s.Show();
		Assert.Contains("descText: \"Black Manor\\nGlobal\"", screen);
		Assert.Contains("highscoreItemPrefab(Clone)/rankText: \"1.\"", screen);
		Assert.Contains("highscoreItemPrefab(Clone)/scoreText: \"42\"", screen);
		Assert.Contains("highscoreItemPrefab(Clone)/chestText: \"7\"", screen);
		Assert.Contains("highscoreItemPrefab(Clone)/equipmentIcons2: [equipmentCardIcon11]", screen);
		// Counting before and after proves one tap opens the achievements view exactly once.
		int shown = Singleton<GooglePlayManager>.Instance.AchievementsUIShown;
		s.Do("tap achievementButton");
		Assert.Equal(shown + 1, Singleton<GooglePlayManager>.Instance.AchievementsUIShown);
	}
}
