/*
 * CoFadeTo, when started, fades every GAF movie clip under clip from full alpha down to zero in
 * steps of 0.2, one step per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;

public class FadeSWFTo : MonoBehaviour {

    public GAFMovieClip clip;
    public bool canFade;
    private float nextAlpha;

    public IEnumerator CoFadeTo() {
        nextAlpha = 1.0f;

        canFade = true;
        while (canFade) {
           

            // The child clips are gathered again on every frame, so clips added during the fade
            // are faded too.
            GAFMovieClip[] clips = clip.GetComponentsInChildren<GAFMovieClip>();

            foreach (GAFMovieClip c in clips) {
                c.setColorAndOffset(new Color(1.0f, 1.0f, 1.0f,nextAlpha), Vector4.zero);
            }

            nextAlpha -= 0.2f;

            // Once the value reaches zero or below, all clips are set to exactly 0 and the loop
            // ends.
            if (nextAlpha <= 0) {
                canFade = false;

                foreach (GAFMovieClip c in clips) {
                    c.setColorAndOffset(new Color(1.0f, 1.0f, 1.0f, 0), Vector4.zero);
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
