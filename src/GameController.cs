/*
 * Runs one round of a 3 by 3 card-grid game. Each turn it deals cards into the empty cells.
 * Another component fills selectedCards with a path, and CoScore then resolves that path: it walks
 * the player card along it, collects or pays gold, removes or shifts the played cards, and lets
 * the remaining cards fall before the next deal. The board lives in the cards grid, where the
 * shared empty card marks free cells, and the slot transforms give each cell its screen position.
 * Most steps are coroutines chained through StartCoroutine: CoDeal and CoCreateCards end in
 * CoUpdateCardStates, which either catches the player or calls ContinueGame, and CoScore ends by
 * dealing again or by calling CoGameEnd. Longer sub-steps report completion through the flags
 * removingCardsDone, unloadDone and movingCards, which the caller polls every frame, and the
 * gameMode string in ObscuredPrefs switches between tutorial, replay, daily, contract and normal
 * behaviour throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using Holoville.HOTween;

/// <summary>
/// Held as a scene singleton through Instance; Awake looks up every helper controller with
/// GetComponent, so they must sit on the same GameObject.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Board grid indexed [x, y]; a cell holding the empty card is free. Larger y is the direction
	/// GetPlayerMovementDir calls Down, and CoMoveGameBoard drops cards toward larger y.
	/// </summary>
	public Card[,] cards;
	[HideInInspector]
	public Transform[,] slots;
	/// <summary>
	/// Cell positions in row order: cell (x, y) uses entry y * width + x, so with width 3 cell (2,
	/// 1) uses entry 5. Needs at least width * height entries.
	/// </summary>
	public Transform[] slotTransforms;
	[HideInInspector]
	public Card empty;
	[HideInInspector]
	public int width = 3;
	[HideInInspector]
	public int height = 3;
	public Transform GameAnchor;
	public Transform CardsAnchor;
	public GameObject GamePoolPrefab;
	public GameObject AnimationPoolPrefab;
	public GameObject ChestPoolPrefab;
	public GameObject currentGamePool;
	public GameObject currentAnimationPool;
	public GameObject currentChestPool;
	/// <summary>
	/// Three inventory slots; CoStart and CoRestart refill them with the empty card, and
	/// CoRemoveCards can keep a chest here.
	/// </summary>
	public Card[] inventoryCards = new Card[3];
	public Transform[] inventorySlots = new Transform[3];
	public tk2dSpriteCollectionData cardCollection;
	public tk2dSpriteCollectionData cardEquipmentCollection;
	public GameObject staticPrefab;
	
	[HideInInspector]
	public Card cardPlayer;
	
	/// <summary>
	/// True until the player card has been created; CoDeal creates the player only on the first
	/// deal of a round.
	/// </summary>
	public bool isFirstDeal = true;
	/// <summary>
	/// Set false by CoMoveGameBoard when its falling pass ends; CoScore polls it before finishing
	/// the turn.
	/// </summary>
	private bool movingCards = true;
	
	/// <summary>
	/// Reset to 1 at each restart and after each scored path.
	/// </summary>
	public int cardMultiplier = 1;
	
	/// <summary>
	/// currentStealth changes during a path and stealth takes its value at the end of each turn in
	/// CoScore. The player is caught in CoUpdateCardStates when visible with currentStealth at or
	/// below 0.
	/// </summary>
	public int currentStealth = 10;
	public int stealth = 10;
	public int maxStealth = 10;
	public int turn = 1;
	
	/// <summary>
	/// Gold can go negative through the contract rules in CoScore, while traitor payments stop at
	/// zero.
	/// </summary>
	public int gold = 0;
	public int chestScore = 0;
	public int focusPotionValue = 0;
	/// <summary>
	/// Per-round counters that trigger equipment upgrades at thresholds; CoRestart sets them all
	/// back to 0.
	/// </summary>
	public int amountOfBoardClears = 0;
	public int amountOfTrapsDisarmed = 0;
	public int amountOfTrapsActivated = 0;
	public int amountOfCardsPlayedAfterExit = 0;
	public int amountOfBlackJackUsedOnEnemy = 0;
	public int amountOfPathGreater5 = 0;
	public int amountOfChestNotPickedUp = 0;
	public int amountOfPathsPlayedAfterExit = 0;
	public int amountOfTreasuresToTraitorsPayed = 0;
	/// <summary>
	/// Gates player input; cleared whenever a deal, score, restart or game end starts.
	/// </summary>
	public bool canTap = false;
	public bool isDead = false;
	public bool isShadowStep = false;
	public bool canShadowStep = false;
	[HideInInspector]
	public List<Card> selectedCards = new List<Card>();
	public bool hasWon = false;
	public bool chestSpawned = false;
	public bool chestCollected = false;
	public bool caughtByGuard = false;
	/// <summary>
	/// Completion flags for CoRemoveCards and CoUnloadAssets; callers set them false, start the
	/// worker and poll them every frame.
	/// </summary>
	private bool removingCardsDone = false;
	private bool unloadDone = false;
	[HideInInspector]
	public LayerManager layerManager = null;
	[HideInInspector]
	public UIController uiController = null;
	[HideInInspector]
	public PreviewUIController previewUIController = null;
	[HideInInspector]
	public CardIDManager cardIDManager = null;
	[HideInInspector]
	public FloaterManager floaterManager = null;
	[HideInInspector]
	public InteractionController interactionController = null;
	[HideInInspector]
	public InventoryController inventoryController = null;
	[HideInInspector]
	public DeckCreator deckCreator = null;
	[HideInInspector]
	public TutorialController tutorialController = null;
	[HideInInspector]
	public CardSelectionController cardSelectionController = null;
	[HideInInspector]
	public TableLightController tableLightController = null;
	[HideInInspector]
	public GameStateCreator gameStateCreator = null;
	[HideInInspector]
	public ReplayController replayController = null;
	public ResultMenuController resultMenuController = null;
	public bool gameEnd = false;
	public bool restartFromPause = false;
	/// <summary>
	/// Set when a path ends on a usable hide card; winning without it reports an upgrade in
	/// CoGameEnd.
	/// </summary>
	private bool hasUsedHide = false;
	public bool tutorialRestartDone = false;
	public bool newRoundStart = false;
	
	/// <summary>
	/// Scene-wide access point, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GameController Instance { get; private set; }

	/// <summary>
	/// Clears the static reference so a later scene load can register its own controller.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;
	}
	
	/// <summary>
	/// Caches the sibling controllers, allocates the grid from width and height, and instantiates
	/// the three pool prefabs before any card is spawned.
	/// </summary>
	void Awake()
	{
		if(Instance != null && Instance != this) 
		{
			Destroy(gameObject);
		}
		
		Instance = this;
		
		layerManager = GetComponent<LayerManager>();
		uiController = GetComponent<UIController>();
		previewUIController = GetComponent<PreviewUIController>();
		cardIDManager = GetComponent<CardIDManager>();
		floaterManager = GetComponent<FloaterManager>();
		interactionController = GetComponent<InteractionController>();
		inventoryController = GetComponent<InventoryController>();
		deckCreator = GetComponent<DeckCreator>();
		tutorialController = GetComponent<TutorialController>();
		cardSelectionController = GetComponent<CardSelectionController>();
		tableLightController = GetComponent<TableLightController>();
		gameStateCreator = GetComponent<GameStateCreator>();
		replayController = GetComponent<ReplayController>();

		cards = new Card[width, height];
		slots = new Transform[width, height];

		currentGamePool = Instantiate(GamePoolPrefab);
		currentAnimationPool = Instantiate(AnimationPoolPrefab);
		currentChestPool = Instantiate(ChestPoolPrefab);
	}

	/// <summary>
	/// Starts the music for the mode and fades out the menu tracks. It then takes one of three
	/// entry paths: rebuild a saved game, play a recorded replay, or start a fresh round with the
	/// arm animation.
	/// </summary>
	void Start()
	{
		// Music starts only when the Music category volume is non-zero; contract mode uses its own
		// theme at 0.5 and other modes use the main theme at 0.3.
		if(AudioController.GetCategoryVolume("Music") != 0)
		{
			AudioController.Play("atmo3").FadeIn(1f);
		}
	
		if(ObscuredPrefs.GetString("gameMode") == "contract")
		{
			if (!AudioController.IsPlaying("gameThemeContract") && AudioController.GetCategoryVolume("Music") != 0) {
				AudioController.Play ("gameThemeContract", 0.5f, 0.0f, 0.0f).FadeIn(1f);
			}
		}
		else
		{
			if (!AudioController.IsPlaying ("gameTheme") && AudioController.GetCategoryVolume("Music") != 0) {
				AudioController.Play ("gameTheme", 0.3f, 0.0f, 0.0f).FadeIn(1f);
			}
		}
	
		if (AudioController.IsPlaying ("theme")) {
			AudioController.Stop ("theme", 1f);
		}
	
		if(AudioController.IsPlaying ("atmo2")) {
			AudioController.Stop ("atmo2", 1f);
		}
	
		if(AudioController.IsPlaying ("atmoNight")) {
			AudioController.Stop ("atmoNight", 1f);
		}
	
		// Static mode registers an extra pooled prefab before any card is dealt.
		if(ObscuredPrefs.GetBool("staticMode"))
		{
			SpawnStaticCardPrefab();
		}

		// The save flag key joins mode and heist id: mode normal and heist 3 give
		// hasGameStatenormal3. CoGameEnd clears the same key in every mode except daily.
		if(ObscuredPrefs.GetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID)) 
		{
			ReplayManager.Instance.LoadLastReplay();
			gameStateCreator.CreateGameState();
		}
		else {
			if(ObscuredPrefs.GetString("gameMode") == "replay")
			{
				// The replay starts from the first recorded turn's dealt cards and the recorded
				// player position, bypassing CoStart.
				replayController.StartReplay(ReplayManager.Instance.nextReplayToShow.turns[0].cardsDealt, ReplayManager.Instance.nextReplayToShow.playerPosition);
			}
			else
			{
				LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay());
				// isDelayed true makes CoStart show the arm animation instead of dealing the
				// equipment cards.
				StartCoroutine(CoStart (true));
			}
		}
	}

	/// <summary>
	/// Fire-and-forget wrapper; a caller that needs to wait for the restart must run CoRestart
	/// itself.
	/// </summary>
	public void Restart(bool removeCards = true)
	{
		StartCoroutine(CoRestart(removeCards));
	}

	/// <summary>
	/// Restarts the round in place. It optionally plays the capture animation when coming from
	/// pause, removes all cards and unloads assets, then resets every per-round value. After that
	/// it starts a new round through CoStart or, in tutorial mode, only empties the board and sets
	/// tutorialRestartDone.
	/// </summary>
	public IEnumerator CoRestart(bool removeCards = true)
	{
		canTap = false;
		
		// CoGameEnd sets these references to null, so the pools are recreated here before anything
		// is spawned.
		if(currentGamePool == null) {
			currentGamePool = Instantiate(GamePoolPrefab);
		}
		
		if(currentAnimationPool == null) {
			currentAnimationPool = Instantiate(AnimationPoolPrefab);
		}
		
		// Coming from pause, the player card is still on the board, so shadow steps, highlight and
		// path preview are cleared before the caught animation plays.
		if(restartFromPause)
		{
			restartFromPause = false;
			previewUIController.RemovAllShadowSteps(false);
			
			if (cardPlayer.cardState.isSelected)
			{
				cardPlayer.cardPlayerUI.StartCoroutine (cardPlayer.cardPlayerUI.CoToggleHighlight (false));
				previewUIController.pathUIController.ResetPath();
				previewUIController.RemoveAllPreviewHighlights();
			}
		
			AudioController.Play ("playerDead");
			// The death sound gets 0.4 s before the caught animation, and the animation gets 0.5 s
			// before the cards are removed.
			yield return new WaitForSeconds(0.4f);
			StartCoroutine (cardPlayer.cardPlayerUI.cardAnimationController.CoPlayAnimation (CardAnimationController.CardAnimationType.caught, false));
			yield return new WaitForSeconds(0.5f);
		}
		else if (ObscuredPrefs.GetBool ("staticMode") && ObscuredPrefs.GetString ("gameMode") != "tutorial")
		{
			// SpawnStaticCardPrefab loads the collection and prefab again when CoGameEnd has set
			// them to null.
			SpawnStaticCardPrefab();
		}
		
		// Both waits below use the flag handshake: clear the flag, start the worker, and yield one
		// frame at a time until the flag flips.
		if(removeCards)
		{
			previewUIController.pathUIController.ResetPath();
			previewUIController.RemoveAllPreviewHighlights();
			
			removingCardsDone = false;
			// removeCards is passed on as removeChest, so a full restart also clears a chest held
			// in the inventory.
			StartCoroutine(CoRemoveCards(removeCards));
		
			while(!removingCardsDone) {
				yield return null;
			}
		}
		
		if(ObscuredPrefs.GetString ("gameMode") != "tutorial") {
			unloadDone = false;
			StartCoroutine(CoUnloadAssets());
			
			while(!unloadDone) {
				yield return null;
			}
		}
		
		// Cleared so that CoStart waits for a fresh equipment deal.
		inventoryController.equipmentCardsDone = false;
		
		// Set back to true so the next CoDeal creates a new player card.
		isFirstDeal = true;
		selectedCards.Clear();
		
		gold = 0;
		chestScore = 0;
		cardMultiplier = 1;
		
		stealth = 10;
		currentStealth = 10;
	
		isDead = false;
		chestSpawned = false;
		hasWon = false;
		chestCollected = false;
		isShadowStep = false;
		canShadowStep = false;
		caughtByGuard = false;
		focusPotionValue = 0;
		// Sorting layers restart from 5.
		layerManager.highestSortingLayer = 5;
		amountOfBoardClears = 0;
	
		amountOfTrapsDisarmed = 0;
		amountOfTrapsActivated = 0;
		amountOfCardsPlayedAfterExit = 0;
		amountOfBlackJackUsedOnEnemy = 0;
		amountOfPathGreater5 = 0;
		amountOfChestNotPickedUp = 0;
		amountOfPathsPlayedAfterExit = 0;
		amountOfTreasuresToTraitorsPayed = 0;
		hasUsedHide = false;
		
		// A contract whose thief id is 10 starts each round with 10 gold; CoStart applies the same
		// rule.
		if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10)
		{
			gold = 10;
		}
		
		uiController.UpdateMultiplierUI();
		
		deckCreator.Clear ();
		
		if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
			StartCoroutine (CoStart ());
		}
		else
		{
			// Tutorial restarts rebuild the empty board here and leave dealing to the tutorial
			// controller.
			int index = 0;

			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					cards[x, y] = empty;
					slots[x, y] = slotTransforms[index];
					index++;
				}
			}
			
			inventoryCards = new Card[3]{empty, empty, empty};
			
			uiController.UpdateDeckDisplay(-1);
			
			tutorialRestartDone = true;
		}

		yield return null;
	}

	/// <summary>
	/// Resets the board, slots and inventory, then waits for either the arm animation (first start)
	/// or the equipment deal (restart). It then sets the music and hands off to the tutorial setup
	/// or to CoDeal, logging a start event.
	/// </summary>
	IEnumerator CoStart(bool isDelayed = false)
	{
		int index = 0;

		// Fills slots row by row: with width 3, (0,0) to (2,0) take entries 0 to 2, (0,1) takes 3,
		// and so on up to (2,2) with 8.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				cards [x, y] = empty;
				slots [x, y] = slotTransforms [index];
				index++;
			}
		}

		inventoryCards = new Card[3]{ empty, empty, empty };
	
		uiController.UpdateDeckDisplay (-1);
	
		gameEnd = false;
	
		if (isDelayed) {
			yield return new WaitForSeconds(0.4f);
			StartCoroutine (inventoryController.CoDisplayArmAnimation ());
	
			while (!inventoryController.armAnimationDone) {
				yield return null;
			}
		} else {
			// Restarts deal the equipment cards and wait for equipmentCardsDone, which CoRestart
			// cleared beforehand.
			StartCoroutine (inventoryController.CoDealEquipmentCards ());
		
			while (!inventoryController.equipmentCardsDone) {
				yield return null;
			}
		}
	
		if (AudioController.IsPlaying ("gameThemeEnd")) {
			AudioController.Stop ("gameThemeEnd", 1f);
		}
	
		if(ObscuredPrefs.GetString ("gameMode") == "contract"){
			if (!AudioController.IsPlaying ("gameThemeContract") && AudioController.GetCategoryVolume("Music") != 0) {
				AudioController.Play ("gameThemeContract", 0.5f, 0.0f, 0.0f).FadeIn(1f);
			}
		}
		else
		{
			if (!AudioController.IsPlaying ("gameTheme") && AudioController.GetCategoryVolume("Music") != 0) {
				AudioController.Play ("gameTheme", 0.3f, 0.0f, 0.0f).FadeIn(1f);
			}
		}
		if (ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10) {
			gold = 10;
		}
	
		switch (ObscuredPrefs.GetString ("gameMode")) {
			case "tutorial":
				tutorialController.Setup ();
				break;
			default:
				// Inside the default branch the mode is never tutorial, so only replay mode skips
				// starting a new recording.
				if(ObscuredPrefs.GetString ("gameMode") != "tutorial" && ObscuredPrefs.GetString ("gameMode") != "replay") {
					ReplayManager.Instance.StartReplay();
				}
				StartCoroutine (CoDeal ());
				break;
		}
	
		// Event names carry the mode, for example game:start:daily; normal mode also logs one with
		// the current heist.
		GameAnalytics.NewDesignEvent("game:start:" + ObscuredPrefs.GetString ("gameMode"));
	
		if (ObscuredPrefs.GetString ("gameMode") == "normal") {
			GameAnalytics.NewDesignEvent("game:start:normal:" + HeistDataManager.Instance.GetCurrentHeist());
		}
	}

	/// <summary>
	/// Rebuilds a saved board. It places the player at its saved cell with its boot state, then
	/// spawns every saved card at its cell. For each card it restores lighting, gloves, the
	/// noise-arrow turn, rage poison, looking directions and lock state, and finally updates card
	/// states without saving.
	/// </summary>
	public IEnumerator CoCreateCards(GameStateManager.PlayerData playerData, List<GameStateManager.CardData> cardDataList)
	{
		int index = 0;

		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				cards[x, y] = empty;
				slots[x, y] = slotTransforms[index];
				index++;
			}
		}
	
		uiController.UpdateDeckDisplay(-1);
		gameEnd = false;
		// The player is created here with isFirstDeal false, so a following CoDeal will not create
		// a second one.
		isFirstDeal = false;
	
		/* Create player */
		Card nextCard = PoolManager.Pools["Pool"].Spawn ("cardPlayer").gameObject.GetComponent<Card> ();
		// The player card is parented to the cards anchor at unit scale before its cell position
		// is set.
		nextCard.gameObject.transform.parent = CardsAnchor;
		nextCard.gameObject.transform.localScale = Vector3.one;
		nextCard.gameObject.transform.localPosition = Vector3.zero;

		cardPlayer = nextCard;
		cards[playerData.x, playerData.y] = cardPlayer;
		cardPlayer.x = playerData.x;
		cardPlayer.y = playerData.y;
	
		nextCard.Create ("Player");
		nextCard.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
	
		// A stealth value at or below 0 shows the warning right away.
		if (stealth <= 0) {
			cardPlayer.cardPlayerUI.ToggleStealthWarning (true);
		}

		nextCard.gameObject.transform.position = new Vector3 (slots[playerData.x, playerData.y].transform.position.x, slots[playerData.x, playerData.y].transform.position.y, 0.0f);
		// Setting localPosition after position keeps x and y from the slot but forces local z to
		// 0.
		nextCard.gameObject.transform.localPosition = new Vector3 (nextCard.gameObject.transform.localPosition.x, nextCard.gameObject.transform.localPosition.y, 0.0f);
		nextCard.cardPlayerUI.fadeOutSwf = true;
		nextCard.cardPlayerUI.UpdatePlayerUI ();
	
		// bool.Parse accepts true or false in any letter case and throws on any other string, so
		// saved flags must be stored in that form.
		nextCard.cardState.silentBootsActive = bool.Parse (playerData.silentBootsActive);
		nextCard.cardState.amountOfSilentSteps = playerData.amountOfSilentSteps;
		nextCard.cardState.currentSilentSteps = playerData.currentSilentSteps;
	
		/* Create cards from card data */
		foreach (GameStateManager.CardData data in cardDataList) {
			nextCard = null;
		
			// Chests come from their own pool; every other type uses the generic template.
			if (data.cardType == "Chest") {
				nextCard = PoolManager.Pools ["ChestPool"].Spawn ("cardChest").gameObject.GetComponent<Card> ();
			} else {
				nextCard = PoolManager.Pools["Pool"].Spawn ("cardTemplate").gameObject.GetComponent<Card>();
			}
		
			nextCard.transform.parent = CardsAnchor;
			nextCard.gameObject.transform.position = new Vector3(slots[data.x, data.y].transform.position.x, slots[data.x, data.y].transform.position.y  , 0.0f);
			nextCard.gameObject.transform.localPosition = new Vector3 (nextCard.gameObject.transform.localPosition.x, nextCard.gameObject.transform.localPosition.y, 0.0f);
			nextCard.transform.localScale = Vector3.one;
		
			// Integer Random.Range excludes its upper bound, so the tilt is a whole number from -3
			// to 2 degrees.
			int rotation = UnityEngine.Random.Range (-3, 3);
			nextCard.cardUI.currentRotation = rotation;
		
			nextCard.x = data.x;
			nextCard.y = data.y;
			cards[data.x, data.y] = nextCard;
		
			nextCard.Create (data.cardType, data.value);
			// Each card takes two consecutive sort layers, the same as in CoDeal.
			nextCard.cardUI.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
			nextCard.cardUI.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
		
			if (nextCard.cardType == Card.CardType.Chest) {
				ChestBehavior cb = nextCard.GetComponent<ChestBehavior>();
				cb.stealthRequirement = data.value;
				cb.Setup ();
			}
		
			// Only cards able to illuminate carry light state. An unlit one hides its light UI and
			// loses 1 from currentValue: 4 becomes 3, while 0 stays 0.
			if (nextCard.cardState.canIlluminate) {
				nextCard.cardState.canIlluminate = bool.Parse (data.canIlluminate);
				nextCard.cardState.isIlluminated = bool.Parse (data.isIlluminated);
			
				if (!nextCard.cardState.isIlluminated) {	
					nextCard.cardState.exstinctByWaterArrow = bool.Parse (data.exstinctByWaterArrow);
				
					if (nextCard.cardState.exstinctByWaterArrow) {
						nextCard.cardUI.AddStateIcon (CardUI.StateIcons.exstinct);
					}
				
					nextCard.cardUI.ToggleCardUIForIlluminatingCard (false);
				
					if (nextCard.cardState.currentValue > 0) {
						nextCard.cardState.currentValue -= 1;
					}
				}
			}
		
			nextCard.cardState.hasClimbingGloves = bool.Parse(data.hasClimbingGloves);
		
			if (nextCard.cardState.hasClimbingGloves) {
			nextCard.cardUI.AddStateIcon (CardUI.StateIcons.glove);
			}
		
			nextCard.cardState.turnedByNoiseArrow = bool.Parse (data.turnedByNoiseArrow);
		
			if (nextCard.cardState.turnedByNoiseArrow) {
				nextCard.cardUI.AddStateIcon (CardUI.StateIcons.turned);
			}
		
			nextCard.cardState.ragePoisonValue = data.ragePoisonValue;
		
			// Looking directions are stored as the strings up, down, left and right, and any other
			// string is ignored. A looker with zero directions shows the blinding powder icon
			// instead.
			if (bool.Parse (data.isEnemyThatCanLook)) {
				nextCard.cardState.canLook = bool.Parse (data.canLook);
				nextCard.cardState.amountOfLookingDirs = data.amountOfLookingDirs;
			
				LookingBehavior lookingBehavior = nextCard.GetComponent<LookingBehavior>();
				lookingBehavior.currentLookingDirs.Clear ();
			
				if (data.amountOfLookingDirs > 0) {
					for (int j = 0; j < data.currentLookingDirs.Count; j++) {
						switch (data.currentLookingDirs [j]) {
							case "up":
								lookingBehavior.currentLookingDirs.Add (LookingBehavior.LookingDir.up);
								break;
							case "down":
								lookingBehavior.currentLookingDirs.Add (LookingBehavior.LookingDir.down);
								break;
							case "left":
								lookingBehavior.currentLookingDirs.Add (LookingBehavior.LookingDir.left);
								break;
							case "right":
								lookingBehavior.currentLookingDirs.Add (LookingBehavior.LookingDir.right);
								break;
						}
					}
				}
				else
				{
					nextCard.cardUI.AddStateIcon (CardUI.StateIcons.blindingPowder);
				}
			
				lookingBehavior.UpdateLooking ();
				nextCard.cardUI.UpdateCardLookingUI ();
			}
		
			if (nextCard.cardState.hasLock) {
				// The saved int is cast straight back to the lockpick direction enum.
				nextCard.GetComponent<DoorBehavior>().currentLockpickDir = (DoorBehavior.LockpickDir)data.currentLockpickDir;
				nextCard.cardUI.UpdateCardLockpickUI ();
			}
		
			if (nextCard.cardState.canIlluminate && nextCard.cardState.isIlluminated) {
				StartCoroutine (tableLightController.CoToggleLight (data.x, data.y, true, 0.0f));
			}
		
			// Outside tutorial mode, an exit already on the board switches to the end theme at
			// once.
			if (nextCard.cardType == Card.CardType.Exit && ObscuredPrefs.GetString ("gameMode") != "tutorial") {
				if (AudioController.IsPlaying ("gameTheme")) {
					AudioController.Stop ("gameTheme", 1f);
				}
			
				if (AudioController.IsPlaying ("gameThemeContract")) {
					AudioController.Stop ("gameThemeContract", 1f);
				}
			
				if (!AudioController.IsPlaying ("gameThemeEnd") && AudioController.GetCategoryVolume("Music") != 0) {
					AudioController.Play ("gameThemeEnd", 0.75f, 0.0f, 0.0f).FadeIn(1f);
				}
			}
		}
	
		// Gives the spawned cards time to settle before the load overlay hides.
		yield return new WaitForSeconds(0.5f);

		LoadManager.Instance.StartCoroutine (LoadManager.Instance.CoHideLoadOverlay ());
		// Default saveGameState false: a freshly restored board is not saved again.
		StartCoroutine (CoUpdateCardStates());
	}

	/// <summary>
	/// Deals one turn. On the first deal of a round it also creates the player at a random cell and
	/// records the start in the replay. It then fills every empty cell with the next deck cards,
	/// animates them in, and ends in CoUpdateCardStates. A blackjack deal draws a random card
	/// instead, is recorded separately and does not save the game.
	/// </summary>
	public IEnumerator CoDeal(bool blackJackDeal = false)
	{
		canTap = false;
	
		// Blackjack deals belong to the current turn, so no new replay turn is opened for them.
		if (ObscuredPrefs.GetString ("gameMode") != "tutorial" && ObscuredPrefs.GetString ("gameMode") != "replay" && !blackJackDeal) {
			ReplayManager.Instance.AddNewTurn();
		}
	
		if (isFirstDeal) {
			isFirstDeal = false;

			/* Create player */
			Card nextCard = PoolManager.Pools ["Pool"].Spawn ("cardPlayer").gameObject.GetComponent<Card> ();
			nextCard.gameObject.transform.parent = CardsAnchor;
			nextCard.gameObject.transform.localPosition = new Vector3 (GameAnchor.position.x, -UIUtility.GetScreenHeight() - 500, 0.0f);
			nextCard.gameObject.transform.localScale = Vector3.one;

			nextCard.cardPlayerUI.fadeOutSwf = false;
			nextCard.cardPlayerUI.HideCard();

			// Integer Range gives a column from 0 to width-1 and a row from 0 to height-1; daily
			// mode replaces both with the deck creator's seeded generator.
			int x = UnityEngine.Random.Range (0, width);
			int y = UnityEngine.Random.Range (0, height);
		
			if (ObscuredPrefs.GetString ("gameMode") == "daily") {
				x = deckCreator.seededRand.Next (0, width);
				y = deckCreator.seededRand.Next (0, height);
			}
		
			cardPlayer = nextCard;
			cards[x, y] = cardPlayer;
			cardPlayer.x = x;
			cardPlayer.y = y;
			// A contract whose thief id is 2 starts with stealth 100.
			if (ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 2) {
				currentStealth = 100;
				stealth = 100;
				cardPlayer.cardPlayerUI.UpdatePlayerUI ();
			}
	
			// Records the start position, the equipment used and each inventory slot; a null slot
			// is written as a false/empty entry with value 0.
			if (ObscuredPrefs.GetString ("gameMode") != "replay" && ObscuredPrefs.GetString ("gameMode") != "tutorial") {
				ReplayManager.Instance.currentReplay.playerPosition = new ReplayPlayerPosition(x, y);
				
				ReplayManager.Instance.currentReplay.inventoryData.equipmentCardsUsedString = inventoryController.equipmentCardsUsedString;
				
				for(int i = 0; i < inventoryCards.Length; i++) 
				{
					if(inventoryCards[i] != null)
					{
						Card card = inventoryCards[i];
						int value = 0;
						
						value = card.cardState.currentValue;
						
						ReplayManager.Instance.currentReplay.inventoryData.slot.Add(new GameStateManager.Slot("true", card.cardType.ToString(), card.cardClass.ToString(), value));
					}
					else
					{
						ReplayManager.Instance.currentReplay.inventoryData.slot.Add(new GameStateManager.Slot("false", "empty", "empty", 0));
					}
				}
			}

			nextCard.Create ("Player");
			nextCard.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
			nextCard.gameObject.transform.position = new Vector3(slots[x, y].transform.position.x, slots[x, y].transform.position.y, 0.0f);
			nextCard.cardPlayerUI.FadeCardTo (1.0f, 0.3f, false);
			nextCard.cardPlayerUI.ToggleDrag (true);

			if (ObscuredPrefs.GetString ("gameMode") == "contract") {
				int thiefID = ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID;
				AudioController.Play ("thiefIntro" + thiefID);
			}

			AudioController.Play("cardSelection");
			// Lifts the player 150 units above its cell and scales it to 1.1; after 0.5 s it drops
			// back to its cell at scale 1.
			HOTween.To(nextCard.transform,0.3f, "position", new Vector3(slots[x, y].transform.position.x, slots[x, y].transform.position.y + 150, 0.0f), false, EaseType.EaseOutSine, 0.0f);
			HOTween.To(nextCard.transform,0.3f, "localRotation", new Vector3(0.0f, 0.0f , UnityEngine.Random.Range(-3, 3)), false, EaseType.EaseOutSine, 0.0f);			
			HOTween.To(nextCard.transform,0.3f, "localScale", new Vector3(1.1f, 1.1f, 1.1f), false, EaseType.EaseOutSine, 0.0f);

			yield return new WaitForSeconds(0.5f);

			nextCard.cardPlayerUI.ToggleDrag (false);
			HOTween.To(nextCard.transform,0.3f, "position", slots[x, y].position, false, EaseType.EaseInQuad, 0.0f);	
			HOTween.To(nextCard.transform,0.3f, "localScale", Vector3.one, false, EaseType.EaseInQuad, 0.0f);
			StartCoroutine (CardUIUtility.CoDealCard(nextCard));

			// 0.8 s covers the drop and the deal effect before the next cards are drawn.
			yield return new WaitForSeconds(0.8f);
			
			nextCard.cardPlayerUI.fadeOutSwf = true;
		}

		// Blackjack takes one random card and a normal deal takes the next batch. Each entry has
		// the form value/Type, for example 5/Guard.
		List<string> nextCards = new List<string> ();
	
		if (blackJackDeal) {
			nextCards = deckCreator.GetRandomCard ();
		} else {
			nextCards = deckCreator.GetNextCards ();
		}

		// The counter shown during the deal starts at deck size plus the cards just drawn and
		// drops by one per card placed, clamped at 0; an empty deck shows 0 throughout. Example:
		// size 10 with 4 drawn shows 14, then 13, 12, 11 and 10.
		int currentDeckSize = int.Parse (deckCreator.GetDeckSize ());
	
		if(deckCreator.CheckIfDeckIsEmpty()){
			currentDeckSize = 0;
		}
		else
		{
			currentDeckSize += nextCards.Count;
		}

		uiController.UpdateDeckDisplay (currentDeckSize);

		// Create cards and add to list
		List<Card> cardsToDeal = new List<Card>();	
	
		// Empty cells are filled from (width-1, height-1) backwards, taking one list entry each,
		// so the list must hold at least as many entries as there are empty cells.
		for (int y = height - 1; y >= 0; y--) {
			for (int x = width - 1; x >= 0; x--) {
				if(cards[x, y] == empty) {
				
					string type = nextCards[0];
					nextCards.RemoveAt(0);
				
					// Splitting on the slash turns 5/Guard into value 5 and type Guard.
					string[] temp = type.Split(new char[]{'/'});
				
					int value = int.Parse (temp[0]);
					string cardType = temp[1];
											
					/* Create card */
					Card nextCard = null;
				
					if(cardType == "Chest") {
						nextCard = PoolManager.Pools["ChestPool"].Spawn ("cardChest").gameObject.GetComponent<Card>();
					}
					else {
						nextCard = PoolManager.Pools["Pool"].Spawn ("cardTemplate").gameObject.GetComponent<Card>();
					}
				
					nextCard.transform.parent = CardsAnchor;
					// New cards wait at local y 500 at scale 1.1 until the second pass tweens them
					// to their cells.
					nextCard.transform.localPosition = new Vector3(0, 500, 0);
					nextCard.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
					nextCard.x = x;
					nextCard.y = y;
					cards[x, y] = nextCard;
					nextCard.cardUI.ToggleDrag(true);
					nextCard.Create(cardType, value);
					cardsToDeal.Add(nextCard);
				
					if(ObscuredPrefs.GetString ("gameMode") != "replay" && ObscuredPrefs.GetString ("gameMode") != "tutorial") {
						ReplayCardData replayCardData = new ReplayCardData();
						replayCardData.value = value;
						replayCardData.cardType = nextCard.cardType.ToString();
					
						// These five types are recorded with their looking state so the replay can
						// restore it.
						if(nextCard.cardType == Card.CardType.Guard ||
							nextCard.cardType == Card.CardType.Warden ||
							nextCard.cardType == Card.CardType.Overseer ||
							nextCard.cardType == Card.CardType.Dog ||
							nextCard.cardType == Card.CardType.Owl) 
						{
							replayCardData.isEnemyThatCanLook = "true";
							replayCardData.canLook = nextCard.cardState.canLook.ToString();
							replayCardData.amountOfLookingDirs = nextCard.cardState.amountOfLookingDirs;
						
							LookingBehavior lb = nextCard.GetComponent<LookingBehavior>();
						
							for(int j = 0; j < lb.currentLookingDirs.Count; j++)
							{
								replayCardData.currentLookingDirs.Add(lb.currentLookingDirs[j].ToString());
							}
						}
						else {
							replayCardData.isEnemyThatCanLook = "false";
						}
					
						if(nextCard.cardState.hasLock)
						{
							replayCardData.currentLockpickDir = (int)nextCard.GetComponent<DoorBehavior>().currentLockpickDir;
						}
					
						// Blackjack cards go into the current turn's blackJackDeals list and
						// normal cards into cardsDealt, which keeps them apart in the replay.
						if(blackJackDeal) {
							ReplayManager.Instance.currentReplay.turns[ReplayManager.Instance.currentReplay.turns.Count - 1].blackJackDeals.Add(replayCardData);
						}
						else {
							ReplayManager.Instance.currentReplay.turns[ReplayManager.Instance.currentReplay.turns.Count - 1].cardsDealt.Add(replayCardData);
						}
					}
				}
			}
		}

		// The second pass uses the same cell order, so cards land in the order they were drawn,
		// 0.22 s apart.
		for (int y = height - 1; y >= 0; y--) {
			for (int x = width - 1; x >= 0; x--) {
				if(cardsToDeal.Contains (cards[x, y])) {
					Card nextCard = cards[x, y];
				
					nextCard.cardUI.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
					nextCard.cardUI.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
					nextCard.cardUI.ToggleDrag (false);
				
					HOTween.To (nextCard.transform, 0.35f, "position", slots[x,y].position, false, EaseType.EaseOutSine, 0.0f);
					HOTween.To (nextCard.transform, 0.35f, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0.0f);
				
					int rotation = UnityEngine.Random.Range (-3, 3);
					HOTween.To (nextCard.transform, 0.3f, "localRotation", new Vector3 (0.0f, 0.0f, rotation), false, EaseType.EaseOutSine, 0.0f);
					nextCard.cardUI.currentRotation = rotation;
				
					currentDeckSize -= 1;
				
					if(currentDeckSize < 0) {
						currentDeckSize = 0;
					}
				
					uiController.UpdateDeckDisplay(currentDeckSize);
				
					AudioController.Play ("cardSelection");
					StartCoroutine (CardUIUtility.CoDealCard (nextCard));
				
					// Outside the tutorial, a dealt exit cross-fades to the end theme.
					if (nextCard.cardType == Card.CardType.Exit && ObscuredPrefs.GetString ("gameMode") != "tutorial") {
						AudioController.Play("swoosh");
						StartCoroutine(CoChangeTheme());
					}
				
					yield return new WaitForSeconds(0.22f);
				
					// The light is switched on only after the card has had 0.22 s to travel.
					if (nextCard.cardState.canIlluminate && nextCard.cardState.isIlluminated) {
						StartCoroutine (tableLightController.CoToggleLight (x, y, true, 0.0f));
					}
				}
			}
		}

		yield return new WaitForSeconds(0.5f);

		bool saveGame = true;

		if(blackJackDeal) {
			saveGame = false;
		}

		StartCoroutine (CoUpdateCardStates (saveGame));
	}

	/// <summary>
	/// Fades out the main themes over 2 s; after 1 s it starts the end theme if music is audible
	/// and the end theme is not already playing.
	/// </summary>
	public IEnumerator CoChangeTheme()
	{
		if (AudioController.IsPlaying ("gameTheme")) {
			AudioController.Stop ("gameTheme", 2f);
		}
	
		if (AudioController.IsPlaying ("gameThemeContract")) {
			AudioController.Stop ("gameThemeContract", 2f);
		}

		yield return new WaitForSeconds(1f);
		
		if (!AudioController.IsPlaying ("gameThemeEnd") && AudioController.GetCategoryVolume("Music") != 0) {
			AudioController.Play ("gameThemeEnd", 0.75f, 0.0f, 0.0f).FadeIn(1f);
		}
	}
	
	/// <summary>
	/// Recomputes every card after a board change. Illumination is updated for all cards before any
	/// card state, so each state is computed against the final light. After 0.3 s, a visible player
	/// with currentStealth at or below 0 is caught; otherwise play continues.
	/// </summary>
	public IEnumerator CoUpdateCardStates(bool saveGameState = false)
	{		
		layerManager.ResetSortingLayers ();
		
		foreach (Card card in cards) {
			if (card != empty) {
				card.UpdateIllumination ();
			}
		}

		foreach (Card card in cards) {
			if (card != empty) {
				card.UpdateCardState ();
			}
		}

		yield return new WaitForSeconds(0.3f);

		if (cardPlayer.cardState.isVisible) {
			if (currentStealth <= 0) {
				StartCoroutine (CoPlayerCaught());
			} else {
				ContinueGame (saveGameState);
			}
		} else {
			ContinueGame (saveGameState);
		}
	}

	/// <summary>
	/// Prepares for the next input: clears the multiplier previews and the last path direction,
	/// saves game and replay only when asked, and refreshes the preview UI. It also reports an
	/// upgrade for any looking enemy type with value 7 or more.
	/// </summary>
	private void ContinueGame(bool saveGameState)
	{
		previewUIController.previewMultiplierList.Clear();
	
		cardSelectionController.lastPathDir = CardSelectionController.PathDir.empty;
		cardSelectionController.multiplierList.Clear ();
	
		// Saving happens only when saveGameState is true and the mode is not daily, tutorial,
		// replay or contract, so blackjack deals, restored boards and shuffles never save.
		if (saveGameState && ObscuredPrefs.GetString ("gameMode") != "daily" && ObscuredPrefs.GetString ("gameMode") != "tutorial" && ObscuredPrefs.GetString ("gameMode") != "replay" && ObscuredPrefs.GetString ("gameMode") != "contract") {
				GameStateManager.Instance.SaveGameState ();
				ReplayManager.Instance.SaveReplay ();
		}
	
		StartCoroutine (previewUIController.CoUpdatePreviewUI (false, true, false));
	
		foreach (Card card in cards) {
			if (card != empty) {
				if (card.cardType == Card.CardType.Guard ||
				    card.cardType == Card.CardType.Warden ||
				    card.cardType == Card.CardType.Dog ||
				    card.cardType == Card.CardType.Owl ||
				    card.cardType == Card.CardType.Overseer) {
					if (card.cardState.value >= 7) {
						EquipmentUpgradeManager.Instance.ReportUpgradeComplete (Card.CardType.NumbingPoison, 2);
					}
				}
			}
		}
	}

	/// <summary>
	/// The player swaps places with a random card that is neither the player nor an empty
	/// slot. Lookers react to the moved card before the grid indexes are swapped.
	/// </summary>
	public IEnumerator CoShufflePosition()
	{
		List<Card> cardsToPickFrom = new List<Card>();
	
		foreach(Card card in cards) {
			if(card != cardPlayer && card != empty) {
				cardsToPickFrom.Add (card);
			}
		}
	
		// Integer Random.Range picks any index from 0 to Count-1.
		int index = UnityEngine.Random.Range(0, cardsToPickFrom.Count);
		Card targetCard = cardsToPickFrom[index];
	
		int playerX = cardPlayer.x;
		int playerY = cardPlayer.y;
	
		int targetX = targetCard.x;
		int targetY = targetCard.y;
	
		AudioController.Play ("inventoryAdd");
	
		targetCard.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
		cardPlayer.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
	
		previewUIController.RemoveAllPreviewHighlights();
	
		// The light follows the moved card: it goes off at the target's old cell before the tween
		// and on at the player's old cell after it.
		if (targetCard.cardState.canIlluminate && targetCard.cardState.isIlluminated) {
			StartCoroutine (tableLightController.CoToggleLight (targetCard.x, targetCard.y, false, 0.0f));
		}
		HOTween.To (targetCard.transform, 0.5f, "position", slots[playerX, playerY].position, false, EaseType.EaseInOutSine, 0.0f);
		HOTween.To (cardPlayer.transform, 0.5f, "position", slots[targetX, targetY].position, false, EaseType.EaseInOutSine, 0.0f);
	
		yield return new WaitForSeconds(0.5f);
	
		if(targetCard.cardState.canIlluminate && targetCard.cardState.isIlluminated) {
			StartCoroutine(tableLightController.CoToggleLight(playerX, playerY, true, 0.0f));
		}
		
		// Cards already looking at the moved card raise their alert unless selected; every
		// unselected looker then checks whether to turn toward it.
		foreach(int ID in targetCard.cardState.lookedAtByCards)
	{
		Card curCard = cardIDManager.GetCardByID(ID);
		
		if(curCard.cardState.canLook) {	
			if(!curCard.cardState.isSelected) {
				curCard.GetComponent<AlertBehavior>().Alert (targetCard);
			}
		}
	}
	
	foreach(Card curCard in cards) {
		if(curCard != empty && curCard.cardState.canLook) {	
			if(!curCard.cardState.isSelected) {
				curCard.GetComponent<TurningBehavior>().CheckSelectedCard (targetCard);
			}
		}
	}
	
	// The grid indexes change only after the lookers have reacted; states are then cleared and
	// recomputed without saving.
	cardPlayer.x = targetX;
	cardPlayer.y = targetY;
	
	targetCard.x = playerX;
	targetCard.y = playerY;
	
	cards[playerX, playerY] = targetCard;
	cards[targetX, targetY] = cardPlayer;
	
	ClearCardStates();
	
	StartCoroutine(CoUpdateCardStates());
	
	yield return null;
}

