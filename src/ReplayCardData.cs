using System.Collections.Generic;

/// <summary>
/// One dealt card. cardType is a Card.CardType name; isEnemyThatCanLook and canLook are "true" or
/// "false" strings, and currentLookingDirs holds LookingBehavior.LookingDir names.
/// </summary>
public class ReplayCardData
{
    public int value { get; set; }
    public string cardType { get; set; }
    public string isEnemyThatCanLook { get; set; }
    public string canLook { get; set; }
    public int amountOfLookingDirs { get; set; }
    public List<string> currentLookingDirs { get; set; }
    public int currentLockpickDir { get; set; }

    public ReplayCardData()
    {
        currentLookingDirs = new List<string>();
    }
}
