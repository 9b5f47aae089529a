/*
 * Lays out the scrolling heist map. Awake sizes the scroll area and its collider to the screen
 * height or aspect and shifts the bottom roll to match. It then restores the saved scroll position
 * or starts at the end of the content, and sets up each castle card with its array index. Start
 * hides the load overlay and swaps the other music for the map theme and ambience. Back saves the
 * scroll position and returns to MainScene through LoadScene. MoveByTouch and MoveByScroll place
 * the top and bottom map pieces relative to a given y.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class MapController : MonoBehaviour {

    public GameObject mapTop;
    public GameObject mapBottom;
    public GameObject content;
    public tk2dUIScrollableArea scrollUI;
    public CastleMenuController[] castleMenus;
    public tk2dUIItem backButton;
    public Transform rollBottom;

    private void Awake () {
        // The default length is 2222, with 1922 for 1920-high and 2036 for 2048-high screens. The
        // ratio check comes last, so at ratio 2 or more it overrides both with 2222 plus the
        // screen offset.
        int length = 2222;
        if (UIUtility.GetScreenHeight () == 1920) {
            length = 1922;
        }

        if (UIUtility.GetScreenHeight () == 2048) {
            length = 2036;
        }

        if(UIUtility.GetScreenRatio() >= 2) {
            length = (int)(2222 + UIUtility.GetScreenOffset());
        }

        scrollUI.VisibleAreaLength = length;
        // The collider height is kept equal to the visible length so the touch area matches the
        // scroll window.
        BoxCollider c = scrollUI.GetComponent<BoxCollider>();
        c.size = new Vector3(c.size.x, length, c.size.z);


        // The content length is recalculated after the visible length changes, because the default
        // position below is derived from both values.
        scrollUI.CalculateContentLength ();

        // These shifts add to the roll's current position: up 300 on 1920-high screens, up 186 on
        // 2048-high screens, and down by the screen offset at ratio 2 or more.
        if (UIUtility.GetScreenHeight () == 1920) {
            rollBottom.transform.localPosition = new Vector3 (rollBottom.transform.localPosition.x, rollBottom.transform.localPosition.y + 300, rollBottom.transform.localPosition.z);
        }

        if (UIUtility.GetScreenHeight () == 2048) {
            rollBottom.transform.localPosition = new Vector3 (rollBottom.transform.localPosition.x, rollBottom.transform.localPosition.y + 186, rollBottom.transform.localPosition.z);
        }

        if(UIUtility.GetScreenRatio() >= 2) {
            rollBottom.transform.localPosition = new Vector3 (rollBottom.transform.localPosition.x, rollBottom.transform.localPosition.y - UIUtility.GetScreenOffset(), rollBottom.transform.localPosition.z);
        }

        // The key is written by Back and by CastleMenuController.Play. Without it, content starts
        // at ContentLength minus VisibleAreaLength, e.g. 5000 minus 2222 gives 2778.
        if (ObscuredPrefs.HasKey ("mapPosition")) {
            content.transform.localPosition = new Vector3 (content.transform.localPosition.x, ObscuredPrefs.GetFloat ("mapPosition"), content.transform.localPosition.z);
        } else {
            content.transform.localPosition = new Vector3 (content.transform.localPosition.x, scrollUI.ContentLength - scrollUI.VisibleAreaLength, content.transform.localPosition.z);
        }

        // The array order decides which heist each card shows, since i becomes that card's
        // heistID.
        for (int i = 0; i < castleMenus.Length; i++) {
            castleMenus[i].Setup (i, this);
        }

        backButton.sendMessageTarget = gameObject;
        backButton.SendMessageOnClickMethodName = "Back";
    }

    private void Start () {
        LoadManager.Instance.StartCoroutine (LoadManager.Instance.CoHideLoadOverlay (250));
        if (AudioController.IsPlaying ("atmo3")) {
            AudioController.Stop ("atmo3", 1);
        }
        if (AudioController.IsPlaying ("guildMasterTheme")) {
            AudioController.Stop ("guildMasterTheme", 1);
        }
        if (AudioController.IsPlaying ("gameTheme")) {
            AudioController.Stop ("gameTheme", 1);
        }
        // Theme and ambience start only if they are not already playing and the Music category
        // volume is not zero. The theme uses volume 0.6 and a random integer from 0 to 199 as its
        // last argument.
        if (!AudioController.IsPlaying ("theme") && AudioController.GetCategoryVolume ("Music") != 0) {
            AudioController.Play ("theme", 0.6f, 0f, UnityEngine.Random.Range (0, 200)).FadeIn (1);
        }
        if (!AudioController.IsPlaying ("atmo2") && AudioController.GetCategoryVolume ("Music") != 0) {
            AudioController.Play ("atmo2").FadeIn (1);
        }
    }

    /// <summary>
    /// The "lastSelectedMainScreen" value of 1 is stored alongside the map position before leaving.
    /// </summary>
    private void Back () {
        ObscuredPrefs.SetFloat ("mapPosition", content.transform.localPosition.y);
        ObscuredPrefs.SetInt ("lastSelectedMainScreen", 1);
        ObscuredPrefs.Save ();
        ObscuredPrefs.SetString ("sceneToLoad", "MainScene");
        LoadManager.Instance.LoadScene ("LoadScene", 250);
    }

    private float GetMapTopOffset () {
        // Height over width is floored to one decimal, e.g. 1920/1080 gives 1.777, which becomes
        // 1.7 and keeps offset 2272. A ratio of 2048/1536 gives 1.3, so the offset becomes 1920.
        // Tall screens add the screen offset, and half of the total is returned.
        float ratio = (float)Screen.height / (float)Screen.width;
        ratio = Mathf.Floor (ratio * 10) / 10;
        float offset = 2272;

        if (ratio <= 1.5f) {
            offset = 1920;
        }

        if (UIUtility.GetScreenRatio() >= 2) {
            offset += UIUtility.GetScreenOffset();
        }

        return offset / 2;
    }

    public void MoveByTouch (float y) {
        mapTop.transform.position = new Vector3 (mapTop.transform.position.x, y + GetMapTopOffset (), mapTop.transform.position.z);
		float exteraOffset = 0;
		if (UIUtility.GetScreenRatio() >= 2) {
            exteraOffset = UIUtility.GetScreenOffset();
        }
        // The bottom piece sits at y minus the content length plus 1162, plus the screen offset on
        // screens with ratio 2 or more.
        mapBottom.transform.position = new Vector3 (mapBottom.transform.position.x, y - scrollUI.ContentLength + 1162 + exteraOffset, mapBottom.transform.position.z);
    }

    /// <summary>
    /// Same placement as MoveByTouch.
    /// </summary>
    public void MoveByScroll (float y) {
        mapTop.transform.position = new Vector3 (mapTop.transform.position.x, y + GetMapTopOffset (), mapTop.transform.position.z);
		float exteraOffset = 0;
		if (UIUtility.GetScreenRatio() >= 2) {
            exteraOffset = UIUtility.GetScreenOffset();
        }
        mapBottom.transform.position = new Vector3 (mapBottom.transform.position.x, y - scrollUI.ContentLength + 1162 + exteraOffset, mapBottom.transform.position.z);
    }
}
