/*
 * Simulates a gem or glass shard thrown out on spawn. It picks a random sprite, launches the
 * rigidbody with an impulse, adds extra gravity each tick, and treats bounceHeight as a ground
 * line, launching the shard again with half the force each time it falls to that line. A drop
 * shadow is placed and scaled from the height above that line. After 3 to 5 bounces the body is
 * frozen, sprite and shadow fade, and the object goes back to the pool, or is destroyed if
 * isResultDiamond is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Debris : MonoBehaviour {

 

    /// <summary>
    /// Counts the ground bounces done so far; reset to 0 on each spawn and compared with a random
    /// maximum.
    /// </summary>
    private int canBounce;
    public bool isGem = true;
    public float bounceHeight;
    private string xDir = string.Empty;

    public tk2dSprite sprite;
    public tk2dSprite shadow;
    public Rigidbody2D body;
    public Rigidbody2D shadowBody;
    /// <summary>
    /// Extra downward force added every tick in CheckBounce, on top of the rigidbody's own gravity.
    /// </summary>
    private int gravity = -9250;
    private bool canCheck;

    public Transform shadowTransform;
    /// <summary>
    /// The shadow scale shrinks to zero at this height above the ground line.
    /// </summary>
    private float maxShadowHeight = 250.0f;
    private float maxShadowSize = 1f;

    private bool canMoveTowards;
    public bool isResultDiamond;

    void OnSpawned() {

        // The int range excludes 4, so rand is 0 to 3 and picks one of four sprites ending in that
        // digit.
        int rand = UnityEngine.Random.Range(0, 4);

        if(isGem) {
            sprite.SetSprite("gem" + rand);
            shadow.SetSprite("gem" + rand);
        }
        else {
            sprite.SetSprite("glas" + rand);
            shadow.SetSprite("glas" + rand);
        }

        sprite.color = new Color(1, 1, 1, 1);
        // The shadow starts fully transparent and only becomes visible once the shard is above the
        // ground line.
        shadow.color = new Color(0, 0, 0, 0);
        sprite.transform.localRotation = Quaternion.Euler(Vector3.one);
        canBounce = 0;
        body.isKinematic = false;
        // Starts with zero x and y scale; CheckBounce tweens it up to a random size after launch.
        gameObject.transform.localScale = new Vector3(0, 0, 1);
        canMoveTowards = false;
        StartCoroutine(CheckBounce());
    }

    void Start() {
        if(isResultDiamond) {
            OnSpawned();
        }
    }

    IEnumerator CheckBounce() {

        yield return new WaitForSeconds(0.05f);

        int bounceX = 0;

        // Draws of 1 to 49 out of 1 to 100 send the shard left, so left is a little less likely
        // than right.
        if(UnityEngine.Random.Range(1, 101) < 50) {
            bounceX = Random.Range(55, -625);
            xDir = "left";
        }
        else {
            bounceX = Random.Range(55, 650);
            xDir = "right";
        }

        int bounceY = Random.Range(2811, 3550);
        // Puts the ground line anywhere from 199 units below to 500 units above the current y.
        bounceHeight = transform.localPosition.y - Random.Range(-500, 200);
        body.AddForce(new Vector2(bounceX, bounceY), ForceMode2D.Impulse);
        
        if (xDir == "right") {
            Holoville.HOTween.HOTween.To(sprite.transform, 0.5f, "localRotation", new Vector3(1, 1, Random.Range(0, -50)), false, Holoville.HOTween.EaseType.EaseOutSine, 0);
        }
        else {
            Holoville.HOTween.HOTween.To(sprite.transform, 0.5f, "localRotation", new Vector3(1, 1, (float)Random.Range(0, 50)), false, Holoville.HOTween.EaseType.EaseOutSine, 0);
        }

        float scaleRand = Random.Range(0.55f, 0.95f);

        Holoville.HOTween.HOTween.To(gameObject.transform, 0.2f, "localScale", new Vector3(scaleRand, scaleRand, 1), false, Holoville.HOTween.EaseType.EaseOutSine, 0);

        // Impulses for the later bounces; they are halved after each bounce, so an upward 2000
        // becomes 1000, then 500.
        float curBounceY = (float)UnityEngine.Random.Range(850, 2200);
        float curBounceX = (float)UnityEngine.Random.Range(59, 100);

        if(xDir == "left") {
            curBounceX *= -1;
        }

        // The int range excludes 6, so the shard bounces 3, 4 or 5 times before it settles.
        int maxBounce = UnityEngine.Random.Range(3, 6);
        

        canCheck = true;


        float currentDist = 0f;
         

        while (canCheck) {
            body.AddForce(new Vector2(0, gravity), ForceMode2D.Force);

            float yShadow = body.transform.localPosition.y - bounceHeight;

            currentDist = Mathf.Abs(body.transform.localPosition.y - bounceHeight);
            ScaleShadow(currentDist);

            // A positive yShadow means the shard is above the ground line; the shadow is then
            // shown and moved down by that height plus 40, so it stays at ground level.
            if (yShadow > 0) {
                shadow.color = new Color(0, 0, 0, 0.8f);
                shadow.transform.localPosition = new Vector3(0, (-yShadow) - 40, 0);
            }

            yield return new WaitForSeconds(0.01f);

            // Vertical speed is zeroed first, so each bounce impulse gives the same lift however
            // fast the shard was falling.
            if(transform.localPosition.y <= bounceHeight + 0) {
                body.velocity = new Vector2(body.velocity.x, 0f);
                bounceHeight = transform.localPosition.y - UnityEngine.Random.Range(15, 55);
                body.AddForce(new Vector2(curBounceX, curBounceY), ForceMode2D.Impulse);
                AudioController.Play("gem");
                curBounceY /= 2;
                curBounceX /= 2;
                canBounce++;

                if (canBounce >= maxBounce) {
                    shadow.transform.localPosition = new Vector3(0, -40, 0);
                    // A kinematic body no longer reacts to forces, so the settled shard stays
                    // where it landed.
                    body.isKinematic = true;
                    body.velocity = Vector2.zero;
                    body.angularVelocity = 0.0f;
                    canCheck = false;
                    StartCoroutine(CoRemove());
                }
            }
 
        }
       
        yield return null;
    }

    IEnumerator CoRemove() {

        if (isResultDiamond) {
            // Result diamonds stay in place for 1 to 2.5 seconds before fading; other shards wait
            // 0.5 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2.5f));
        }
        else {
            yield return new WaitForSeconds(0.5f);
        }
       
        Holoville.HOTween.HOTween.To(sprite, 1.0f, "color", new Color(1, 1, 1, 0), false, Holoville.HOTween.EaseType.EaseOutSine, 0);
        Holoville.HOTween.HOTween.To(shadow, 1.0f, "color", new Color(0, 0, 0, 0), false, Holoville.HOTween.EaseType.EaseOutSine, 0);

        // canMoveTowards stays true only during the one-second fade, and CoMoveToWardsPlayer keeps
        // looping only while it is true.
        canMoveTowards = true;

        yield return new WaitForSeconds(1.0f);

        canMoveTowards = false;
        if(isResultDiamond) {
            Destroy(gameObject);
        }
        else {
            // Returns the instance to the pool named "Pool" and parents it under that pool's
            // transform.
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
        }
    }

    IEnumerator CoMoveToWardsPlayer() {

        while(canMoveTowards) {
            // Distance is measured to the card player, but the lerp target is its gold icon; each
            // frame covers 3 × deltaTime of the remaining gap.
            if(Vector3.Distance(transform.position, GameController.Instance.cardPlayer.transform.position) > 1.0f) {
                transform.position = Vector3.Lerp(transform.position, GameController.Instance.cardPlayer.cardPlayerUI.goldIcon.transform.position, 3 * Time.deltaTime);
            }  
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    

    /// <summary>
    /// Scale is (250 − d) / 250 after clamping: a distance of 100 gives 0.6, near 0 gives about 1,
    /// and 250 or more gives 0.
    /// </summary>
    private void ScaleShadow(float distanceFromGround) {
        distanceFromGround = Mathf.Clamp(distanceFromGround, 0.0001f, maxShadowHeight);
        float percentageFromFull = maxShadowHeight / (maxShadowHeight - distanceFromGround);
        float value = maxShadowSize / percentageFromFull;
        
        shadowTransform.localScale = Vector3.one * value;
    }
}
