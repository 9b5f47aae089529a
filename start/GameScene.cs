// The start's GameScene: built in code in place of the scene files. The board's nine slots are
// named "slotXY" (x 0..2 from the left, y 0..2 from the top), the hand's three "hand0".."hand2";
// a card lies on its slot's place, so `tap slot02` touches the card on slot x 0, y 2.
using System;
using System.Linq;
using GAF.Core;
using PathologicalGames;
using UnityEngine;

namespace GameStart
{
	public static class GameScene
	{
		static readonly string[] Animated = { "Guard", "Warden", "Overseer", "Owl", "Torch", "Dog", "Traitor", "LightTrap", "NoiseTrap", "AlarmTrap" };
		static readonly string[] States = { "Idle", "Distract", "Alert", "Activated" };
		static readonly string[] Effects = { "BlackJack", "BlindingPowder", "Boots", "Cloak", "FocusPotion", "Glove", "GuildSymbol", "NoiseArrow", "Numbing", "RagePoison", "RopeArrow", "Hidden" };
		static readonly Type[] EffectTypes = { typeof(CardEffectBlackJack), typeof(CardEffectBlindingPowder), typeof(CardEffectBoot), typeof(CardEffectCloak), typeof(CardEffectFocusPotion), typeof(CardEffectGlove), typeof(CardEffectGuildSymbol), typeof(CardEffectNoiseArrow), typeof(CardEffectNumbing), typeof(CardEffectRagePoison), typeof(CardEffectRopeArrow), null };
		static readonly string[] Particles = { "abilityParticle", "FlyParticle", "LittleFireParticle", "PlayerStealthWarningPart", "shadowStepPart", "flameParticle", "sparkParticle",
			"MoveParticleUp", "MoveParticleDown", "MoveParticleLeft", "MoveParticleRight", "MoveParticleUpLeft", "MoveParticleUpRight", "MoveParticleDownLeft", "MoveParticleDownRight" };

		public const float SlotWidth = 260, SlotHeight = 360;