/// <summary>
/// Capture sequence for a visible player who has run out of stealth: warning, floater, sound,
/// caught animation, and then a lost game after 4.4 s in total.
/// </summary>
private IEnumerator CoPlayerCaught()
{
	cardPlayer.cardPlayerUI.ToggleStealthWarning(true);
	
	yield return new WaitForSeconds(1f);

	floaterManager.AddFloater(LanguageManager.GetText("game.captured"), "purple", "black", cardPlayer.transform.position, cardPlayer.cardState.ID);
	yield return new WaitForSeconds(1f);
	
	AudioController.Play ("playerDead");
	yield return new WaitForSeconds(0.4f);
	
	isDead = true;
	StartCoroutine(cardPlayer.cardPlayerUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.caught, false));
	
	yield return new WaitForSeconds(2f);
	StartCoroutine(CoGameEnd(false));
}

/// <summary>
/// Resolves the chosen path. It first records statistics and upgrade progress, then walks the
/// player card step by step along selectedCards, collecting or paying gold. Played cards are
/// removed or pushed one step back along the path, and followers trail behind. Afterwards the
/// remaining cards fall, chests change value and per-turn values reset, and the round either ends
/// or deals again. selectedCards must not be empty, since index 0 is read.
/// </summary>
public IEnumerator CoScore()
{
	previewUIController.pathUIController.ResetPath();
	cardPlayer.cardState.isSelected = false;
	
	canTap = false;
	newRoundStart = true;
	
	previewUIController.RemoveAllPreviewHighlights();
	
		// Shadow-step particles are despawned from every card before the walk begins.
		foreach(Card card in cards) {
			if(card != empty) {
				if(card.cardState.isShadowStepped && card.cardUI.shadowStepParticle) {
					PoolManager.Pools["Pool"].Despawn(card.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
					card.cardUI.shadowStepParticle = null;
				}
			}
		}
	
		cardPlayer.ToggleHighlight(false);
		cardPlayer.cardPlayerUI.cardAnimationController.StartCoroutine (cardPlayer.cardPlayerUI.cardAnimationController.CoPlayAnimation (CardAnimationController.CardAnimationType.idle, cardPlayer.cardState.isIlluminated));
		
		layerManager.ResetSortingLayers();
	
		yield return new WaitForSeconds(0.3f);
	
		cardPlayer.MoveCardToLayer (layerManager.GetNextHighestSortLayer ());
		
		foreach(Card card in cards) {
			if(card != empty && !selectedCards.Contains(card) && card != cardPlayer) {
				card.cardUI.UpdateCardValueForPreview(1);
			}
		}
	
	// Unused silent steps carry over: the boots stay active with amountOfSilentSteps set to what
	// remains, and at 0 the boots switch off.
	if(cardPlayer.cardState.currentSilentSteps > 0) {
		cardPlayer.cardState.silentBootsActive = true;
		cardPlayer.cardState.amountOfSilentSteps = cardPlayer.cardState.currentSilentSteps;
	}
	else {
		cardPlayer.cardState.currentSilentSteps = 0;
		cardPlayer.cardState.silentBootsActive = false;
		cardPlayer.cardState.amountOfSilentSteps = 0;
	}
	
	//move player
	cards[cardPlayer.x, cardPlayer.y] = empty;
	// The player's cell has just been freed so a kept card can move into it; newXPlayer and
	// newYPlayer track where the player lands after each step.
	int newXPlayer = 0;
	int newYPlayer = 0;
	
	int oldXPlayer = cardPlayer.x;
	int oldYPlayer = cardPlayer.y;
	
	bool canHide = false;
	bool isExit = false;
	
	// Snapshot of each step's cell and id, taken before anything moves because later steps rewrite
	// the cards' x and y. Kept card i moves to entry i-1, and followers look up the card played
	// just before.
	List<PlayedCard> playedCardsList = new List<PlayedCard>();
	
	for(int i = 0; i < selectedCards.Count; i++)
	{
		playedCardsList.Add(new PlayedCard(selectedCards[i].x, selectedCards[i].y, selectedCards[i].cardState.ID));
	}
	
	int stolenThisTurn = 0;
	// Treasure sound pitch rises with the step index, from 1.00 at the first step to 1.35 at the
	// eighth.
	float[] pitches = new float[]{1.00f, 1.05f, 1.10f, 1.15f, 1.20f, 1.25f, 1.30f, 1.35f};
	
	// Statistics pass over the whole path before any movement. Cards wearing climbing gloves count
	// only toward the look, shadow-step and chest-not-picked-up checks.
	if(!isDead) {
		bool hasExit = false;
		bool hasChest = false;
		
		bool hasOverseer = false;
		bool hasDog = false;
		bool hasOwl = false;
		
		int sneakCounter = 0;
		
		int lookCounter = 0;
		
		int shadowStepCounter = 0;
		
		for(int i = 0; i < selectedCards.Count; i++) {
			if(!selectedCards[i].cardState.hasClimbingGloves) {
				if(selectedCards[i].cardType == Card.CardType.Chest) {
					hasChest = true;
				}
			
				if(selectedCards[i].cardType == Card.CardType.Exit) {
					hasExit = true;
				}
			
				if(selectedCards[i].cardType == Card.CardType.Overseer && !selectedCards[i].cardState.isShadowStepped) {
					hasOverseer = true;
				}
			
				if(selectedCards[i].cardType == Card.CardType.Dog && !selectedCards[i].cardState.isShadowStepped) {
					hasDog = true;
				}
			
				if(selectedCards[i].cardType == Card.CardType.Owl && !selectedCards[i].cardState.isShadowStepped) {
					hasOwl = true;
				}

				// sneakCounter counts free-sneak pickpockets that were not shadow stepped; the
				// upgrade fires when the second one is reached.
				if(!selectedCards[i].cardState.isShadowStepped && selectedCards[i].cardState.canPickpocket && selectedCards[i].cardState.isPickpocketable && selectedCards[i].cardState.isFreeSneak) {
					sneakCounter++;
				
					if(sneakCounter == 2) {
						EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlackJack, 1);
					}
				}
			}
			
			if(selectedCards[i].cardState.canLook) {
			TurningBehavior tb = selectedCards[i].GetComponent<TurningBehavior>();
			AlertBehavior ab = selectedCards[i].GetComponent<AlertBehavior>();
				
				// A looker counts when some card raised its alert or turned it; a path of 6 or
				// more cards with no such looker reports the boots upgrade.
				if(ab.alertValueRaisedByCard.Count > 0 || tb.LookingDirChangedByCards.Count > 0) {
					lookCounter++;
				}
			}
			
			if(selectedCards[i].cardState.isShadowStepped) {
				shadowStepCounter++;
			
				// Fires at the third shadow-stepped card and again for every further one on the
				// same path.
				if(shadowStepCounter >= 3) {
					EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RopeArrow, 1);
				}
			}
			
			if(selectedCards[i].cardType == Card.CardType.Chest) {
				if(!selectedCards[i].cardState.canPickup || selectedCards[i].cardState.hasClimbingGloves) {
					amountOfChestNotPickedUp++;
				
					if(amountOfChestNotPickedUp == 3) {
						EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.ClimbingGloves, 2);
					}
				}
			}
		}
	
		if(selectedCards.Count >= 6 && lookCounter == 0) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Boots, 2);
		}
	
		// Paths played after the deck ran out are counted across the round, and the fifth one
		// reports an upgrade.
		if(deckCreator.CheckIfDeckIsEmpty()) {
			amountOfPathsPlayedAfterExit++;
		
			if(amountOfPathsPlayedAfterExit == 5) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.GuildSymbol, 1);
			}
		}
	
		// A path through both the exit and a chest reports one upgrade; owl, dog and overseer
		// together, none of them shadow stepped, report another.
		if(hasExit && hasChest) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NoiseArrow, 2);
		}
		
		if(hasOwl && hasDog && hasOverseer) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlindingPowder, 2);
		}
		
		// Paths of 6 or more cards are counted across the round, and the fifth one reports an
		// upgrade.
		if(selectedCards.Count >= 6) {
			amountOfPathGreater5++;
		
			if(amountOfPathGreater5 == 5) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RopeArrow, 0);
			}
		}
	}
	
	// Each step's cell is appended to the current replay turn's move input, read before any card
	// moves.
	if(!isDead && ObscuredPrefs.GetString ("gameMode") != "replay" && ObscuredPrefs.GetString ("gameMode") != "tutorial") {	
		for(int i = 0; i < selectedCards.Count; i++) {
			ReplayManager.Instance.currentReplay.turns[ReplayManager.Instance.currentReplay.turns.Count - 1].moveInput.Add(new ReplayMoveInput(selectedCards[i].x, selectedCards[i].y));
		}
	}
	
	// If the first step is the card that caught the player, the player goes back into its cell and
	// the round is lost without moving.
	if(selectedCards[0].cardState.isCardThatCaughtThePlayer) {
		cards[cardPlayer.x, cardPlayer.y] = cardPlayer;
	
		AudioController.Play ("playerDead");
		yield return new WaitForSeconds(0.4f);
		StartCoroutine(cardPlayer.cardPlayerUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.caught, false));
	
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(CoGameEnd(false));
	}
	else {
		// Per-step walk; once a step has killed the player, the remaining steps are skipped.
		bool cardReachedThatKillsPlayer = false;
	
		for(int i = 0; i < selectedCards.Count; i++) {
			if(!cardReachedThatKillsPlayer) {
				if(!selectedCards[i].cardState.hasClimbingGloves && !isDead) {
					// Trap counters are read after the trap has been played; the upgrade fires
					// while the disarmed count stands at 3, and activated traps are checked at
					// game end.
					if(selectedCards[i].GetComponent<TrapBehavior>()) {
						TrapBehavior tb = selectedCards[i].GetComponent<TrapBehavior>();
					
						if(tb.trapState == TrapBehavior.TrapState.disarmed) {
							amountOfTrapsDisarmed++;
						}
						if(tb.trapState == TrapBehavior.TrapState.activated) {
							amountOfTrapsActivated++;
						}
					
						if(amountOfTrapsDisarmed == 3) {
							EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NumbingPoison, 1);
						}
					}
				
					// Cards dealt after the exit appeared are counted, and the fifth reports an
					// upgrade.
					if(selectedCards[i].cardState.isDealedAfterExit) {
						amountOfCardsPlayedAfterExit++;
					
						if(amountOfCardsPlayedAfterExit == 5) {
							EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlindingPowder, 0);
						}
					}
					
					// An illuminated sneak with a positive selected value reports one upgrade, and
					// any sneak of 15 or more reports another.
					if(selectedCards[i].cardType == Card.CardType.Sneak) {
						if(selectedCards[i].cardState.isIlluminated)
						{
							if(selectedCards[i].cardState.selectedValue > 0)
							{
								EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NumbingPoison, 0);
							}
						}
					}
				
					if(selectedCards[i].cardType == Card.CardType.Sneak) {
						if(selectedCards[i].cardState.selectedValue >= 15) {
							EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.FocusPotion, 0);
						}
					}
				}
					
				// A contract whose thief id is 10 adds the selected value of sneak and traitor
				// cards and subtracts it for enemy cards other than free sneaks, traps and
				// traitors.
				if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10) {
					if(!selectedCards[i].cardState.hasClimbingGloves) {
						if(selectedCards[i].cardType == Card.CardType.Sneak ||
								selectedCards[i].cardType == Card.CardType.Traitor) 
						{
							gold += selectedCards[i].cardState.selectedValue;
						}
					}

					if(!selectedCards[i].cardState.hasClimbingGloves) {
						if(!selectedCards[i].cardState.isFreeSneak &&
								selectedCards[i].cardClass == Card.CardClass.Enemy &&
								selectedCards[i].cardType != Card.CardType.AlarmTrap &&
								selectedCards[i].cardType != Card.CardType.LightTrap &&
								selectedCards[i].cardType != Card.CardType.NoiseTrap &&
								selectedCards[i].cardType != Card.CardType.Traitor) 
						{
							gold -= selectedCards[i].cardState.selectedValue;
						}
					}
				}
			
				//Add gold
				if(!selectedCards[i].cardState.hasClimbingGloves) {
					if(!selectedCards[i].cardState.isShadowStepped) {
						// && binds tighter than ||, so this reads (canPickpocket and
						// isPickpocketable) or a treasure card.
						if (selectedCards[i].cardState.canPickpocket && selectedCards[i].cardState.isPickpocketable || selectedCards[i].cardType == Card.CardType.Treasure) {
							int value = selectedCards[i].cardState.selectedValue;
						
							// A contract whose thief id is 7 doubles cards flagged
							// hasDoubleGoldValue, so 6 becomes 12.
							if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID == 7) {
								if (selectedCards[i].cardState.hasDoubleGoldValue) {
									value *= 2;
								}
							}
						
							gold += value;
						
							StatisticsManager.Instance.UpdateTreasureStolen(value);
						
							stolenThisTurn += value;
						
								if (value > 0) {
								floaterManager.AddFloater("+" + value, "yellow", "black", selectedCards[i].transform.position, selectedCards[i].cardState.ID);
							}
						
							if(AudioController.GetCategoryVolume("Sound") != 0) {
								AudioController.Play ("treasure").pitch = pitches[i];
							}
						
							// Upgrade and achievement checks for this pickup run only while alive;
							// a pickpocket of 10 or more earns an achievement.
							if(!isDead) {
								if(selectedCards[i].cardType == Card.CardType.Overseer) {
									if(selectedCards[i].cardState.isFreeSneak) {
										if(selectedCards[i].cardState.canPickpocket && selectedCards[i].cardState.isPickpocketable) {
											EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NoiseArrow, 1);
										}
									}
								}
							
								if(selectedCards[i].cardUI.stateIconList.Contains (CardUI.StateIcons.blindingPowder)) {
									if(value >= 10) {
										EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlindingPowder, 1);
									}
								}
							
								if(selectedCards[i].cardType == Card.CardType.Warden) {
									if(value >= 10) {
										EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.WaterArrow, 1);
									}
								}
							
								if(selectedCards[i].cardType == Card.CardType.Treasure) {
									if(value >= 15) {
										EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RagePoison, 0);
									}
								}
							
								if (selectedCards[i].cardState.canPickpocket && selectedCards[i].cardState.isPickpocketable)
								{
									if(value >= 10) {
										HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.pickpocket);
									}
								}
							}
						
							StartCoroutine(UIUtility.CoShake(10f, 0.2f, GameAnchor.gameObject));
						
							int nextSortLayer = layerManager.GetNextHighestSortLayer() ;
							
							// One diamond per gold point, but only j from 0 to 25 spawn, so a
							// value of 40 gives 26 diamonds. Diamonds sort 50 above the next layer
							// plus the step index, with their shadow one below.
							for (int j = 0; j < value; j++) {
								if (j <= 25) {
									Debris diamond = PoolManager.Pools["Pool"].Spawn("diamond").GetComponent<Debris>();
									
									diamond.transform.parent = CardsAnchor;
									diamond.transform.position = new Vector3(UnityEngine.Random.Range(selectedCards[i].transform.position.x - 100, selectedCards[i].transform.position.x + 100),
									                                         UnityEngine.Random.Range(selectedCards[i].transform.position.y - 100, selectedCards[i].transform.position.y + 100), 0.0f);
									
									diamond.sprite.SortingOrder = nextSortLayer + 50 + i;
									diamond.shadow.SortingOrder = nextSortLayer + 50 + i - 1;
								}
							}
						}
					}
				}
			
				if(!selectedCards[i].cardState.hasClimbingGloves) {
					if(!selectedCards[i].cardState.isShadowStepped) {
						if(selectedCards[i].cardType == Card.CardType.Traitor) {
							int valueToSubstract = 0;
							
							// Gold is taken one point at a time while positive, so it never drops
							// below 0 here: with 3 gold, a traitor of 5 takes 3 and shows -3.
							for(int j = 0; j < selectedCards[i].cardState.selectedValue; j++) {
								if (gold > 0) {
									gold -= 1;
									valueToSubstract += 1;
								}
							}
							
							if(valueToSubstract > 0) {
								floaterManager.AddFloater("-" + valueToSubstract, "yellow", "black", selectedCards[i].transform.position, selectedCards[i].cardState.ID);
							}
							
							// Running total paid to traitors this round; from 20 on, every traitor
							// passed reports the upgrade again.
							amountOfTreasuresToTraitorsPayed += valueToSubstract;
							
							if(amountOfTreasuresToTraitorsPayed >= 20 && !isDead) {
								EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.GuildSymbol, 2);
							}
						
							StartCoroutine(UIUtility.CoShake(10f, 0.2f, GameAnchor.gameObject));
						}
					}
				}
			
				//Check if exit and remove card from board
				bool moveToExit = false;
			
				// Exit flag for this step only; if it is set at the last step, the player card
				// fades out.
				if(selectedCards[i].cardType == Card.CardType.Exit && !selectedCards[i].cardState.hasClimbingGloves) {
					AudioController.Play ("exit");
					moveToExit = true;
				}
			
				//Update player UI
				cardPlayer.cardPlayerUI.UpdatePlayerUI ();
			
			
				// The player's target for this step is the played card's cell, which is still its
				// position before any move.
				newXPlayer = selectedCards[i].x;
				newYPlayer = selectedCards[i].y;
			
				// Only the last step decides whether the player hides or leaves through the exit.
				if(i == selectedCards.Count - 1) {
					if(selectedCards[i].cardType == Card.CardType.Hide && !selectedCards[i].cardState.isIlluminated  && !selectedCards[i].cardState.isDisabled) {
						canHide = true;
					}
				
					if(selectedCards[i].cardType == Card.CardType.Exit && !selectedCards[i].cardState.hasClimbingGloves) {
						isExit = true;
					
						if(!isDead && selectedCards[i].cardState.isPicklocked) {
							EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Boots, 1);
						}
					}
				}
			
				// The played cell is freed before the card is removed, collected or moved back.
				cards[selectedCards[i].x, selectedCards[i].y] = empty;
			
				// Collecting a chest needs an empty inventory slot. Gold gains value times the
				// card multiplier, for example 8 x 2 = 16, while chestScore keeps the plain value
				// 8.
				if (selectedCards[i].cardType == Card.CardType.Chest && selectedCards[i].cardState.canPickup && inventoryController.CheckIfInventoryHasEmptySlot ()) {				
					int startGold = selectedCards[i].cardState.currentValue * selectedCards[i].cardState.currentCardMultiplier;
					
					gold += startGold;
					StatisticsManager.Instance.UpdateTreasureStolen(startGold);
				
					if (startGold > 0) {
						floaterManager.AddFloater("+" + startGold, "yellow", "black", selectedCards[i].transform.position, selectedCards[i].cardState.ID);
					}

					cardPlayer.cardPlayerUI.UpdatePlayerUI ();
				
					if(startGold >= 30 && !isDead) {
						EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RopeArrow, 2);
					}
				
					// The cap to 25 diamonds comes after the 30-gold check, so large chests still
					// report that upgrade.
					if(startGold > 25) {
						startGold = 25;
					}
				
					StartCoroutine(UIUtility.CoShake(10f, 0.2f, GameAnchor.gameObject));
				
					int nextSortLayer = layerManager.GetNextHighestSortLayer();
					
					for (int j = 0; j < startGold; j++) {
						Debris diamond = PoolManager.Pools["Pool"].Spawn("diamond").GetComponent<Debris>();
						
						diamond.transform.parent = CardsAnchor;
						diamond.transform.position = new Vector3(UnityEngine.Random.Range(selectedCards[i].transform.position.x - 100, selectedCards[i].transform.position.x + 100),
						                                         UnityEngine.Random.Range(selectedCards[i].transform.position.y - 100, selectedCards[i].transform.position.y + 100), 0.0f);
						
						diamond.sprite.SortingOrder = nextSortLayer + 50 + i;
						diamond.shadow.SortingOrder = nextSortLayer + 50 + i - 1;
					}
					if(AudioController.GetCategoryVolume("Sound") != 0) {
						AudioController.Play ("treasure").pitch = pitches[i];	
					}
					
					chestCollected = true;
					chestScore = selectedCards[i].cardState.currentValue;
					
					selectedCards[i].cardUI.RemoveAllStateIcons();
					
					StartCoroutine(inventoryController.CoAddCardToInventory (selectedCards[i]));
				}
				else if(selectedCards[i].cardType == Card.CardType.ShadowOil && !selectedCards[i].cardState.hasClimbingGloves && inventoryController.CheckIfInventoryHasEmptySlot ()) {
					
					// Shadow oil goes to the inventory with its played value copied into value,
					// currentValue and previewValue.
					selectedCards[i].cardUI.RemoveAllStateIcons();
					
					selectedCards[i].cardState.value = selectedCards[i].cardState.selectedValue;
					selectedCards[i].cardState.currentValue = selectedCards[i].cardState.selectedValue;
					selectedCards[i].cardState.previewValue = selectedCards[i].cardState.selectedValue;
					
					StartCoroutine(inventoryController.CoAddCardToInventory (selectedCards[i]));
					
				}
				else if(selectedCards[i].cardType != Card.CardType.Chest && !selectedCards[i].cardState.hasClimbingGloves && !selectedCards[i].cardState.isShadowStepped) {
					// Ordinary played cards leave the board. Chests that were not collected,
					// gloved cards and shadow-stepped cards fail this test and stay.
					StartCoroutine (selectedCards[i].cardUI.CoRemoveCard(0.3f));
				}
				else {
					// Kept cards shift one step back along the path: the first goes to the
					// player's start cell and later ones to the cell of the step before. Example:
					// starting at (1,2) with a path of (1,1) gloved then (1,0), the gloved card
					// moves to (1,2) and the player ends at (1,0).
					int newX = cardPlayer.x;
					int newY = cardPlayer.y;
				
					if(selectedCards[0] != selectedCards[i]) {
						newX = playedCardsList[i-1].x;
						newY = playedCardsList[i-1].y;
					}
				
					// The kept card is raised to the top layer, unhighlighted and stripped of its
					// particle, then moves after 0.2 s. Its light moves with it and switches on at
					// the new cell once the 0.3 s tween has finished.
					selectedCards[i].MoveCardToLayer(layerManager.GetNextHighestSortLayer());
					selectedCards[i].ToggleHighlight (false);
				
					if(selectedCards[i].cardUI.shadowStepParticle) {
						PoolManager.Pools["Pool"].Despawn(selectedCards[i].cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
						selectedCards[i].cardUI.shadowStepParticle = null;
					}
				
					yield return new WaitForSeconds(0.2f);
				
					HOTween.To (selectedCards[i].transform, 0.3f, "position", slots[newX, newY].position, false, EaseType.EaseInOutSine, 0.0f);
				
					if(selectedCards[i].cardState.isIlluminated && selectedCards[i].cardState.canIlluminate) {
						StartCoroutine(tableLightController.CoToggleLight(selectedCards[i].x, selectedCards[i].y, false, 0f));
						StartCoroutine(tableLightController.CoToggleLight(newX, newY, true, 0.3f));
					}
				
				
					selectedCards[i].x = newX;
					selectedCards[i].y = newY;
				
					cards[newX, newY] = selectedCards[i];
				
					// Gloves work for one pass. Shadow-stepped cards are marked so that
					// CoMoveGameBoard will not drop them this turn.
					if(selectedCards[i].cardState.hasClimbingGloves) {
						selectedCards[i].cardState.hasClimbingGloves = false;
						selectedCards[i].cardUI.RemoveStateIcon (CardUI.StateIcons.glove);
					}
				
					if(selectedCards[i].cardState.isShadowStepped) {
						selectedCards[i].cardState.wasShadowStepped = true;
					}
				}
			
				if(ObscuredPrefs.GetString ("gameMode") != "replay") {
					uiController.UpdateDeckDisplay (-1);
				}
				
				// Direction string for the trail particle: (1,2) to (1,1) gives Up.
				StartCoroutine(cardPlayer.cardPlayerUI.CoMoveParticle(GetPlayerMovementDir(oldXPlayer, oldYPlayer, newXPlayer, newYPlayer)));
				
				oldXPlayer = newXPlayer;
				oldYPlayer = newYPlayer;
			
				HOTween.To(cardPlayer.transform, 0.3f, "position", slots[newXPlayer, newYPlayer].position, false, EaseType.EaseInOutSine, 0.0f);
				AudioController.Play("step");
			
				// The player's grid cell and indexes are written only at the last step. Until then
				// cardPlayer.x and y still hold the start cell, which the kept-card branch relies
				// on.
				if(i == selectedCards.Count - 1) {
					cards[newXPlayer, newYPlayer] = cardPlayer;
					cardPlayer.x = newXPlayer;
					cardPlayer.y = newYPlayer;
				
					yield return new WaitForSeconds(0.3f);
				
					//Display player cloak when reaching exit
					if(moveToExit) {
						// Reaching the exit fades the player out. If a chest was collected,
						// levelDone plays, and outside the tutorial an end bird spawns on the game
						// anchor.
						cardPlayer.cardPlayerUI.FadeCardTo(0.0f, 0.3f, true);
						
						if(chestCollected) {
							AudioController.Play ("levelDone");
						}
						
						if(ObscuredPrefs.GetString ("gameMode") != "tutorial") {
							PoolManager.Pools["Pool"].Spawn ("endBird").transform.parent = GameAnchor;
						}
					}
				}
				
				//Move card that follow after previous card
				if(i != 0) {
					// A follower steps into the previous played card's cell when the last id it
					// follows belongs to that card and the cell has been freed.
					foreach(Card card in cards) {
						if(card != empty && card.cardState.canFollow && card.cardState.shouldFollow && !selectedCards.Contains (card)) {
							FollowBehavior follow = card.GetComponent<FollowBehavior>();
						
							if(follow.cardToFollowIDs[follow.cardToFollowIDs.Count - 1] == playedCardsList[i-1].ID) {
								if(cards[playedCardsList[i-1].x, playedCardsList[i-1].y] == empty) {
									yield return new WaitForSeconds(0.2f);
									StartCoroutine (card.cardUI.cardAnimationController.CoPlayAnimation (CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated));
									StartCoroutine(follow.CoFollow(playedCardsList[i-1].x, playedCardsList[i-1].y));
								}
							}
						}
					}
				}
			
				// 0.55 s per step paces the walk.
				yield return new WaitForSeconds(0.55f);
			
				// When the player dies mid-path and the next step is the card that caught them,
				// the player stops in its current cell and the round is lost.
				if(isDead && selectedCards[i+1].cardState.isCardThatCaughtThePlayer) {
					cardReachedThatKillsPlayer = true;
					
					cards[newXPlayer, newYPlayer] = cardPlayer;
					cardPlayer.x = newXPlayer;
					cardPlayer.y = newYPlayer;
					
					AudioController.Play ("playerDead");
					yield return new WaitForSeconds(0.4f);
					StartCoroutine(cardPlayer.cardPlayerUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.caught, false));
					
					yield return new WaitForSeconds(1f);
					StartCoroutine(CoGameEnd(false));
				}
			}
		}
	}
	
	if(!isDead) {
		if(stolenThisTurn >= 25) {
			HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.fullpockets);
		}
		
		// Leaving with currentStealth of 10 or more, or of -3 or less, each reports a cloak
		// upgrade.
		if(isExit) {
			if(currentStealth >= 10) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Cloak, 0);
			}
			
			if(currentStealth <= -3) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Cloak, 1);
			}
		}
		
		if(currentStealth >= 30) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Cloak, 2);
		}
	
		// Hiding shows the hide effect. A contract whose thief id is 10 sets gold to
		// currentStealth, and hiding with stealth at -15 or less reports an upgrade.
		if(canHide) {
			hasUsedHide = true;
		
			cardPlayer.cardPlayerUI.DisplayHideEffect();
		
			if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10) {
				gold = currentStealth;
			}
		
			if(stealth <= -15) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.ClimbingGloves, 0);
			}
		}
		
		// Drops cards into the gaps and waits. movingCards turns false at once if nothing moves,
		// because a coroutine runs up to its first yield before StartCoroutine returns.
		StartCoroutine(CoMoveGameBoard());
		
		while(movingCards) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		selectedCards.Clear();
		ClearCardStates();
		
		foreach(Card card in cards) {
			if(card != empty) {
				// Water-arrow and noise-arrow effects last one turn and are removed here.
				if(card.cardState.exstinctByWaterArrow) {
					card.cardState.exstinctByWaterArrow = false;
					card.cardUI.RemoveStateIcon(CardUI.StateIcons.exstinct);
				}
			
				if(card.cardState.turnedByNoiseArrow) {
					card.cardState.turnedByNoiseArrow = false;
					card.cardUI.RemoveStateIcon(CardUI.StateIcons.turned);
				}
			}
		}
		
		// Stealth spent during the path is committed.
		stealth = currentStealth;
		
		turn++;
		
		// A board holding only the player counts as a clear, unless the path ended on the exit.
		if(CheckRoomClear () && !isExit) {
			amountOfBoardClears++;
		
			if(amountOfBoardClears >= 3) {
				HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.boardclear);
			}
		
			// Heist ids 0 and 3 each have a board-clear upgrade from the second clear on.
			if(HeistDataManager.Instance.currentHeistID == 0 && amountOfBoardClears >= 2) {
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Boots, 0);
			}
		
			if(HeistDataManager.Instance.currentHeistID == 3 && amountOfBoardClears >= 2) {
					EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RagePoison, 2);
			}
		
			// In contracts, thief id 2 gets no stealth refill, and thief id 8 also raises every
			// inventory card by 1 with a level-up animation.
			if(ObscuredPrefs.GetString ("gameMode") == "contract") {
				if(ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID != 2) {
					if (stealth < maxStealth) {
						if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10) {
							gold = 10;
						}
				
						stealth = maxStealth;
						currentStealth = stealth;
					
						cardPlayer.cardPlayerUI.ToggleStealthWarning(false);
						cardPlayer.cardPlayerUI.UpdatePlayerUI();	
						cardPlayer.cardPlayerUI.DisplayHideEffect();
					}
				
					if(ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 8) {
						for(int i = 0; i < inventoryCards.Length; i++) {
							if(inventoryCards[i] != null) {
								inventoryCards[i].valueController.UpdateCardValue(CardValueController.ValueUpdateType.change, true);
								floaterManager.AddFloater("+1", "white", "black", inventoryCards[i].transform.position, inventoryCards[i].cardState.ID);
					
								int layer = Instance.layerManager.GetNextHighestSortLayer() ;
								tk2dSpriteAnimator levelUpAnim = PoolManager.Pools["Pool"].Spawn ("chestLevelAnim").GetComponent<tk2dSpriteAnimator>();
								levelUpAnim.transform.parent = inventoryCards[i].transform;
								levelUpAnim.transform.localPosition = new Vector3 (0, 150, 0);
								levelUpAnim.transform.localRotation = Quaternion.Euler(Vector3.zero);
								levelUpAnim.transform.localScale = Vector3.one;
					
								levelUpAnim.GetComponent<tk2dSprite>().SortingOrder = layer + 10;
								levelUpAnim.PlayFromFrame(1);
							}
						}
					}
				}
			}
			else
			{
				if (stealth < maxStealth) {
					if(ObscuredPrefs.GetString ("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 10) {
						gold = 10;
					}

					stealth = maxStealth;
					currentStealth = stealth;
					
					cardPlayer.cardPlayerUI.ToggleStealthWarning(false);
					cardPlayer.cardPlayerUI.UpdatePlayerUI();	
					cardPlayer.cardPlayerUI.DisplayHideEffect();
				}
			}
		}
		
		cardMultiplier = 1;
		uiController.UpdateMultiplierUI();	
		
		focusPotionValue = 0;
		
		// Every chest left on the board changes value by one at turn end: up in general and down
		// for a contract whose thief id is 4, taking 0.5 s per chest.
		foreach(Card card in cards) {
			if(card != null && card.cardType == Card.CardType.Chest) {
				AudioController.Play("ChestValue");
			
				HOTween.Shake(card.transform,1f,"localScale",new Vector3 (1.2f, 1.2f, 1.2f), 1f, 0.22f);
			
				if(ObscuredPrefs.GetString ("gameMode") == "contract") {
					if(ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID == 4) {
					card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.chest, false);
					floaterManager.AddFloater("-1", "purple", "black", card.transform.position, card.cardState.ID);
					}
					else {
						card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.chest, true);
						floaterManager.AddFloater("+1", "purple", "black", card.transform.position, card.cardState.ID);
					}
				}
				else {
				card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.chest, true);
				floaterManager.AddFloater("+1", "purple", "black", card.transform.position, card.cardState.ID);
				}
			
				StartCoroutine(UIUtility.CoShake(10f, 0.2f, GameAnchor.gameObject));

				int layer = Instance.layerManager.GetNextHighestSortLayer() ;
				tk2dSpriteAnimator levelUpAnim = PoolManager.Pools["Pool"].Spawn ("chestLevelAnim").GetComponent<tk2dSpriteAnimator>();
				levelUpAnim.transform.parent = card.transform;
				levelUpAnim.transform.localPosition = new Vector3 (0, 150, 0);
				levelUpAnim.transform.localRotation = Quaternion.Euler(Vector3.zero);
				levelUpAnim.transform.localScale = Vector3.one;

				levelUpAnim.GetComponent<tk2dSprite>().SortingOrder = layer + 10;
				levelUpAnim.PlayFromFrame(1);
			
				yield return new WaitForSeconds(0.5f);
			}
		}
	
		// Reaching the exit ends the round: the tutorial advances if it is at a listed step,
		// replay returns to the main scene, and any other mode calls CoGameEnd(true). Otherwise
		// the next deal starts, or the tutorial's Hide lesson advances at step 3.
		if(isExit) {
			if(ObscuredPrefs.GetString ("gameMode") == "tutorial") {
				if(CheckIfTutorialCanAdvance ()) {
					canTap = false;
					StartCoroutine(tutorialController.CoNextTutorialStep());
				}
			}
			else {
			if(ObscuredPrefs.GetString ("gameMode") != "replay") {
				StartCoroutine (CoGameEnd (true));
			}
			else
			{
				ObscuredPrefs.SetString("sceneToLoad", "MainScene");
				LoadManager.Instance.LoadScene("LoadScene");
			}
			}
		}
		else if(ObscuredPrefs.GetString ("gameMode") == "tutorial") {
			if(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Hide && tutorialController.tutorialStep == 3) {
				canTap = false;
				tutorialController.tutorialStep += 1;
				StartCoroutine(tutorialController.CoNextTutorialStep());
			}
		}
		else
		{
			if(ObscuredPrefs.GetString ("gameMode") != "replay") {
				StartCoroutine (CoDeal ());
			}
			else {
				replayController.StartCoroutine(replayController.CoReplayDealCards());
			}
		}
	}
	
	yield return null;
}

	/// <summary>
	/// Ends the round as a win when only the player remains, and otherwise deals again.
	/// </summary>
	private IEnumerator CoCheckIfGameEnd()
	{
		bool gameEnd = true;

		for (int y = height - 1; y >= 0; y--) {
			for (int x = width - 1; x >= 0; x--) {
			
				if (cards [x, y] != cardPlayer) {
					if (cards [x, y] != empty) {
						gameEnd = false;
					}
				}
			}
		}

		if (gameEnd) {
			StartCoroutine (CoGameEnd(true));
		} else {
			StartCoroutine (CoDeal());
		}

		yield return null;
	}

