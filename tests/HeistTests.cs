using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class HeistTests
{
	// A normal heist started as the map starts it: after the first run's splash and intro, heist 0
	// with the hand's equipment chosen by index, loaded through LoadScene.
	static Session Heist(int seed = 1, string equipment = "0,1,2")
	{
		var s = new Session().Do("wait 25");
		UnityEngine.Random.InitState(seed);
		ObscuredPrefs.SetString("gameMode", "normal");
		ObscuredPrefs.SetString("selectedEquipmentCards", equipment);
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");
		HeistDataManager.Instance.currentHeistID = 0;
		LoadManager.Instance.LoadScene("LoadScene", 250);
		return s.Do("wait 10");
	}

	static GameController GC => GameController.Instance;

	// The board as `show` gives it: slot name to card type, e.g. "slot01" -> "Sneak".
	static string On(Session s, string slot)
	{
		foreach (var l in s.Show().Split('\n'))
			if (l.StartsWith(slot + ": ") && l.Contains("/cardAnchor/")) return l.Split("/cardAnchor/")[1].Split(' ')[0];
		return null;
	}

	// Seed 1 deals the thief on slot00, a Sneak on slot01, a Warden on slot11, a lit Door on slot02.
	[Fact]
	public void DealPutsTheThiefTheBoardAndTheHandOnTheTable()
	{
		var s = Heist();
		var screen = s.Show();
		Assert.Contains("slot00: GameController/cardAnchor/Player", screen);
		Assert.Contains("/playerStealthText: \"10\"", screen);
		Assert.Contains("GameController/deckText: \"12\"", screen);
		for (int i = 0; i < 9; i++) Assert.NotNull(On(s, "slot" + i % 3 + i / 3));
		Assert.Contains("hand0/WaterArrow", screen);
		Assert.Contains("hand1/RopeArrow", screen);
		Assert.Contains("hand2/NoiseArrow", screen);
	}

	[Fact]
	public void APathGrowsByNeighboursAndRefusesTheRest()
	{
		var s = Heist().Do("tap slot22");
		Assert.Empty(GC.selectedCards);
		s.Do("tap slot01");
		Assert.Equal(Card.CardType.Sneak, Assert.Single(GC.selectedCards).cardType);
		s.Do("tap slot02");
		Assert.Single(GC.selectedCards);
		Assert.Contains("floater(Clone)/text: \"Locked!\"", s.Show());
		s.Do("wait 1");
		s.Do("tap slot11");
		Assert.Equal(2, GC.selectedCards.Count);
		Assert.Contains("playerStealthText: \"8\"", s.Show());
		s.Do("tap slot00");
		Assert.Empty(GC.selectedCards);
	}

	[Fact]
	public void HoldingTheThiefWalksThePathAndDealsAgain()
	{
		var s = Heist().Do("tap slot01");
		Assert.Contains("hold your thief", GameStart.Commands.Run("hold slot00"));
		Assert.Equal(1, GC.turn);
		s.Do("tap slot11", "hold slot00", "wait 5");
		Assert.Equal(2, GC.turn);
		Assert.Equal("Player", On(s, "slot11"));
		Assert.Contains("GameController/deckText: \"10\"", s.Show());
		Assert.True(ObscuredPrefs.GetBool("hasGameStatenormal0"));
	}

	[Fact]
	public void ThePauseMenuResumesTogglesSoundAndQuits()
	{
		var s = Heist().Do("tap pauseButton");
		Assert.Contains("PauseMenu/restartButton: (button)", s.Show());
		Assert.False(GC.canTap);
		s.Do("tap soundButton");
		Assert.Equal(0, ObscuredPrefs.GetInt("sound"));
		s.Do("tap closeButton");
		Assert.True(GC.canTap);
		s.Do("tap pauseButton", "tap quitButton", "wait 10");
		Assert.Contains("scene: MainScene", s.Show());
	}

	[Fact]
	public void ASavedHeistIsOfferedAtStartAndResumesTheSameBoard()
	{
		var s = Heist().Do("tap slot01", "tap slot11", "hold slot00", "wait 5");
		var board = new[] { "slot00", "slot01", "slot11", "slot22" }.Select(x => On(s, x)).ToList();
		var again = new Session(null, File.ReadAllText(s.PrefsFile)).Do("wait 25");
		Assert.Contains("okButton: (button)", again.Show());
		again.Do("tap okButton", "wait 10");
		Assert.Equal(board, new[] { "slot00", "slot01", "slot11", "slot22" }.Select(x => On(again, x)).ToList());
		Assert.Equal(2, GC.turn);
		new Session(null, File.ReadAllText(again.PrefsFile)).Do("wait 25", "tap closeButton", "wait 5");
		Assert.False(ObscuredPrefs.GetBool("hasGameStatenormal0"));
	}

	// Stealth 1 left: the Guard on slot10 (value 2) catches the thief on the walk.
	[Fact]
	public void RunningOutOfStealthOnThePathGetsTheThiefCaught()
	{
		var s = Heist();
		GC.stealth = GC.currentStealth = 1;
		s.Do("tap slot10", "tap slot20");
		Assert.True(GC.isDead);
		s.Do("hold slot00", "wait 8");
		Assert.Contains("ResultMenu/resultText: \"You were caught!\"", s.Show());
		Assert.False(ObscuredPrefs.GetBool("hasGameStatenormal0"));
	}
}
