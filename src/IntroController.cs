/*
 * Plays the intro scene: parallax layers, logo and rails are tweened with HOTween on a timed
 * schedule while a glow sprite pulses in a loop. Start launches the pulse, the schedule and a
 * 20-second timer. Either the timer or a first tap, which replays every tween over 3 seconds,
 * calls CoSwitchScene to load MainScene. The schedule and the timer are started by name because
 * CoSkip stops them by name, and stopping the timer keeps it from switching scenes a second time.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using UnityEngine;

public class IntroController : MonoBehaviour {

	public Transform foreGround;
	public Transform skyline;
	public Transform house;
	public Transform floor;
	public Transform dust1;
	public Transform dust1_2;
	public Transform dust2;
	public Transform moon;
	public Transform star;
	public Transform rail1;
	public Transform rail2;
	public tk2dSprite zinkenglow;
	public Transform logo;
	public Transform floorBottom;

	/// <summary>
	/// Set by the first tap so later taps do not restart the skip sequence.
	/// </summary>
	bool skip = false;

	void Start() {
		
		// Started by reference, so the name-based StopCoroutine calls in CoSkip leave the glow
		// running.
		StartCoroutine(CoZinkenGlow());

		StartCoroutine("CoIntroAnim");
		StartCoroutine("CoLoad");

		// Music and night ambience start only when the Music category volume is not 0.
		if (AudioController.GetCategoryVolume("Music") != 0) {
			AudioController.Play("theme", 0.6f, 0, 0).FadeIn(1f);
			AudioController.Play("atmoNight", 0.5f, 0, 0).FadeIn(1f);
		}
	}

	void OnFingerDown(FingerDownEvent e) {
		if(!skip) {
			skip = true;
			StartCoroutine(CoSkip());
		}
	}

	IEnumerator CoSkip() {
		StopCoroutine("CoIntroAnim");
		StopCoroutine("CoLoad");

		// Kills every running HOTween tween, including the glow fade in progress, so the 3-second
		// tweens below start from where each layer sits now instead of competing with the long
		// tweens.
		HOTween.Kill();

		float time = 3f;

		// Same end values as CoIntroAnim, but every tween shares the 3-second duration so the
		// whole scene settles together.
		HOTween.To(star, time, "localPosition", new Vector3(star.localPosition.x, star.localPosition.x+50, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(foreGround, time, "localPosition", new Vector3(foreGround.localPosition.x, 3186, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(floor, time, "localPosition", new Vector3(floor.localPosition.x, -3135, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(skyline, time, "localPosition", new Vector3(skyline.localPosition.x, -2300, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust1, time, "localPosition", new Vector3(dust1.localPosition.x, -2604, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust1_2, time, "localPosition", new Vector3(dust1_2.localPosition.x, -538, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(house, time, "localPosition", new Vector3(house.localPosition.x, -2467, 0), false, EaseType.EaseInOutSine, 0);

		// On screens with ratio 2 or more, half the screen offset is used: floorBottom moves down
		// by twice it (the full offset) and the logo by it once. With ratio below 2 and height
		// 1136, floorBottom ends at y -1136 and the logo at y -568.
		float offset = 0;
		if(UIUtility.GetScreenRatio() >= 2) {
			offset = UIUtility.GetScreenOffset() / 2;
		}

		HOTween.To(floorBottom, time, "localPosition", new Vector3(0, -UIUtility.GetScreenHeight() - (offset * 2), 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(logo, time, "localPosition", new Vector3(0, -(UIUtility.GetScreenHeight()/2) - offset, 0), false, EaseType.EaseInOutSine, 0);

		HOTween.To(floor, time, "localScale", new Vector3(1.2f, 1.2f, 1.2f), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust2, time, "localPosition", new Vector3(132, 438, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust2, time, "localScale", new Vector3(1.2f, 1.2f, 1.2f), false, EaseType.EaseInOutSine, 0);

		HOTween.To(rail1, time, "localPosition", new Vector3(rail1.localPosition.x+200, 311, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(rail2, time, "localPosition", new Vector3(rail2.localPosition.x-200, 282, 0), false, EaseType.EaseInOutSine, 0);

		// Waits for the tweens to finish before loading the next scene.
		yield return new WaitForSeconds(time);

		StartCoroutine(CoSwitchScene());
	}

	/// <summary>
	/// Timeline from start: star at 0.2 s, main layers at 1.2 s, scale and rails at 4.2 s. The
	/// 18-second floor tween and the 15-second rail tweens both end at 19.2 s, just before CoLoad
	/// switches scenes at 20 s.
	/// </summary>
	IEnumerator CoIntroAnim() {	
		// Runs on LoadManager's instance, so CoSkip stopping this component's coroutines cannot
		// interrupt the overlay fade.
		LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(250));

		yield return new WaitForSeconds(0.2f);

		//star
		HOTween.To(star, 11f, "localPosition", new Vector3(star.localPosition.x, star.localPosition.x+50, 0), false, EaseType.EaseInOutSine, 0);

		yield return new WaitForSeconds(1f); 

		HOTween.To(foreGround, 16f, "localPosition", new Vector3(foreGround.localPosition.x, 3186, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(floor, 18f, "localPosition", new Vector3(floor.localPosition.x, -3135, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(skyline, 8f, "localPosition", new Vector3(skyline.localPosition.x, -2300, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust1, 6f, "localPosition", new Vector3(dust1.localPosition.x, -2604, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust1_2, 12f, "localPosition", new Vector3(dust1_2.localPosition.x, -538, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(house, 8f, "localPosition", new Vector3(house.localPosition.x, -2467, 0), false, EaseType.EaseInOutSine, 0);

		float offset = 0;
		if(UIUtility.GetScreenRatio() >= 2) {
			offset = UIUtility.GetScreenOffset() / 2;
		}

		HOTween.To(floorBottom, 16f, "localPosition", new Vector3(0, -UIUtility.GetScreenHeight() - (offset * 2), 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(logo, 16f, "localPosition", new Vector3(0, -(UIUtility.GetScreenHeight()/2) - offset, 0), false, EaseType.EaseInOutSine, 0);

		yield return new WaitForSeconds(3f);

		HOTween.To(floor, 8f, "localScale", new Vector3(1.2f, 1.2f, 1.2f), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust2, 8f, "localPosition", new Vector3(132, 438, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(dust2, 8f, "localScale", new Vector3(1.2f, 1.2f, 1.2f), false, EaseType.EaseInOutSine, 0);

		HOTween.To(rail1, 15f, "localPosition", new Vector3(rail1.localPosition.x+200, 311, 0), false, EaseType.EaseInOutSine, 0);
		HOTween.To(rail2, 15f, "localPosition", new Vector3(rail2.localPosition.x-200, 282, 0), false, EaseType.EaseInOutSine, 0);

		yield return null;
	}

	/// <summary>
	/// Pulses the glow sprite's alpha between 0.8 and 0.2, one second each way, keeping its RGB;
	/// the loop never exits on its own.
	/// </summary>
	IEnumerator CoZinkenGlow() {
		while(true) {
			float alpha = 0.8f;
			float time = 1f;
			HOTween.To(zinkenglow, time, "color", new Color(zinkenglow.color.r, zinkenglow.color.g, zinkenglow.color.b, alpha), false, EaseType.EaseInOutSine, 0);
			yield return new WaitForSeconds(time);
			alpha = 0.2f;
			time = 1f;
			HOTween.To(zinkenglow, time, "color", new Color(zinkenglow.color.r, zinkenglow.color.g, zinkenglow.color.b, alpha), false, EaseType.EaseInOutSine, 0);
			yield return new WaitForSeconds(time);
		}
	}

	/// <summary>
	/// Switches scenes after 20 seconds unless a tap has already started CoSkip, which stops this
	/// coroutine.
	/// </summary>
	IEnumerator CoLoad() {
		yield return new WaitForSeconds(20f);

		StartCoroutine(CoSwitchScene());
	}

	/// <summary>
	/// Both branches load MainScene without the overlay. A player who has finished the tutorial but
	/// not the first game first gets the equipment selection set to "0" and the first-intro and
	/// first-game flags set, all saved before the load.
	/// </summary>
	IEnumerator CoSwitchScene() {
		if(!ObscuredPrefs.GetBool("tutorialDone")) { 
			LoadManager.Instance.LoadSceneWithoutOverlay("MainScene");
		} else {
			if(!ObscuredPrefs.GetBool("firstGameDone")) {
				ObscuredPrefs.SetString("selectedEquipmentCards", "0");
				ObscuredPrefs.SetBool("firstIntroDone", true);
				ObscuredPrefs.SetBool("firstGameDone", true);
			
				ObscuredPrefs.Save();
			}
			
			LoadManager.Instance.LoadSceneWithoutOverlay("MainScene");
		}

		yield return null;
	}
}
