/*
 * Serializable records for card definitions. Enemy, obstacle, skill and treasure cards each hold
 * type, value and amount as strings, so any numeric meaning must be parsed by whatever reads them.
 */
using System;

[Serializable]
public class EnemyCard
{
    public string type
    {
        get;
        set;
    }

    public string value
    {
        get;
        set;
    }

    public string amount
    {
        get;
        set;
    }
}
[Serializable]
public class ObstacleCard
{
    public string type
    {
        get;
        set;
    }

    public string value
    {
        get;
        set;
    }

    public string amount
    {
        get;
        set;
    }
}
[Serializable]
public class SkillCard
{
    public string type
    {
        get;
        set;
    }

    public string value
    {
        get;
        set;
    }

    public string amount
    {
        get;
        set;
    }
}

[Serializable]
public class TreasureCard
{
    public string type
    {
        get;
        set;
    }

    public string value
    {
        get;
        set;
    }

    public string amount
    {
        get;
        set;
    }
}

/// <summary>
/// Unlike the four card records above, this one carries only type and value, with no amount.
/// </summary>
[Serializable]
public class SeededEquipmentCard
{
    public string type
    {
        get;
        set;
    }

    public string value
    {
        get;
        set;
    }
}
