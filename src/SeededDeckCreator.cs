using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Builds the deck of a daily heist or a contract from a seed, so every player with the same seed
/// gets the same deck. DeckCreator and InventoryController read the JSON back as a SeededDeckObj.
/// </summary>
public class SeededDeckCreator : MonoBehaviour
{
    static readonly string[] enemyTypes = { "Guard", "Dog", "Owl", "Overseer", "Traitor", "Warden" };
    static readonly string[] obstacleTypes = { "Door", "Torch", "NoiseTrap", "LightTrap", "AlarmTrap" };
    static readonly string[] equipmentTypes = { "WaterArrow", "RopeArrow", "NoiseArrow", "Cloak", "BlackJack", "Boots",
        "BlindingPowder", "NumbingPoison", "RagePoison", "FocusPotion", "ClimbingGloves", "GuildSymbol" };

    public string GetSeededDeckJson(int seed)
    {
        System.Random rand = new System.Random(seed);
        SeededDeck deck = new SeededDeck();

        // Guards and torches are always in; the other kinds are drawn, every amount at least 1.
        deck.enemyCards = new List<EnemyCard>();
        foreach (string type in enemyTypes)
        {
            if (type == "Guard" || rand.Next(0, 2) == 0)
            {
                deck.enemyCards.Add(new EnemyCard { type = type, value = "1", amount = rand.Next(1, type == "Guard" ? 6 : 3).ToString() });
            }
        }

        deck.obstacleCards = new List<ObstacleCard>();
        foreach (string type in obstacleTypes)
        {
            if (type == "Torch" || rand.Next(0, 2) == 0)
            {
                deck.obstacleCards.Add(new ObstacleCard { type = type, value = type == "Door" ? "0" : "1", amount = rand.Next(1, 4).ToString() });
            }
        }

        deck.skillCards = new List<SkillCard>();
        deck.skillCards.Add(new SkillCard { type = "Sneak", value = rand.Next(1, 4).ToString(), amount = rand.Next(2, 5).ToString() });
        deck.skillCards.Add(new SkillCard { type = "Hide", value = "0", amount = rand.Next(1, 3).ToString() });

        deck.treasureCards = new List<TreasureCard>();
        deck.treasureCards.Add(new TreasureCard { type = "Treasure", value = rand.Next(1, 3).ToString(), amount = rand.Next(4, 7).ToString() });
        deck.treasureCards.Add(new TreasureCard { type = "Treasure", value = rand.Next(3, 6).ToString(), amount = rand.Next(1, 3).ToString() });

        // Three different equipment cards, each at a level from 1 to 3.
        List<string> equipment = new List<string>(equipmentTypes);
        deck.seededEquipmentCards = new List<SeededEquipmentCard>();
        for (int i = 0; i < 3; i++)
        {
            int index = rand.Next(0, equipment.Count);
            deck.seededEquipmentCards.Add(new SeededEquipmentCard { type = equipment[index], value = rand.Next(1, 4).ToString() });
            equipment.RemoveAt(index);
        }

        SeededDeckObj deckObj = new SeededDeckObj();
        deckObj.seededDeck = deck;
        return JsonConvert.SerializeObject(deckObj);
    }
}
