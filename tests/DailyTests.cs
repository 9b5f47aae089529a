using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The daily heist with the game's server stand-in hosted here, on a free loopback port.
public class DailyTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	readonly string url;

	public DailyTests()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server.Start(port);
		url = "http://127.0.0.1:" + port;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		server.Stop();
	}

	[Fact]
	public void DailyNeedsTheServerAsksANameOnceAndLoadsTheDaysDeck()
	{
		var s = new Session(null, "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":10}").Do("wait 25", "tap dailyButton", "wait 3");
		Assert.DoesNotContain("UsernameMenu", s.Show());
		Assert.False(ObscuredPrefs.GetBool("hasDoneDailyDeck"));

		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		s.Do("tap dailyButton", "wait 3", "tap okButton");
		Assert.Contains("UsernameMenu/okButton: (button)", s.Show());
		Assert.True(int.TryParse(ObscuredPrefs.GetString("ID"), out _));

		s.Do("type textInput a b!c", "tap okButton");
		Assert.Equal("abc", ObscuredPrefs.GetString("username"));
		Assert.Equal("daily", ObscuredPrefs.GetString("gameMode"));
		Assert.Equal("GameScene", ObscuredPrefs.GetString("sceneToLoad"));
		Assert.Contains("\"seededEquipmentCards\":[{", ObscuredPrefs.GetString("dailyDeck"));
	}

	[Fact]
	public async Task DailyBoardShowsTheUploadedScoresAndThePlayersOwn()
	{
		var today = DateTime.UtcNow;
		using (var http = new HttpClient())
			foreach (var (id, name, score) in new[] { ("1", "abc", "12"), ("7", "zed", "20") })
				(await http.PostAsync(url + "/CardThief/Daily/uploadDailyScoreWithReplay.php", new FormUrlEncodedContent(new Dictionary<string, string> {
					["userid"] = id, ["username"] = name, ["score"] = score, ["chest"] = "3",
					["date"] = today.Year + "-" + today.Month + "-" + today.Day, ["replay"] = "r" }))).EnsureSuccessStatusCode();
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var screen = new Session(null, "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":10,\"ID\":\"1\",\"username\":\"abc\",\"hasDoneDailyDeck\":1,\"fixedDailyTime\":\"" + today + "\"}")
			.Do("wait 25", "tap dailyButton", "wait 5").Show();
		Assert.Contains("content/resultItemPrefab(Clone)/playerText: \"zed\"", screen);
		Assert.Contains("DailyResultMenu/playerScore/rankText: \"2.\"", screen);
		Assert.Contains("DailyResultMenu/playerScore/scoreText: \"12\"", screen);
	}
}
