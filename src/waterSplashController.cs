/*
 * Holds a water splash's animator, sprite and particle system references, set in the inspector.
 */
using UnityEngine;

public class waterSplashController : MonoBehaviour {
    public tk2dSpriteAnimator anim;
    public tk2dSprite sprite;
    public ParticleSystem part;
}