/// <summary>
/// Drops the card at (x, y) by offset rows. It tweens the card to the target slot, moves its light,
/// and rewrites its y and both grid cells, then plays the deal effect and a sound after 0.3 s.
/// </summary>
private IEnumerator CoMoveCard(int x, int y, int offset)
{
	HOTween.To(cards[x, y].transform,0.3f, "position", slots[x, y + offset].position , false, EaseType.EaseInQuad, 0.0f);
	
	if (cards [x, y].cardState.canIlluminate && cards [x, y].cardState.isIlluminated) {
		StartCoroutine (tableLightController.CoToggleLight (x, y, false, 0.0f));
	}
	
	cards[x, y].y = y + offset;
	Card temp = cards[x, y];
	cards[x, y] = empty;
	cards[x, y + offset] = temp;
	
	if (cards [x, y + offset].cardState.canIlluminate && cards [x, y + offset].cardState.isIlluminated) {
		StartCoroutine (tableLightController.CoToggleLight (x, y + offset, true, 0.3f));
	}
	
	StartCoroutine (CardUIUtility.CoDealCard(temp));
	
	yield return new WaitForSeconds(0.3f);

	AudioController.Play("cardSelection");
}

	/// <summary>
	/// Clears the per-turn state of every card on the board; inventory cards are left alone.
	/// </summary>
	public void ClearCardStates()
	{
		for(int y = height - 1; y >= 0; y--) {
			for(int x = width - 1; x >= 0; x--) {
				if(cards[x, y] != empty) {
					cards[x, y].cardState.ClearCardState();
				}
			}
		}
	}

	/// <summary>
	/// True when every cell is either empty or holds the player.
	/// </summary>
	bool CheckRoomClear()
	{
		bool roomClear = true;
	
		for(int y = height - 1; y >= 0; y--) {
			for(int x = width - 1; x >= 0; x--) {
				if(cards[x, y] != empty) {
					if(cards[x, y] != cardPlayer) {
						roomClear = false;	 
					}
				}
			}
		}

		return roomClear;
	}

