/*
 * Each time the pool spawns it, flies a bird sprite and its shadow from below the bottom of the
 * screen to far above, left to right, over two seconds. A swoosh sound plays half a second in, and
 * the object goes back to the pool 5.5 seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EndBirdAnimation : MonoBehaviour {

    public tk2dSprite bird;
    public tk2dSprite shadow;
    public SortingLayerExposed part;

    void OnSpawned() {
        StartCoroutine(CoMove());
    }

    IEnumerator CoMove() {

        bird.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));

        transform.localPosition = new Vector3(-900.0f, -UIUtility.GetScreenHeight() - 200, 0);
       
        // Sets the bird 105 above the layer manager's next highest sorting layer so it draws over
        // the other content; the shadow sits one below the bird, and part gets the bird's order.
        bird.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 105;
        shadow.SortingOrder = bird.SortingOrder - 1;
        part.UpdateOrder(bird.SortingOrder);

        Holoville.HOTween.HOTween.To(transform, 2.0f, "localPosition", new Vector3(900.0f, 2000, 0), false, Holoville.HOTween.EaseType.EaseInOutSine, 0);
        yield return new WaitForSeconds(0.5f);

        AudioController.Play("birdSwoosh");

        yield return new WaitForSeconds(5f);
   
        PathologicalGames.PoolManager.Pools["Pool"].Despawn(transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
    }
}
