/*
 * Moves a following card to a board slot, keeping the grid and the table lighting in step.
 * AlertBehavior fills and empties the list of followed IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class FollowBehavior : MonoBehaviour {

    private Card card;
    public List<int> cardToFollowIDs = new List<int>();

    private void Awake(){
        card = GetComponent<Card>();
    }

    private void OnSpawned(){
        cardToFollowIDs.Clear();
    }

    public IEnumerator CoFollow(int x, int y){
        AudioController.Play("swoosh", 0.4f, 0, 0);
        // The tween runs on its own; the coroutine ends one frame later without waiting for it.
        HOTween.To(gameObject.transform, 0.3f, "position", GameController.Instance.slots[x,y].position, false, EaseType.EaseInOutSine, 0);

        // update true lightmap
        if (card.cardState.isIlluminated && card.cardState.canIlluminate){
            StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(card.x, card.y, false));
        }
        if (card.cardState.isIlluminated && card.cardState.canIlluminate){
            StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(x, y, true, 0.3f));
        }

        // update coordinates
        GameController.Instance.cards[card.x, card.y] = GameController.Instance.empty;
        GameController.Instance.cards[x, y] = card;

        card.x = x; card.y = y;

        yield return null;

    }
}
