/*
 * Plays a short effect on the given sorting order. It fades the symbol in and starts the sprite
 * animation from frame 1 after 0.1 s. It then grows the symbol slightly and despawns the object to
 * "AnimationPool" about 0.6 seconds after the start.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using System.Collections.Generic;


public class CardEffectBlackJack : MonoBehaviour {
	public tk2dSprite symbol;

	public IEnumerator CoDisplay(int layer) {

		symbol.color = new Color(1,1,1,0f);
		symbol.SortingOrder = layer;
		
		HOTween.To(symbol, .2f, "color", new Color(1,1,1,1), false, EaseType.EaseOutSine, 0);
		yield return new WaitForSeconds (.1f);
		GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (1);
		HOTween.To(symbol.transform, .5f, "localScale", new Vector3(1.1f,1.1f,1.1f), false, EaseType.EaseOutSine, 0);

		yield return new WaitForSeconds (.5f);
		PathologicalGames.PoolManager.Pools ["AnimationPool"].Despawn (this.transform, PathologicalGames.PoolManager.Pools ["AnimationPool"].transform);
	}
}
