/*
 * Shows a "new highscore" badge. Setup localizes the label, stacks four sprites from a base
 * sorting order, makes them transparent, picks the crest for the current heist and starts
 * CoDisplay. CoDisplay raises the badge and fades it in, plays a sound with a growing, turning
 * shine, then fades it out while it drifts up, and destroys it after 3.4 seconds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class HighscoreFloaterController : MonoBehaviour
{
	public tk2dSprite bg;
	public tk2dSprite wappen;
	public tk2dSprite shine;
	public tk2dTextMesh text;

	/// <summary>
	/// Back to front: shine at layer, bg at +1, text at +2, wappen at +3, so layer 10 gives 10, 11,
	/// 12, 13.
	/// </summary>
	public void Setup(int layer)
	{
		text.SetText(LanguageManager.GetText("result.highscore.new"));
		bg.SortingOrder = layer + 1;
		wappen.SortingOrder = layer + 3;
		shine.SortingOrder = layer;
		text.SortingOrder = layer + 2;

		// Alpha 0 here is the starting point for the fade-in tweens in CoDisplay.
		shine.color = new Color(1, 1, 1, 0);
		bg.color = new Color(1, 1, 1, 0);
		wappen.color = new Color(1, 1, 1, 0);
		text.color = new Color(1, 1, 1, 0);

		// Sprite name comes from the heist id, e.g. heist 3 selects wappen3.
		wappen.SetSprite("wappen" + HeistDataManager.Instance.currentHeistID);

		StartCoroutine(CoDisplay());
	}

	private IEnumerator CoDisplay()
	{
		// Lowers the badge by 100 and shrinks it to 0.9, so the next two tweens bring it back to
		// its starting position and full size.
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 100, gameObject.transform.localPosition.z);
		gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		
		HOTween.To(gameObject.transform, 0.6f, "localPosition", new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 100, gameObject.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
		HOTween.To(gameObject.transform, 0.6f, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0);
		// The crest goes to a fixed local point (-10, 167), with z taken from the badge's local z.
		HOTween.To(wappen.transform, 1f, "localPosition", new Vector3(-10, 167, gameObject.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
		HOTween.To(bg, 0.6f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
		HOTween.To(wappen, 0.6f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
		HOTween.To(text, 0.6f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
		
		yield return new WaitForSeconds(0.2f);
		
		AudioController.Play("Highscore");
		
		HOTween.To(shine, 1f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
		HOTween.To(shine.transform, 1f, "localScale", new Vector3(4, 4, 4), false, EaseType.EaseOutSine, 0);
		HOTween.To(shine.transform, 1f, "localRotation", new Vector3(0, 0, 280), false, EaseType.EaseOutSine, 0);
		
		yield return new WaitForSeconds(2f);

		HOTween.To(shine.transform, 0.3f, "localScale", new Vector3(1, 1, 1), false, EaseType.EaseInSine, 0);
		
		yield return new WaitForSeconds(0.2f);
		
		HOTween.To(bg, 0.3f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseInSine, 0);
		HOTween.To(wappen, 0.3f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseInSine, 0);
		HOTween.To(text, 0.3f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseInSine, 0);
		HOTween.To(shine, 0.3f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseInSine, 0);
		
		// The target is read from the current position, which is back at the start by now, so the
		// badge ends 100 units above where it began.
		HOTween.To(gameObject.transform, 0.6f, "localPosition", new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 100, gameObject.transform.localPosition.z), false, EaseType.EaseInSine, 0);

		yield return new WaitForSeconds(1f);
		
		// Lifetime is 0.2 + 2 + 0.2 + 1 = 3.4 seconds after Setup.
		Destroy(gameObject);
	}
}
