/*
 * Holds the parts of a vault card: base, sprite, icon, number background, text, collider, index
 * and value. Callers use it to restack the card's sprites from a base sort order or to fade every
 * visible part's alpha together.
 */
using UnityEngine;
using Holoville.HOTween;
#pragma warning disable 

public class VaultCard : MonoBehaviour {
	/* attributes   */
	public tk2dTextMesh text;
	public tk2dSprite sprite;
	public tk2dSprite card;
	public tk2dSprite icon;
	public tk2dSprite numberBg;
	public BoxCollider col;
	public int index;
	public int value;
	/* components   */

	/* privates     */	

	/*----------------------------------------------------------------------------------
    * VaultCard 2 MoveToLayer(int layer)
    *-------------------------------------------------------------------------------------*/

	public void MoveToLayer(int layer) {
		// The card sits at the base order, sprite and icon at +1, the number background at +2 and
		// the text at +3. Layer 10 gives 10, 11, 11, 12 and 13.
		text.SortingOrder = layer + 3;
		card.SortingOrder = layer;
		sprite.SortingOrder = layer + 1;
		numberBg.SortingOrder = layer + 2;
		icon.SortingOrder = layer + 1;
	}

	public void Fade(float alpha, float time) {
		// Each part keeps its RGB; only alpha is tweened to the target over the given time.
		HOTween.To(card, time, "color", new Color(card.color.r, card.color.g, card.color.b, alpha), false, EaseType.EaseOutSine);
		HOTween.To(sprite, time, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha), false, EaseType.EaseOutSine);
		HOTween.To(icon, time, "color", new Color(icon.color.r, icon.color.g, icon.color.b, alpha), false, EaseType.EaseOutSine);
		HOTween.To(text, time, "color", new Color(text.color.r, text.color.g, text.color.b, alpha), false, EaseType.EaseOutSine);
		HOTween.To(numberBg, time, "color", new Color(numberBg.color.r, numberBg.color.g, numberBg.color.b, alpha), false, EaseType.EaseOutSine);
	}
}
