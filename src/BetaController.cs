/*
 * Hides the loading overlay on start, then loads the intro scene on the first finger press.
 */
using UnityEngine;

public class BetaController : MonoBehaviour {

    bool skip;

	// Use this for initialization
	void Start () {
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(250));
	}

    void OnFingerDown(FingerDownEvent e) {
        // The skip flag makes every later press do nothing, so the scene load is requested only
        // once.
        if (!skip) {
            skip = true;
            LoadManager.Instance.LoadScene("IntroScene", 250);   
        }
    }

}
