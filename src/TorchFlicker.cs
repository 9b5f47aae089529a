/*
 * Flickers a torch light sprite for as long as the component runs. It alternates HOTween alpha
 * tweens between two inspector-set ranges, min0–max0 and then min1–max1, and keeps the colour
 * white.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
#pragma warning disable 

public class TorchFlicker : MonoBehaviour {

	/* attributes   */
	public tk2dSprite lightSprite;
	public float min0 = 0.05f;
	public float max0 = 0.2f;
	public float min1 = 0.2f;
	public float max1 = 0.4f;
	/* components   */

	/* privates     */
	private IEnumerator flickerRoutine;

	/*----------------------------------------------------------------------------------
    * TorchFlicker 1 Awake()
    *-------------------------------------------------------------------------------------*/
	private void Awake() {
		flickerRoutine = CoFlicker();
		// Started in Awake, so flickering begins as soon as the object exists. Unity stops it when
		// the object is disabled or destroyed.
		StartCoroutine(flickerRoutine);

	}

    /*----------------------------------------------------------------------------------
   	* TorchFlicker 3 CoFlicker()
   	*-------------------------------------------------------------------------------------*/
	public IEnumerator CoFlicker() {
		while (true) {
			// Each half-cycle lasts 0.45–0.8 s, and the same duration is used for both halves.
			float time = Random.Range(0.45f, 0.8f);
			HOTween.To(lightSprite, time, "color", new Color(1f, 1f, 1f, Random.Range(min0, max0)), false, EaseType.EaseInSine, 0f);
			// The extra 0.01 s lets the first tween end before the second begins.
			yield return new WaitForSeconds(time + 0.01f);
			HOTween.To(lightSprite, time, "color", new Color(1f, 1f, 1f, Random.Range(min1, max1)), false, EaseType.EaseOutSine, 0f);
			yield return new WaitForSeconds(time);
		}
	}
}
