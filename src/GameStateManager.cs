/*
 * Saves and loads one in-progress heist as JSON. SaveGameState builds a fresh GameState from the
 * live GameController: its counters, deck lists, inventory slots, the player card and every other
 * board card. It serializes that with Json.NET and writes it through ObscuredPrefs under a key
 * made from the stored game mode and the current heist ID. RestoreGameState reads that key back
 * into the gameState field, which GameStateCreator then applies to the scene. Booleans are stored
 * as their ToString text so the reader can turn them back with bool.Parse, and the nested classes
 * are the plain data shapes Json.NET writes and reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameStateManager : MonoBehaviour {

    public GameState gameState;

    public static GameStateManager Instance {
        get;
        private set;
    }

    /// <summary>
    /// Keeps one instance across scene loads: a second copy destroys its own GameObject and returns
    /// before it can claim Instance.
    /// </summary>
    void Start() {
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Clears the static reference only when the destroyed object is the registered one, so
    /// destroying a duplicate leaves the live instance in place.
    /// </summary>
    void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    public void SaveGameState() {

        // Starts from a new GameState each time, so nothing from an earlier save or restore
        // carries into this one.
        gameState = new GameState();
        GameController gC = GameController.Instance.GetComponent<GameController>();
        // Saving game data:
        gameState.gameData.gold = gC.gold;
        gameState.gameData.chestScore = gC.chestScore;
        gameState.gameData.chestCollected = gC.chestCollected.ToString();
        gameState.gameData.currentStealth = gC.currentStealth;
        gameState.gameData.stealth = gC.stealth;
        gameState.gameData.focusPotionValue = gC.focusPotionValue;
        gameState.gameData.turn = gC.turn;

        // Saving deck data:
        gameState.deckData.chestHasSpawned = gC.deckCreator.chestHasSpawned.ToString();
        gameState.deckData.totalDeckSize = gC.deckCreator.totalDeckSize;
        gameState.deckData.exitHasSpawned = gC.deckCreator.exitHasSpawned.ToString();

        gameState.deckData.enemies = new List<string>(gC.deckCreator.enemies);
        gameState.deckData.obstacles = new List<string>(gC.deckCreator.obstacles);
        gameState.deckData.torches = new List<string>(gC.deckCreator.torches);
        gameState.deckData.sneaks = new List<string>(gC.deckCreator.sneaks);
        gameState.deckData.hides = new List<string>(gC.deckCreator.hides);
        gameState.deckData.treasures = new List<string>(gC.deckCreator.treasures);

        gameState.inventoryData.equipmentCardsUsedString = gC.inventoryController.equipmentCardsUsedString;
        // Writes one Slot per inventory position in array order, so slot indexes match
        // inventoryCards indexes. An empty position becomes hasCard "false" with type and class
        // "empty" and value 0.
        for (int i = 0; i < gC.inventoryCards.Length; i++) {
            if (gC.inventoryCards[i] != null) {
                Card card = gC.inventoryCards[i];
                int cardValue = 0;
                cardValue = card.cardState.currentValue;
                gameState.inventoryData.slot.Add(new Slot("true", card.cardType.ToString(), card.cardClass.ToString(), cardValue));
            }
            else {
                gameState.inventoryData.slot.Add(new Slot("false", "empty", "empty", 0));
            }
        }

        // Saving player data:
        Card c;
        Card[,] cards = gC.cards;
        int cardsarray_a = cards.GetLength(0);
        int cardsarray_b = cards.GetLength(1);
        // Walks every board cell: the Player card fills playerData, and each other card becomes
        // one CardData entry. If more than one Player card were on the board, the last one visited
        // would decide playerData.
        for (int a = 0; a < cardsarray_a; a++) {
            for (int b = 0; b < cardsarray_b; b++) {
                c = cards[a, b];
                if (c.cardType == Card.CardType.Player) {
                    gameState.playerData.x = c.x;
                    gameState.playerData.y = c.y;

                    gameState.playerData.silentBootsActive = c.cardState.silentBootsActive.ToString();
                    gameState.playerData.amountOfSilentSteps = c.cardState.amountOfSilentSteps;
                    gameState.playerData.currentSilentSteps = c.cardState.currentSilentSteps;
                    
                }
                else {
                    CardData cardData = new CardData();
                    cardData.cardType = c.cardType.ToString();
                    cardData.cardClass = c.cardClass.ToString();
                    cardData.x = c.x;
                    cardData.y = c.y;

                    cardData.canIlluminate = c.cardState.canIlluminate.ToString();
                    cardData.isIlluminated = c.cardState.isIlluminated.ToString();
                    cardData.hasClimbingGloves = c.cardState.hasClimbingGloves.ToString();
                    cardData.turnedByNoiseArrow = c.cardState.turnedByNoiseArrow.ToString();
                    cardData.exstinctByWaterArrow = c.cardState.exstinctByWaterArrow.ToString();
                    cardData.ragePoisonValue = c.cardState.ragePoisonValue;
                    // This writes value 1 onto the live card as well as into the stored data. It
                    // happens for a lit light source that is not extinguished, whose currentValue
                    // is 1 but whose base value is 0.
                    if ((c.cardState.canIlluminate == true)
                    && (c.cardState.isIlluminated == true) 
                    && (c.cardState.exstinctByWaterArrow == false)
                    && (c.cardState.currentValue == 1)
                    && (c.cardState.value == 0)) {
                        // If torches are in initial state, we don't want to store a "+1" due to light emmiting according to the game state.
                        c.cardState.value = 1;
                    }

                    // Only these five enemy types record looking data, read from their
                    // LookingBehavior component as the string of each direction. All other cards
                    // get isEnemyThatCanLook "false" and an empty direction list.
                    if ((c.cardType == Card.CardType.Guard) || (c.cardType == Card.CardType.Warden) || (c.cardType == Card.CardType.Overseer) || (c.cardType == Card.CardType.Dog) || (c.cardType == Card.CardType.Owl)) {    
                        cardData.isEnemyThatCanLook = "true";
                        cardData.canLook = c.cardState.canLook.ToString();
                        cardData.amountOfLookingDirs = c.cardState.amountOfLookingDirs;
                        LookingBehavior lB = c.GetComponent<LookingBehavior>();
                        for (int i = 0; i < lB.currentLookingDirs.Count; i++) {
                            cardData.currentLookingDirs.Add(lB.currentLookingDirs[i].ToString());
                        }
                    }
                    else {
                        cardData.isEnemyThatCanLook = "false";
                    }

                    // currentLockpickDir keeps its default 0 for cards without a lock.
                    if (c.cardState.hasLock) {
                        DoorBehavior dB = c.GetComponent<DoorBehavior>();
                        cardData.currentLockpickDir = (int)dB.currentLockpickDir;
                    }

                    // Removes the dog buff from the saved value; for example, a buffed card with
                    // value 4 is stored as 3.
                    if (c.cardState.isBuffedByDog) {
                        cardData.value = c.cardState.value - 1;
                    }
                    else {
                        cardData.value = c.cardState.value;
                    }
                    gameState.cardData.Add(cardData);
                }
            }
        }

        // Key example: with game mode text M and heist ID 7, the state goes to "gameStateM7" and
        // the flag to "hasGameStateM7". lastHeistID and gameActive are written as well, and Save
        // flushes all of them.
        string jsonData = JsonConvert.SerializeObject(gameState);
        ObscuredPrefs.SetString("gameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, jsonData);
        ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, true);
        ObscuredPrefs.SetInt("lastHeistID", HeistDataManager.Instance.currentHeistID);
        ObscuredPrefs.SetBool("gameActive", true);
        ObscuredPrefs.Save();
    }

    public void RestoreGameState() {

        // Loads only when the matching has-state flag is set. Otherwise gameState keeps whatever
        // it held before, and GameStateCreator reads it anyway.
        if (ObscuredPrefs.GetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID) == true) {
            string loadGame = ObscuredPrefs.GetString("gameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID);
            gameState = JsonConvert.DeserializeObject<GameState>(loadGame);
        }
        
    }

    /// <summary>
    /// Root object written to JSON; its constructor creates every section, so a new state never has
    /// null parts.
    /// </summary>
    public class GameState {

        public GameData gameData { get; set; }
        public DeckData deckData { get; set; }
        public InventoryData inventoryData { get; set; }
        public PlayerData playerData { get; set; }
        public List<CardData> cardData { get; set; }

        public GameState() {
            gameData = new GameData();
            deckData = new DeckData();
            inventoryData = new InventoryData();
            playerData = new PlayerData();
            cardData = new List<CardData>();
        }

    }

    public class GameData {
    
        public int gold { get; set; }
        public int chestScore { get; set; }
        /// <summary>
        /// Holds bool.ToString text ("True" or "False"), which GameStateCreator parses back with
        /// bool.Parse.
        /// </summary>
        public string chestCollected { get; set; }
        public int currentStealth { get; set; }
        public int stealth { get; set; }
        public int focusPotionValue { get; set; }
        public int turn { get; set; }
                
    }

    public class DeckData {

        public string chestHasSpawned { get; set; }
        public string exitHasSpawned { get; set; }
        public int totalDeckSize { get; set; }

        public List<string> enemies { get; set; }
        public List<string> torches { get; set; }
        public List<string> obstacles { get; set; }
        public List<string> sneaks { get; set; }
        public List<string> hides { get; set; }
        public List<string> treasures { get; set; }

        public DeckData() {
            enemies = new List<string>();
            torches = new List<string>();
            obstacles = new List<string>();
            sneaks = new List<string>();
            hides = new List<string>();
            treasures = new List<string>();
        }
    }   

    /// <summary>
    /// One inventory position. hasCard is written as lowercase "true" or "false" text, and value is
    /// the card's currentValue.
    /// </summary>
    public class Slot {

        public string hasCard { get; set; }
        public string cardType { get; set; }
        public string cardClass { get; set; }
        public int value { get; set; }

        public Slot(string hC, string cT, string cC, int v) {
            this.hasCard = hC;
            this.cardType = cT;
            this.cardClass = cC;
            this.value = v;
        }
    }

    public class InventoryData {

        public string equipmentCardsUsedString { get; set; }
        public List<Slot> slot { get; set; }

        public InventoryData() {
            slot = new List<Slot>();
        }
    }

    /// <summary>
    /// Position and silent-boots state of the Player card; silentBootsActive is bool.ToString text.
    /// </summary>
    public class PlayerData {
        public int x { get; set; }
        public int y { get; set; }

        public string silentBootsActive { get; set; }
        public int currentSilentSteps { get; set; }
        public int amountOfSilentSteps { get; set; }
    }

    /// <summary>
    /// One non-player board card. The look fields are filled only for the enemy types listed in
    /// SaveGameState, and value has any dog buff removed.
    /// </summary>
    public class CardData {

        public string cardType { get; set; }
        public string cardClass { get; set; }

        public int x { get; set; }
        public int y { get; set; }
        public int value { get; set; }

        public string canIlluminate { get; set; }
        public string isIlluminated { get; set; }
        public string hasClimbingGloves { get; set; }
        public string turnedByNoiseArrow { get; set; }
        public string exstinctByWaterArrow { get; set; }
        public int ragePoisonValue { get; set; }
        public string isEnemyThatCanLook { get; set; }
        public string canLook { get; set; }
        public int amountOfLookingDirs { get; set; }
        public int currentLockpickDir { get; set; }
        public List<string> currentLookingDirs { get; set; }

        public CardData() {
            currentLookingDirs = new List<string>();
        }
    }

}
