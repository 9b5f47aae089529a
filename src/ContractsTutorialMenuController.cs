/*
 * Shows the contracts tutorial as a popup that drops into view. Start wires both buttons to Close,
 * sets the localized texts and places the menu above the view at y 3100. It then swings the menu
 * down while disabling the "button" group. Close turns that group back on, tweens the menu back up
 * and destroys it once the tween has run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ContractsTutorialMenuController : MonoBehaviour {

    public tk2dUIItem closeButton;

    public tk2dUIItem okButton;

    public tk2dTextMesh descText;

    public tk2dTextMesh headerText;

    public MenuRopeAnimationController menuRopeAnimationController;

    private void Start() {

            okButton.sendMessageTarget = gameObject;
            okButton.SendMessageOnClickMethodName = "Close";

            closeButton.sendMessageTarget = gameObject;
            closeButton.SendMessageOnClickMethodName = "Close";

            descText.SetText(LanguageManager.GetText("contract.tut"));
            headerText.SetText(LanguageManager.GetText("contract.heist"));

            transform.localPosition = new Vector3(0f, 3100f, 0f);
            StartCoroutine(CoToggleMenu(true));
            UIUtility.ToggleButtons(false, "button");
        }

    private void Close() {
        StartCoroutine(CoToggleMenu(false));
    }

    private IEnumerator CoToggleMenu(bool display) {
        // Showing starts the rope swing and a one-second ease to the origin; this branch ends at
        // once without waiting for either.
        if (display) {
            menuRopeAnimationController.StartCoroutine(menuRopeAnimationController.CoSwingMenu());
            HOTween.To(transform, 1f, "localPosition", new Vector3(0f, 0f, 0f), false, EaseType.EaseInOutSine, 0f);
        }
        else {
            UIUtility.ToggleButtons(true, "button");
            HOTween.To(transform, 0.5f, "localPosition", new Vector3(0f, 3100f, 0f), false, EaseType.EaseInSine, 0f);

            // Waits out the 0.5-second tween so the menu has left the view before its object is
            // destroyed.
            yield return new WaitForSeconds(.5f);
            Destroy(gameObject);
        }
    }
}
