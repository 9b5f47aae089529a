using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndShowsOnlyTheTutorialsPlay()
	{
		var screen = new Session().Do("wait 25").Show();
		Assert.Contains("scene: MainScene", screen);
		Assert.Contains("lessonsButton: (button)", screen);
		Assert.DoesNotContain("mapButton", screen);
		Assert.Equal(5, ObscuredPrefs.GetInt("unlockTimer"));
		Assert.False(ObscuredPrefs.GetBool("tutorialDone"));
	}
}
