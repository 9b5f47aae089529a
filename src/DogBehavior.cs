/*
 * Lets a dog card raise the alert value of adjacent humanoid watchers and later undo it.
 * BuffGuards records the IDs of orthogonal neighbours in guardsBuffedByThisCard, while each
 * guard's isBuffedByDog flag keeps at most one +1 active however many dogs list it. DebuffGuards
 * and UpdateBuffedGuardList remove entries, and lower the value only when no other dog on the
 * board still lists that guard. UpdateBuffedGuardList first drops IDs missing from the board, then
 * drops IDs that are no longer adjacent.
 */
using UnityEngine;
using System.Collections.Generic;

public class DogBehavior : MonoBehaviour {

    private Card card;
    public bool hasBuffedGuards = false;
    public List<int> guardsBuffedByThisCard = new List<int>();

    private void Awake(){
        card = GetComponent<Card>();
    }

    private void OnSpawned(){
        hasBuffedGuards = false;
        guardsBuffedByThisCard.Clear();
    }

    /// <summary>
    /// Returns the IDs of up to four orthogonal neighbours that can look, are humanoid and are not
    /// selected. Bounds are checked against the board width and height, and each cell is expected
    /// to hold a card object.
    /// </summary>
    private List<int> GetCardsToBuff(){
        List<int> cardsToBuff = new List<int>();
        if(card.x + 1 < GameController.Instance.width){
            Card neighbourCard = GameController.Instance.cards[card.x + 1, card.y];
            if (neighbourCard.cardState.canLook && neighbourCard.cardState.isHumanoid && !neighbourCard.cardState.isSelected && neighbourCard.cardState.ID != card.cardState.ID){
                cardsToBuff.Add(neighbourCard.cardState.ID);
            }
        }
        
        if (card.x - 1 >= 0){
            Card neighbourCard = GameController.Instance.cards[card.x - 1, card.y];
            if (neighbourCard.cardState.canLook && neighbourCard.cardState.isHumanoid && !neighbourCard.cardState.isSelected && neighbourCard.cardState.ID != card.cardState.ID){
                cardsToBuff.Add(neighbourCard.cardState.ID);
            }
        }
        
        if (card.y + 1 < GameController.Instance.height){
            Card neighbourCard = GameController.Instance.cards[card.x, card.y + 1];
            if (neighbourCard.cardState.canLook && neighbourCard.cardState.isHumanoid && !neighbourCard.cardState.isSelected && neighbourCard.cardState.ID != card.cardState.ID){
                cardsToBuff.Add(neighbourCard.cardState.ID);
            }
        }
        
        if (card.y - 1 >= 0){
            Card neighbourCard = GameController.Instance.cards[card.x, card.y - 1];
            if (neighbourCard.cardState.canLook && neighbourCard.cardState.isHumanoid && !neighbourCard.cardState.isSelected && neighbourCard.cardState.ID != card.cardState.ID){
                cardsToBuff.Add(neighbourCard.cardState.ID);
            }
        }

        return cardsToBuff;
    }

    /// <summary>
    /// True when the card with this ID sits directly left of, right of, above or below the dog; an
    /// unknown ID gives false.
    /// </summary>
    private bool CheckIfNextToDog(int cardIDToCheck){
        bool m_nextToDog = false;
        Card cardToCheck = GameController.Instance.cardIDManager.GetCardByID(cardIDToCheck);
        if (cardToCheck != null){
            if (card.x + 1 == cardToCheck.x && card.y == cardToCheck.y){
                m_nextToDog = true;
            }

            if (card.x - 1 == cardToCheck.x && card.y == cardToCheck.y){
                m_nextToDog = true;
            }

            if (card.y + 1 == cardToCheck.y && card.x == cardToCheck.x){
                m_nextToDog = true;
            }

            if (card.y - 1 == cardToCheck.y && card.x == cardToCheck.x){
                m_nextToDog = true;
            }
        }
        
        return m_nextToDog;
    }

