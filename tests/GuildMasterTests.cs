/*
 * Tests of the guild master scene, driven through Session commands and checked against
 * ObscuredPrefs, the screen that Show prints and the data managers. GuildMaster starts a session
 * in GuildMasterScene from a prefs JSON string that is past the tutorial, and extra prefs fields
 * can be appended to it. Several tests change manager data directly and then call Reload, so the
 * scene is rebuilt from that data. Chest is one such prefs field: it adds a stored chest that the
 * chest tests pick up.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Xunit;

public class GuildMasterTests
{
	// A chest of heist 0 and rank 5 in the first chest slot, as the result screen stores a won heist's.
	static readonly string Chest = ",\"chestData\":" + JsonConvert.SerializeObject(JsonConvert.SerializeObject(new { chest = new[] { new {
		// The chest data is serialized twice, so chestData is a JSON string holding JSON. No chest
		// is unlocking, and of the four inventory slots only slot 0 has a chest, since (i == 0)
		// gives "true" only there once lowercased.
		currentUnlock = new[] { new { hasChest = "false", time = "", type = "0", rank = "0" } },
		inventory = Enumerable.Range(0, 4).Select(i => new { slot = i.ToString(), hasChest = (i == 0).ToString().ToLower(), type = "0", rank = "5" }) } } }));

	// A player past the tutorial, started in the guild master.
	static Session GuildMaster(string prefs = "") =>
		new Session("GuildMasterScene", "{\"1.0\":1,\"1.1\":1,\"sound\":1,\"music\":1,\"tutorialDone\":1,\"unlockTimer\":5" + prefs + "}").Do("wait 3");

	/// <summary>
	/// Goes back into the guild master through the loading scene, so edits made directly on the
	/// managers show up. It returns the same session after five waits.
	/// </summary>
	static Session Reload(Session s)
	{
		// This is set before the load so that the load ends in the guild master.
		ObscuredPrefs.SetString("sceneToLoad", "GuildMasterScene");
		LoadManager.Instance.LoadScene("LoadScene", 250);
		return s.Do("wait 5");
	}

	[Fact]
	public void TheMenusSwitchAndLeadBackToTheMainMenuOrTheMap()
	{
		var s = GuildMaster().Do("tap chestsButton", "wait 3");
		// The chests menu is stored as 2; closing to the main menu resets it to 0.
		Assert.Equal(2, ObscuredPrefs.GetInt("lastGuildMasterMenu"));
		s.Do("tap equipmentButton", "wait 3", "tap closeButton", "wait 5");
		Assert.Contains("scene: MainScene", s.Show());
		Assert.Equal(0, ObscuredPrefs.GetInt("lastGuildMasterMenu"));
		s.Do("tap guildmasterButton", "wait 5", "tap mapButton", "wait 5");
		Assert.Contains("scene: MapScene", s.Show());
	}

	[Fact]
	public void EquipmentIsDraggedIntoTheHandSwappedAndRemoved()
	{
		// A card is chosen by dragging it to the selection slot, then put in the hand by dragging
		// that slot onto a hand slot. The stored value holds the card's index, here "1".
		var s = GuildMaster().Do("drag \"RopeArrow / 1\" selectionSlot", "drag selectionSlot inventoryDropAreaSlot0");
		Assert.Contains("inventorySlot0/RopeArrow / 1/cardBase: [RopeArrow]", s.Show());
		Assert.Equal("1", ObscuredPrefs.GetString("selectedEquipmentCards"));
		// Dropping a second card onto the filled hand slot replaces it. Dragging the hand slot
		// back removes the card and leaves an empty string.
		s.Do("drag \"Cloak / 3\" selectionSlot", "drag selectionSlot inventoryDropAreaSlot0", "wait 1");
		Assert.Equal("3", ObscuredPrefs.GetString("selectedEquipmentCards"));
		s.Do("drag inventorySlot0 selectionSlot", "wait 1");
		Assert.Equal("", ObscuredPrefs.GetString("selectedEquipmentCards"));
	}

	[Fact]
	public void InsigniasUnlockACardStepByStepAndACompletedUpgradeRaisesItsLevel()
	{
		var s = GuildMaster();
		var cards = EquipmentDataManager.Instance.equipment.equipmentCards;
		// Three insignias are added before the reload, which is the 3/3 the unlock panel later
		// shows.
		for (int i = 0; i < 3; i++) EquipmentDataManager.Instance.AddInsignia(0);
		cards[0].upgrade[0].isCompleted = "true";
		Reload(s).Do("tap upgradeButtonUI/button");
		Assert.Equal("3", cards[0].level);
		s.Do("drag \"NoiseArrow / 2\" selectionSlot");
		Assert.Contains("unlockItem0/unlockText: \"3/3\"", s.Show());
		s.Do("tap unlockButtonUI/button", "wait 1");
		Assert.Equal("true", cards[2].isUnlocked);
		for (int i = 0; i < 6; i++) s.Do("tap guildMaster");
		s.Do("wait 1");
		Assert.Contains("selectionSlot/NoiseArrow / 2/cardBase", s.Show());
		Assert.DoesNotContain("unlockItem0/unlockText", s.Show());
	}

	[Fact]
	public void AWonChestWaitsForItsTimerAndOpensIntoThreeDrops()
	{
		var s = GuildMaster(Chest).Do("tap chestsButton", "wait 3", "drag chestInventorySlot0 chestSlot");
		// With unlockTimer 5 in the prefs, the started chest shows 04s left.
		Assert.Contains("chestUnlockTimeText: \"04s\"", s.Show());
		Assert.Equal(10, ObscuredPrefs.GetInt("unlockTimer"));
		// Four waits let the timer run out before the open button is tapped.
		s.Do("wait 4", "tap openButton", "wait 1", "tap guildMaster", "tap guildMaster", "tap guildMaster", "wait 2");
		var drops = Regex.Matches(s.Show(), "DropItem\\(Clone\\)/descText: \"(\\w+)").Select(m => m.Groups[1].Value).ToList();
		Assert.Equal(3, drops.Count);
		Assert.Equal(drops.Count(d => d == "Stolen"), StolenGoodsManager.Instance.GetTotalAmountOfStolenGoodsFromHeist(new() { 0 }));
		Assert.Contains("Insignia", drops);
		Assert.Equal(1, StatisticsManager.Instance.statistics.chestsOpened);
		// A timer started on a device set to US English still runs after a switch to British English.
		using (new Culture("en-US")) s = GuildMaster(Chest).Do("tap chestsButton", "wait 3", "drag chestInventorySlot0 chestSlot");
		// The second session reads the first one's prefs file, so the time saved under en-US must
		// parse under en-GB.
		using (new Culture("en-GB")) s = new Session("GuildMasterScene", File.ReadAllText(s.PrefsFile)).Do("wait 1", "tap chestsButton", "wait 1");
		Assert.Matches("chestUnlockTimeText: \"\\d+s\"", s.Show());
	}

	[Fact]
	public void TheStoreAnswersUnpaidUnlessATestPaysAndThenChestsHaveNoTimer()
	{
		// Without AnswerNextPurchasePaid the store refuses, so isUnlocked stays unset and the buy
		// button stays live.
		var s = GuildMaster(Chest).Do("tap chestsButton", "wait 3", "tap buyButton");
		Assert.False(ObscuredPrefs.HasKey("isUnlocked"));
		Assert.Contains("buyButton: (button)", s.Show());
		AppStore.AnswerNextPurchasePaid();
		s.Do("tap buyButton");
		Assert.True(ObscuredPrefs.GetBool("isUnlocked"));
		var again = new Session("GuildMasterScene", File.ReadAllText(s.PrefsFile)).Do("wait 3", "drag chestInventorySlot0 chestSlot");
		Assert.Contains("openButton: (button)", again.Show());
		Assert.DoesNotContain("chestUnlockTimeText", again.Show());
	}

	// The refused purchase hands the scene's buttons back, but not the upgrade button the status
	// panel switched off once the completed upgrade was taken.
	[Fact]
	public void ARefusedPurchaseLeavesTheUpgradeButtonAsTheStatusPanelSetIt()
	{
		var s = GuildMaster();
		var cards = EquipmentDataManager.Instance.equipment.equipmentCards;
		cards[0].upgrade[0].isCompleted = "true";
		// The upgrade is taken, a purchase is refused, and the upgrade button is tapped again. A
		// level still at 3 shows the second tap did nothing.
		Reload(s).Do("tap upgradeButtonUI/button", "tap buyButton", "tap upgradeButtonUI/button");
		Assert.Equal("3", cards[0].level);
	}

	[Fact]
	public void AContractThiefsEquipmentIsEditedAndKeptOnTheThief()
	{
		// Twenty-five waits let the managers come up before the contract flags are set.
		var s = new Session(null, "{\"1.0\":1,\"1.1\":1,\"tutorialDone\":1}").Do("wait 25");
		ObscuredPrefs.SetBool("contractEquipment", true);
		ObscuredPrefs.SetInt("currentContractID", 1);
		// The thief is found through contract 1's thiefID. Their equipment is cleared so the edit
		// is clearly the test's.
		var thief = ThiefDataManager.Instance.thieves.thief[ContractsManager.Instance.currentContracts.contracts[1].thiefID];
		thief.selectedEquipmentCards = "";
		Reload(s).Do("drag \"RopeArrow / 1\" selectionSlot", "drag selectionSlot inventoryDropAreaSlot0", "wait 1");
		Assert.Equal("1", thief.selectedEquipmentCards);
		Assert.Contains(thief.selectedEquipmentCards, ObscuredPrefs.GetString("thievesData"));
		// In contract mode the chests menu is absent, and closing leads to the hideout and clears
		// the flag.
		Assert.DoesNotContain("chestsButton", s.Show());
		s.Do("tap closeButton");
		Assert.Equal("HideoutScene", ObscuredPrefs.GetString("sceneToLoad"));
		Assert.False(ObscuredPrefs.GetBool("contractEquipment"));
	}
}
