/*
 * Clears and replays every particle system in the array on the given sorting order. A coroutine
 * then returns the object to the "Pool" pool after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlertParticleController : MonoBehaviour {

	public ParticleSystem[] sys;

	public void Display(int layer) {

		foreach (ParticleSystem item in sys) {
			item.Clear ();
			item.Play ();
			// A system named "wurm" is drawn five orders above the others so it shows on top of
			// them.
			if (item.name == "wurm") {
				item.GetComponent<Renderer> ().sortingOrder = layer + 5;
			} else {
				item.GetComponent<Renderer> ().sortingOrder = layer;
			}

		}

		StartCoroutine(CoRemove());

	}

	private IEnumerator CoRemove() {
		yield return new WaitForSeconds (1.5f);
		PathologicalGames.PoolManager.Pools ["Pool"].Despawn (this.transform, PathologicalGames.PoolManager.Pools ["Pool"].transform);
	}

}
