using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Swings a menu panel on its rope while the menu slides in: a tilt to one side, a smaller one
/// back, then it settles level.
/// </summary>
public class MenuRopeAnimationController : MonoBehaviour
{
    public float swingAngle = 3f;

    public IEnumerator CoSwingMenu()
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);

        HOTween.To(transform, 0.4f, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, swingAngle)), false, EaseType.EaseOutSine, 0f);
        yield return new WaitForSeconds(0.4f);

        HOTween.To(transform, 0.4f, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, -swingAngle * 0.5f)), false, EaseType.EaseInOutSine, 0f);
        yield return new WaitForSeconds(0.4f);

        HOTween.To(transform, 0.3f, "localRotation", Quaternion.Euler(Vector3.zero), false, EaseType.EaseInOutSine, 0f);
        yield return new WaitForSeconds(0.3f);
    }
}
