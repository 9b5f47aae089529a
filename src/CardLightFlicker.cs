/*
 * Makes a tk2d sprite flicker by tweening its alpha down and back up with HOTween, again and
 * again, at random durations and random target alphas. ToggleFlicker is the entry point. It starts
 * or stops the one coroutine enumerator made in Awake, and canFlicker both blocks a second start
 * and ends the loop once it is cleared. OnDespawned clears the flag, so the loop ends at its next
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardLightFlicker : MonoBehaviour {

    public bool canFlicker;
    public tk2dSprite lightSprite;
    /// <summary>
    /// Created once in Awake so that StopCoroutine targets the same enumerator object that
    /// StartCoroutine was given.
    /// </summary>
    IEnumerator flickerRoutine;
    public bool isBorder;

    void OnDespawned() {
        canFlicker = false;
    }

    void Awake() {
        flickerRoutine = CoFlicker();
    }

    public void ToggleFlicker(bool active) {

        if(active) {
            if (!canFlicker) {
                canFlicker = true;
                StartCoroutine(flickerRoutine);
            }
        }
        else if(canFlicker) {
            StopCoroutine(flickerRoutine);
            // Kills the tween still running on the sprite, so its alpha stops changing once
            // flickering is turned off.
            Holoville.HOTween.HOTween.Kill(lightSprite);
            canFlicker = false;
        }
    }

    public IEnumerator CoFlicker() {
        while(canFlicker) {
            // Both halves of one cycle use this duration, so a value of 0.6 gives a full cycle of
            // about 1.21 seconds.
            float time = Random.Range(0.45f, 0.8f);
            if (isBorder) {
                Holoville.HOTween.HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, Random.Range(0.1f, 0.3f)), false, Holoville.HOTween.EaseType.EaseInSine, 0);
            }
            else {
                Holoville.HOTween.HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, Random.Range(0.05f, 0.1f)), false, Holoville.HOTween.EaseType.EaseInSine, 0);                
            }
            // The extra 0.01 seconds lets the dimming tween finish before the brightening tween
            // starts on the same colour property.
            yield return new WaitForSeconds(time + 0.01f);
            
            if(isBorder) {
                Holoville.HOTween.HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, Random.Range(0.2f, 0.66f)), false, Holoville.HOTween.EaseType.EaseOutSine, 0);
            }
            else {
                Holoville.HOTween.HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, Random.Range(0.1f, 0.3f)), false, Holoville.HOTween.EaseType.EaseOutSine, 0);
            }
            yield return new WaitForSeconds(time);
        }
    }
}
