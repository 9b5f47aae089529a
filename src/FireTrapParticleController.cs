/*
 * Restarts every listed particle system at a caller-given sorting order, putting the one named
 * fireRing five layers higher. After 1.5 seconds it despawns itself back into the "Pool" pool,
 * parented under that pool's transform.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class FireTrapParticleController : MonoBehaviour
{
	public ParticleSystem[] sys;

	public void Display(int layer)
	{
		foreach (var particle in sys)
		{
			particle.Clear();
			particle.Play();
			
			if (particle.name == "fireRing")
			{
				particle.GetComponent<Renderer>().sortingOrder = layer + 5;
			}
			else
			{
				particle.GetComponent<Renderer>().sortingOrder = layer;
			}
		}
		
		StartCoroutine(CoRemove());
	}
	
	private IEnumerator CoRemove()
	{
		yield return new WaitForSeconds(1.5f);
		
		PoolManager.Pools["Pool"].Despawn(transform, PoolManager.Pools["Pool"].transform);
	}
}
