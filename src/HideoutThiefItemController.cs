/*
 * Holds two IDs and a sprite whose sorting order MoveCardToLayer sets.
 */
using UnityEngine;

public class HideoutThiefItemController : MonoBehaviour
{
    public int ID;
    public int thiefID;
    public tk2dSprite image;

    public void MoveCardToLayer(int layer)
    {
        image.SortingOrder = layer;
    }
}
