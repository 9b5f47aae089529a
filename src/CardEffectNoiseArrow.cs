/*
 * Restarts every sprite animator in the list from frame 1 at unit scale and the given sorting
 * order, and tweens each to double size over 0.8 s. It despawns into "AnimationPool" just after
 * that tween ends, at 0.82 s; an empty list only waits and despawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using PathologicalGames;

public class CardEffectNoiseArrow : MonoBehaviour
{
	public List<tk2dSpriteAnimator> anim = new List<tk2dSpriteAnimator>();
	
	public IEnumerator CoDisplay(int layer)
	{
		
		for(int a = 0; a < anim.Count; a++)
		{
			anim[a].transform.localScale = Vector3.one;
			
			anim[a].GetComponent<tk2dSprite>().SortingOrder = layer;
			
			anim[a].PlayFromFrame(1);
			
			HOTween.To(anim[a].transform, 0.8f, "localScale", new Vector3(2, 2, 2), false, EaseType.EaseOutSine , 0);
		}
		
		yield return new WaitForSeconds(0.82f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
	
}
