/*
 * Static screen and UI helpers. They map the aspect ratio to a design height, pick an iPhone model
 * by exact pixel size, toggle the colliders of tagged objects and shake an object's local
 * position. canShake is shared by all callers, so only one CoShake shakes at a time; a call made
 * during a shake returns at once without moving anything.
 */
using System.Collections;
using UnityEngine;
#pragma warning disable 

public class UIUtility : MonoBehaviour {
	/// <summary>
	/// Cleared while a shake runs and set back when it ends.
	/// </summary>
	public static bool canShake = true;
	/*----------------------------------------------------------------------------------
    * UIUtility 2 GetScreenHeight()
    *-------------------------------------------------------------------------------------*/
	public static int GetScreenHeight() {
		// Height over width is rounded to one decimal. A 1536x2048 screen gives 1.333, rounded to
		// 1.3, so 1920. A 1080x1920 screen gives 1.777, rounded to 1.8, so 2272.
		float ratio = (float)Screen.height / (float)Screen.width;
		ratio = Mathf.Round(ratio * 10) / 10; // round to 1 decimal

		int height = 2272;
		if (ratio <= 1.5f) { // Ipad ratio
			height = 1920;
		}

		return height;
	}

	/*----------------------------------------------------------------------------------
    * UIUtility 2 ToggleButtons(bool active, string tag)
    *-------------------------------------------------------------------------------------*/
	public static void ToggleButtons(bool active, string tag = "button") {
		// we do ui buttons
		GameObject[] buttonsets = GameObject.FindGameObjectsWithTag(tag);
		// Each tagged object needs a BoxCollider; without one, GetComponent returns null and this
		// line throws.
		foreach(GameObject buttonset in buttonsets) {
			buttonset.GetComponent<BoxCollider>().enabled = active;
		}
	}

	/*----------------------------------------------------------------------------------
    * UIUtility 1 GetScreenRatio()
    *-------------------------------------------------------------------------------------*/
	public static float GetScreenRatio() {
		return (float)Screen.height / (float)Screen.width;
	}

	/*----------------------------------------------------------------------------------
    * UIUtility 1 GetScreenOffset()
    *-------------------------------------------------------------------------------------*/
	public static float GetScreenOffset() {
		// The gap between the real height and 2272 scaled to the width. For a 1280x2048 screen:
		// |2048 − 2272| = 224.
		float offset = Mathf.Abs(Screen.height - (2272f * (Screen.width/1280f)));
		print(offset);
		return offset;
	}

	/*----------------------------------------------------------------------------------
    * UIUtility enum iPhoneType
    *-------------------------------------------------------------------------------------*/
	public enum iPhoneType {iphone4, iphone5, iphone678, iphone678plus, iphonex};

	/*----------------------------------------------------------------------------------
    * UIUtility 2 GetIphoneType()
    *-------------------------------------------------------------------------------------*/
	public static iPhoneType GetIphoneType() {
		// Every check needs an exact size match; any unmatched screen stays iphone4.
		iPhoneType ret = iPhoneType.iphone4;

		if (Screen.height == 960f && Screen.width == 640f) {
			ret = iPhoneType.iphone4;
		}

		if (Screen.height == 1136 && Screen.width == 640) {
			ret = iPhoneType.iphone5;
		}

		if (Screen.height == 1334 && Screen.width == 750) {
			ret = iPhoneType.iphone678;
		}

		if (Screen.height == 2208 && Screen.width == 1242) {
			ret = iPhoneType.iphone678plus;
		}

		if (Screen.height == 2436 && Screen.width == 1125) {
			ret = iPhoneType.iphonex;
		}

		return ret;
	}

	/*----------------------------------------------------------------------------------
    * UIUtility 3 CoShake(float magnitude, float duration, GameObject anker)
    *-------------------------------------------------------------------------------------*/
	public static IEnumerator CoShake(float magnitude, float duration, GameObject anker) {
			
		if (canShake) {
			canShake = false;
			float elapsed = 0.0f;
			Vector3 originalCamPos = anker.transform.localPosition;

			while (elapsed < duration) {
				elapsed += Time.deltaTime;  
				float percentComplete = (elapsed / duration);
				// The damper stays at 1 for the first 75% of the duration, then falls linearly to
				// 0. At 90%, 4·0.9 − 3 = 0.6, so the damper is 0.4.
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

				// Random offsets in [-1, 1] on x and y, scaled by magnitude times damper; z keeps
				// its original value.
				float x = (Random.value * 2.0f - 1.0f);
				float y = (Random.value * 2.0f - 1.0f);
				x *= (magnitude * damper);
				y *= (magnitude * damper);

				anker.transform.localPosition = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
				yield return null;
			}

			// Restores the starting position and releases the flag. If the duration is zero or
			// less, the loop is skipped and this runs at once.
			anker.transform.localPosition = originalCamPos;
			canShake = true;
		}
	}
}
