/*
 * Walks the sprite back and forth forever: after a random pause it tweens the local x to its
 * mirror value over ten seconds, then mirrors the sprite.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class AsselWalkAnimationController : MonoBehaviour
{
    public tk2dSprite assel;
    void Start()
    {
        StartCoroutine(CoWalkAnim());
    }

    IEnumerator CoWalkAnim()
    {

        while (true)
        {
            // Random.Range with ints excludes the upper bound, so this pause is 3 to 19 whole
            // seconds and the next one is 20 to 29.
            yield return new WaitForSeconds((float)Random.Range(3, 20));
            HOTween.To(transform, 10f, "localPosition", new Vector3(transform.localPosition.x * -1, transform.localPosition.y, transform.localPosition.z), false, EaseType.Linear, 0f);
            yield return new WaitForSeconds((float)Random.Range(20, 30));
            // Flipping the x scale turns the sprite to face its new direction; with a pause of at
            // least 20 s, the 10 s move has already finished.
            assel.scale = new Vector3(assel.scale.x * -1, 1, 1);
        }
    }

}
