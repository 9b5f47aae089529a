using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static Session Taps(Session s, int n, int wait)
	{
		for (int i = 0; i < n; i++) s.Do("tap tutorialText", "wait " + wait);
		return s;
	}

	// A first run's Play starts the tutorial; the first lesson steps on by taps and deals from
	// the tutorial data, hands over for the player's own path and hold, and goes on to the next
	// lesson; the last lesson's tap starts the first real heist.
	[Fact]
	public void FirstRunPlayStepsThroughTheLessonsIntoTheFirstHeist()
	{
		var s = Taps(new Session().Do("wait 25", "tap lessonsButton", "wait 5"), 4, 3);
		var screen = s.Show();
		Assert.Contains("Tap the cards next to you one after another", screen);
		Assert.Contains("slot11: GameController/cardAnchor/Hallway", screen);
		s.Do("tap tutorialText", "wait 2", "tap slot12", "tap slot02", "tap slot01", "tap slot00", "wait 1");
		Assert.Contains("Now hold your thief", s.Show());
		s.Do("hold slot22", "wait 6", "tap tutorialText", "wait 8");
		Assert.Contains("tutorialText: \"Multiplier\"", s.Show());
		// On to the last lesson, as each lesson's end starts the next.
		GameController.Instance.tutorialController.StartTutorialLesson(TutorialController.TutorialLesson.Final);
		Taps(s.Do("wait 3"), 2, 5);
		Assert.Equal("normal", ObscuredPrefs.GetString("gameMode"));
		Assert.Contains("GameController/deckText: \"12\"", s.Show());
	}

	// The list holds "all" and the ten lessons; a lesson played from it comes back to the list
	// where it was scrolled to; Back goes to the main menu, and the list opens again where it was left.
	[Fact]
	public void ALessonFromTheListComesBackToItAndBackKeepsTheScrollPlace()
	{
		var s = new Session(null, "{\"1.0\":1,\"tutorialDone\":1}").Do("wait 25", "tap lessonsButton", "wait 3");
		var rows = Regex.Matches(s.Show(), "lessonText: \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "Complete Tutorial", "How to Move", "Multiplier", "Sneak", "Hide", "Light", "Guards", "Equipment", "Gold", "Chest", "Final Words" }, rows);
		GameStart.Commands.Find("scrollContent").transform.localPosition = new Vector3(0, 1100, 0);
		Taps(s.Do("tap lesson3", "wait 5"), 2, 3).Do("tap slot11", "tap slot00", "wait 2", "hold slot22", "wait 8");
		Assert.Contains("scene: LessonsScene", s.Show());
		Assert.Equal(1100, GameStart.Commands.Find("scrollContent").transform.localPosition.y);
		GameStart.Commands.Find("scrollContent").transform.localPosition = new Vector3(0, 1650, 0);
		Assert.Contains("scene: MainScene", s.Do("tap backButton", "wait 3").Show());
		s.Do("tap lessonsButton", "wait 3");
		Assert.Equal(1650, GameStart.Commands.Find("scrollContent").transform.localPosition.y);
	}
}
