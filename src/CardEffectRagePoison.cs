/*
 * Plays the animator from frame 1, fades the symbol in on the given sorting order and grows it to
 * 3.5 scale. The object is despawned to "AnimationPool" after 1.1 seconds.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using System.Collections.Generic;

public class CardEffectRagePoison : MonoBehaviour {
	
	public tk2dSprite symbol;
	public tk2dSpriteAnimator animator;
	
	public IEnumerator CoDisplay(int layer) {

		// Alpha is zeroed first so each reuse from the pool starts invisible before the fade-in.
		symbol.color = new Color(1,1,1,0f);
		symbol.SortingOrder = layer;

		animator.PlayFromFrame (1);

		HOTween.To(symbol, .2f, "color", new Color(1,1,1,1), false, EaseType.EaseOutSine, 0);
		
		yield return new WaitForSeconds (.1f);
		HOTween.To(symbol.transform, .5f, "localScale", new Vector3(3.5f,3.5f,3.5f), false, EaseType.EaseOutSine, 0);
		
		yield return new WaitForSeconds (1f);
		PathologicalGames.PoolManager.Pools ["AnimationPool"].Despawn (this.transform, PathologicalGames.PoolManager.Pools ["AnimationPool"].transform);
	}
}
