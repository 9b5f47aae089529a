/*
 * Drives a table light made of three sprites: stroke, small glow and big glow. All three start
 * transparent and, while the light is on, pulse their alpha with random HOTween tweens.
 * ToggleLight is a coroutine that callers start, optionally after a delay. Switching on starts the
 * single CoFlicker enumerator made in Awake. Switching off stops that enumerator, kills running
 * tweens and fades all three sprites out in 0.2 s. canFlicker is both the on/off state and the
 * loop condition of CoFlicker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
#pragma warning disable 

public class TableLightObject : MonoBehaviour {

	/* attributes   */
	public tk2dSprite stroke;
	public tk2dSprite lightSmall;
	public tk2dSprite lightBig;
	public tk2dSprite[] lights;
	public bool canFlicker;
	/* components   */

	/* privates     */
	private IEnumerator flickerRoutine;

	/*----------------------------------------------------------------------------------
    * TableLightObject 1 Awake()
    *-------------------------------------------------------------------------------------*/
	private void Awake() {
		// The enumerator is created once and kept, so StopCoroutine can stop the same instance
		// that StartCoroutine ran.
		flickerRoutine = CoFlicker();

		// Rebuilt from the three sprite fields, replacing any array set in the inspector.
		lights = new tk2dSprite[]{ 
			stroke, 
			lightSmall, 
			lightBig
		};

		foreach (tk2dSprite light in lights) {
			// White at alpha 0, so the light starts invisible.
			light.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	/*----------------------------------------------------------------------------------
    * TableLightObject 4 ToggleLight(bool active)
    *-------------------------------------------------------------------------------------*/
	public IEnumerator ToggleLight(bool active, float delay = 0f) {
		// A delay of zero skips the wait, so the change happens in the frame the coroutine starts.
		if (delay != 0f) {
			yield return new WaitForSeconds(delay);
		}

		if (active) {
			// The guard keeps repeated "on" calls from starting a second flicker loop.
			if (canFlicker == false) {
				canFlicker = true;
				StartCoroutine(flickerRoutine);
			}
		} else {
			if (canFlicker == true) {
				StopCoroutine(flickerRoutine);

				foreach (tk2dSprite light in lights) {
					// Running flicker tweens are killed first, so they don't compete with the
					// fade-out below.
					HOTween.Kill(light);
				}
				canFlicker = false;
				foreach (tk2dSprite light in lights) {
					HOTween.To(light, 0.2f, "color", new Color(light.color.r, light.color.g, light.color.b, 0f), false, EaseType.EaseOutSine, 0f);
				}
			}
		}
	}

	/*----------------------------------------------------------------------------------
   	* TableLightObject 4 CoFlicker()
   	*-------------------------------------------------------------------------------------*/
	public IEnumerator CoFlicker() {
		while (canFlicker) {

			// Each cycle brightens and then dims, with both halves using the same random duration.
			// For example, with time 1.2: stroke goes to 0.8–1, small glow to 0.2–0.8 and big glow
			// to 0.05–0.4 over 1.2 s. After a 1.21 s wait they drop to 0.2–0.8, 0.1–0.2 and
			// 0.05–0.1.
			float time = Random.Range(0.9f, 2f);
			HOTween.To(stroke, time, "color", new Color(stroke.color.r, stroke.color.g, stroke.color.b, Random.Range(0.8f, 1f)), false, EaseType.EaseInSine, 0f);
			HOTween.To(lightSmall, time, "color", new Color(lightSmall.color.r, lightSmall.color.g, stroke.color.b, Random.Range(0.2f, 0.8f)), false, EaseType.EaseInSine, 0f);
			HOTween.To(lightBig, time, "color", new Color(lightBig.color.r, lightBig.color.g, lightBig.color.b, Random.Range(0.05f, 0.4f)), false, EaseType.EaseInSine, 0f);
			// The extra 0.01 s lets the brightening tweens finish before the dimming tweens start.
			yield return new WaitForSeconds(time + 0.01f);

			HOTween.To(stroke, time, "color", new Color(stroke.color.r, stroke.color.g, stroke.color.b, Random.Range(0.2f, 0.8f)), false, EaseType.EaseInSine, 0f);
			HOTween.To(lightSmall, time, "color", new Color(lightSmall.color.r, lightSmall.color.g, stroke.color.b, Random.Range(0.1f, 0.2f)), false, EaseType.EaseInSine, 0f);
			HOTween.To(lightBig, time, "color", new Color(lightBig.color.r, lightBig.color.g, lightBig.color.b, Random.Range(0.05f, 0.1f)), false, EaseType.EaseInSine, 0f);
			yield return new WaitForSeconds(time);
		}
	}

}
