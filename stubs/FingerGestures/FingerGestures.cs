// Stand-in for FingerGestures (William Ravaine): the gesture and finger events, as plain data the start fills in.
using UnityEngine;

public enum ContinuousGesturePhase { Started, Updated, Ended }

public class Gesture
{
    public GameObject Selection { get; set; }
    public Vector2 Position { get; set; }
}

public class TapGesture : Gesture { }

public class LongPressGesture : Gesture { }

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class FingerEvent
{
    public GameObject Selection { get; set; }
    public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent { }
