using UnityEngine;

/// <summary>
/// The pooled "moveIcon" shown under the finger while a path is drawn. InteractionController sets
/// the layers and tweens of its three parts.
/// </summary>
public class MoveIcon : MonoBehaviour
{
    public tk2dSprite ring;
    public tk2dSprite dot;
    public tk2dSprite center;
}
