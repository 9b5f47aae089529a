using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// A replay: recorded while a daily is won, uploaded with its score to the server stand-in and
// watched from the daily board.
public class ReplayTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	readonly string url;

	public ReplayTests() { url = DailyTests.Serve(server); }

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		server.Stop();
	}

	static GameController GC => GameController.Instance;

	[Fact]
	public void ADailysReplayFromTheBoardPlaysTheSameBoardsAndMovesToTheSameEnd()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		var s = new Session(null, DailyTests.Player).Do("wait 25");
		var boards = DailyTests.WinDaily(s);
		int gold = GC.gold;

		var again = new Session(null, File.ReadAllText(s.PrefsFile)).Do("wait 25", "tap dailyButton", "wait 5", "tap content/resultItemPrefab(Clone)/replayButton");
		DailyTests.Sneaky();
		var seen = new List<string>();
		int end = -1;
		bool paused = false;
		for (int i = 0; i < 30 * 300 && GC != null; i++)
		{
			if (GC.replayController.canPause && seen.Count < GC.turn) seen.Add(DailyTests.Board());
			// Paused at its second turn, the replay waits for the pause menu to close.
			if (!paused && GC.replayController.canPause && seen.Count == 2)
			{
				paused = true;
				again.Do("tap pauseButton", "wait 10");
				Assert.Equal(2, GC.turn);
				Assert.Empty(GC.selectedCards);
				again.Do("tap closeButton");
			}
			end = GC.gold;
			UnityEngine.Engine.Frame();
		}
		Assert.Equal(boards, seen);
		Assert.Equal(gold, end);
		Assert.Contains("scene: MainScene", again.Do("wait 10").Show());
	}

	// Seed 17, the deck emptied: the second deal lays the exit on slot02, lit, its lock on the side
	// of slot01, from where the thief enters it. Its replay (whose own roll, seeded 2, would lay the
	// lock elsewhere) walks in the same way, to the end.
	[Fact]
	public void AReplayEntersALockedExitFromItsLockSideAsTheHeistDid()
	{
		var s = HeistTests.Heist(17, "3");
		HeistTests.EmptyDeck();
		s.Do("tap slot01", "tap slot00", "hold slot12", "wait 6", "tap slot01", "tap slot02", "hold slot00", "wait 10");
		Assert.Contains("resultText: \"You escaped without the chest.\"", s.Show());
		ReplayManager.Instance.NextReplay(ReplayManager.Instance.GetCurrentReplay());
		ObscuredPrefs.SetString("gameMode", "replay");
		LoadManager.Instance.LoadScene("LoadScene", 250);
		UnityEngine.Random.InitState(2);
		Assert.Contains("scene: MainScene", s.Do("wait 40").Show());
	}
}
