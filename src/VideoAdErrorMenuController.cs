/*
 * Shows a popup saying the video ad could not be played. It grows in under GuildMasterContainter
 * with other buttons disabled, and Close shrinks it, re-enables the buttons and destroys it after
 * half a second.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class VideoAdErrorMenuController : MonoBehaviour {

	public tk2dUIItem closeButton;
	public tk2dSprite closeButtonIcon;
	public tk2dTextMesh descText;
	public tk2dSlicedSprite bg;

	void Start() {
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		descText.SetText(LanguageManager.GetText("videoad.desc.error"));

		StartCoroutine(CoToggleMenu(true));
	}

	/// <summary>
	/// The background takes the given sorting order and its contents one above it, so they draw on
	/// top.
	/// </summary>
	public void MoveToLayer(int layer) {
		bg.SortingOrder = layer;
		closeButtonIcon.SortingOrder = layer + 1;
		descText.SortingOrder = layer + 1;
	}

	void Close() {
		StartCoroutine(CoToggleMenu(false, true));
	}

	void View() {
		StartCoroutine(CoToggleMenu(false));
	}

	IEnumerator CoToggleMenu(bool display, bool changeGuildMasterAnim = false) {
		if(display) {
			UIUtility.ToggleButtons(false);

			// Needs a GameObject named GuildMasterContainter in the scene.
			transform.parent = GameObject.Find("GuildMasterContainter").transform;
			transform.localPosition = new Vector3(0, -1157, 0);
			transform.localScale = Vector3.zero;
			HOTween.To(transform, 1f, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseOutBack, 0);
		} else {
			HOTween.To(transform, 0.5f, "localScale", new Vector3(0f, 0f, 0f), false, EaseType.EaseOutSine, 0);

			UIUtility.ToggleButtons(true);

			// Matches the 0.5-second shrink, so the object is destroyed only once it has shrunk to
			// nothing.
			yield return new WaitForSeconds(0.5f);

			Destroy(gameObject);
		}
	}
}