/// <summary>
/// Animates every board and inventory card out, 0.2 s apart, and waits until the pools no longer
/// report any of them as spawned. It then empties the board and inventory. With removeChest false,
/// a chest in the inventory stays both on screen and in its slot.
/// </summary>
private IEnumerator CoRemoveCards(bool removeChest = false)
{
	List<Card> cardsToDespawn = new List<Card> ();
	
	foreach (Card card in cards)
	{
		if (card != empty)
		{
			if (card.cardType != Card.CardType.Player)
			{
				cardsToDespawn.Add (card);
				
				StartCoroutine (card.cardUI.CoRemoveCard (0.3f));
				if (card.cardState.canIlluminate && card.cardState.isIlluminated)
				{
					StartCoroutine (tableLightController.CoToggleLight (card.x, card.y, false, 0.0f));
				}
				yield return new WaitForSeconds (0.2f);
			}
			else
			{
				cardsToDespawn.Add (card);
				
				StartCoroutine (card.cardPlayerUI.CoRemoveCard (0.3f));
				
				yield return new WaitForSeconds (0.2f);
			}
		}
	}
	
	foreach (Card card in inventoryCards)
	{
		if (card != empty)
		{
			if (removeChest)
			{
				cardsToDespawn.Add (card);
				
				StartCoroutine (card.cardUI.CoRemoveCard (0.3f));
				yield return new WaitForSeconds (0.2f);
			}
			else
			{
				if (card.cardType != Card.CardType.Chest)
				{
					cardsToDespawn.Add (card);
					
					StartCoroutine (card.cardUI.CoRemoveCard (0.3f));
					yield return new WaitForSeconds (0.2f);
				}
			}
		}
	}

	bool allCardsDespawned = false;
	
	// Polls once per frame, checking chests against ChestPool and everything else against Pool; a
	// destroyed card compares equal to null and is skipped.
	while (!allCardsDespawned)
	{
		allCardsDespawned = true;
		
		foreach (Card card in cardsToDespawn)
		{
			if (card != null)
			{
				if (card.cardType == Card.CardType.Chest)
				{
					if (PoolManager.Pools ["ChestPool"].IsSpawned (card.transform))
					{
						allCardsDespawned = false;
					}
				}
				else
				{
					if (PoolManager.Pools ["Pool"].IsSpawned (card.transform))
					{
						allCardsDespawned = false;
					}
				}
			}
		}
		
		yield return null;
	}
	
	for (int y = 0; y < 3; y++)
	{
		for (int x = 0; x < 3; x++)
		{
			cards [x, y] = empty;
		}
	}
	
	for(int i = 0; i < 3; i++)
	{
		if (inventoryCards [i] != empty)
		{
			if(inventoryCards[i].cardType == Card.CardType.Chest)
			{
				if(removeChest)
				{
					inventoryCards[i] = empty;
				}
			}
			else
			{
				inventoryCards[i] = empty;
			}
		}
	}
	
	removingCardsDone = true;
}

