/*
 * Replaces the tk2dCamera resolution overrides with one wildcard override that centers the view.
 * The override scales the view from the screen size, and the camera matrix is then rebuilt.
 */
using UnityEngine;

public class cameraResize : MonoBehaviour {
	// Use this for initialization
	void Awake () {

		ScaleCamera ();

	}

	public void ScaleCamera() {
        tk2dCamera tk2dCamera = gameObject.GetComponent<tk2dCamera>();
        tk2dCamera.resolutionOverride = new tk2dCameraResolutionOverride[1];
        tk2dCamera.resolutionOverride[0] = new tk2dCameraResolutionOverride();
        tk2dCamera.resolutionOverride[0].matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard;
        tk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
        tk2dCamera.resolutionOverride[0].fitMode = tk2dCameraResolutionOverride.FitMode.Center;

        // The ratio is height over width. Ratios up to 1.5 use a 1920 base height and taller ones
        // use 2272; from 2 upward the scale is width over 1280 instead. For example, 1080x2400
        // (ratio 2.22) gives 0.84375, and 1080x1920 (ratio 1.78) gives 1920/2272 ≈ 0.845.
        float ratio = Screen.height / (float)Screen.width;
        float setBaseScreenHieght = 2272;

        if (ratio <= 1.5f)
        {
            setBaseScreenHieght = 1920;
        }

        float sizer = Screen.height /(float)setBaseScreenHieght;

        if (ratio >= 2) {
            sizer = Screen.width /(float)1280;
        }

		tk2dCamera.resolutionOverride[0].scale = sizer;
        tk2dCamera.UpdateCameraMatrix();

    }

}