		public static void Register()
		{
			Wiring.ArraySizes["TableLightController.tableLights"] = 9;
			Wiring.ArraySizes["CardUI.lookingDirIcons"] = 4;
			Wiring.ArraySizes["AlertParticleController.sys"] = 1;
			Wiring.ArraySizes["FireTrapParticleController.sys"] = 1;
			Wiring.ArraySizes["ResultMenuController.slots"] = 4;
			Engine.RegisterResource("ResultMenu", ResultMenu());
			// What a game loads again after its end has dropped it (a retry).
			foreach (var name in new[] { "collectionCard", "collectionEquipmentCards" })
				Engine.RegisterResource(name, Wiring.Prefab(name, typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>());
			Engine.RegisterResource("StaticCardImage", Wiring.Prefab("StaticCardImage", typeof(tk2dSprite)));
			Engine.RegisterResource("UpgradeCompleteMenu", Wiring.Prefab("UpgradeCompleteMenu", typeof(UpgradeCompleteMenuController)));
			// The hand's cards are the script's own empty array, not objects of the scene.
			Wiring.Skip.Add("GameController.inventoryCards");
			Engine.RegisterScene("GameScene", Build);
			Commands.Place = SlotOf;
		}

		// The result screen: the player's row, the roll and the scroll view nested as the menu shows
		// them; its particles and diamond are prefabs it instantiates.
		static GameObject ResultMenu()
		{
			Wiring.PrefabTypes["resultDiamondPrefab"] = new[] { typeof(Debris) };
			Wiring.PrefabTypes["highscoreFloaterPrefab"] = new[] { typeof(HighscoreFloaterController) };
			Wiring.PrefabTypes["GPLoginRequestMenuPrefab"] = new[] { typeof(LoginRequestMenuController) };
			Wiring.Skip.Add("ResultMenuController.resultParticle");
			Wiring.Skip.Add("ResultMenuController.resultParticleTop");
			var result = Wiring.Prefab("ResultMenu", typeof(ResultMenuController));
			var menu = result.GetComponent<ResultMenuController>();
			menu.rollAnim.gameObject.AddComponent<tk2dSprite>();
			menu.resultParticle = Wiring.Prefab("resultParticle", typeof(ParticleSystem), typeof(SortingLayerExposed));
			menu.resultParticleTop = Wiring.Prefab("resultParticleTop", typeof(ParticleSystem), typeof(SortingLayerExposed));
			var diamond = menu.resultDiamondPrefab.GetComponent<Debris>();
			diamond.isResultDiamond = true;
			diamond.body = diamond.gameObject.AddComponent<Rigidbody2D>();
			Wiring.Nest(menu, "playerResultUI", "playerResultBg", "equipmentIcon0", "equipmentIcon1", "equipmentIcon2", "playerChestIcon", "playerChestText",
				"playerTreasureIcon", "playerTreasureText", "playerText", "playerRankText");
			Wiring.Nest(menu, "rollUI", "rollAnim");
			Wiring.Nest(menu, "scrollUI", "content");
			// Its score rows are its own, with no replay button: nothing on the result screen sets one
			// up (the daily board's rows keep theirs).
			menu.resultItemPrefab = Wiring.Prefab("resultMenuItemPrefab", typeof(ResultItemController));
			menu.resultItemPrefab.GetComponent<ResultItemController>().replayButton.gameObject.SetActive(false);
			return result;
		}

		// The slot a board card lies on, for `show`.
		static string SlotOf(GameObject go)
		{
			var t = go.transform;
			while (t != null && t.gameObject.tag != "card") t = t.parent;
			if (t == null || t.parent == null || t.parent.gameObject.tag == "slot" || GameController.Instance == null) return null;
			var slot = GameController.Instance.slotTransforms.FirstOrDefault(s => s != null
				&& Math.Abs(s.position.x - t.position.x) < SlotWidth / 2 && Math.Abs(s.position.y - t.position.y) < SlotHeight / 2);
			return slot != null ? slot.name : null;
		}

		static void Build()
		{
			Scenes.Camera();
			Pools();
			var root = Wiring.Root("GameController", typeof(GameController), typeof(LayerManager), typeof(UIController), typeof(PreviewUIController),
				typeof(CardIDManager), typeof(FloaterManager), typeof(InteractionController), typeof(InventoryController), typeof(DeckCreator),
				typeof(TutorialController), typeof(CardSelectionController), typeof(TableLightController), typeof(GameStateCreator),
				typeof(ReplayController), typeof(AbilityController), typeof(AbilityPreviewUIController), typeof(PathUIController));
			var gc = root.GetComponent<GameController>();
			var ui = root.GetComponent<UIController>();
			ui.pauseButton.tag = "pauseButton";
			ui.pauseButton.transform.localPosition = new Vector3(440, 1700, -1);
			// The table's side decorations are sprites the daily and contract modes change.
			foreach (var deco in new[] { ui.tableDecoL, ui.tableDecoR }) deco.gameObject.AddComponent<tk2dSprite>();
			// The board: slots and the cards dealt onto them share one anchor.
			ui.cardSlotsAnchor.localPosition = ui.cardAnchor.localPosition = new Vector3(0, 1000, 0);
			gc.CardsAnchor = ui.cardAnchor;
			gc.GameAnchor = root.transform;
			gc.slotTransforms = new Transform[9];
			for (int y = 0; y < 3; y++)
				for (int x = 0; x < 3; x++)
				{
					var slot = new GameObject("slot" + x + y).transform;
					slot.parent = ui.cardSlotsAnchor;
					slot.localPosition = new Vector3((x - 1) * SlotWidth, (1 - y) * SlotHeight, 0);
					gc.slotTransforms[y * 3 + x] = slot;
				}
			// The hand, below the board; its arm and hand are sprites.
			var inventory = root.GetComponent<InventoryController>();
			inventory.inventoryHand.gameObject.AddComponent<tk2dSprite>();
			inventory.inventoryArm.gameObject.AddComponent<tk2dSprite>();
			var hand = inventory.slots;
			gc.inventorySlots = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = new GameObject("hand" + i);
				slot.tag = "slot";
				slot.transform.parent = hand;
				slot.transform.localPosition = new Vector3((i - 1) * SlotWidth, 0, 0);
				gc.inventorySlots[i] = slot.transform;
			}
		}

