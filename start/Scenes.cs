// The start's scenes: what each of the game's scenes holds, built in code in place of the scene
// files. Fields are wired by Wiring; only what it can't guess is said here.
using System;
using PathologicalGames;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// Registers a builder with the Engine for each of the game's scenes and fills Wiring's tables
	/// of prefab component types and array sizes before any scene is built, so the wiring can set
	/// what it can't guess. Each builder makes a camera and one or more roots through Wiring.Root,
	/// then adjusts what the wiring left. The game, guild master, vault, hideout and lessons scenes
	/// register themselves from here.
	/// </summary>
	public static class Scenes
	{
		public const string First = "SplashScene";

		public static void Register()
		{
			// Runs first so that Resources.Load finds the data files in every scene.
			Wiring.RegisterData();
			Wiring.PrefabTypes["LoadSaveMenuPrefab"] = new[] { typeof(LoadSaveMenuController) };
			Wiring.PrefabTypes["PurchaseManagerPrefab"] = new[] { typeof(PurchaseManager) };
			Wiring.PrefabTypes["SettingsMenuPrefab"] = new[] { typeof(SettingsMenuController) };
			Wiring.PrefabTypes["statisticsMenuPrefab"] = new[] { typeof(StatisticsMenuController) };
			Wiring.PrefabTypes["statisticsSingleItemPrefab"] = new[] { typeof(StatisticSingleItemController) };
			Wiring.PrefabTypes["statisticsHeistItemPrefab"] = new[] { typeof(StatisticHeistItemController) };
			Wiring.PrefabTypes["GPLoginMenuPrefab"] = new[] { typeof(LoginMenuController) };
			Wiring.PrefabTypes["UsernameMenuPrefab"] = new[] { typeof(UsernameMenuController) };
			Wiring.PrefabTypes["dailyResultMenuPrefab"] = new[] { typeof(DailyResultMenuController) };
			Wiring.PrefabTypes["resultItemPrefab"] = new[] { typeof(ResultItemController) };
			// Both components go on the one trophy menu prefab, besides those its fields need.
			Wiring.PrefabTypes["trophyMenuPrefab"] = new[] { typeof(TrophyController), typeof(AndroidHighscoreManager) };
			Wiring.PrefabTypes["highscoreItemPrefab"] = new[] { typeof(TrophyItemController) };
			Wiring.ArraySizes["TrophyItemController.equipmentIcons"] = 3;
			Wiring.PrefabTypes["overlayPrefab"] = new[] { typeof(tk2dSlicedSprite) };

			Engine.RegisterScene(First, Splash);
			Engine.RegisterScene("IntroScene", () => Wiring.Root("Intro", typeof(IntroController)));
			Engine.RegisterScene("LoadScene", () => Wiring.Root("Load", typeof(LoadController)));
			Engine.RegisterScene("MainScene", MainMenu);
			// Without this size Wiring makes castleMenus empty, and Map's loop would do nothing;
			// with it each of the four is a made child with its fields wired.
			Wiring.ArraySizes["MapController.castleMenus"] = 4;
			Engine.RegisterScene("MapScene", Map);
			GameScene.Register();
			GuildMasterScene.Register();
			VaultScenes.Register();
			HideoutScene.Register();
			LessonsScene.Register();
		}

		// The scene's spawn pool "Pool", with the prefabs it spawns.
		internal static void Pool(params GameObject[] prefabs)
		{
			var pool = new GameObject("Pool").AddComponent<SpawnPool>();
			// A new pool object per call, so each scene builds its own.
			foreach (var p in prefabs) pool.AddPrefab(p.transform);
		}

		internal static void Camera()
		{
			var cam = new GameObject("Main Camera");
			// The tag lets Camera.main find this camera, so Wiring hands it to Camera fields
			// instead of making another; each builder calls this before its roots.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
		}

		// The first scene: the splash and the objects that stay across scenes.
		static void Splash()
		{
			Camera();
			Wiring.Root("Splash", typeof(SplashController));
			foreach (var t in new[] {
				typeof(LoadManager), typeof(HeistDataManager), typeof(EquipmentDataManager), typeof(EquipmentUpgradeManager),
				typeof(ThiefDataManager), typeof(ChestDataManager), typeof(StatisticsManager), typeof(AndroidBackButtonController),
				typeof(GameStateManager), typeof(ContractsManager), typeof(ReplayManager), typeof(TextureManager),
				typeof(TreasureDataManager), typeof(StolenGoodsManager), typeof(CloudSaveManager), typeof(HighscoreAchievementManager) })
			{
				var go = Wiring.Root(t.Name, t);
				// The wiring makes the overlay as an active child, so it starts hidden here.
				if (t == typeof(LoadManager)) go.GetComponent<LoadManager>().overlay.gameObject.SetActive(false);
			}
		}

		static void MainMenu()
		{
			Camera();
			var main = Wiring.Root("MainMenu", typeof(MainController), typeof(MenuScrollController), typeof(DailyHeistController));
			// Added after the root is wired, so it is wired on its own against the main root,
			// where shared game components are found rather than made.
			Wiring.Wire(main.GetComponent<MainController>().settingsButton.gameObject.AddComponent<BatTapAnim>(), main);
			// The player's own row in the daily results has no replay button of its own.
			main.GetComponent<DailyHeistController>().dailyResultMenuPrefab.GetComponent<DailyResultMenuController>().playerScore.replayButton.gameObject.SetActive(false);
		}

		static void Map()
		{
			Camera();
			foreach (var castle in Wiring.Root("Map", typeof(MapController)).GetComponent<MapController>().castleMenus)
			{
				// The trophy menu's reach buttons are sprites it colours.
				var trophy = castle.trophyMenuPrefab.GetComponent<TrophyController>();
				foreach (var b in new[] { trophy.friendsButton, trophy.globalButton })
					if (b.GetComponent<tk2dSprite>() == null) b.gameObject.AddComponent<tk2dSprite>();
				// Nest puts each panel's texts, buttons and icon under that panel.
				Wiring.Nest(castle, "playUI", "playButton");
				Wiring.Nest(castle, "highscoreMenu", "highscoreText", "highscoreChestText");
				Wiring.Nest(castle, "lockedMenu", "lockedText", "insiginaIcon");
			}
		}
	}
}
