/*
 * Draws the text one sorting order above its sliced background, so the label always sits on top.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class AchievementUIController : MonoBehaviour {
	public tk2dTextMesh text;
	public tk2dSlicedSprite bg;

	public void MoveToLayer(int layer) {
		this.text.SortingOrder   = layer + 1;
		this.bg.SortingOrder = layer;
	}
}
