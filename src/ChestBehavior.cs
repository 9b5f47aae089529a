/*
 * Sets up and checks a lockable chest card. Setup picks a random lockpick direction from those
 * allowed for the chest's column, writes the stealth requirement into the card's value and
 * refreshes the lockpick UI. CheckIfChestCanBePicklocked then compares that direction with where
 * the acting card stands. Setup has to run after the card's x is set, since the choice depends on
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChestBehavior : MonoBehaviour {

    public enum LockpickDir{
        left, right, up, down
    }

    private Card card;
    public LockpickDir currentLockpickDir;
    

    /// <summary>
    /// Written into the card's value and current value by Setup, and raised by
    /// UpdateStealthRequirement.
    /// </summary>
    public int stealthRequirement = 1;

    

    private void Awake(){
        card = GetComponent<Card>();
    }

    public void Setup(){
        // setup allowed lockpick directions
        List<LockpickDir> possibleDirections = new List<LockpickDir>();
        // Columns 0, 1 and 2 each get up plus the sideways directions that point into the board;
        // down is never offered. Example: column 1 gives up, right and left, and Random.Range(0,
        // 3) picks index 0, 1 or 2, because the int upper bound is exclusive.
        if (card.x == 0){ // first column
            possibleDirections.Add(LockpickDir.up);
            possibleDirections.Add(LockpickDir.right);
        } else if (card.x == 1){
            possibleDirections.Add(LockpickDir.up);
            possibleDirections.Add(LockpickDir.right);
            possibleDirections.Add(LockpickDir.left);
        } else if (card.x == 2){
            possibleDirections.Add(LockpickDir.up);
            possibleDirections.Add(LockpickDir.left);
        }

        currentLockpickDir = possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];

        // In contract mode, a current contract with thief ID 4 raises the requirement to 20 before
        // it is written to the card.
        if (ObscuredPrefs.GetString ("gameMode") == "contract"){
            if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 4){
                stealthRequirement = 20;
            }
        }
        

        card.cardState.currentValue = stealthRequirement;
        card.cardState.value = stealthRequirement;
        card.UpdateCardUI();

        UpdateChestState();
    }

    public void UpdateStealthRequirement(){
        // Increments the card's current value and copies it back, so 1 becomes 2 in both the field
        // and the card.
        card.cardState.currentValue++;
        stealthRequirement = card.cardState.currentValue;
        card.UpdateCardUI();
    }

    public void UpdateChestState(){
        // update UI
        card.cardUI.UpdateChestLockpickUI();
    }

    public bool CheckIfChestCanBePicklocked(){
        Card cardToPicklockFrom = null;
        Card cardToPicklock = card;
        bool passable = false;

        // The acting card is the last selected card, or the player when nothing is selected yet.
        if (GameController.Instance.selectedCards.Count == 0){
            cardToPicklockFrom = GameController.Instance.cardPlayer;
        } else {
            cardToPicklockFrom = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];
        }

        // Each check needs the actor orthogonally adjacent on the side the direction names: left
        // means the actor is one column left of the chest, right one column right, up one lower in
        // y, and down one higher in y. Example: an actor at (0,1), a chest at (1,1) and direction
        // left pass. Diagonal neighbours never pass.
        if (cardToPicklockFrom.x + 1 == cardToPicklock.x && cardToPicklockFrom.y == cardToPicklock.y && currentLockpickDir == LockpickDir.left){
            passable = true;
        }

        if (cardToPicklockFrom.x - 1 == cardToPicklock.x && cardToPicklockFrom.y == cardToPicklock.y && currentLockpickDir == LockpickDir.right){
            passable = true;
        }

        if (cardToPicklockFrom.y + 1 == cardToPicklock.y && cardToPicklockFrom.x == cardToPicklock.x && currentLockpickDir == LockpickDir.up){
            passable = true;
        }


        if (cardToPicklockFrom.y - 1 == cardToPicklock.y && cardToPicklockFrom.x == cardToPicklock.x && currentLockpickDir == LockpickDir.down){
            passable = true;
        }

        return passable;
    }
}
