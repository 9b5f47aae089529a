/*
 * Data model for the heist list deserialized from the stored heist JSON. Numbers and flags are
 * kept as strings, and equipmentCardIDs holds comma-separated card IDs or the word "empty".
 */
using System.Collections.Generic;

public class HeistUnlockRequirement
{
    public HeistUnlockRequirement()
    {
    }

    public string insigniaTypeNeeded { get; set; }
    public string insigniaAmountNeeded { get; set; }
    public string insigniaAmountCollected { get; set; }
}

public class Heist
{
    public Heist()
    {
    }

    public string ID { get; set; }
    public string highscore { get; set; }
    public string highscoreChest { get; set; }
    public string equipmentCardIDs { get; set; }
    public string isUnlocked { get; set; }
    public List<HeistUnlockRequirement> heistUnlockRequirements { get; set; }
}

public class Heists
{
    public Heists()
    {
    }

    public List<Heist> heist { get; set; }
}
