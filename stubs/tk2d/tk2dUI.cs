// Stand-in for 2D Toolkit (tk2d) UI: buttons, text input and scrollable area, driven by the start.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";
    public event System.Action OnClick;

    /// <summary>A tap on the button: raises OnClick and sends the click method to the target, with the item as argument.</summary>
    public void SimulateClick()
    {
        if (OnClick != null) OnClick();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    public GameObject SendMessageTarget;
    public string SendMessageOnTextChangeMethodName = "";
    [SerializeField] string text = "";

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnTextChangeMethodName))
                SendMessageTarget.SendMessage(SendMessageOnTextChangeMethodName, this);
        }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
    public float VisibleAreaLength;
    public bool canScroll = true;
    public bool isSwipeScrollingInProgress;
    public float swipeCurrVelocity;
    public float snapBackVelocity;
    Vector2 swipeFrom;

    /// <summary>A swipe that starts on the area's own surface moves what it holds sideways with the
    /// finger; it is in progress until the finger lifts.</summary>
    void OnDrag(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started) isSwipeScrollingInProgress = canScroll && gesture.Selection == gameObject;
        else if (isSwipeScrollingInProgress)
            foreach (Transform t in transform) t.position += new Vector3(gesture.Position.x - swipeFrom.x, 0, 0);
        swipeFrom = gesture.Position;
    }

    void OnFingerUp(FingerUpEvent e) { isSwipeScrollingInProgress = false; }

    public void CalculateContentLength() { CalculateContentLength(0f); }

    /// <summary>Content length: how far the lowest active object under the area reaches below it, plus padding.</summary>
    public void CalculateContentLength(float padding)
    {
        float lowest = 0f;
        foreach (Transform t in GetComponentsInChildren<Transform>())
            lowest = Mathf.Max(lowest, transform.position.y - t.position.y);
        ContentLength = lowest + padding;
    }

    public void BackgroundButtonDown() { }

    public void BackgroundButtonRelease() { isSwipeScrollingInProgress = false; }
}
