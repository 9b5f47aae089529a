// Stand-in for UnbiasedTime: the device clock plus the game time run so far, so waiting in game time passes real timers.
using System;
using UnityEngine;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() { return DateTime.Now + TimeSpan.FromSeconds(Time.time); }
}
