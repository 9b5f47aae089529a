/*
 * Fades in an arrow sprite with its container placed 380 units up, drops the container to the
 * origin with an accelerating ease, and shakes its rotation. It then fades the arrow out and
 * despawns into "AnimationPool".
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectRopeArrow : MonoBehaviour
{
	public Transform arrowCont;
	public tk2dSprite arrow;
	
	public IEnumerator CoDisplay(int layer)
	{
		
		arrow.SortingOrder = layer;
		
		arrow.color = new Color(1, 1, 1, 0f);
		
		// The container is moved, not the sprite, so the arrow's own offset inside it is kept.
		arrowCont.transform.localPosition = new Vector3(0, 380, 0);
		
		HOTween.To(arrow, 0.2f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(0.6f);
		
		HOTween.To(arrowCont.transform, 0.3f, "localPosition", new Vector3(0, 0, 0), false, EaseType.EaseInExpo, 0);
		
		// The 0.35 s wait covers the 0.3 s drop, so the shake starts once the arrow has landed.
		yield return new WaitForSeconds(0.35f);
		
		HOTween.Shake(arrowCont.transform, 1, "localRotation", new Vector3(0, 0, 2), 2 , 2);
		
		yield return new WaitForSeconds(0.6f);
		
		HOTween.To(arrow, 0.2f, "color", new Color(1, 1, 1, 0f), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(0.3f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
}
