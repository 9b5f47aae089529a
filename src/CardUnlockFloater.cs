/*
 * Bobs the object forever, starting from Start: every two seconds it tweens its local position 20
 * units up, then 20 units down, and each time also tweens its local z rotation to a new random
 * angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardUnlockFloater : MonoBehaviour {
	
	void Start () {
        StartCoroutine(CoFloat());
	}

    public IEnumerator CoFloat() {
        while(true) {
            Holoville.HOTween.HOTween.To(transform, 2.0f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 20, 0), false, Holoville.HOTween.EaseType.EaseInOutSine, 0);
            // Random.Range with int arguments excludes the upper bound, so the z angle is either
            // -1 or 0.
            Holoville.HOTween.HOTween.To(transform, 2.0f, "localRotation", new Vector3(0, 0, (float)Random.Range(-1, 1)), false, Holoville.HOTween.EaseType.EaseInOutSine, 0);
            yield return new WaitForSeconds(2.0f);
            Holoville.HOTween.HOTween.To(transform, 2.0f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y - 20, 0), false, Holoville.HOTween.EaseType.EaseInOutSine, 0);
            Holoville.HOTween.HOTween.To(transform, 2.0f, "localRotation", new Vector3(0, 0, (float)Random.Range(-1, 1)), false, Holoville.HOTween.EaseType.EaseInOutSine, 0);
            yield return new WaitForSeconds(2.0f);
        }
    }
}
