/*
 * Plain data model that Newtonsoft.Json fills from the stored equipment JSON and writes back on
 * save; every number and flag is held as a string and parsed with int.Parse or bool.Parse by the
 * managers.
 */
using System.Collections.Generic;

public class UnlockRequirement
{
    public UnlockRequirement()
    {
    }

    public string insigniaTypeNeeded { get; set; }
    public string insigniaAmountNeeded { get; set; }
    /// <summary>
    /// Parsed and compared with insigniaAmountNeeded; AddInsignia raises it by one per insignia.
    /// </summary>
    public string insigniaAmountCollected { get; set; }
}

public class Upgrade
{
    public Upgrade()
    {
    }

    public string isCompleted { get; set; }
    public string isUpgraded { get; set; }
}

public class EquipmentCard
{
    public EquipmentCard()
    {
    }

    public string ID { get; set; }
    public string name { get; set; }
    public string level { get; set; }
    public string maxLevel { get; set; }
    public string isUnlocked { get; set; }
    public List<UnlockRequirement> unlockRequirements { get; set; }
    public List<Upgrade> upgrade { get; set; }
}

public class Equipment
{
    public Equipment()
    {
    }

    public List<EquipmentCard> equipmentCards { get; set; }
}
