/*
 * Plays the attached particle system at the given sorting order, clearing any leftover particles
 * from a previous pooled run first, and despawns into "AnimationPool" after 2.1 s.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectCloak : MonoBehaviour
{
	public ParticleSystem particles;

	public IEnumerator CoDisplay(int layer)
	{
		particles.GetComponent<SortingLayerExposed>().UpdateOrder(layer);
		particles.Clear();
		particles.Play();
		
		yield return new WaitForSeconds(2.1f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
}
