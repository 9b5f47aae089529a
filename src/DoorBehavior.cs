/*
 * Gives a door card a random lockpick direction and decides whether the acting card can pass it.
 * Setup chooses uniformly from all four directions. CheckIfDoorIsPassable reads the direction from
 * the DoorBehavior of the door it is given, not from this instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorBehavior : MonoBehaviour {

    public enum LockpickDir{
        left, right, up, down
    }

    private Card card;
    public LockpickDir currentLockpickDir;

    private void Awake(){
        card = GetComponent<Card>();
    }

    public void Setup(){
        // setup lockpick directions
        List<LockpickDir> possibleDirections = new List<LockpickDir>(){LockpickDir.up, LockpickDir.left, LockpickDir.right, LockpickDir.down};
        currentLockpickDir = possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];
    }

    public void UpdateDoorState(){
        //update UI
        card.cardUI.UpdateCardLockpickUI();
    }

    public bool CheckIfDoorIsPassable(Card door){
        Card cardPassThrough = null;
        DoorBehavior doorBehavior = door.GetComponent<DoorBehavior>();
        bool passable = false;

        // A door that is neither lit nor visible is always passable. When exactly one of the two
        // holds, the actor must stand on the side the direction names, as in the chest check. A
        // door that is both lit and visible is never passable.
        if (!door.cardState.isIlluminated && !door.cardState.isVisible){
            passable = true;
        } else if ( (!door.cardState.isVisible && door.cardState.isIlluminated) || (door.cardState.isVisible && !door.cardState.isIlluminated)){
            // The actor is the last selected card, or the player when nothing is selected.
            if (GameController.Instance.selectedCards.Count == 0){
                cardPassThrough = GameController.Instance.cardPlayer;
            } else {
                cardPassThrough = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];
            }

            if (cardPassThrough.x + 1 == door.x && cardPassThrough.y == door.y && doorBehavior.currentLockpickDir == LockpickDir.left){
                passable = true;
            }

            if (cardPassThrough.x - 1 == door.x && cardPassThrough.y == door.y && doorBehavior.currentLockpickDir == LockpickDir.right){
                passable = true;
            }

            if (cardPassThrough.y + 1 == door.y && cardPassThrough.x == door.x && doorBehavior.currentLockpickDir == LockpickDir.up){
                passable = true;
            }

            if (cardPassThrough.y - 1 == door.y && cardPassThrough.x == door.x && doorBehavior.currentLockpickDir == LockpickDir.down){
                passable = true;
            }
        }
        
        return passable;
    }
}
