/*
 * Animates a boot sprite as a coroutine. It fades in while sliding from an offset of (25, 55) to
 * the origin and turning from -25 to 0 degrees, then swaps to its second frame. It then moves off
 * while turning and fading, and finally despawns into "AnimationPool".
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;

public class CardEffectBoot : MonoBehaviour
{
	const float STRIKE_DURATION = 0.5f;
	
	public tk2dSprite boot;

	public IEnumerator CoDisplay(int layer)
	{
		boot.SortingOrder = layer;
		
		boot.color = new Color(1, 1, 1, 0f);
		boot.transform.localPosition = new Vector3(25, 55, 0);
		boot.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -25));
		
		boot.SetSprite("boot0");
		
		
		HOTween.To(boot, 0.1f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine , 0);
		// The target is computed from the position set just above, so (25, 55) minus (25, 55)
		// lands at (0, 0).
		HOTween.To(boot.transform, 0.5f, "localPosition", new Vector3(boot.transform.localPosition.x-25, boot.transform.localPosition.y-55, boot.transform.localPosition.z), false, EaseType.EaseOutSine , 0);
		HOTween.To(boot.transform, 0.4f, "localRotation", new Vector3(0, 0, 0), false, EaseType.EaseOutSine , 0);
		
		yield return new WaitForSeconds(STRIKE_DURATION+0.1f);
		
		boot.SetSprite("boot1");
		
		// This is read after the 0.6 s wait, when the 0.5 s move has finished, so from (0, 0) the
		// boot heads to (-65, 55).
		HOTween.To(boot.transform, 0.6f, "localPosition", new Vector3(boot.transform.localPosition.x-65, boot.transform.localPosition.y+55, boot.transform.localPosition.z), false, EaseType.EaseInSine , 0);
		HOTween.To(boot.transform, 0.5f, "localRotation", new Vector3(0, 0, 15), false, EaseType.EaseInSine , 0);
		
		yield return new WaitForSeconds(0.2f);
		
		HOTween.To(boot, 0.4f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseInSine , 0);
		
		yield return new WaitForSeconds(0.8f);
		
		PoolManager.Pools["AnimationPool"].Despawn(transform, PoolManager.Pools["AnimationPool"].transform);
	}
}
