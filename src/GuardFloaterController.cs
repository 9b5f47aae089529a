/*
 * Plays a short alert or suspicion icon above a guard. The pooled object is reset, hidden and
 * placed, then waits its turn behind the previous floater. It pops and fades in, drifts up while
 * fading out, and returns to the pool. Floater IDs in the floater manager's activeFloaters list
 * queue these, so a new one starts only once the previous ID is no longer reported active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using PathologicalGames;

public class GuardFloaterController : MonoBehaviour {

    public tk2dSprite sprite;
    public tk2dSprite shadow;

    public IEnumerator CoDisplay(Color32 floaterColor, Vector3 floaterPos, int floaterID, bool isAlert) {

        // Scale zero and alpha zero are the start points for the pop-in and fade-in tweens below.
        transform.localScale = Vector3.zero;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        transform.position = new Vector3(floaterPos.x, floaterPos.y, floaterPos.z);
        sprite.color = floaterColor;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        // Sorted 30 above the current highest layer so the icon draws over the cards; the shadow
        // sits one step below the icon.
        sprite.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 30;
        shadow.SortingOrder = sprite.SortingOrder - 1;

        if (isAlert == true)
        {
            sprite.SetSprite("alertFloaterIcon");
            shadow.SetSprite("alertFloaterIcon");
        }
        else
        {
            sprite.SetSprite("suspicousFloaterIcon");
            shadow.SetSprite("suspicousFloaterIcon");
        }

        // Polls once per frame until the floater manager no longer reports the previous floater as
        // active.
        while (GameController.Instance.floaterManager.CheckIfLastFloaterIDIsActive(floaterID) == true)
            yield return new WaitForEndOfFrame();
        
        GameController.Instance.floaterManager.activeFloaters.Add(floaterID);

        HOTween.To(transform, 0.5f, "localScale", new Vector3(0.8f, 0.8f, 0.8f), false, EaseType.EaseOutBack, 0f);
        // Random.Range with int arguments gives a tilt from -5 to 4 degrees.
        HOTween.To(transform, 0.5f, "localRotation", new Vector3(0, 0, Random.Range(-5, 5)), false, EaseType.EaseOutBack, 0f);
        HOTween.To(sprite, 0.3f, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f), false, EaseType.EaseOutSine, 0f);
        HOTween.To(shadow, 0.3f, "color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1f), false, EaseType.EaseOutSine, 0f);

        yield return new WaitForSeconds(0.8f);

        HOTween.To(transform, 1, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 45, transform.localPosition.z), false, EaseType.EaseInSine, 0f);
        HOTween.To(sprite, 1, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f), false, EaseType.EaseInSine, 0f);
        HOTween.To(shadow, 1, "color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0f), false, EaseType.EaseInSine, 0f);

        // The ID is released as soon as the rise starts, so a waiting floater can begin while this
        // one is still fading out.
        GameController.Instance.floaterManager.activeFloaters.Remove(floaterID);

        // Waits for the one-second rise and fade to finish before returning the object to the
        // "Pool" pool.
        yield return new WaitForSeconds(1f);
        
        PoolManager.Pools["Pool"].Despawn(transform);
    }
}