		// The three pools, each a prefab with the prefabs it spawns, named as the code spawns them; built
		// once and kept, as assets are.
		static void Pools()
		{
			if (Wiring.Has("GamePoolPrefab")) return;
			Pool("GamePoolPrefab", "Pool", new[] {
				Card("cardTemplate", typeof(CardUI)), Player(),
				Wiring.Prefab("StaticCardImage", typeof(tk2dSprite)), Shard("diamond", true), Shard("glas", false),
				Wiring.Prefab("chestLevelAnim", typeof(tk2dSprite), typeof(tk2dSpriteAnimator)), Wiring.Prefab("endBird"), Wiring.Prefab("moveIcon", typeof(MoveIcon)),
				Tip(), Bubble(),
				Wiring.Prefab("floater", typeof(Floater)), Wiring.Prefab("GuardFloater", typeof(GuardFloaterController)),
				Wiring.Prefab("stateIcon", typeof(tk2dSprite)), Wiring.Prefab("waterSplashAnim", typeof(waterSplashController)),
				Wiring.Prefab("AlertParticle", typeof(AlertParticleController)), Wiring.Prefab("FireTrapParticle", typeof(FireTrapParticleController)),
				Wiring.Prefab("PauseMenu", typeof(PauseMenuController)), Wiring.Prefab("tutorialArrow", typeof(tk2dSprite)) }
				.Concat(Particles.Select(n => Wiring.Prefab(n, typeof(ParticleSystem), typeof(SortingLayerExposed)))));
			Pool("AnimationPoolPrefab", "AnimationPool",
				new[] { Clip("cardAnimationMagpie", "_CARD_ANIMATION_clip", "state_idle_clip", "door_clip", "state_warning_clip", "state_caught_clip") }
				.Concat(Enumerable.Range(0, 11).Select(id => Clip("cardAnimationThief" + id, "_CARD_ANIMATION_clip", "state_idle_clip", "door_clip", "state_warning_clip", "state_caught_clip")))
				.Concat(Animated.SelectMany(t => States.SelectMany(s => new[] { "Light", "Shadow" }.Select(l =>
					Clip(t + s + l, s.ToLower() + "_" + l.ToLower() + "_eyes_clip", s.ToLower() + "_" + l.ToLower() + "_eyesL_clip", s.ToLower() + "_" + l.ToLower() + "_eyesR_clip")))))
				.Concat(Effects.Select((e, i) => Effect("CardEffect" + e, EffectTypes[i]))));
			Pool("ChestPoolPrefab", "ChestPool", new[] { Card("cardChest", typeof(CardUI)) });
		}

		static void Pool(string field, string name, System.Collections.Generic.IEnumerable<GameObject> prefabs)
		{
			var pool = Wiring.Prefab(field, typeof(SpawnPool)).GetComponent<SpawnPool>();
			pool.poolName = name;
			foreach (var p in prefabs) pool.AddPrefab(p.transform);
		}

		// A card: its parts wired by field, a collider and the tag the touches look for; the clips
		// and particles the code spawns and hands it are left empty.
		internal static GameObject Card(string name, Type ui, bool animated = true)
		{
			var types = new[] { typeof(Card), typeof(CardState), ui, typeof(CardIlluminationController), typeof(CardVisibilityController), typeof(CardValueController), typeof(CardAnimationController) };
			var p = Wiring.Prefab(name, types.Take(animated ? 7 : 6).ToArray());
			p.tag = "card";
			p.AddComponent<BoxCollider>().size = new Vector3(SlotWidth - 20, SlotHeight - 20, 1);
			foreach (var c in p.GetComponentsInChildren<MonoBehaviour>(true)) Unwire(c, typeof(GAFMovieClip), typeof(ParticleSystem), "staticCardImage", "cardPlayerUI");
			var lights = Enumerable.Range(0, 8).Select(i => Child(p, (i < 4 ? "light" : "lightBorder") + (LightNames)(i % 4), typeof(tk2dSprite), typeof(CardLightFlicker)).GetComponent<tk2dSprite>()).ToList();
			foreach (var f in new[] { "lightSprites", "lightBorderSprites" })
				ui.GetField(f).SetValue(p.GetComponent(ui), lights.Skip(f == "lightSprites" ? 0 : 4).Take(4).ToList());
			return p;
		}

