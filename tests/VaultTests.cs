using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class VaultTests
{
	// Two treasure cards dragged up into the vault fill it (4 + 6 = 10); the Shadow Oil is
	// unlocked and goes into the next heist's deck.
	[Fact]
	public void FeedingTenUnlocksShadowOilForTheNextHeist()
	{
		var s = new Session("VaultScene", "{\"treasureData\":\"{\\\"items\\\":[{\\\"itemQuality\\\":2},{\\\"itemQuality\\\":4},{\\\"itemQuality\\\":6}]}\"}");
		Assert.Contains("amountText: \"0/10\"", s.Show());
		var screen = s.Do("drag VaultCard(Clone) vaultAnker", "drag VaultCard(Clone) vaultAnker", "wait 3").Show();
		Assert.Contains("ShadowOilVault(Clone)/icon: [ShadowOil]", screen);
		Assert.Contains("VaultCard(Clone)/text: \"2\"", screen);
		Assert.True(ObscuredPrefs.GetBool("shadowOilActive"));
		Assert.Equal("{\"items\":[{\"itemQuality\":2}]}", ObscuredPrefs.GetString("treasureData"));

		ObscuredPrefs.SetString("gameMode", "normal");
		Engine.LoadScene("GameScene");
		s.Do("wait 3");
		Assert.Contains("1/ShadowOil", GameController.Instance.deckCreator.deck);
		Assert.False(ObscuredPrefs.GetBool("shadowOilActive"));
	}

	// A tap on the beta screen goes to the intro.
	[Fact]
	public void TapOnBetaScreenGoesToIntro()
	{
		Assert.Contains("scene: IntroScene", new Session("BetaScene").Do("tap Beta", "wait 1").Show());
	}
}
