/*
 * Drives the main menu from prefs seeded as JSON. It covers first-launch defaults, the wins that
 * unlock daily and hideout, the settings toggles and statistics, cloud save, sign-in and sign-out,
 * and the back key. MainMenu builds a returning player with sound and music on. Its extra text is
 * spliced inside the JSON object, so it must start with a comma. Every session waits through the
 * start-up before acting.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A player past the tutorial with that many wins, on the main menu.
	static Session MainMenu(int wins, string extra = "") =>
		new Session(null, "{\"1.0\":1,\"1.1\":1,\"sound\":1,\"music\":1,\"tutorialDone\":1,\"totalWins\":" + wins + extra + "}").Do("wait 25");

	[Fact]
	public void FirstLaunchWritesDefaultsAndShowsOnlyTheTutorialsPlay()
	{
		// A Session with no prefs is a first launch; the defaults it writes are read back
		// afterwards.
		var screen = new Session().Do("wait 25").Show();
		Assert.Contains("scene: MainScene", screen);
		Assert.Contains("lessonsButton/lessonsText: \"Play\"", screen);
		Assert.DoesNotContain("mapButton", screen);
		Assert.Equal(5, ObscuredPrefs.GetInt("unlockTimer"));
		Assert.False(ObscuredPrefs.GetBool("tutorialDone"));
	}

	[Fact]
	public void DailyAndHideoutStayLockedBelowTheirWinsAndTheButtonsLeadToTheirScenes()
	{
		var screen = MainMenu(7).Show();
		// Daily needs 10 wins and the hideout 20, so 7 wins show progress on both.
		Assert.Contains("dailyLockedText: \"7/10\"", screen);
		Assert.Contains("hideoutLockedText: \"7/20\"", screen);
		Assert.Contains("scene: MapScene", MainMenu(7).Do("tap mapButton", "wait 2").Show());
		// At exactly 20 wins the hideout opens. Tapping it records HideoutScene in sceneToLoad,
		// which is checked instead of waiting for the load.
		MainMenu(20).Do("tap hideoutButton");
		Assert.Equal("HideoutScene", ObscuredPrefs.GetString("sceneToLoad"));
		MainMenu(20).Do("tap guildmasterButton");
		Assert.Equal("GuildMasterScene", ObscuredPrefs.GetString("sceneToLoad"));
	}

	[Fact]
	public void SettingsToggleSoundMusicAndStaticModeAndShowStatistics()
	{
		// statisticsData is a JSON string nested inside the prefs JSON, hence the doubled escapes.
		// Three wins in four games give 3/4 = 75% success.
		var session = MainMenu(1, ",\"statisticsData\":\"{\\\"heistData\\\":[{\\\"heistID\\\":0,\\\"totalGames\\\":4,\\\"win\\\":3,\\\"loss\\\":1}],\\\"chestsOpened\\\":2,\\\"treasuresStolen\\\":9}\"")
			.Do("tap settingsButton", "tap soundButton", "tap musicButton", "tap staticButton");
		var screen = session.Show();
		Assert.Contains("soundText: \"Sound: Off\"", screen);
		Assert.Contains("staticText: \"Static Cards: On\"", screen);
		// Sound starts on in the prefs, so one tap turns it off. The music tap zeroes the Music
		// category volume.
		Assert.False(ObscuredPrefs.GetBool("sound"));
		Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
		screen = session.Do("tap statisticsButton", "wait 1").Show();
		Assert.Contains("heistRatioText: \"Success rate: 75%\"", screen);
		Assert.Contains("Chests opened: 2", screen);
	}

	[Fact]
	public void CloudSaveNeedsSignInAndThenSavesTheProgress()
	{
		SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
		var session = MainMenu(3).Do("tap settingsButton", "tap cloudButton");
		// Disconnected, the cloud button shows a message instead of asking to save.
		Assert.Equal("Please sign in first.", AndroidMessage.Last.Message);

		SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
		session.Do("tap cloudButton");
		// Answering yes stores the "CloudSave" snapshot, whose UTF-8 JSON carries the 3 wins from
		// the prefs.
		AndroidDialog.Last.Answer(AndroidDialogResult.YES);
		var saved = SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.Snapshots["CloudSave"];
		Assert.Equal(3, Newtonsoft.Json.JsonConvert.DeserializeObject<CloudSaveState>(System.Text.Encoding.UTF8.GetString(saved)).totalWins);
	}

	[Fact]
	public void SignInAndOutFromTheMainMenu()
	{
		SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
		var session = MainMenu(1).Do("tap GPloginButton", "tap GPButton");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
		Assert.Contains("GPButtonText: \"Sign out\"", session.Show());
		session.Do("tap GPButton");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.State);
		// Signing out from the menu also sets androidDisableAutoLogin.
		Assert.True(ObscuredPrefs.GetBool("androidDisableAutoLogin"));
	}

	[Fact]
	public void BackClosesTheOpenMenuLeavesTheMapAndQuitsTheMainMenu()
	{
		var session = MainMenu(1).Do("tap settingsButton", "back", "wait 1");
		Assert.DoesNotContain("SettingsMenu", session.Show());
		// Back closes an open menu without quitting and leaves the map for MainScene. Only back on
		// the bare main menu requests a quit.
		Assert.False(Engine.QuitRequested);
		Assert.Contains("scene: MainScene", session.Do("tap mapButton", "wait 2", "back", "wait 2").Show());
		session.Do("back");
		Assert.True(Engine.QuitRequested);
	}
}
