using System;
using System.Collections.Generic;
using System.IO;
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
}
