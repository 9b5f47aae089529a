/*
 * Plays a focus effect in about 2.2 seconds (0.4 + 0.2 + 1.4 + 0.2). Every part fades in, and the
 * two oversized rings shrink to 1.5 scale one after the other. The parts then fade out and the
 * object goes back to "AnimationPool".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween.Core;
using Holoville.HOTween;



public class CardEffectFocusPotion : MonoBehaviour {

	public Transform ring0;
	public Transform ring1;

	public List<tk2dSprite> parts = new List<tk2dSprite>();


	public IEnumerator CoDisplay(int layer) {

		// The rings are reset to their start sizes on each run, so a reused pooled object does not
		// start from the 1.5 scale it ended at.
		ring0.transform.localScale = new Vector3(2.7f,2.7f,2.7f);
		ring1.transform.localScale = new Vector3(2,2,2);

		for (int i=0;i<this.parts.Count; i++)
		{
			this.parts [i].color = new Color (1, 1, 1, 0f);
			this.parts [i].SortingOrder = layer;
		}

		for (int i=0;i<this.parts.Count; i++)
		{
			HOTween.To (this.parts [i], .2f, "color", new Color (1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
		}

		yield return new WaitForSeconds (.4f);

		HOTween.To (ring0, 1f, "localScale", new Vector3(1.5f,1.5f,1.5f), false, EaseType.EaseOutSine, 0);
		yield return new WaitForSeconds (.2f);
		HOTween.To (ring1, .8f, "localScale", new Vector3(1.5f,1.5f,1.5f), false, EaseType.EaseOutSine, 0);

		// ring0 ends 1.0 s after it starts and ring1 ends 0.8 s after it starts, so this wait lets
		// both finish before the parts fade out.
		yield return new WaitForSeconds (1.4f);

		for (int i=0;i<this.parts.Count; i++)
		{
			HOTween.To (this.parts [i], .2f, "color", new Color (1, 1, 1, 0f), false, EaseType.EaseOutSine, 0);
		}

		yield return new WaitForSeconds (.2f);
		PathologicalGames.PoolManager.Pools ["AnimationPool"].Despawn (this.transform, PathologicalGames.PoolManager.Pools ["AnimationPool"].transform);
	}
}
