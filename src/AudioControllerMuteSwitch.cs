/*
 * Holds an AudioController reference and a master flag. Awake reads the obscured "sound"
 * preference only for non-master instances.
 */
using UnityEngine;

public class AudioControllerMuteSwitch : MonoBehaviour {

	public AudioController audioController;
	public bool isMaster;

	void Awake () {

		if (!this.isMaster && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("sound")) {
		}

	}

	public void ToggleAudio (bool active, string type) {
	}
}