    public void BuffGuards(){
        List<int> cardsToBuff = new List<int>(GetCardsToBuff());
        foreach (int cardID in cardsToBuff){
            // A guard already listed by this dog is skipped, so repeated calls do not stack.
            if (!guardsBuffedByThisCard.Contains(cardID)){
                Card cardToBuff = GameController.Instance.cardIDManager.GetCardByID(cardID);
                guardsBuffedByThisCard.Add(cardID);
                // If another dog already buffed this guard, it is only listed here and its value
                // is not raised a second time. Example: two dogs beside one guard give it a single
                // +1, and the guard appears in both lists.
                if (!cardToBuff.cardState.isBuffedByDog){
                    cardToBuff.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, true); 
                    cardToBuff.cardState.isBuffedByDog = true;
                    cardToBuff.cardUI.AddStateIcon(CardUI.StateIcons.buffedByDog);
                }
            }
        }
    }

    /// <summary>
    /// Scans every board cell for dogs other than this one and reports whether any of them lists
    /// the guard's ID.
    /// </summary>
    private bool CheckIfBuffedByAnotherDog(Card cardToDebuff){
        List<Card> dogs = new List<Card>();
        bool hasOtherDog = false;

        Card[,] cards = GameController.Instance.cards;
        int xSize = cards.GetLength(0);
        int ySize = cards.GetLength(1);

        for (int x = 0; x < xSize; x++){
            for (int y = 0; y < ySize; y++){ 
                Card card = cards[x,y];
                if (card.cardType == Card.CardType.Dog && card.cardState.ID != this.card.cardState.ID){
                    dogs.Add(card);
                }
            }
        }

        if (dogs.Count > 0){
            foreach (Card dogCard in dogs){
                if (dogCard.GetComponent<DogBehavior>().guardsBuffedByThisCard.Contains(cardToDebuff.cardState.ID)){
                    hasOtherDog = true;
                }
            }
        }
        
        return hasOtherDog;
    }

    public void DebuffGuards(){
        
        List<int> indexesToRemove = new List<int>();

        foreach (int cardID in guardsBuffedByThisCard){
            Card cardToDebuff = GameController.Instance.cardIDManager.GetCardByID(cardID);
            // Only unselected guards that are still flagged are dropped; selected guards stay
            // listed for a later call.
            if (!cardToDebuff.cardState.isSelected && cardToDebuff.cardState.isBuffedByDog){
                indexesToRemove.Add(cardID);
                // A guard that another dog still lists leaves this dog's list but keeps its +1 and
                // its flag.
                if (CheckIfBuffedByAnotherDog(cardToDebuff)){
                    continue;
                }
                cardToDebuff.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, false);
                cardToDebuff.cardState.isBuffedByDog = false;
                cardToDebuff.cardUI.RemoveStateIcon(CardUI.StateIcons.buffedByDog);
            }
        }
        
        foreach (int index in indexesToRemove){
            guardsBuffedByThisCard.Remove(index);
        }
    }

    public void UpdateBuffedGuardList(){
        // query current cards on board and if they dont exist remove them from current buffed guard list
        List<int> cardToRemove = new List<int>();
        foreach (int cardID in guardsBuffedByThisCard){
            // The flag clears when the ID is found on the board, so only IDs absent from the board
            // are removed.
            bool m_cardDoesExist = true;
            for (int y = 0; y < GameController.Instance.height; y++){
                for (int x = 0; x < GameController.Instance.width; x++){ 
                    if (GameController.Instance.cards[x,y].cardState.ID == cardID){
                        m_cardDoesExist = false;
                    }
                }
            }
            if (m_cardDoesExist){
                cardToRemove.Add(cardID);
            }
        }
        foreach (int index in cardToRemove){
            guardsBuffedByThisCard.Remove(index);
        }

        //check if next to a dog and if not remove it
        cardToRemove.Clear();
        // This second pass runs on the trimmed list, so every remaining ID refers to a card on the
        // board.
        foreach (int cardID in guardsBuffedByThisCard){
            if (!CheckIfNextToDog(cardID)){
                cardToRemove.Add(cardID);
            }
        }

        // let them be debuffed
        if (cardToRemove.Count > 0){
            foreach (int cardID in cardToRemove){
                Card cardToDebuff = GameController.Instance.cardIDManager.GetCardByID(cardID);
                // The guard is removed from this dog's list before the other-dog check, which
                // ignores this dog anyway.
                guardsBuffedByThisCard.Remove(cardID);
                if (!CheckIfBuffedByAnotherDog(cardToDebuff)){
                    cardToDebuff.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, false);
                    cardToDebuff.cardUI.RemoveStateIcon(CardUI.StateIcons.buffedByDog);
                    cardToDebuff.cardState.isBuffedByDog = false;
                }
            }
        }
    }
}
