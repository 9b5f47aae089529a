// Stand-in for SortingLayerExposed (a small Unity helper): sets the sorting order of the object's renderer.
using UnityEngine;

public class SortingLayerExposed : MonoBehaviour
{
    /// <summary>The order last set, kept even when the object has no renderer.</summary>
    public int SortingOrder { get; private set; }

    public void UpdateOrder(int order)
    {
        SortingOrder = order;
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.sortingOrder = order;
    }
}
