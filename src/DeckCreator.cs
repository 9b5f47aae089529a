/*
 * Builds a card deck for a grid board and deals cards into its empty cells. On the first
 * GetNextCards call it loads the deck into six category lists of "value/type" strings: from a
 * pref-stored JSON deck in daily and contract mode, or from the deckJson asset for heists. Each
 * later call counts what the board already shows, then fills every empty cell using a priority of
 * exit, chest, enemy, sneak or hide, torch, then treasure or obstacle. The fill takes cards from
 * the front of the lists and falls back to generated cards once the lists run dry. In daily mode
 * every random choice also draws from seededRand, so the order of those calls fixes the daily
 * layout.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Sample;
using Newtonsoft.Json;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class DeckCreator : MonoBehaviour {

    /// <summary>
    /// Each category list holds "value/type" strings such as "1/Guard". Index 0 is the next card
    /// drawn, and MoveCardBackToDeck appends to the end.
    /// </summary>
    public List<string> enemies = new List<string>();
    public List<string> torches = new List<string>();
    public List<string> obstacles = new List<string>();
    public List<string> sneaks = new List<string>();
    public List<string> hides = new List<string>();
    public List<string> treasures = new List<string>();

    /// <summary>
    /// Source JSON for CreateDeckForHeist. It holds a "decks" array whose entries have an ID and
    /// enemy, obstacle, skill and treasure arrays.
    /// </summary>
    public TextAsset deckJson;

    /// <summary>
    /// Rebuilt at the end of deck creation from all six categories. Card draws read the category
    /// lists, not this list.
    /// </summary>
    public List<string> deck = new List<string>();

    /// <summary>
    /// Set once when the deck is built. GetNextCards compares it with the live GetDeckSize to
    /// decide when the chest appears.
    /// </summary>
    public int totalDeckSize = 0;
    /// <summary>
    /// Board tallies. GetCurrentBoard resets them at the start of each GetNextCards call, and
    /// UpdateBoard raises them as cards are chosen in that call.
    /// </summary>
    public int amountOfEnemiesOnBoard = 0;
    public int amountOfTorchesOnBoard = 0;
    public int amountOfWardenOnBoard = 0;
    public int amountOfObstaclesOnBoard = 0;
    public int amountOfSneaksOnBoard = 0;
    public int amountOfHidesOnBoard = 0;
    public int amountOfTreasuresOnBoard = 0;
    /// <summary>
    /// Guards the one-time deck build in GetNextCards. Clear sets it back to false so the next call
    /// rebuilds.
    /// </summary>
    public bool deckCreated = false;
    /// <summary>
    /// One-shot flags: each of the chest and the exit is dealt once, unless MoveCardBackToDeck
    /// returns it and clears its flag.
    /// </summary>
    public bool chestHasSpawned = false;
    public bool exitHasSpawned = false;
    /// <summary>
    /// Only created by Awake in daily mode. Every use in this class sits behind a daily-mode check.
    /// </summary>
    public System.Random seededRand;


    private static System.Collections.Generic.Dictionary<string, int> me;


    /// <summary>
    /// Resets the flags and the six category lists so the next GetNextCards rebuilds from prefs.
    /// The board counters, the deck list and seededRand are left as they are, so a rebuilt daily
    /// deck continues the existing seeded sequence instead of restarting it.
    /// </summary>
    public void Clear()
    {
        deckCreated = false;
        chestHasSpawned = false;
        exitHasSpawned = false;
        totalDeckSize = 0;

        enemies.Clear();
        torches.Clear();
        obstacles.Clear();
        sneaks.Clear();
        hides.Clear();
        treasures.Clear();
    }

    /// <summary>
    /// Puts a card from the board back at the end of its category, so it is drawn after every card
    /// already waiting there. Chest and Exit are not stored; their spawn flag is cleared so they
    /// can be dealt again. Types not matched by any branch are dropped.
    /// </summary>
    public void MoveCardBackToDeck(Card card)
    {
        // Checked first, so any card with canLook goes to enemies whatever its type.
        if (card.cardState.canLook)
        {
            enemies.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Torch)
        {
            torches.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Treasure)
        {
            treasures.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Sneak)
        {
            sneaks.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Hide)
        {
            hides.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Door)
        {
            obstacles.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
        else if (card.cardType == Card.CardType.Chest)
        {
            // Clearing the flag lets GetNextCards deal the chest again once the half-deck
            // condition holds.
            chestHasSpawned = false;
        }
        else if (card.cardType == Card.CardType.Exit)
        {
            exitHasSpawned = false;
        }
        else if (card.cardType == Card.CardType.ShadowOil)
        {
            treasures.Add(card.cardState.value + "/" + card.cardType.ToString());
        }
    }

    /// <summary>
    /// Sum of the six category lists, returned as text; callers parse it back with int.Parse.
    /// </summary>
    public string GetDeckSize()
    {
        return (enemies.Count + torches.Count + obstacles.Count + sneaks.Count + hides.Count + treasures.Count).ToString();
    }

    /// <summary>
    /// Builds a new list by repeatedly taking a random index out of aList, so aList is left empty.
    /// Callers must assign the result back. Example: [A,B,C] with picks 1,0,0 yields [B,A,C].
    /// </summary>
    private List<string> ShuffleList(List<string> aList)
    {
        List<string> tempList = new List<string>();

        while (aList.Count > 0)
        {
            // Unity's generator is called even in daily mode and then overwritten, so the seeded
            // sequence advances by exactly one Next per card moved.
            int random = UnityEngine.Random.Range(0, aList.Count);
            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                random = seededRand.Next(0, aList.Count);
            }
            tempList.Add(aList[random]);
            aList.RemoveAt(random);
        }
        return tempList;
    }

    /// <summary>
    /// Returns value/type repeated amount times and joined by commas, e.g. ("Guard",1,3) gives
    /// "1/Guard,1/Guard,1/Guard", which callers Split back into three entries. With amount 0 the
    /// result is the empty string, and Split turns that into a single empty entry.
    /// </summary>
    private string GetStringForType(string type, int value, int amount, bool endOfString)
    {
        string currentString = string.Empty;

        // The last copy is written without a trailing comma so Split(',') does not yield an extra
        // empty entry.
        for (int i = 0; i < amount; i++)
        {

            if (i == amount - 1)
            {
                 currentString += value + "/" + type; 
            }
            else 
            {
                 currentString += value + "/" + type + ",";
            }
        }

        return currentString;
    }

    /// <summary>
    /// Creates the seeded generator only when the stored game mode is daily. All daily randomness
    /// depends on the stored fixedDailyTime, not on the current clock.
    /// </summary>
    void Awake()
    {
        if(ObscuredPrefs.GetString("gameMode") == "daily") {
          
            DateTime dt =  Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
            // Year, month and day are written as unpadded decimal text, joined and parsed as one
            // int, so every run with the same stored date gets the same seed.
            var seed = int.Parse(dt.Year.ToString() + dt.Month.ToString() + dt.Day.ToString());

            seededRand = new System.Random(seed);
        }
    }

    /// <summary>
    /// Deserializes the stored JSON with Newtonsoft and fills the category lists. Amount and value
    /// arrive as strings and go through int.Parse, which throws on non-numeric text. Each category
    /// is shuffled after it is filled, and the draws stay reproducible in daily mode because
    /// ShuffleList uses seededRand there.
    /// </summary>
    private void CreateDeckFormSeededDeck(string json)
    {
        SeededDeckObj deckObj = JsonConvert.DeserializeObject<SeededDeckObj>(json);
        SeededDeck seededDeck = deckObj.seededDeck;

        for (int i = 0; i < seededDeck.enemyCards.Count; i++)
        {        
            // Skipping zero amounts avoids the single empty entry GetStringForType plus Split
            // would add.
            if(int.Parse(seededDeck.enemyCards[i].amount) > 0) 
            {
                // Warden enemy entries are routed into torches and share its draw pile.
                if(seededDeck.enemyCards[i].type == "Warden") 
                {
                    torches.AddRange(GetStringForType(seededDeck.enemyCards[i].type, int.Parse(seededDeck.enemyCards[i].value), int.Parse(seededDeck.enemyCards[i].amount), true).Split(',').ToList());
                }
                else 
                { 
                    enemies.AddRange(GetStringForType(seededDeck.enemyCards[i].type, int.Parse(seededDeck.enemyCards[i].value), int.Parse(seededDeck.enemyCards[i].amount), true).Split(',').ToList()); 
                }
            }
        }

        // Enemies are shuffled before the obstacle loop, so torches added there come later and are
        // shuffled separately below.
        enemies = ShuffleList(enemies);

        for (int i = 0; i < seededDeck.obstacleCards.Count; i++)
        {
            if (int.Parse(seededDeck.obstacleCards[i].amount) > 0)
            {
                // Torch entries of the obstacle array also go into torches, alongside any Wardens.
                if(seededDeck.obstacleCards[i].type == "Torch") 
                {
                    torches.AddRange(GetStringForType(seededDeck.obstacleCards[i].type, int.Parse(seededDeck.obstacleCards[i].value), int.Parse(seededDeck.obstacleCards[i].amount), true).Split(',').ToList());
                }
                else 
                {
                    obstacles.AddRange(GetStringForType(seededDeck.obstacleCards[i].type, int.Parse(seededDeck.obstacleCards[i].value), int.Parse(seededDeck.obstacleCards[i].amount), true).Split(',').ToList());
                }
            }
        }

        // Torches are shuffled only after both the enemy and obstacle loops have added to them.
        obstacles = ShuffleList(obstacles);
        torches = ShuffleList(torches);

        for (int i = 0; i < seededDeck.skillCards.Count; i++)
        {
            if (int.Parse(seededDeck.skillCards[i].amount) > 0)
            {
                if(seededDeck.skillCards[i].type == "Sneak") 
                {
                    sneaks.AddRange(GetStringForType(seededDeck.skillCards[i].type, int.Parse(seededDeck.skillCards[i].value), int.Parse(seededDeck.skillCards[i].amount), true).Split(',').ToList());
                }
                else 
                { 
                    hides.AddRange(GetStringForType(seededDeck.skillCards[i].type, int.Parse(seededDeck.skillCards[i].value), int.Parse(seededDeck.skillCards[i].amount), true).Split(',').ToList());
                }
            }
        }

        // Only sneaks are shuffled here; hides keeps the JSON order.
        sneaks = ShuffleList(sneaks);

        // As in the loops above, entries with amount 0 are skipped.
        for (int i = 0; i < seededDeck.treasureCards.Count; i++)
        {
            if (int.Parse(seededDeck.treasureCards[i].amount) > 0)
            {
                treasures.AddRange(GetStringForType(seededDeck.treasureCards[i].type, int.Parse(seededDeck.treasureCards[i].value), int.Parse(seededDeck.treasureCards[i].amount), true).Split(',').ToList());
            }
        }

        // A one-shot bonus: one ShadowOil card is added, and the flag is cleared and saved so the
        // next deck does not receive it.
        if (ObscuredPrefs.GetBool("shadowOilActive"))
        {
            treasures.Add("1/ShadowOil");
            ObscuredPrefs.SetBool("shadowOilActive", false);
            ObscuredPrefs.Save();
        }

        treasures = ShuffleList(treasures);

        // The combined deck list is assembled by chaining the Mix extension over the categories,
        // with a ShuffleList pass after obstacles are added.
        deck = new List<string>(treasures);
        deck = deck.Mix(obstacles).ToList();
        deck = ShuffleList(deck);
        deck = deck.Mix(hides).ToList();
        deck = deck.Mix(sneaks).ToList();
        deck = deck.Mix(enemies).ToList();
        deck = deck.Mix(torches).ToList();

       

        // deck.Count is unchanged by each remove-and-insert pair, so the loop runs five times over
        // the last five positions. Each pass pulls the card at i and reinserts it at a random
        // index before the current end.
        for (int i = deck.Count-1; i > deck.Count-6; i--)
        {
            string tmpString = deck[i];
            deck.RemoveAt(i);

            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                deck.Insert(seededRand.Next(0, deck.Count), tmpString);
            }
            else
            {
                deck.Insert(UnityEngine.Random.Range(0, deck.Count), tmpString);
            }
        }
    }

    /// <summary>
    /// Finds the deck whose ID matches and fills the category lists, following the same routing and
    /// shuffle order as the seeded path. If no entry matches, the lists stay as they were and the
    /// deck list is still built from them.
    /// </summary>
    private void CreateDeckForHeist(int ID)
    {
        // MiniJSON yields nested Dictionary and List objects. The string casts below require ID,
        // type, value and amount to be stored as JSON strings; any other JSON type makes the cast
        // throw.
        Dictionary<string, object> dict = MiniJSON.Json.Deserialize(deckJson.ToString()) as Dictionary<string, object>;
        List<object> decks = dict["decks"] as List<object>;

        foreach (object ob in decks)
        {
            Dictionary<string, object> dict2 = ob as Dictionary<string, object>;
            // IDs are compared as text, so the heist index 0 matches an entry with ID "0".
            if ((string)dict2["ID"] == ID.ToString())
            {
                List<object> enemyEntries = dict2["enemy"] as List<object>;
                List<object> obstacleEntries = dict2["obstacle"] as List<object>;
                List<object> skillEntries = dict2["skill"] as List<object>;
                List<object> treasureEntries = dict2["treasure"] as List<object>;

                // No amount check here, so an amount of 0 adds one empty string to the list.
                for (int i = 0; i < enemyEntries.Count; i++)
                {
                    Dictionary<string, object> current = enemyEntries[i] as Dictionary<string, object>;

                    if((string)current["type"] == "Warden") 
                    {
                        torches.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                    }
                    else 
                    { 
                        this.enemies.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList()); 
                    }
                    
                }

                enemies = ShuffleList(enemies);

                for (int i = 0; i < obstacleEntries.Count; i++)
                {
                    Dictionary<string, object> current = obstacleEntries[i] as Dictionary<string, object>;

                    if ((string)current["type"] == "Torch")
                    {
                        torches.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                    }
                    else
                    {
                        this.obstacles.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                    }
                }

                obstacles = ShuffleList(obstacles);
                torches = ShuffleList(torches);

                for (int i = 0; i < skillEntries.Count; i++)
                {
                    Dictionary<string, object> current = skillEntries[i] as Dictionary<string, object>;
                    if((string)current["type"] == "Sneak") 
                    { 
                        sneaks.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                    }
                    else 
                    { 
                        hides.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                    }
                }

                sneaks = ShuffleList(sneaks);

                for (int i = 0; i < treasureEntries.Count; i++)
                {
                    Dictionary<string, object> current = treasureEntries[i] as Dictionary<string, object>;
                    // Treasure entries are added with no amount check.
                    this.treasures.AddRange(GetStringForType((string)current["type"], int.Parse((string)current["value"]), int.Parse((string)current["amount"]), true).Split(',').ToList());
                }

                // Same one-shot ShadowOil handling as the seeded path: add once, then clear and
                // save the flag.
                if (ObscuredPrefs.GetBool("shadowOilActive"))
                {
                    this.treasures.Add("1/ShadowOil");
                    ObscuredPrefs.SetBool("shadowOilActive", false);
                    ObscuredPrefs.Save();
                }

                this.treasures = ShuffleList(this.treasures);
            }
        }

        // Built after the search loop, so it runs whether or not an ID matched.
        deck = new List<string>(treasures);
        deck = deck.Mix(obstacles).ToList();
        deck = ShuffleList(deck);
        deck = deck.Mix(hides).ToList();
        deck = deck.Mix(sneaks).ToList();
        deck = deck.Mix(enemies).ToList();
        deck = deck.Mix(torches).ToList();

        // Same five-pass reinsertion as in CreateDeckFormSeededDeck, using seededRand in daily
        // mode.
        for (int i = deck.Count - 1; i > deck.Count - 6; i--)
        {
            string tmpString = deck[i];
            deck.RemoveAt(i);

            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                deck.Insert(seededRand.Next(0, deck.Count), tmpString);
            }
            else
            {
                deck.Insert(UnityEngine.Random.Range(0, deck.Count), tmpString);
            }
        }
    }

    /// <summary>
    /// Scans every cell of GameController's width by height grid and counts those equal to
    /// GameController.Instance.empty.
    /// </summary>
    private int GetAmountOfEmptySlots()
    {
        int amountOfEmptySlots = 0;
        for (int j = GameController.Instance.height - 1; j >= 0; j--)
        {
            for (int i = GameController.Instance.width - 1; i >= 0; i--)
            {
                if (GameController.Instance.cards[i, j] == GameController.Instance.empty)
                {
                    amountOfEmptySlots++;
                }
            }
        }

        return amountOfEmptySlots;
    }

    /// <summary>
    /// Recounts the board from scratch into the amountOf fields before GetNextCards deals. A single
    /// card can raise more than one counter, since the checks are independent ifs rather than
    /// else-ifs.
    /// </summary>
    private void GetCurrentBoard()
    {

        amountOfEnemiesOnBoard = 0;
        amountOfTorchesOnBoard = 0;
        amountOfWardenOnBoard = 0;
        amountOfObstaclesOnBoard = 0;
        amountOfSneaksOnBoard = 0;
        amountOfHidesOnBoard = 0;
        amountOfTreasuresOnBoard = 0;

        for (int j = GameController.Instance.height - 1; j >= 0; j--)
        {
            for (int i = GameController.Instance.width - 1; i >= 0; i--)
            {
                if (GameController.Instance.cards[i, j] != GameController.Instance.empty)
                {

                    //stats
                    Card cardAtIndex = GameController.Instance.cards[i, j];
                    // canLook cards count as enemies, and a Warden raises the same counter through
                    // its own check below.
                    if (cardAtIndex.cardState.canLook)
                    {
                        amountOfEnemiesOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Torch)
                    {
                        amountOfTorchesOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Warden)
                    {
                        amountOfEnemiesOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Door)
                    {
                        amountOfObstaclesOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Sneak)
                    {
                        amountOfSneaksOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Hide)
                    {
                        amountOfHidesOnBoard++;
                    }
                    if (cardAtIndex.cardType == Card.CardType.Treasure)
                    {
                        amountOfTreasuresOnBoard++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wraps one AddRandom draw in a list, so it consumes a card from the deck when any remains.
    /// </summary>
    public List<string> GetRandomCard()
    {
        string addRandom = AddRandom();

        List<string> randomCards = new List<string>();
        randomCards.Add(addRandom);

        return randomCards;
    }

    /// <summary>
    /// Produces a generated card when every draw pile is exhausted. Outside daily mode the roll is
    /// a float in [0,100); in daily mode it is an integer from 1 to 100. The current heist picks
    /// the table, an unknown heist ID gives "1/Guard", and daily mode always uses the widest table.
    /// </summary>
    private string GetRandomCardForHeist()
    {
        // Example for heist 0: a roll of 7.5 gives Door, 30 gives Torch and 72 gives Guard, so the
        // odds are 10%, 40% and 50%.
        float randomValue = UnityEngine.Random.value * 100;
        if(ObscuredPrefs.GetString("gameMode") == "daily") {
            randomValue = seededRand.Next(1, 101);
        }

        //-- HEIST 1 --//
        if (ObscuredPrefs.GetString("gameMode") != "daily")
        {
            // Each heist's thresholds are cumulative: a card is chosen by the first bound the roll
            // falls below.
            if (HeistDataManager.Instance.currentHeistID == 0)
            {
                if (randomValue < 10)
                {
                    return "0/Door";
                }
                else if (randomValue < 50)
                {
                    return "1/Torch";
                }
                else
                {
                    return "1/Guard";
                }
            }

            //-- HEIST 2 --//
            else if (HeistDataManager.Instance.currentHeistID == 1)
            {
                if (randomValue < 10)
                {
                    return "0/Door";
                }
                else if (randomValue < 50)
                {
                    return "1/Torch";
                }
                else if (randomValue < 80)
                {
                    return "1/Guard";
                }
                else
                {
                    return "1/Dog";
                }
            }

            //-- HEIST 3 --//
            else if (HeistDataManager.Instance.currentHeistID == 2)
            {
                if (randomValue < 10)
                {
                    return "0/Door";
                }
                else if (randomValue < 50)
                {
                    return "1/Torch";
                }
                else if (randomValue < 80)
                {
                    return "1/Guard";
                }
                else if (randomValue < 90)
                {
                    return "1/Owl";
                }
                else
                {
                    return "1/Dog";
                }
            }

            //-- HEIST 4 --//
            else if (HeistDataManager.Instance.currentHeistID == 3)
            {

                // With these bounds a roll of 25 gives Warden (20%), 45 gives Overseer (10%), and
                // anything from 70 up gives Dog (30%).
                if (randomValue < 10)
                {
                    return "0/Door";
                }
                else if (randomValue < 30)
                {
                    return "1/Warden";
                }
                else if (randomValue < 40)
                {
                    return "1/Torch";
                }
                else if (randomValue < 50)
                {
                    return "1/Overseer";
                }
                else if (randomValue < 60)
                {
                    return "1/Owl";
                }
                else if (randomValue < 70)
                {
                    return "1/Guard";
                }
                else
                {
                    return "1/Dog";
                }
            }

            else
            {
                return "1/Guard";
            }
        }
        else
        {
			// Daily table, identical to heist ID 3. Because the daily roll is 1 to 100, Door
			// covers rolls 1 to 9.
			if (randomValue < 10)
			{
				return "0/Door";
			}
			else if (randomValue < 30)
			{
				return "1/Warden";
			}
			else if (randomValue < 40)
			{
				return "1/Torch";
			}
			else if (randomValue < 50)
			{
				return "1/Overseer";
			}
			else if (randomValue < 60)
			{
				return "1/Owl";
			}
			else if (randomValue < 70)
			{
				return "1/Guard";
			}
			else
			{
				return "1/Dog";
			}
        }
    }

    /// <summary>
    /// Draws an enemy-like card: first enemies, then torches, then obstacles, then AddRandom. The
    /// AddRandom step can only take sneaks, hides or treasures, because the earlier piles are empty
    /// by then. A fresh card is generated only when the whole deck is empty.
    /// </summary>
    private string AddEnemyType()
    {
        string enemy = string.Empty;

        // With an empty deck the card comes from a pool that grows with the heist. Every mode
        // other than normal uses the largest pool at index 3.
        if (CheckIfDeckIsEmpty())
        {
            int heistID = HeistDataManager.Instance.currentHeistID;
            // Forcing index 3 keeps daily and contract modes on the five-enemy pool regardless of
            // the stored heist.
            if (ObscuredPrefs.GetString("gameMode") != "normal")
            {
                heistID = 3;
            }
            List<string> heist1Enemies = new List<string>() { "1/Guard" };
            List<string> heist2Enemies = new List<string>() { "1/Guard", "1/Warden", "1/Dog" };
            List<string> heist3Enemies = new List<string>() { "1/Guard", "1/Warden", "1/Dog", "1/Owl" };
            List<string> heist4Enemies = new List<string>() { "1/Guard", "1/Warden", "1/Dog", "1/Owl", "1/Overseer" };
            List<List<string>> enemiesCards = new List<List<string>>() { heist1Enemies, heist2Enemies, heist3Enemies, heist4Enemies };

            if (ObscuredPrefs.GetString("gameMode") == "normal" || ObscuredPrefs.GetString("gameMode") == "contract")
            {
                enemy = enemiesCards[heistID][UnityEngine.Random.Range(0, enemiesCards[heistID].Count)];
            }
            else if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                enemy = enemiesCards[heistID][seededRand.Next(0, enemiesCards[heistID].Count)];
            }
        }
        else if (enemies.Count > 0)
        {
            // Cards are always taken from the front, which is the shuffled order set when the deck
            // was built.
            enemy = enemies[0];
            enemies.RemoveAt(0);
        }
        else if (torches.Count > 0)
        {
            enemy = torches[0];
            torches.RemoveAt(0);
        }
        else if (obstacles.Count > 0)
        {
            enemy = obstacles[0];
            obstacles.RemoveAt(0);
        }
        else
        {
            // Reached when the enemy, torch and obstacle piles are all empty but some other pile
            // still holds cards.
            enemy = AddRandom();
        }

        return enemy;
    }

    /// <summary>
    /// Takes a sneak first, then a hide, then falls back to AddRandom. Unlike AddHide and AddRandom
    /// this path has no turn check, so a hide can come out here before turn 3 when sneaks is empty.
    /// </summary>
    private string AddSkillType()
    {
        string skill = string.Empty;

        if (sneaks.Count > 0)
        {
            skill = sneaks[0];
            sneaks.RemoveAt(0);
        }
        else if (hides.Count > 0)
        {
            skill = hides[0];
            hides.RemoveAt(0);
        }
        else
        {
            // With no skills left this may return any category, or a generated card if AddRandom
            // finds every eligible pile empty.
            skill = AddRandom();
        }

        return skill;
    }

    /// <summary>
    /// Prefers the enemies pile. Otherwise AddEnemyType moves on to torches, obstacles, random
    /// draws or a generated enemy.
    /// </summary>
    private string AddEnemy()
    {
        string enemy = string.Empty;

        if (enemies.Count > 0)
        {
            enemy = enemies[0];
            enemies.RemoveAt(0);
        }
        else
        {
            enemy = AddEnemyType();
        }

        return enemy;
    }

    /// <summary>
    /// Once the whole deck is empty it always returns "1/Torch". While cards remain it takes from
    /// torches, and if that pile is empty it substitutes an enemy-like draw.
    /// </summary>
    private string AddTorch()
    {
        string torch = string.Empty;

        if (CheckIfDeckIsEmpty())
        {
            // A fixed torch keeps end-of-deck boards supplied with torch cards even though no pile
            // remains.
            torch = "1/Torch";
        }
        else if (torches.Count > 0)
        {
            torch = torches[0];
            torches.RemoveAt(0);
        }
        else
        {
            torch = AddEnemyType();
        }

        return torch;
    }

    /// <summary>
    /// Gives an obstacle. With an empty deck it generates a Door or a trap. While cards remain it
    /// takes from obstacles, and if that pile is empty it substitutes an enemy or a treasure.
    /// </summary>
    private string AddObstacle()
    {
        string obstacle = string.Empty;

        if (CheckIfDeckIsEmpty())
        {
            float randomValue = UnityEngine.Random.value * 100;
            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                randomValue = seededRand.Next(1, 101);
            }

            // Heist 0 always yields "1/Door". For other heists, rolls from 30 up pick a trap, so
            // about 70% are traps.
            if (randomValue >= 30 && HeistDataManager.Instance.currentHeistID != 0) //whiteshadow can't be trapped
            {
                int heistID = HeistDataManager.Instance.currentHeistID;
                if (ObscuredPrefs.GetString("gameMode") == "daily")
                {
                    heistID = 3;
                }
                // There are only three trap pools, so heist 3 and daily mode use the index-2 pool,
                // which includes AlarmTrap. Example: heist 1 with a roll of 45 picks NoiseTrap or
                // LightTrap.
                if (heistID == 3)
                {
                    heistID = 2;
                }
                List<string> heist1Traps = new List<string>() { "1/NoiseTrap" };
                List<string> heist2Traps = new List<string>() { "1/NoiseTrap", "1/LightTrap" };
                List<string> heist3Traps = new List<string>() { "1/NoiseTrap", "1/LightTrap", "1/AlarmTrap" };
                List<List<string>> trapCards = new List<List<string>>() { heist1Traps, heist2Traps, heist3Traps };

                if (ObscuredPrefs.GetString("gameMode") != "daily")
                {
                    obstacle = trapCards[heistID][UnityEngine.Random.Range(0, trapCards[heistID].Count)];
                }
                else
                {
                    obstacle = trapCards[heistID][seededRand.Next(0, trapCards[heistID].Count)];
                }
            }
            else
            {
                obstacle = "1/Door";
            }
        }
        else if (obstacles.Count > 0)
        {
            obstacle = obstacles[0];
            obstacles.RemoveAt(0);
        }
        else
        {

            // Rolls 1 to 65 substitute an enemy-like card and 66 to 100 a treasure, a 65/35 split.
            int tmpValue = UnityEngine.Random.Range(1, 101);
            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                tmpValue = seededRand.Next(1, 101);
            }
            if (tmpValue <= 65)
            {
                obstacle = AddEnemyType();
            }
            else
            {
                obstacle = AddTreasure();
            }
        }

        return obstacle;
    }

    /// <summary>
    /// Prefers sneaks, otherwise AddSkillType, which will try sneaks again and then hides.
    /// </summary>
    private string AddSneak()
    {
        string sneak = string.Empty;

        if (sneaks.Count > 0)
        {
            sneak = sneaks[0];
            sneaks.RemoveAt(0);
        }
        else
        {
            sneak = AddSkillType();
        }

        return sneak;
    }

    /// <summary>
    /// Hides are held back until turn 3. Before that, or when hides is empty, AddSkillType takes a
    /// sneak first.
    /// </summary>
    private string AddHide()
    {
        string hide = string.Empty;

        // Both conditions must hold; an early turn sends even a stocked hides pile to the
        // fallback.
        if (hides.Count > 0 && GameController.Instance.turn >= 3)
        {
            hide = hides[0];
            hides.RemoveAt(0);
        }
        else
        {
            hide = AddSkillType();
        }

        return hide;
    }


    /// <summary>
    /// Takes the next treasure, otherwise any random category or a generated card.
    /// </summary>
    private string AddTreasure()
    {
        string treasure = string.Empty;

        if (treasures.Count > 0)
        {
            treasure = treasures[0];
            treasures.RemoveAt(0);
        }
        else
        {
            treasure = AddRandom();
        }

        return treasure;
    }

    /// <summary>
    /// Picks uniformly among the non-empty eligible piles, not weighted by their sizes, and removes
    /// that pile's front card. Example: 10 enemies and 1 treasure left gives each pile a 50%
    /// chance. When every eligible pile is empty, a heist-based card is generated.
    /// </summary>
    private string AddRandom()
    {
        string randomCard = string.Empty;

        // The field lists themselves are collected, so RemoveAt below removes the card from the
        // deck.
        List<List<string>> theLists = new List<List<string>>();
        if (enemies.Count > 0) { theLists.Add(enemies); }
        if (obstacles.Count > 0) { theLists.Add(obstacles); }
        if (torches.Count > 0) { theLists.Add(torches); }
        if (sneaks.Count > 0) { theLists.Add(sneaks); }
        // Hides are not eligible before turn 3. If only hides remain at that point, a generated
        // card is returned and the hides stay in the deck.
        if (hides.Count > 0 && GameController.Instance.turn >= 3) { theLists.Add(hides); }
        if (treasures.Count > 0) { theLists.Add(treasures); }

        if (theLists.Count > 0)
        {
            // In daily mode the Unity roll is replaced by one seededRand call per random draw.
            int randomCat = UnityEngine.Random.Range(0, theLists.Count);
            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                randomCat = seededRand.Next(0, theLists.Count);
            }
            randomCard = theLists[randomCat][0];
            theLists[randomCat].RemoveAt(0);
        }
        else
        {
            //create random string based on heist
            randomCard = GetRandomCardForHeist();
        }

        return randomCard;
    }

    /// <summary>
    /// True only when all six category lists are empty. Many Add methods switch to generated cards
    /// once it holds.
    /// </summary>
    public bool CheckIfDeckIsEmpty()
    {
        bool deckEmpty = false;

        if (enemies.Count == 0 && torches.Count == 0 && obstacles.Count == 0 && sneaks.Count == 0 && hides.Count == 0 && treasures.Count == 0)
        {
            deckEmpty = true;
        }

        return deckEmpty;
    }

    /// <summary>
    /// Updates the board tallies for a card chosen during the current GetNextCards call, so later
    /// slots in the same call respect the caps. The card string must contain '/', or reading arr[1]
    /// throws.
    /// </summary>
    private void UpdateBoard(string card)
    {
        string[] arr = card.Split('/');

        // Warden raises the torch counter here. Owl, Chest, Exit, ShadowOil and any other type
        // change no counter.
        switch (arr[1].ToString())
        {
            case "Guard":
            case "Dog":
            case "Overseer":
                amountOfEnemiesOnBoard++;
                break;

            case "Torch":
            case "Warden":
                amountOfTorchesOnBoard++;
                break;

            case "Door":
            case "NoiseTrap":
            case "AlarmTrap":
            case "LightTrap":
                amountOfObstaclesOnBoard++;
                break;

            case "Treasure":
                amountOfTreasuresOnBoard++;
                break;

            case "Hide":
                amountOfHidesOnBoard++;
                break;
            case "Sneak":
                amountOfSneaksOnBoard++;
                break;
        }


    }

    /// <summary>
    /// Returns one card string per empty board cell, building the deck first if needed. Each slot
    /// takes the first matching rule: exit when the deck is empty, chest once half the deck is
    /// used, an enemy under the enemy cap, one sneak or hide, a torch under two, and otherwise a
    /// treasure, obstacle or random card. The batch is then shuffled.
    /// </summary>
    public List<string> GetNextCards()
    {

        List<string> cards = new List<string>();

        // First call after creation or Clear: load the deck for the current mode and record its
        // size.
        if (deckCreated == false)
        {
            if (ObscuredPrefs.GetString("gameMode") == "daily")
            {
                CreateDeckFormSeededDeck(ObscuredPrefs.GetString("dailyDeck"));
            }
            else if(ObscuredPrefs.GetString("gameMode") == "contract")
            {
               
                // For thief ID 9 no contract deck is loaded, so the lists stay empty and every
                // card comes from the generators.
                int currentThief = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
                if(currentThief != 9) 
                {
                    CreateDeckFormSeededDeck(ObscuredPrefs.GetString("contractDeck"));
                }
            }
            else
            {
                CreateDeckForHeist(HeistDataManager.Instance.currentHeistID);
            }
            deckCreated = true;
            // Sets the baseline for the half-deck chest check. Replays also store this size,
            // except in tutorial and replay modes.
            totalDeckSize = int.Parse(GetDeckSize());
            // Uses the size as it stands after the load.
            if (ObscuredPrefs.GetString("gameMode") != "tutorial" && ObscuredPrefs.GetString("gameMode") != "replay")
            {
                ReplayManager.Instance.currentReplay.deckSize = totalDeckSize;
            }
        }

        // init cards amount on screen (amountOfEnemiesOnBoard, amountOfObstaclesOnBoard and amountOfTorchesOnBoard)
        GetCurrentBoard();

        //how many empty slots there are
        int amountOfEmptySlots = 0;
        // foreach visits every cell of the 2D array. Null cells are the ones to fill, so a full
        // board returns an empty list.
        foreach (Card card in GameController.Instance.cards)
        {
            if (card == null)
            {
                amountOfEmptySlots++;
            }
        }

        // In daily mode this seeded call is consumed even though the value is overwritten below.
        // Removing it would shift the rest of the daily sequence.
        int maxAmountOfEnemiesOnBoard = UnityEngine.Random.Range(3, 5);
        if (ObscuredPrefs.GetString("gameMode") == "daily")
        {
            maxAmountOfEnemiesOnBoard = seededRand.Next(3, 5);
        }
        // The integer roll lies from 0 to 100 in both modes, so there are 101 possible values.
        float randomValue = UnityEngine.Random.Range(0,101);
        if (ObscuredPrefs.GetString("gameMode") == "daily")
        {
            randomValue = seededRand.Next(0, 101);
        }
        if (randomValue < 5)
        {
            maxAmountOfEnemiesOnBoard = 4; //this can happen 5 percent of the time ie 0% to 5%
        }
        else if (randomValue < 90)
        {
            maxAmountOfEnemiesOnBoard = 3; //this can happen 85 percent of the time ie 5% to 90%
        }
        else
        {
            maxAmountOfEnemiesOnBoard = 2; //this can happen 10 percent of the time ie 90% to 100%
        }

        //limits
        int maxAmountOfTorchesOnBoard = 2;

        // UpdateBoard at the end of each pass raises the counters, so for example after three
        // enemies under a cap of 3, later slots move to the sneak branch.
        for (int i = 0; i < amountOfEmptySlots; i++)
        {
            // The exit comes out at most once, in the first slot after the piles run out.
            if ((int.Parse(GetDeckSize()) <= 0) && !exitHasSpawned)
            {
                exitHasSpawned = true;
                cards.Add("0/Exit");
            }
            else if ((int.Parse(GetDeckSize()) <= Mathf.Round((totalDeckSize / 2))) && !chestHasSpawned)
            {
                // totalDeckSize / 2 is integer division before Mathf.Round. Example: a total of 25
                // gives 12, so the chest appears once 12 or fewer cards remain.
                chestHasSpawned = true;
                cards.Add("1/Chest");
            }
            else if (amountOfEnemiesOnBoard < maxAmountOfEnemiesOnBoard) //tmp limit
            {
                // Rolls 1 to 14 give a random category (14%); 15 to 100 draw an enemy.
                int value = UnityEngine.Random.Range(1, 101);

                if (ObscuredPrefs.GetString("gameMode") == "daily")
                {
                    value = seededRand.Next(1, 101);
                }

                if (value < 15)
                {
                    cards.Add(AddRandom()); //chance of random instead of enemy
                }
                else
                {
                    cards.Add(AddEnemy());
                }
            }
            else if (amountOfSneaksOnBoard < 1) //tmp limit
            {
                // After turn 3, low stealth (under 5) favours a hide when none is on the board;
                // otherwise it gives a sneak.
                if (GameController.Instance.turn > 3)
                {
                    if (GameController.Instance.currentStealth < 5)
                    {
                        if (amountOfHidesOnBoard < 1)
                        {
                            cards.Add(AddHide());
                        }
                        else
                        {
                            cards.Add(AddSneak());
                        }
                    }
                    else
                    {
                        // With stealth of 5 or more, rolls under 30 give a treasure instead of a
                        // sneak.
                        int value = UnityEngine.Random.Range(1, 101);
                        if (ObscuredPrefs.GetString("gameMode") == "daily")
                        {
                            value = seededRand.Next(0, 101);
                        }
                        if (value < 30)
                        {
                            cards.Add(AddTreasure());
                        }
                        else
                        {
                            cards.Add(AddSneak());
                        }
                    }
                }
                else
                {
                    cards.Add(AddSneak());
                }
            }
            else if (amountOfTorchesOnBoard < maxAmountOfTorchesOnBoard) //tmp limit
            {
                cards.Add(AddTorch());
            }
            else
            {
                // Value counts as 1 to 100: 1 to 51 gives a treasure, 52 to 90 an obstacle, and 91
                // to 100 a random card.
                int value = UnityEngine.Random.Range(1, 101);
                if (ObscuredPrefs.GetString("gameMode") == "daily")
                {
                    value = seededRand.Next(1, 101);
                }
                // While any obstacle is on the board, this branch always gives a treasure and the
                // roll is ignored.
                if (amountOfObstaclesOnBoard > 0)
                {
                    cards.Add(AddTreasure());
                }
                else if (value <= 51)
                {
                    cards.Add(AddTreasure());
                }
                else if (value > 51 && value <= 90)
                {
                    cards.Add(AddObstacle());
                }
                else
                {
                    cards.Add(AddRandom()); //10%
                }
            }

            // Reads the card just added, so each slot's choice counts toward the caps checked by
            // the next slot.
            UpdateBoard(cards[cards.Count - 1]);
        }

        //shuffle cards for randomness 
        cards = ShuffleList(cards);

        // Final stretch: once the deck is empty, the code makes sure some torch pressure remains
        // on the board.
        if (CheckIfDeckIsEmpty()) //last turns
        {
            // This local shadows the field and counts only Torch and Warden cards on the board.
            // The field itself is not changed here.
            int amountOfEnemiesOnBoard = 0;
            int amountOfEnemiesInNextDraw = 0;

            foreach (Card card in GameController.Instance.cards)
            {
                if (card != null)
                {
                    if (card.cardType == Card.CardType.Torch || card.cardType == Card.CardType.Warden)
                    {
                        amountOfEnemiesOnBoard++;
                    }
                }
            }

            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] == "1/Torch" || cards[i] == "1/Warden")
                {
                    amountOfEnemiesInNextDraw++;
                }
            }

            // Only when fewer than two torches or Wardens are on the board and the draw has none.
            // The draw counter, still 0 here, then tracks how many replacements have been made.
            if (amountOfEnemiesOnBoard < 2 && amountOfEnemiesInNextDraw == 0)
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    // Up to the first two cards that are not Torch, Warden, Chest or Exit become
                    // "1/Torch". Example: ["1/Guard","0/Exit","1/Sneak"] becomes
                    // ["1/Torch","0/Exit","1/Torch"]. Matching is by exact string, so a "2/Torch"
                    // card is not recognised as a torch.
                    if (amountOfEnemiesInNextDraw < 2 && cards[i] != "1/Torch" && cards[i] != "1/Warden" && cards[i] != "1/Chest" && cards[i] != "0/Exit")
                    {
                        amountOfEnemiesInNextDraw++;
                        cards[i] = "1/Torch";
                    }
                }

                // Reshuffles so the replaced torches do not always sit at the front of the batch.
                cards = ShuffleList(cards);
            }
        }

        return cards;
    }
}
