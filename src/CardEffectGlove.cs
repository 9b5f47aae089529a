/*
 * Fades in a glove sprite while raising it 25 units, steps it through three frames, lowers it and
 * fades it out, then despawns it into "AnimationPool". Unlike the other effects, its position is
 * not reset, so the motion starts from wherever the object sits.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectGlove : MonoBehaviour
{
	public tk2dSprite glove;

	public IEnumerator CoDisplay(int layer)
	{
		glove.SortingOrder = layer;
		
		glove.color = new Color(1, 1, 1, 0f);
		glove.SetSprite("glove0");
		
		HOTween.To(glove, 0.2f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine , 0);
		HOTween.To(glove.transform, 0.5f, "localPosition", new Vector3(glove.transform.localPosition.x, glove.transform.localPosition.y+25, glove.transform.localPosition.z), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(0.35f);
		
		glove.SetSprite("glove1");
		
		yield return new WaitForSeconds(0.4f);
		
		glove.SetSprite("glove2");
		
		yield return new WaitForSeconds(0.1f);
		
		// This runs at 0.85 s, after the 0.5 s rise has finished, so subtracting 25 returns the
		// glove to its starting height.
		HOTween.To(glove.transform, 0.5f, "localPosition", new Vector3(glove.transform.localPosition.x, glove.transform.localPosition.y-25, glove.transform.localPosition.z), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(0.7f);
		
		HOTween.To(glove, 0.5f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(0.7f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
}
