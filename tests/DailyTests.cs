using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	public DailyTests() { url = Serve(server); }

	public static string Serve(GameServer.Server server)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server.Start(port);
		return "http://127.0.0.1:" + port;
	}

	// A player with an ID and a name, ten wins in: the daily button starts the day's heist.
	public const string Player = "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":10,\"ID\":\"1\",\"username\":\"abc\"}";

	static GameController GC => GameController.Instance;

	static IEnumerable<Card> Cards() => GC.cards.Cast<Card>().Where(c => c != null);

	static IEnumerable<Card> Near(Card c) => Cards().Where(n => n != c && Math.Abs(n.x - c.x) <= 1 && Math.Abs(n.y - c.y) <= 1);

	static string Slot(Card c) => "slot" + c.x + c.y;

	static void Settle(Session s) { for (int i = 0; i < 10 && !GC.canTap; i++) s.Do("wait 0"); }

	static void Tap(Session s, Card c) { s.Do("tap " + Slot(c)); Settle(s); }

	// The board by card type, row by row.
	public static string Board() => string.Join(" ", from y in Enumerable.Range(0, 3) from x in Enumerable.Range(0, 3) select GC.cards[x, y]?.cardType.ToString());

	// Stealth is raised once the game scene is up, as the caught test lowers it, so a walk is
	// never caught; a replay of the walk is given the same.
	public static void Sneaky()
	{
		for (int i = 0; i < 3000 && GC == null; i++) UnityEngine.Engine.Frame();
		GC.stealth = GC.currentStealth = 99;
	}

	// Plays today's daily from the main menu to a win as a player walks it: each turn a path of two
	// cards from the thief, through the chest while it lies on the board (a hand card is used
	// first to make room for it) and into the exit once the chest is in the hand. Returns the
	// board at the start of each turn.
	public static List<string> WinDaily(Session s)
	{
		s.Do("tap dailyButton");
		Sneaky();
		var boards = new List<string>();
		for (int turn = 0; turn < 60 && GC != null && !GC.gameEnd; turn++)
		{
			Settle(s);
			boards.Add(Board());
			var p = GC.cardPlayer;
			bool chestInHand = GC.inventoryCards.Any(c => c != null && c.cardType == Card.CardType.Chest);
			if (!chestInHand && Cards().Any(c => c.cardType == Card.CardType.Chest))
				foreach (var target in Cards().OrderBy(c => c != p).ToList())
					for (int i = 0; i < 3 && !GC.inventoryController.CheckIfInventoryHasEmptySlot(); i++)
						s.Do("drag hand" + i + " " + Slot(target), "wait 4");
			int Worth(Card[] q) => (q[1].cardType == Card.CardType.Exit ? (chestInHand ? 2 : -2) : 0) + (!chestInHand && q.Any(c => c.cardType == Card.CardType.Chest) ? 1 : 0);
			foreach (var q in (from a in Near(p) from b in Near(a) where b != p && a.cardType != Card.CardType.Exit select new[] { a, b }).OrderByDescending(Worth))
			{
				Tap(s, q[0]);
				if (GC.selectedCards.Count == 1) Tap(s, q[1]);
				if (GC.selectedCards.Count == 2) break;
				if (GC.selectedCards.Count > 0) Tap(s, p);
			}
			s.Do("hold " + Slot(p), "wait 6");
		}
		return boards;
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
			foreach (var (id, name, score, day) in new[] { ("1", "abc", "12", today), ("7", "zed", "20", today), ("7", "zed", "5", today.AddDays(-1)) })
				(await http.PostAsync(url + "/CardThief/Daily/uploadDailyScoreWithReplay.php", new FormUrlEncodedContent(new Dictionary<string, string> {
					["userid"] = id, ["username"] = name, ["score"] = score, ["chest"] = "3",
					["date"] = day.Year + "-" + day.Month + "-" + day.Day, ["replay"] = "r" }))).EnsureSuccessStatusCode();
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var s = new Session(null, "{\"1.0\":1,\"tutorialDone\":1,\"totalWins\":10,\"ID\":\"1\",\"username\":\"abc\",\"hasDoneDailyDeck\":1,\"fixedDailyTime\":\"" + today + "\"}")
			.Do("wait 25", "tap dailyButton", "wait 5");
		var screen = s.Show();
		Assert.Contains("content/resultItemPrefab(Clone)/playerText: \"zed\"", screen);
		Assert.Contains("DailyResultMenu/playerScore/rankText: \"2.\"", screen);
		Assert.Contains("DailyResultMenu/playerScore/scoreText: \"12\"", screen);
		Assert.DoesNotContain("DailyResultMenu/playerScore/replayButton", screen);

		// Yesterday's board: zed's one row, no score of the player's own.
		screen = s.Do("tap switchButton", "wait 3").Show();
		Assert.Contains("switchButtonText: \"Today\"", screen);
		Assert.Contains("content/resultItemPrefab(Clone)/scoreText: \"5\"", screen);
		Assert.DoesNotContain("\"abc\"", screen);
		Assert.Contains("DailyResultMenu/playerErrorText: \"You have no score yet.\"", screen);
	}

	[Fact]
	public void ADailyWonIsUploadedWithItsReplayAndPlayedOnceADay()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var s = new Session(null, Player).Do("wait 25");
		using (new Culture("en-US")) WinDaily(s);
		s.Do("wait 5");
		var day = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
		using (var http = new HttpClient())
		{
			var board = http.GetStringAsync(url + "/CardThief/Daily/getDailyScoresWithReplay.php?year=" + day.Year + "&month=" + day.Month + "&day=" + day.Day).Result;
			Assert.Contains("\"username\":\"abc\",\"dailyScore\":" + GC.gold + ",", board);
			Assert.Equal(ReplayManager.Instance.GetCurrentReplay(), http.GetStringAsync(url + "/CardThief/replay/getReplay.php?replayID=r1").Result);
		}
		int gold = GC.gold;
		// Played on a device set to US English, the day is still today's after a switch to British English.
		Session again;
		using (new Culture("en-GB")) again = new Session(null, File.ReadAllText(s.PrefsFile)).Do("wait 25", "tap dailyButton", "wait 5");
		Assert.Contains("DailyResultMenu/playerScore/scoreText: \"" + gold + "\"", again.Show());
	}

	[Fact]
	public void ShareSendsTheServersImageOrTheTextAlone()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var s = new Session(null, Player).Do("wait 25");
		WinDaily(s);
		s.Do("wait 5", "tap shareButton", "wait 2");
		Assert.True(AndroidSocialGate.LastSharedImage);
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		s.Do("tap shareButton", "wait 2");
		Assert.False(AndroidSocialGate.LastSharedImage);
		Assert.StartsWith("I completed todays daily heist and stole " + GC.gold + " treasures", AndroidSocialGate.LastSharedText);
	}
}
