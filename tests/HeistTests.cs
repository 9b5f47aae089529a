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
	internal static Session Heist(int seed = 1, string equipment = "0,1,2", bool shadowOil = false)
	{
		var s = new Session().Do("wait 25");
		UnityEngine.Random.InitState(seed);
		ObscuredPrefs.SetString("gameMode", "normal");
		ObscuredPrefs.SetString("selectedEquipmentCards", equipment);
		ObscuredPrefs.SetBool("shadowOilActive", shadowOil);
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");
		HeistDataManager.Instance.currentHeistID = 0;
		LoadManager.Instance.LoadScene("LoadScene", 250);
		return s.Do("wait 10");
	}

	static GameController GC => GameController.Instance;

	static Card At(int x, int y) => GC.cards[x, y];

	// Empties the deck's piles, so the next deal brings the exit and the chest.
	internal static void EmptyDeck()
	{
		var d = GC.deckCreator;
		foreach (var pile in new[] { d.enemies, d.torches, d.obstacles, d.sneaks, d.hides, d.treasures }) pile.Clear();
	}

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
		// Of the door's four lock icons only its lock side's is seen.
		Assert.EndsWith("lookingDirIcons1: [lockpickIcon]", Assert.Single(screen.Split('\n'), l => l.StartsWith("slot02:") && l.Contains("lookingDirIcons")));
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
		// The noise arrow, used up on the Warden, leaves the hand a free slot.
		var s = Heist().Do("drag hand2 slot11", "wait 4", "tap slot01", "tap slot11", "hold slot00", "wait 5");
		var board = new[] { "slot00", "slot01", "slot11", "slot22" }.Select(x => On(s, x)).ToList();
		var again = new Session(null, File.ReadAllText(s.PrefsFile)).Do("wait 25");
		Assert.Contains("okButton: (button)", again.Show());
		again.Do("tap okButton", "wait 10");
		Assert.Equal(board, new[] { "slot00", "slot01", "slot11", "slot22" }.Select(x => On(again, x)).ToList());
		Assert.Equal(2, GC.turn);
		Assert.True(GC.canTap);
		new Session(null, File.ReadAllText(again.PrefsFile)).Do("wait 25", "tap closeButton", "wait 5");
		Assert.False(ObscuredPrefs.GetBool("hasGameStatenormal0"));
	}

	// Seed 17, the deck emptied, the second deal seeded 3: the exit comes on slot02, its lock on the
	// right. Resumed with a roll that would lay it elsewhere, the exit keeps that side, and the next
	// turn saves it again.
	[Fact]
	public void ASavedHeistResumesTheExitWithItsLockOnTheSameSide()
	{
		var s = Heist(17, "3");
		EmptyDeck();
		s.Do("tap slot01", "tap slot00", "hold slot12");
		UnityEngine.Random.InitState(3);
		s.Do("wait 6");
		Assert.Equal(DoorBehavior.LockpickDir.right, At(0, 2).GetComponent<DoorBehavior>().currentLockpickDir);
		var again = new Session(null, File.ReadAllText(s.PrefsFile)).Do("wait 25", "tap okButton", "wait 10");
		Assert.Equal(DoorBehavior.LockpickDir.right, At(0, 2).GetComponent<DoorBehavior>().currentLockpickDir);
		again.Do("tap slot01", "tap slot11", "hold slot00", "wait 5");
		Assert.Equal(3, GC.turn);
		Assert.Equal(1, GameStateManager.Instance.gameState.cardData.Single(c => c.cardType == "Exit").currentLockpickDir);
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

	// On seed 1's board (a lit Torch on slot12, a Warden 2 on slot11, Guards 2 and 3 on slot22 and
	// slot10, a Treasure 2 on slot20), each of the twelve kinds dealt by index is dropped on a target.
	[Fact]
	public void EveryEquipmentKindTakesEffectOnItsTarget()
	{
		var s = Heist(1, "0,2,1").Do("drag hand0 slot12", "wait 4", "drag hand1 slot11", "wait 4", "drag hand2 slot20", "wait 4");
		Assert.True(At(1, 2).cardState.exstinctByWaterArrow);
		Assert.Contains("hand0/WaterArrow / 2/cardValueText: \"1\"", s.Show());
		Assert.Contains("slot10: GameController/cardAnchor/Guard / 13/stateIconAnchor/stateIcon(Clone): [turnIcon]", s.Show());
		Assert.Equal("Player", On(s, "slot20"));

		s = Heist(1, "3,5,4").Do("drag hand0 slot00", "wait 4", "drag hand1 slot00", "wait 4");
		int guard = At(2, 2).cardState.ID;
		s.Do("drag hand2 slot22", "wait 4");
		Assert.Equal(12, GC.stealth);
		Assert.True(GC.cardPlayer.cardState.silentBootsActive);
		Assert.DoesNotContain(GC.cards.Cast<Card>(), c => c.cardState.ID == guard);

		Heist(1, "6,7,8").Do("drag hand0 slot22", "wait 4", "drag hand1 slot11", "wait 4", "drag hand2 slot20", "wait 4");
		Assert.Equal(0, At(2, 2).cardState.amountOfLookingDirs);
		Assert.Equal(1, At(1, 1).cardState.currentValue);
		Assert.Equal(3, At(2, 0).cardState.currentValue);

		Heist(1, "9,11,10").Do("drag hand0 slot00", "wait 4", "drag hand1 slot22", "wait 4", "drag hand2 slot20", "wait 4");
		Assert.Equal(2, GC.cardMultiplier);
		Assert.Equal(Card.CardType.Traitor, At(2, 2).cardType);
		Assert.True(At(2, 0).cardState.hasClimbingGloves);
		Assert.True(GC.canTap);
	}

	// Shadow oil comes from the vault into the deck; seed 7 deals it next to the thief. Taken into
	// the hand and dropped on the thief, it turns stealth into gold.
	[Fact]
	public void ShadowOilFromTheDeckTurnsStealthIntoGold()
	{
		var s = Heist(7, "0", true).Do("tap slot02", "tap slot01", "hold slot12", "wait 6");
		Assert.Contains("hand1/ShadowOil", s.Show());
		s.Do("drag hand1 slot01", "wait 4");
		Assert.Equal(9, GC.stealth);
		Assert.Equal(3, GC.gold);
	}

	// A water arrow dropped on a card that is no light, or on the thief, goes back to the hand; a
	// rope arrow dropped on a target flagged for it that proves stronger (Guard 3) fails and is lost.
	[Fact]
	public void EquipmentOnAWrongTargetGoesBackAndOnAStrongerOneFails()
	{
		var s = Heist(1, "0,1").Do("drag hand0 slot20", "wait 4", "drag hand0 slot00", "wait 4");
		Assert.Contains("hand0/WaterArrow / 2/cardValueText: \"2\"", s.Show());
		Assert.True(GC.canTap);
		At(1, 0).cardState.isHighlighted = true;
		s.Do("drag hand1 slot10");
		Assert.Contains("floater(Clone)/text: \"Failed!\"", s.Show());
		s.Do("wait 3");
		Assert.DoesNotContain("hand1/", s.Show());
		Assert.Equal("Guard", On(s, "slot10"));
	}

	[Fact]
	public void HoldingACardShowsTheHelpIconThenItsDescription()
	{
		var s = Heist();
		var seen = GameStart.Commands.Run("hold slot11");
		Assert.Contains("tooltip(Clone)/sprite: [tooltip]", seen);
		Assert.Contains("TextBubble(Clone)/text: \"A guard who carries a lantern", seen);
		s.Do("wait 2");
		Assert.DoesNotContain("TextBubble", s.Show());
	}

	// With the deck emptied, the next deal brings the exit (slot01) and the chest (slot00); the
	// chest is taken on the way out only while the hand has room for it.
	[Fact]
	public void ReachingTheExitWinsWithOrWithoutTheChest()
	{
		foreach (var equipment in new[] { "3", "0,1,2" })
		{
			var s = Heist(1, equipment);
			EmptyDeck();
			s.Do("tap slot01", "tap slot11", "hold slot00", "wait 6", "tap slot00", "tap slot01", "hold slot11", "wait 10");
			Assert.Contains(equipment == "3" ? "resultText: \"Heist successful!\"" : "resultText: \"You escaped without the chest.\"", s.Show());
			Assert.Equal(equipment == "3", GC.chestCollected);
			Assert.Contains("\"highscoreChest\":\"" + (equipment == "3" ? 1 : 0) + "\"", ObscuredPrefs.GetString("heistData"));
			Assert.False(ObscuredPrefs.GetBool("hasGameStatenormal0"));
		}
	}

	// Two cloaks lift stealth to 12; reaching the exit with 10 or more completes the cloak's first
	// upgrade, announced by a banner.
	[Fact]
	public void ACompletedUpgradeIsAnnouncedInPlay()
	{
		var s = Heist(1, "3,3");
		EmptyDeck();
		s.Do("tap slot01", "tap slot11", "hold slot00", "wait 6", "drag hand0 slot11", "wait 4", "drag hand1 slot11", "wait 4", "tap slot12", "tap slot01", "hold slot11", "wait 2");
		Assert.Contains("UpgradeCompleteMenu(Clone)/text: \"Cloak\\nUpgrade 1 complete\"", s.Show());
		Assert.Equal("true", EquipmentDataManager.Instance.equipment.equipmentCards[3].upgrade[0].isCompleted);
	}

	// Seed 6: an Alarm trap on slot11 next to the thief, between a Guard 3 (slot10), a Sneak 2
	// (slot01) and a Dog 2 (slot12). With stealth to spare it is disarmed; short of it, it alarms
	// its neighbours.
	[Fact]
	public void ATrapIsDisarmedWithStealthToSpareElseItAlarmsItsNeighbours()
	{
		var s = Heist(6).Do("tap slot11");
		Assert.Contains("floater(Clone)/text: \"Disarmed!\"", s.Show());
		s.Do("tap slot21", "wait 2");
		GC.stealth = GC.currentStealth = 3;
		s.Do("tap slot11", "wait 2");
		Assert.Equal(new[] { 4, 3, 3 }, new[] { At(1, 0), At(0, 1), At(1, 2) }.Select(c => c.cardState.currentValue));
		Assert.True(GC.canTap);
	}

	// A Light trap that fires lights the unlit cards beside it; taken off the path, it puts them out
	// with their trap flag and icon (contract seed 5: the trap on slot20 beside the thief, lighting
	// the Sneak on slot21).
	[Fact]
	public void ALightTrapTakenOffThePathPutsOutWhatItLit()
	{
		var s = HideoutTests.ThiefTenContract(5);
		GC.stealth = GC.currentStealth = 2;
		Assert.Contains(s.Do("tap slot20", "wait 2").Show().Split('\n'), l => l.StartsWith("slot21:") && l.EndsWith("[fireTrapIcon]"));
		Assert.True(At(2, 1).cardState.isLightTrapped);
		Assert.DoesNotContain("fireTrapIcon", s.Do("tap slot20", "wait 2").Show());
		Assert.False(At(2, 1).cardState.isLightTrapped || At(2, 1).cardState.isIlluminated);
	}

	// Out of stealth, the thief is caught where a guard sees him in the light (seed 1: the rope
	// arrow swaps him onto the Warden's lit slot11, watched by the Guards on slot10 and slot21), and
	// in the dark may shadow-step the unlit guard next to his path (seed 5: Guard on slot21).
	[Fact]
	public void OutOfStealthTheThiefIsSeenInTheLightAndShadowStepsInTheDark()
	{
		var s = Heist(1, "1");
		GC.stealth = GC.currentStealth = 0;
		s.Do("drag hand0 slot11", "wait 2");
		Assert.Contains("floater(Clone)/text: \"Captured!\"", s.Show());
		s.Do("wait 8");
		Assert.Contains("ResultMenu/resultText: \"You were caught!\"", s.Show());

		s = Heist(5);
		GC.stealth = GC.currentStealth = 0;
		s.Do("tap slot20", "wait 1");
		Assert.Contains("TextBubble(Clone)/text: \"Out of stealth, but hidden in the shadows!\"", s.Show());
		Assert.True(At(2, 1).cardState.isShadowStepped);
	}

	// A restarted heist reuses the thief: dealt with seed 2 after the pause menu's restart, the rope
	// arrow swaps him onto the Dog's lit slot01, where he is seen out of stealth.
	[Fact]
	public void AfterARestartTheThiefSeenOutOfStealthIsCaught()
	{
		var s = Heist(1, "1").Do("tap pauseButton", "tap restartButton");
		UnityEngine.Random.InitState(2);
		s.Do("wait 8");
		GC.stealth = GC.currentStealth = 0;
		s.Do("drag hand0 slot01", "wait 2");
		Assert.Contains("floater(Clone)/text: \"Captured!\"", s.Show());
		s.Do("wait 8");
		Assert.Contains("ResultMenu/resultText: \"You were caught!\"", s.Show());
	}
}
