/*
 * On start, puts every renderer on this object and its children at the configured sorting order.
 */
using UnityEngine;

public class GnomiPennt : MonoBehaviour
{
	public int sortingOrder = 3;

	// Use this for initialization
	void Start ()
	{
		Renderer[] obj = GetComponentsInChildren<Renderer>();
		foreach (var item in obj)
		{
			item.sortingOrder = sortingOrder;
		}
	}
}
