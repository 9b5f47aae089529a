/*
 * Shows the settingsBat0 sprite on click; ToggleBat(false) shows settingsBat1.
 */
using UnityEngine;

public class BatTapAnim : MonoBehaviour {

	public tk2dSprite bat;

	void OnMouseDown() {
		ToggleBat(true);
	}
	
	public void ToggleBat(bool active) {
		if(active) {
			bat.SetSprite("settingsBat0");
		} else {
			bat.SetSprite("settingsBat1");
		}
	}
}
