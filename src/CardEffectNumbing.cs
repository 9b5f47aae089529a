/*
 * Plays the attached particle system at the given sorting order, clearing leftovers from a
 * previous pooled run, and despawns into "AnimationPool" after 1.2 s.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectNumbing : MonoBehaviour
{
	
	public ParticleSystem particles;
	
	
	public IEnumerator CoDisplay(int layer)
	{
		particles.GetComponent<SortingLayerExposed>().UpdateOrder(layer);
		particles.Clear();
		particles.Play();
		
		yield return new WaitForSeconds(1.2f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
}
