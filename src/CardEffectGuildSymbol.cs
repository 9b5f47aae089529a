/*
 * Fades the symbol in over 0.8 s while scaling it to 1.5. It fades the symbol out 1.5 s after the
 * start and despawns it to "AnimationPool" at about 1.9 s.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using System.Collections.Generic;


public class CardEffectGuildSymbol : MonoBehaviour {
	public tk2dSprite symbol;

	public IEnumerator CoDisplay(int layer) {

		symbol.color = new Color(1,1,1,0f);
		symbol.SortingOrder = layer;

		HOTween.To(symbol, .8f, "color", new Color(1,1,1,1), false, EaseType.EaseOutSine, 0);

		yield return new WaitForSeconds (.1f);
		HOTween.To(symbol.transform, 1f, "localScale", new Vector3(1.5f,1.5f,1.5f), false, EaseType.EaseOutSine, 0);

		// By this point (1.5 s) the fade-in (0.8 s) and the scale tween (ending at 1.1 s) are
		// done, so the fade-out does not overlap them.
		yield return new WaitForSeconds (1.4f);
		HOTween.To(symbol, .4f, "color", new Color(1,1,1,0f), false, EaseType.EaseOutSine, 0);

		yield return new WaitForSeconds (.4f);
		PathologicalGames.PoolManager.Pools ["AnimationPool"].Despawn (this.transform, PathologicalGames.PoolManager.Pools ["AnimationPool"].transform);
	}
}