/// <summary>
/// Texture cleanup runs only when removeAnimations is true, while unused assets are unloaded every
/// time; unloadDone flips after 0.1 s.
/// </summary>
private IEnumerator CoUnloadAssets(bool removeAnimations = false)
{
	if(removeAnimations) {
		TextureManager.Instance.Clean();
	}

	Resources.UnloadUnusedAssets();
	yield return new WaitForSeconds (0.1f);
	
	unloadDone = true;
}

/// <summary>
/// Gravity pass, scanning from the largest y upwards and from right to left. Each card that is not
/// the player, not following and not shadow stepped last turn drops two rows when both cells below
/// are free, else one row when the next cell is free. A card at y 0 over two empty cells moves to y
/// 2, a card in row height-2 can drop only one, and the bottom row never moves.
/// </summary>
public IEnumerator CoMoveGameBoard()
{
	movingCards = true;
	
	for (int y = height - 1; y >= 0; y--) {
		for (int x = width - 1; x >= 0; x--) {
			if(cards[x, y] != cardPlayer && cards[x, y] != empty) {
				// Followers keep their cell during this pass and have shouldFollow cleared for the
				// next turn.
				if(!cards[x, y].cardState.shouldFollow && !cards[x, y].cardState.wasShadowStepped) {
				//moves cards with 1 or 2 tiles, or none
					if(y + 1 < height && y + 2 < height)  {
						if(cards[x, y + 1] == empty && cards[x, y + 2] == empty) {
							StartCoroutine(CoMoveCard(x, y, 2));
							// Lower cards move first, and CoMoveCard updates the grid before its
							// first yield, so the cells they vacate are already free when the rows
							// above are checked.
							yield return new WaitForSeconds(0.2f);
						}
						else if(cards[x, y + 1] == empty) {
							StartCoroutine(CoMoveCard(x, y, 1));
							yield return new WaitForSeconds(0.2f);
						}
					}
					else if(y + 1 < height && y + 2 >= height && cards[x, y + 1] == empty) {
						StartCoroutine(CoMoveCard(x, y, 1));
						yield return new WaitForSeconds(0.2f);
					}
				}
				else {
					cards[x, y].cardState.shouldFollow = false;
				}
			}
		}
	}
	
	movingCards = false;
}

