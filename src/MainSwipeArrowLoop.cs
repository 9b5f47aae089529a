/*
 * Loops a swipe hint forever: the arrow snaps back to y -208, fades in and slides 80 units down
 * over a second, fades out near the end of the slide, then pauses before repeating.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MainSwipeArrowLoop : MonoBehaviour
{
	public tk2dSprite arrow;

	private void Start()
	{
		StartCoroutine(CoMoveArrow());
	}

	private IEnumerator CoMoveArrow()
	{
		while (true)
		{
			arrow.transform.localPosition = new Vector3(0, -208, 0);

			HOTween.To(arrow, 0.2f, "color", new Color(arrow.color.r, arrow.color.g, arrow.color.b, 1), false, EaseType.EaseInOutSine, 0);
			HOTween.To(arrow.transform, 1f, "localPosition", new Vector3(0, arrow.transform.localPosition.y - 80, 0), false, EaseType.EaseOutSine, 0);

			// Fade-out starts at 0.8 s while the slide still runs; each cycle lasts 2.8 seconds.
			yield return new WaitForSeconds(0.8f);

			HOTween.To(arrow, 0.2f, "color", new Color(arrow.color.r, arrow.color.g, arrow.color.b, 0), false, EaseType.EaseInOutSine, 0);

			yield return new WaitForSeconds(2f);
		}
	}
}
