// The start's HideoutScene: built in code in place of the scene file. The day's three contracts lie
// in "thiefSlots0".."thiefSlots2" (the pooled "HideoutThiefItem"); the arrows are buttonLeft and
// buttonRight, the lock panel's unlockButton unlocks, the play panel's playButton plays.
using UnityEngine;

namespace GameStart
{
	public static class HideoutScene
	{
		public static void Register()
		{
			foreach (var f in new[] { "ContractsSelectionUIController.thiefSlots", "ContractsInfoUIController.equipmentIcons", "ContractsScoreItemController.equipmentIcons",
				"ContractsHighscoreMenuController.thiefNameTexts", "ContractsHighscoreMenuController.thiefimages",
				"ContractsHighscoreMenuController.indicators", "ContractsHighscoreMenuController.masks" })
				Wiring.ArraySizes[f] = 3;
			// Set by the scripts: the spawned cards, the selected one, the highscore menu's hideout.
			foreach (var f in new[] { "ContractsSelectionUIController.currentThiefCards", "ContractsInfoUIController.currentInfoCard", "ContractsHighscoreMenuController.contractsMenuController" })
				Wiring.Skip.Add(f);
			// The rows' replay buttons are turned off and on with the contract screen's own.
			Wiring.Prefab("contractsScoreItemPrefab", typeof(ContractsScoreItemController)).GetComponent<ContractsScoreItemController>().replayButton.tag = "contractUIButton";
			Wiring.Prefab("ContractsHighscoreMenuPrefab", typeof(ContractsHighscoreMenuController)).GetComponent<ContractsHighscoreMenuController>().currentThiefCards = new int[3];
			Wiring.Prefab("HideoutThiefItem", typeof(HideoutThiefItemController));
			Wiring.Prefab("ContractsUsernameMenu", typeof(ContractsUsernameMenuController));
			Engine.RegisterScene("HideoutScene", Build);
		}

		static void Build()
		{
			Scenes.Camera();
			Scenes.Pool(Wiring.Prefab("HideoutThiefItem"));
			var root = Wiring.Root("Hideout", typeof(ContractsMenuController), typeof(ContractsSelectionUIController), typeof(ContractsInfoUIController),
				typeof(ContractsScoreUIController), typeof(ContractsLayerManager), typeof(ContractsInteractionController));
			var selection = root.GetComponent<ContractsSelectionUIController>();
			var info = root.GetComponent<ContractsInfoUIController>();
			// The cards lie side by side on the strip the info panel slides, each with its name below.
			for (int i = 0; i < 3; i++)
			{
				selection.thiefSlots[i].parent = info.thiefSlotUI;
				selection.thiefSlots[i].localPosition = new Vector3((i - 1) * 600, 0, 0);
				var name = new GameObject("thiefNameText" + i).AddComponent<tk2dTextMesh>();
				name.transform.parent = selection.thiefSlots[i];
				name.transform.localPosition = new Vector3(0, -250, 0);
				selection.thiefNameTexts.Add(name);
			}
			info.thiefOverlay.AddComponent<tk2dSprite>();
			info.contractsLockUIController.indicatorAnimation.gameObject.AddComponent<tk2dSprite>();
			info.contractsPlayUIController.UsernameMenuPrefab = Wiring.Prefab("ContractsUsernameMenu");
			var arrows = root.GetComponent<ContractsInteractionController>();
			arrows.buttonLeft.tag = arrows.buttonRight.tag = "contractUIButton";
		}
	}
}
