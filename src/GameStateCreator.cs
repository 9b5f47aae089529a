/*
 * Rebuilds a running game from the last saved state. It asks GameStateManager to load the stored
 * JSON, then copies game, deck and inventory values into the linked GameController and its deck
 * and inventory controllers. Last, it starts a coroutine that lays out the player and board cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStateCreator : MonoBehaviour {

     public GameController GC;

    public void CreateGameState() {

        GameStateManager.Instance.RestoreGameState();
        GameStateManager.GameState g = GameStateManager.Instance.gameState;

        GC.gold = g.gameData.gold;
        GC.chestScore = g.gameData.chestScore;
        GC.chestCollected = bool.Parse(g.gameData.chestCollected);
        GC.currentStealth = g.gameData.currentStealth;
        GC.stealth = g.gameData.stealth;
        GC.focusPotionValue = g.gameData.focusPotionValue;
        GC.turn = g.gameData.turn;

        // Zero or less leaves cardMultiplier at whatever value it already has; a saved potion
        // value of 2 sets it to 2.
        if (GC.focusPotionValue > 0) {
            GC.cardMultiplier = GC.focusPotionValue;
        }
        GameController.Instance.uiController.UpdateMultiplierUI();

        GC.deckCreator.deckCreated = true;
        GC.deckCreator.chestHasSpawned = bool.Parse(g.deckData.chestHasSpawned);
        GC.deckCreator.totalDeckSize = g.deckData.totalDeckSize;
        GC.deckCreator.exitHasSpawned = bool.Parse(g.deckData.exitHasSpawned);

        // The copies keep the deck creator's lists separate from the deserialized state object.
        GC.deckCreator.enemies = new List<string>(g.deckData.enemies);
        GC.deckCreator.obstacles = new List<string>(g.deckData.obstacles);
        GC.deckCreator.torches = new List<string>(g.deckData.torches);
        GC.deckCreator.sneaks = new List<string>(g.deckData.sneaks);
        GC.deckCreator.hides = new List<string>(g.deckData.hides);
        GC.deckCreator.treasures = new List<string>(g.deckData.treasures);

        GC.inventoryController.equipmentCardsUsedString = g.inventoryData.equipmentCardsUsedString;
        GC.inventoryController.AlignArm();   
        GC.inventoryController.CreateInventory(g.inventoryData.slot);

        // Runs as a coroutine on this component, so card creation goes on over later frames after
        // CreateGameState returns.
        StartCoroutine(GC.CoCreateCards(g.playerData, g.cardData));
    }
}