		// The thief: its animation runs on one clip with sequences, driven by an animation controller
		// of its own whose card is of type Empty.
		static GameObject Player()
		{
			var p = Card("cardPlayer", typeof(CardPlayerUI), false);
			var anim = p.GetComponent<CardPlayerUI>().cardAnimationController;
			var own = anim.gameObject.AddComponent<Card>();
			own.cardType = global::Card.CardType.Empty;
			own.hasAnimation = true;
			own.cardState = p.GetComponent<CardState>();
			anim.card = own;
			// Its card's plain UI sorts a clip of its own, which the prefab gives it, and again each
			// time the thief is spawned.
			var ui = p.GetComponent<Card>().cardUI;
			var clip = p.AddComponent<ThiefClip>();
			clip.ui = ui;
			clip.clip = ui.SWF = Child(ui.gameObject, "SWF", typeof(GAFMovieClip)).GetComponent<GAFMovieClip>();
			return p;
		}

		// No pool spawned the thief's own clip, so none takes it back: the card UI lets go of it
		// when the thief is despawned, and has it again when the thief is spawned.
		class ThiefClip : MonoBehaviour
		{
			public CardUI ui;
			public GAFMovieClip clip;

			void OnDespawned() { ui.SWF = null; }

			void OnSpawned() { ui.SWF = clip; }
		}

		// A gem or glass shard: its body moves the shard itself.
		static GameObject Shard(string name, bool gem)
		{
			var p = Wiring.Prefab(name, typeof(Debris));
			var d = p.GetComponent<Debris>();
			Unwire(d, "body");
			d.body = p.AddComponent<Rigidbody2D>();
			d.isGem = gem;
			return p;
		}

		// The card help icon, with its art's name.
		static GameObject Tip()
		{
			var p = Wiring.Prefab("tooltip", typeof(Tooltip), typeof(tk2dSpriteAnimator));
			p.GetComponent<Tooltip>().sprite.SetSprite("tooltip");
			return p;
		}

		// The bubble's parts are hidden from the inspector but set in its prefab.
		static GameObject Bubble()
		{
			var p = Wiring.Prefab("TextBubble", typeof(TextBubble));
			var b = p.GetComponent<TextBubble>();
			b.bg = Child(p, "bg", typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>();
			b.shadow = Child(p, "shadow", typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>();
			b.text = Child(p, "text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
			return p;
		}

		enum LightNames { Top, Bottom, Left, Right }

		// Empties a component's fields of the given type (or name) and drops the children Wiring made for them.
		static void Unwire(Component c, params object[] what)
		{
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
					if (what.Contains(f.FieldType) || what.Contains(f.Name))
						if (f.GetValue(c) is Component v && v && v.transform.parent == c.transform) { f.SetValue(c, null); v.transform.parent = null; }
		}

		static GameObject Child(GameObject parent, string name, params Type[] types)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			foreach (var t in types) go.AddComponent(t);
			foreach (var c in go.GetComponents<Component>()) Wiring.Wire(c, parent);
			return go;
		}

		// An animation placeholder: a clip with the named sub-clips the code looks for.
		internal static GameObject Clip(string name, params string[] subClips)
		{
			if (Wiring.Has(name)) return Wiring.Prefab(name);
			var p = Wiring.Prefab(name, typeof(GAFMovieClip));
			foreach (var s in subClips) Child(p, s, typeof(GAFMovieClip));
			return p;
		}

		// An effect: its animator beside it, its particles sorted by the layer-exposing helper.
		static GameObject Effect(string name, Type type)
		{
			if (type == null) return Clip(name);
			var p = Wiring.Prefab(name, typeof(GAFMovieClip), typeof(tk2dSpriteAnimator), type);
			foreach (var ps in p.GetComponentsInChildren<ParticleSystem>(true)) ps.gameObject.AddComponent<SortingLayerExposed>();
			return p;
		}
	}
}
