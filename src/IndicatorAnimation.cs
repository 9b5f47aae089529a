using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A short pulse of the indicator sprite on this object, shown when a contract can be unlocked.
/// </summary>
public class IndicatorAnimation : MonoBehaviour
{
    private tk2dSprite sprite;

    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// The sprite grows to 1.3 and fades in over 0.2 s, then shrinks back to its normal size.
    /// </summary>
    public void Display()
    {
        sprite.transform.localScale = Vector3.one;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f);

        HOTween.To(sprite, 0.2f, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f), false, EaseType.EaseOutSine, 0f);
        HOTween.To(sprite.transform, 0.2f, "localScale", new Vector3(1.3f, 1.3f, 1.3f), false, EaseType.EaseOutSine, 0f);
        HOTween.To(sprite.transform, 0.3f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0.2f);
    }
}