/// <summary>
/// Finishes the round. It stops the themes, logs analytics and clears the saved-game flag except in
/// daily mode, then reports win upgrades, updates the daily streak and updates normal-mode
/// highscores. Finally it removes the cards, destroys the pools and sprite collections, unloads
/// assets and shows the result menu.
/// </summary>
public IEnumerator CoGameEnd(bool win)
{
	if (AudioController.IsPlaying ("gameTheme")) {
		AudioController.Stop ("gameTheme", 1f);
	}
	
	if (AudioController.IsPlaying ("gameThemeEnd")) {
		AudioController.Stop ("gameThemeEnd", 1f);
	}
	
	if(AudioController.IsPlaying ("gameThemeContract")) {
		AudioController.Stop ("gameThemeContract", 1f);
	}
	
	canTap = false;
	gameEnd = true;
	
	GameAnalytics.NewDesignEvent("game:end:" + ObscuredPrefs.GetString ("gameMode"));
	
	// Outcome events append win or lost to the mode, for example game:end:contract:win.
	if(win) {
		GameAnalytics.NewDesignEvent("game:end:" + ObscuredPrefs.GetString ("gameMode") + ":win");
	}
	else {
		GameAnalytics.NewDesignEvent("game:end:" + ObscuredPrefs.GetString ("gameMode") + ":lost");
	}
	
	if(ObscuredPrefs.GetString ("gameMode") == "normal") {
		if(win) {
			GameAnalytics.NewDesignEvent("game:end:normal:" + HeistDataManager.Instance.GetCurrentHeist() + ":win");
		}
		else {
			GameAnalytics.NewDesignEvent("game:end:normal:" + HeistDataManager.Instance.GetCurrentHeist() + ":lost");
		}
	}
	
	if(ObscuredPrefs.GetString ("gameMode") != "daily") {
		ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString ("gameMode") + HeistDataManager.Instance.currentHeistID, false);
		ObscuredPrefs.SetBool("gameActive", false);
		ObscuredPrefs.Save();
	}
	
	bool newHighscore = false;
	
	// Win-only upgrades. Daily wins also extend dailysWonInARow and report an upgrade from 3 in a
	// row, while a daily loss resets the streak to 0.
	if(win) {
		if(!hasUsedHide) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NoiseArrow, 0);
		}
	
		if(HeistDataManager.Instance.currentHeistID == 1 && string.IsNullOrEmpty(ObscuredPrefs.GetString("selectedEquipmentCards"))) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.WaterArrow, 0);
		}
	
		//If player activate 3 traps then report upgrade complete for blackjack lvl 3
		if(amountOfTrapsActivated >= 3) {
			EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlackJack, 2);
		}
	
			if(ObscuredPrefs.GetString ("gameMode") == "daily") {
				if(chestScore >= 6) {
					EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.RagePoison, 1);
				}
		
				ObscuredPrefs.SetInt ("dailysWonInARow", ObscuredPrefs.GetInt ("dailysWonInARow") + 1);
				ObscuredPrefs.Save ();
		
				if(ObscuredPrefs.GetInt ("dailysWonInARow") >= 3) {
					EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.ClimbingGloves, 1);
				}
		
				if(gold >= 65) {
					EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.GuildSymbol, 0);
				}
			}
		}
	else {
		if(ObscuredPrefs.GetString ("gameMode") == "daily") {
			ObscuredPrefs.SetInt ("dailysWonInARow", 0);
			ObscuredPrefs.Save ();
		}
	}

		// A round counts as won only when it ended at the exit with the chest collected;
		// highscores update only in normal mode and only when beaten.
		if (win) {
			if (chestCollected) {
				if(ObscuredPrefs.GetString ("gameMode") == "normal") {
					Heist heist = HeistDataManager.Instance.GetCurrentHeist();
				
					// Stored highscores are strings and must parse as integers.
					int currentHighscore = int.Parse (heist.highscore);
					int currentHighscoreChest = int.Parse (heist.highscoreChest);
				
					if(gold > currentHighscore) {
						heist.highscore = gold.ToString ();
						newHighscore = true;
					}
				
					if(chestScore > currentHighscoreChest) {
						heist.highscoreChest = chestScore.ToString ();
					}
				}
			
				hasWon = true;
			} else {
				hasWon = false;
			}
		} else {
			hasWon = false;
		}
		
	HeistDataManager.Instance.Save();
	
	removingCardsDone = false;
	
	// A win keeps the collected chest in the inventory while every other card is removed.
	if(hasWon) {
		StartCoroutine (CoRemoveCards(false));
	}
	else {
		StartCoroutine (CoRemoveCards(true));
	}
	
	while(!removingCardsDone) {
		yield return null;
	}
	
	// The pools are destroyed here; CoRestart instantiates the prefabs again when currentGamePool
	// or currentAnimationPool is null.
	PoolManager.Pools.Destroy ("Pool");
	PoolManager.Pools.Destroy ("AnimationPool");
	
	currentGamePool = null;
	currentAnimationPool = null;
	
	// The sprite collections and static prefab are destroyed and set to null, so
	// SpawnStaticCardPrefab loads fresh ones next time.
	if(cardEquipmentCollection != null) {
		Destroy (cardEquipmentCollection.gameObject);
	}
		
	if(cardCollection != null) {
		Destroy (cardCollection.gameObject);
	}
	
	if(staticPrefab != null) {
		Destroy (staticPrefab.gameObject);
	}
	
	cardEquipmentCollection = null;
	cardCollection = null;
	staticPrefab = null;
	unloadDone = false;
	
	// This unload also cleans textures.
	StartCoroutine(CoUnloadAssets (true));
	
	while(!unloadDone) {
		yield return null;
	}
	
	// The result menu is loaded from Resources, parented to the game anchor at local y 500, and
	// set up with the round's outcome.
	GameObject resMenu = Instantiate (Resources.Load ("ResultMenu")) as GameObject;
	resultMenuController = resMenu.GetComponent<ResultMenuController>();
	
	resultMenuController.transform.parent = GameAnchor;
	resultMenuController.transform.localPosition = new Vector3 (0, 500, 0);

	StartCoroutine(resultMenuController.CoSetup(hasWon, isDead, chestCollected, chestScore, gold, inventoryController.equipmentCardsUsedString, newHighscore));
}

