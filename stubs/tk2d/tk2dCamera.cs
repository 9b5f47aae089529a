// Stand-in for 2D Toolkit (tk2d): the camera and its resolution overrides, kept as plain data.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride[] resolutionOverride;

    public void UpdateCameraMatrix() { }
}

public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { None }
    public enum FitMode { Center }
    public enum MatchByType { Wildcard }

    public float scale = 1f;
    public AutoScaleMode autoScaleMode;
    public FitMode fitMode;
    public MatchByType matchBy;
}
