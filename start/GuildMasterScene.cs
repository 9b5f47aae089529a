// The start's GuildMasterScene: built in code in place of the scene file. The equipment cards lie in
// a strip behind "selectionSlot"; a swipe from a strip card to the slot scrolls it in
// (`drag "RopeArrow / 1" selectionSlot`). The hand's slots are "inventorySlot0".."2", the chest
// inventory's "chestInventorySlot0".."3", the chest unlock slot "chestSlot". Taps that confirm an
// unlock or loot step go anywhere that is no button (`tap guildMaster`).
using System;
using System.Linq;
using UnityEngine;

namespace GameStart
{
	public static class GuildMasterScene
	{
		public static void Register()
		{
			foreach (var f in new[] { "GuildMasterCard.guildMasterController", "GuildMasterCard.guildMasterSelectionController", "GuildMasterCard.cardPlaceholder",
				"GuildMasterCard.boxCollider", "GuildMasterCardPlaceholder.guildMasterCard", "GuildMasterCardPlaceholder.guildMasterSelectionController",
				"GuildMasterCardPlaceholder.sprite", "GuildMasterSelectionController.cardInSelectionSlot", "GuildMasterSelectionController.currentSelectedCard",
				"GuildMasterSelectionController.placeHolderInSelectionSlot", "GuildMasterSelectionController.inventoryCards", "GuildMasterChestController.currentUnlockChest",
				"GuildMasterChestController.currentUnlockOverlay", "GuildMasterChestController.inventoryCards", "GuildMasterStatusUI.currentUnlockCard",
				"GuildMasterUnlockButtonUI.card", "GuildMasterUnlockButtonUI.boxCollider", "VideoAdMenu.guildMasterAnimationController",
				"GuildMasterChestController.chestUnlockParticle", "GuildMasterChestController.cardFloater", "GuildMasterStatusUI.keyParticle",
				"GuildMasterStatusUI.chainParticle", "GuildMasterStatusUI.packParticle", "GuildMasterStatusUI.cardParticle",
				"GuildMasterStatusUI.unlockFloater", "GuildMasterStatusUI.levelUpAnim" })
				Wiring.Skip.Add(f);
			Wiring.ArraySizes["GuildMasterSelectionController.inventorySlots"] = 3;
			Wiring.ArraySizes["GuildMasterChestController.inventorySlots"] = 4;
			Wiring.PrefabTypes["videoAdMenuPrefab"] = new[] { typeof(VideoAdMenu) };
			Wiring.PrefabTypes["videoAdErrorMenuPrefab"] = new[] { typeof(VideoAdErrorMenuController) };
			Wiring.PrefabTypes["unlockOverlayPrefab"] = new[] { typeof(UnlockOverlayController) };
			PoolPrefabs();
			Engine.RegisterScene("GuildMasterScene", Build);
		}

		static Transform Node(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent;
			return go.transform;
		}

		static T Add<T>(Transform parent, string name) where T : Component => Node(parent, name).gameObject.AddComponent<T>();

