/*
 * Plays an endless idle animation on a jointed character rig with HOTween. A breathing cycle and
 * separate left and right hand twitches run as three coroutines, started together in Start and
 * never stopped. Each loop issues tweens, waits on timers and repeats. The breathing keeps a fixed
 * rhythm, while the random hand timings drift out of step with it and with each other.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class GuildMasterMainAnim : MonoBehaviour
{
    public Transform foot;
    public Transform head;
    public Transform shoulderL;
    public Transform shoulderR;
    public Transform back;
    public Transform chest;
    public Transform armL;
    public Transform armR;
    public Transform handL;
    public Transform handR;

    private void Start ()
    {
        StartCoroutine(CoAnimateBreathing());
        StartCoroutine(CoAnimateLeftHand());
        StartCoroutine(CoAnimateRightHand());
    }

    /// <summary>
    /// Rotates the left hand about z over a random 0.2–0.9 s and waits that same time so the tween
    /// finishes. It then rotates back over the same duration and rests for that time plus 0.5–1 s
    /// before the next twitch.
    /// </summary>
    IEnumerator CoAnimateLeftHand()
    {
        while(true)
        {
            float time = Random.Range(0.2f,0.9f);
            // The integer overload of Random.Range is used, so the angle is a whole number of
            // degrees.
            HOTween.To(handL, time, "localRotation", new Vector3(0,0,Random.Range(-3,-7)), false, EaseType.EaseOutSine, 0f);
            yield return new WaitForSeconds(time);
            HOTween.To(handL, time, "localRotation", new Vector3(0,0,0), false, EaseType.EaseOutSine, 0f);
            yield return new WaitForSeconds(time + Random.Range(0.5f,1f));

        }
    }

    /// <summary>
    /// Follows the left hand's pattern with a 0.3–0.9 s tween and an angle of 3 to 6 whole degrees,
    /// since the integer max 7 is exclusive. It holds the raised pose, and later rests, for the
    /// tween time plus 0.5–3 s each, so it twitches less often than the left hand.
    /// </summary>
    IEnumerator CoAnimateRightHand()
    {
        while(true)
        {
            float time = Random.Range(0.3f,0.9f);
            HOTween.To(handR, time, "localRotation", new Vector3(0,0,Random.Range(3,7)), false, EaseType.EaseInSine, 0f);
            yield return new WaitForSeconds(time + Random.Range(0.5f,3f));
            HOTween.To(handR, time, "localRotation", new Vector3(0,0,0), false, EaseType.EaseInSine, 0f);
            yield return new WaitForSeconds(time + Random.Range(0.5f,3f));
        }
    }

    /// <summary>
    /// One breath lasts 3.6 s: a 1.5 s inhale, a 0.1 s hold, a 1.5 s exhale and a 0.5 s pause. On
    /// the inhale the shoulders rotate to 3 and -2.5 degrees, the chest scales to 1.06, the
    /// shoulders and back rise 5 units, and the head and arms rise 3 (moveDist - 2). The exhale
    /// reverses each of these.
    /// </summary>
    IEnumerator CoAnimateBreathing()
    {
        float time = 1.5f;
        float moveDist = 5;
        while(true)
        {
            HOTween.To(shoulderR, time, "localRotation", new Vector3(0,0,3), false, EaseType.EaseOutSine, 0f);
            HOTween.To(shoulderL, time, "localRotation", new Vector3(0,0,-2.5f), false, EaseType.EaseOutSine, 0f);
            HOTween.To(chest, time, "localScale", new Vector3(1.06f,1.06f,1.06f), false, EaseType.EaseOutSine, 0f);
            // Targets are computed from the bone's current local position when the tween is
            // issued, so each phase moves relative to wherever the bone is at that moment.
            HOTween.To(shoulderR, time, "localPosition", new Vector3(shoulderR.localPosition.x , shoulderR.localPosition.y + moveDist, shoulderR.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(shoulderL, time, "localPosition", new Vector3(shoulderL.localPosition.x , shoulderL.localPosition.y + moveDist, shoulderL.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(back, time, "localPosition", new Vector3(back.localPosition.x , back.localPosition.y + moveDist, back.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(head, time, "localPosition", new Vector3(head.localPosition.x , head.localPosition.y + (moveDist -2), head.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(armL, time, "localPosition", new Vector3(armL.localPosition.x , armL.localPosition.y + (moveDist - 2), armL.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(armR, time, "localPosition", new Vector3(armR.localPosition.x , armR.localPosition.y + (moveDist - 2), armR.localPosition.z), false, EaseType.EaseOutSine, 0f);

            yield return new WaitForSeconds(time + 0.1f);

            HOTween.To(shoulderR, time, "localRotation", new Vector3(0,0,0), false, EaseType.EaseInSine, 0f);
            HOTween.To(shoulderL, time, "localRotation", new Vector3(0,0,0), false, EaseType.EaseInSine, 0f);
            HOTween.To(chest, time, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0f);
            HOTween.To(shoulderR, time, "localPosition", new Vector3(shoulderR.localPosition.x , shoulderR.localPosition.y - moveDist, shoulderR.localPosition.z), false, EaseType.EaseInSine, 0f);
            HOTween.To(shoulderL, time, "localPosition", new Vector3(shoulderL.localPosition.x , shoulderL.localPosition.y - moveDist, shoulderL.localPosition.z), false, EaseType.EaseInSine, 0f);
            HOTween.To(back, time, "localPosition", new Vector3(back.localPosition.x , back.localPosition.y - moveDist, back.localPosition.z), false, EaseType.EaseInSine, 0f);
            HOTween.To(head, time, "localPosition", new Vector3(head.localPosition.x , head.localPosition.y - (moveDist - 2), head.localPosition.z), false, EaseType.EaseInSine, 0f);
            HOTween.To(armL, time, "localPosition", new Vector3(armL.localPosition.x , armL.localPosition.y - (moveDist - 2), armL.localPosition.z), false, EaseType.EaseOutSine, 0f);
            HOTween.To(armR, time, "localPosition", new Vector3(armR.localPosition.x , armR.localPosition.y - (moveDist - 2), armR.localPosition.z), false, EaseType.EaseOutSine, 0f);

            yield return new WaitForSeconds(time + 0.5f);

        }       
    }
}
