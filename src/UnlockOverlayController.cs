/*
 * Fades in a dimming background and an unlock description text at a given sort order. When called
 * inactive, it fades both out and then destroys its own object.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class UnlockOverlayController : MonoBehaviour {

	public tk2dSlicedSprite bg;
	public tk2dTextMesh text;

	public IEnumerator CoToggleDisplay(bool active, int layer = 45) {
		if (active) {
			text.SetText(LanguageManager.GetText("guildmaster.unlock.desc"));
			// The text sits 100 units above the bottom of the design height. With 2272, that is y
			// = −1136 + 100 = −1036.
			text.transform.position = new Vector3(0, -(UIUtility.GetScreenHeight()/2) + 100f, 0f);			
			bg.transform.position = Vector3.zero;

			// The text is one order above the background, so it draws on top.
			bg.SortingOrder = layer;		
			text.SortingOrder = layer + 1;

			// Both alphas are reset to 0, so the fade-in always starts from transparent.
			bg.color = new Color(0f,0f,0f,0f);
			text.color = new Color(1f,1f,1f,0f);

			HOTween.To(bg, 0.5f, "color", new Color(0f,0f,0f, 0.5f), false, EaseType.EaseOutSine);
			HOTween.To(text, 0.5f, "color", new Color(1f,1f,1f,1f), false, EaseType.EaseOutSine);			
		} else {
			HOTween.To(bg, 0.5f, "color", new Color(0f,0f,0f,0f), false, EaseType.EaseOutSine);
			HOTween.To(text, 0.5f, "color", new Color(1f,1f,1f,0f), false, EaseType.EaseOutSine);			
			// The 0.6 s wait outlasts the 0.5 s fades before the object is destroyed.
			yield return new WaitForSeconds(0.6f);
			Destroy(this.gameObject);
		}

		yield return null;
	}
}