		static void Build()
		{
			Scenes.Camera();
			Scenes.Pool(poolPrefabs);
			var root = new GameObject("GuildMasterContainter");
			var gm = root.AddComponent<GuildMasterController>();
			var shaker = gm.Shaker = Node(root.transform, "Shaker");
			gm.UIAnchor = Node(shaker, "UIAnchor");
			// The panels not open lie raised out of view, where the menu switch raises them.
			foreach (var panel in new[] { "Inventory", "Equipment", "Thieves", "Chests" })
			{
				var t = Node(gm.UIAnchor, panel);
				t.localPosition = new Vector3(0, 2472, 0);
				typeof(GuildMasterController).GetField(panel).SetValue(gm, t);
			}
			var eq = gm.guildMasterEquipmentController = gm.Equipment.gameObject.AddComponent<GuildMasterSelectionController>();
			var th = gm.guildMasterThievesController = gm.Thieves.gameObject.AddComponent<GuildMasterSelectionController>();
			th.selectionType = GuildMasterSelectionController.SelectionType.thieves;
			var chest = gm.guildMasterChestController = gm.Chests.gameObject.AddComponent<GuildMasterChestController>();
			chest.guildMasterSelectionController = eq;
			var status = eq.guildMasterStatusUI = th.guildMasterStatusUI = Add<GuildMasterStatusUI>(gm.Equipment, "guildMasterStatusUI");
			status.unlockButtonUI = Add<GuildMasterUnlockButtonUI>(status.transform, "unlockButtonUI");
			status.upgradeButtonUI = Add<GuildMasterUnlockButtonUI>(status.transform, "upgradeButtonUI");
			var interaction = root.AddComponent<GuildMasterInteractionController>();
			interaction.guildMasterEquipmentController = eq;
			interaction.guildMasterThievesController = th;
			foreach (var t in new[] { typeof(LayerManager), typeof(GuildMasterAnimationController), typeof(GuildMasterTimeController), typeof(LootController) })
				root.AddComponent(t);
			foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) Wiring.Wire(c, root);

			// The bar's buttons, in front of the panels.
			var buttons = new[] { gm.equipmentButton, gm.chestsButton, gm.mapButton, gm.closeButton };
			for (int i = 0; i < buttons.Length; i++) buttons[i].transform.localPosition = new Vector3(-405 + 270 * i, 880, -50);

			// Equipment: the strip scrolls inside the scroll area, behind the selection slot.
			foreach (var (c, kind) in new[] { (eq, "equipment"), (th, "thieves") })
			{
				c.scrollUI.transform.localPosition = new Vector3(0, 200, 10);
				// Wide enough that a swipe may start on any card of the strip, on screen or not.
				c.scrollUI.GetComponent<BoxCollider>().size = new Vector3(8000, 1920, 1);
				c.contentObj.parent = c.scrollUI.transform;
				c.contentObj.localPosition = new Vector3(-142, 200, -10);
				c.contentObj.tag = kind + "Content";
				c.selectionSlot.localPosition = new Vector3(0, 200, -5);
				c.selectionSlot.tag = kind + "Slot";
				c.inventoryCards = new GuildMasterCard[3];
			}
			th.selectionSlot.name = "thiefSelectionSlot";
			status.transform.localPosition = new Vector3(-300, 650, -5);
			Wiring.Nest(status, "unlockUI", "unlockUIBg", "unlockButtonUI");
			Wiring.Nest(status, "upgradeUI", "upgradeText", "upgradeButtonUI");
			for (int i = 0; i < 4; i++)
			{
				var item = Add<GuildmasterUnlockUIItem>(status.unlockUI.transform, "unlockItem" + i);
				item.transform.localPosition = new Vector3(180 * i, 0, 0);
				Wiring.Wire(item, root);
				status.unlockItems.Add(item);
			}
			for (int i = 0; i < 3; i++) status.upradeLamps.Add(Add<tk2dSprite>(status.upgradeUI.transform, "upgradeLamp" + i));
			// The status panel switches its unlock and upgrade buttons itself; they are not among the
			// buttons a menu turns off and hands back by their tag.
			foreach (var b in new[] { status.unlockButtonUI, status.upgradeButtonUI })
			{
				b.boxCollider = b.button.GetComponent<BoxCollider>();
				b.button.tag = "Untagged";
			}
			status.keyParticle = Wiring.Prefab("keyParticle", typeof(SortingLayerExposed));
			status.packParticle = Wiring.Prefab("packParticle", typeof(SortingLayerExposed));
			status.cardParticle = Wiring.Prefab("cardParticle", typeof(SortingLayerExposed));
			status.chainParticle = Wiring.Prefab("chainParticle");
			status.unlockFloater = Wiring.Prefab("unlockFloater", typeof(CardUnlockFloater));
			status.levelUpAnim = Wiring.Prefab("levelUpAnim", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));

