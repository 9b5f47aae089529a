/*
 * Offers the player a video ad. The popup grows in under GuildMasterContainter; View asks
 * GoogleAdMobManager to show the video, while Close only dismisses the popup. Either way, the hide
 * path stops the bubbles sound, turns off the potion particles, returns the guild master to its
 * working animation, re-enables buttons and destroys the popup after half a second.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class VideoAdMenu : MonoBehaviour {

	public tk2dUIItem closeButton;
	public tk2dSprite closeButtonIcon;
	public tk2dUIItem okButton;
	public tk2dSlicedSprite buttonBg;
	public tk2dTextMesh okButtonText;
	public tk2dTextMesh descText;
	public tk2dSlicedSprite bg;
	public GuildMasterAnimationController guildMasterAnimationController;

	void Start() {
		// Renames the instance to VideoAdMenu, dropping any clone suffix added when it was
		// instantiated.
		name = "VideoAdMenu";

		okButton.sendMessageTarget = gameObject;
		okButton.SendMessageOnClickMethodName = "View";

		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		descText.SetText(LanguageManager.GetText("videoad.desc"));
		okButtonText.SetText(LanguageManager.GetText("videoad.smell"));

		StartCoroutine(CoToggleMenu(true));
	}

	public void MoveToLayer(int layer) {
		bg.SortingOrder = layer;
		closeButtonIcon.SortingOrder = layer + 1;
		buttonBg.SortingOrder = layer + 1;
		okButtonText.SortingOrder = layer + 1;
		descText.SortingOrder = layer + 1;
	}

	void Close() {
		StartCoroutine(CoToggleMenu(false, true));
	}

	/// <summary>
	/// The video is requested before the popup starts closing; both Close and View pass true, so
	/// the guild master goes back to working.
	/// </summary>
	void View() {
		GoogleAdMobManager.Instance.ShowVideo();
		StartCoroutine(CoToggleMenu(false, true));
	}

	IEnumerator CoToggleMenu(bool display, bool changeGuildMasterAnim = false) {
		if(display) {
			transform.parent = GameObject.Find("GuildMasterContainter").transform;
			transform.localPosition = new Vector3(0, -1157, 0);
			transform.localScale = Vector3.zero;
			HOTween.To(transform, 1f, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseOutBack, 0);
		} else {
			AudioController.Stop("bubbles", 1f);
			// guildMasterAnimationController must be assigned, since hiding uses its particles and
			// its animation coroutine.
			guildMasterAnimationController.potionPart.EnableEmission(false);
			if(changeGuildMasterAnim) {
				guildMasterAnimationController.StartCoroutine(guildMasterAnimationController.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.working));	
			}			

			HOTween.To(transform, 0.5f, "localScale", new Vector3(0f, 0f, 0f), false, EaseType.EaseOutSine, 0);
			
			UIUtility.ToggleButtons(true);

			yield return new WaitForSeconds(0.5f);

			Destroy(gameObject);
		}
	}
}
