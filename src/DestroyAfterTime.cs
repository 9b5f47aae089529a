/*
 * Destroys its game object timeToDestroy seconds after Start, one second by default.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {

    public float timeToDestroy = 1.0f;

	// Use this for initialization
	void Start () {
        StartCoroutine(CoDestory());
	}

    IEnumerator CoDestory() {
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(gameObject);
    }
}