			// The hand below the strip: three slots, each with its drop area in front.
			for (int i = 0; i < 3; i++)
			{
				var slot = eq.inventorySlots[i];
				slot.name = "inventorySlot" + i;
				slot.tag = "inventorySlot";
				slot.parent = gm.Inventory;
				slot.localPosition = new Vector3(-270 + 270 * i, 0, 0);
				var area = (BoxCollider)typeof(GuildMasterInteractionController).GetField("inventoryDropAreaSlot" + i).GetValue(interaction);
				area.transform.parent = slot;
				area.transform.localPosition = new Vector3(0, 0, -100);
				area.size = new Vector3(260, 360, 1);
			}

			// Chests: the inventory row with its drop area, the unlock slot above it, the buttons below.
			chest.inventoryCards = new GuildMasterCard[4];
			for (int i = 0; i < 4; i++)
			{
				chest.inventorySlots[i].name = "chestInventorySlot" + i;
				chest.inventorySlots[i].tag = "chestInventorySlot";
				chest.inventorySlots[i].localPosition = new Vector3(-405 + 270 * i, 0, 0);
			}
			interaction.chestInventoryDropArea.transform.parent = gm.Chests;
			interaction.chestInventoryDropArea.transform.localPosition = new Vector3(0, 0, -100);
			interaction.chestInventoryDropArea.size = new Vector3(1080, 400, 1);
			chest.chestSlot.localPosition = new Vector3(0, 600, 0);
			chest.chestUnlockTimeText.transform.localPosition = new Vector3(0, 350, -1);
			var chestButtons = new[] { chest.buyButton, chest.unlockButton, chest.openButton };
			for (int i = 0; i < 3; i++) chestButtons[i].transform.localPosition = new Vector3(-300 + 300 * i, -400, -1);
			chest.chestUnlockParticle = Wiring.Prefab("chestUnlockParticle", typeof(SortingLayerExposed));
			chest.cardFloater = Wiring.Prefab("cardFloater", typeof(CardUnlockFloater));
		}

		static GameObject[] poolPrefabs;

		// What the pool holds: the guild master's cards, placeholders, drops, insignias and thief clips.
		static void PoolPrefabs()
		{
			var card = GameScene.Card("cardTemplateGuildMaster", typeof(CardUI));
			var gmc = card.AddComponent<GuildMasterCard>();
			gmc.boxCollider = card.GetComponent<BoxCollider>();
			Wiring.Wire(gmc, card);
			Wiring.Nest(gmc, "unlockUI", "pack", "lockAnchor", "lockUI", "chainUI", "key0", "key1", "key2");
			Wiring.Nest(gmc, "lockAnchor", "lockTop", "lockBottom");
			gmc.chainSprites.Add(Add<tk2dSprite>(gmc.chainUI, "chain"));
			gmc.chainShadowSprites.Add(Add<tk2dSprite>(gmc.chainUI, "chainShadow"));
			var placeholder = Wiring.Prefab("GuildMasterCardPlaceholder", typeof(tk2dSprite), typeof(GuildMasterCardPlaceholder));
			placeholder.GetComponent<GuildMasterCardPlaceholder>().sprite = placeholder.GetComponent<tk2dSprite>();
			poolPrefabs = new[] { card, placeholder, Wiring.Prefab("insigniaIcon", typeof(tk2dSprite)), Wiring.Prefab("DropItem", typeof(DropItemController)) }
				.Concat(new[] { "cardAnimationMagpie" }.Concat(Enumerable.Range(0, 11).Select(id => "cardAnimationThief" + id))
					.Select(n => GameScene.Clip(n, "_CARD_ANIMATION_clip", "state_idle_clip", "door_clip", "state_warning_clip", "state_caught_clip"))).ToArray();
			Add<SortingLayerExposed>(Wiring.Prefab("chainParticle").transform, "chain");
		}
	}
}
