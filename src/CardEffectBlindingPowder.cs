/*
 * Plays a one-shot card effect as a coroutine. The eyeball sprite scales in and the particles
 * start, then the pupil pops in, slides up, squashes and steps through three closed frames.
 * Finally both sprites fade out and the object is returned to the "AnimationPool" pool. Each step
 * starts a HOTween tween and is timed only by the WaitForSeconds that follow it. Every visual
 * property is reset at the start, so a pooled instance that an earlier run left faded, scaled or
 * moved plays the same way again.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectBlindingPowder : MonoBehaviour
{
	const float PARTICLE_DELAY = 0.1f;
	const float LOOKING = 0.6f;
	
	
	public tk2dSprite pupil;
	public tk2dSprite eyeball;
	
	public ParticleSystem particles;
	
	/// <summary>
	/// layer is the base sorting order: the eyeball and particles use it, and the pupil uses
	/// layer+1 so it draws over the eyeball. Run this with StartCoroutine; it ends by despawning
	/// its own transform under the pool's transform.
	/// </summary>
	public IEnumerator CoDisplay(int layer)
	{
		eyeball.SortingOrder = layer;
		pupil.SortingOrder = layer+1;
		
		eyeball.transform.localScale = new Vector3(0.7f, 0.7f, 0);
		pupil.transform.localScale = new Vector3(0, 0, 0);
		
		pupil.color = new Color(1, 1.0f, 1.0f, 1);
		eyeball.color = new Color(1, 1.0f, 1.0f, 1);
		
		pupil.transform.localPosition = new Vector3(0, -10, 0);
		
		pupil.SetSprite("pupill");
		
		HOTween.To(eyeball.transform, LOOKING, "localScale", new Vector3(1, 1, 1), false, EaseType.EaseOutBack, 0);
		
		yield return new WaitForSeconds(PARTICLE_DELAY);
		
		particles.GetComponent<SortingLayerExposed>().UpdateOrder(layer);
		particles.Clear();
		particles.Play();
		
		
		HOTween.To(pupil.transform, 0.3f, "localScale", new Vector3(1, 1, 1), false, EaseType.EaseOutBack, 0);
		
		yield return new WaitForSeconds(0.7f);
		
		HOTween.To(pupil.transform, 0.5f, "localPosition", new Vector3(0, 33, 0), false, EaseType.EaseOutSine, 0);
		HOTween.To(pupil.transform, 0.5f, "localScale", new Vector3(1, 0.7f, 1), false, EaseType.EaseOutSine, 0);
		HOTween.To(eyeball.transform, 0.3f, "localScale", new Vector3(1, 0.95f, 1), false, EaseType.EaseOutSine, 0);
		
		yield return new WaitForSeconds(0.5f);
		
		// Scale is snapped back to 1 before the closed frames, so they are not shown with the 0.7
		// vertical squash from the tween above.
		pupil.transform.localScale = new Vector3(1, 1, 1);
		pupil.SetSprite("pupillClosed0");
		
		HOTween.To(pupil.transform, 0.5f, "localPosition", new Vector3(0, 46, 0), false, EaseType.EaseInSine, 0);
		
		yield return new WaitForSeconds(0.3f);
		
		pupil.SetSprite("pupillClosed1");
		
		yield return new WaitForSeconds(0.2f);
		
		pupil.SetSprite("pupillClosed2");
		
		yield return new WaitForSeconds(0.1f);
		
		HOTween.To(pupil, 0.1f, "color", new Color(1, 1, 1, 0), false, EaseType.Linear, 0);
		
		yield return new WaitForSeconds(0.3f);
		
		HOTween.To(eyeball, 0.2f, "color", new Color(1, 1, 1, 0), false, EaseType.Linear, 0);
		
		yield return new WaitForSeconds(0.3f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}	
}