/// <summary>
/// Lazily loads the card sprite collection and the static card image, and parks the image at x
/// 2000. It then registers the image as a prefab pool in Pool with one preloaded instance, so Pool
/// must already exist.
/// </summary>
void SpawnStaticCardPrefab()
{
	if (cardCollection == null) {
		cardCollection = Instantiate(Resources.Load ("collectionCard", typeof(tk2dSpriteCollectionData)) ) as tk2dSpriteCollectionData;
	}
		
	if (staticPrefab == null) {
		staticPrefab = Instantiate(Resources.Load ("StaticCardImage")) as GameObject;
		staticPrefab.name = "StaticCardImage";
		staticPrefab.transform.localPosition = new Vector3(2000f, 0f, 0f);
	}
		
	PrefabPool prefabPool = new PrefabPool(staticPrefab.transform);
	prefabPool.preloadAmount = 1;
	PoolManager.Pools["Pool"].CreatePrefabPool(prefabPool);
}

	/// <summary>
	/// Returns true at the final step of eight tutorial lessons; for five of them it also advances
	/// tutorialStep first. Sneak at step 3 returns true with the step now 4, while HowToMove at
	/// step 6 returns true with the step unchanged.
	/// </summary>
	bool CheckIfTutorialCanAdvance()
	{
		bool canAdvance = false;

		if((tutorialController.tutorialLesson == TutorialController.TutorialLesson.HowToMove && tutorialController.tutorialStep == 6) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && tutorialController.tutorialStep == 6) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Sneak && tutorialController.tutorialStep == 3) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Light && tutorialController.tutorialStep == 6) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && tutorialController.tutorialStep == 13) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && tutorialController.tutorialStep == 8) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Gold && tutorialController.tutorialStep == 6) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Chest && tutorialController.tutorialStep == 9)) {
			canAdvance = true;
		}

		if((tutorialController.tutorialLesson == TutorialController.TutorialLesson.Sneak && tutorialController.tutorialStep == 3) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && tutorialController.tutorialStep == 13) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && tutorialController.tutorialStep == 8) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Gold && tutorialController.tutorialStep == 6) ||
				(tutorialController.tutorialLesson == TutorialController.TutorialLesson.Chest && tutorialController.tutorialStep == 9)) {
			tutorialController.tutorialStep += 1;
		}

		return canAdvance;
	}

	/// <summary>
	/// Maps one grid step to a direction name, with y growing downward: (1,1) to (2,2) gives
	/// DownRight and (1,1) to (1,0) gives Up. A non-adjacent or unchanged cell gives Empty.
	/// </summary>
	private string GetPlayerMovementDir(int x, int y, int newX, int newY)
	{
		if(y == newY && x + 1 == newX) {
			return "Right";
		}
		else if(y == newY && x - 1 == newX) {
			return "Left";
		}
		else if(x == newX && y - 1 == newY) {
			return "Up";
		}
		else if(x == newX && y + 1 == newY) {
			return "Down";
		}
		else if(x + 1 == newX && y + 1 == newY) {
			return "DownRight";
		}
		else if(x - 1 == newX && y + 1 == newY) {
			return "DownLeft";
		}
		else if(x + 1 == newX && y - 1 == newY) {
			return "UpRight";
		}
		else if(x - 1 == newX && y - 1 == newY) {
			return "UpLeft";
		}
		else {
			return "Empty";
		}
	}
}
