/*
 * Reacts when a watcher card notices an intruder card, and later undoes that reaction. Each
 * AlertBehavior sits on a watcher and records in alertValueRaisedByCard the intruder's ID for
 * every alert it holds, possibly several times. RemoveAlertFromCard walks that list to lower the
 * value once per entry, and UpdateAlertList drops IDs of cards no longer on the board. Guards
 * raise their own value, while dogs and owls raise the value of other humanoid watchers and write
 * the intruder ID into those watchers' AlertBehavior lists. When the alerted card can follow, the
 * intruder ID is also pushed into the sibling FollowBehavior, and RemoveAlertFromCard takes it
 * back out.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlertBehavior : MonoBehaviour{

    /// <summary>
    /// Alert branches on this value, while the alarm sounds in the Guard branch and in
    /// AlertFromIlluminatedFrontApproach are chosen from the card's cardType.
    /// </summary>
    public enum AlertBehaviorType{
        Guard, Dog, Owl
    }

    public Card card;
    public AlertBehaviorType alertBehaviorType;

    /// <summary>
    /// Holds one entry per alert this card has, keyed by the intruder's ID, and duplicates are
    /// allowed. For guard-type cards each entry stands for one value raise that RemoveAlertFromCard
    /// undoes.
    /// </summary>
    public List<int> alertValueRaisedByCard = new List<int>();

    /// <summary>
    /// Clears the list when the object is spawned, so the card starts with no recorded alerts.
    /// </summary>
    private void OnSpawned(){
        alertValueRaisedByCard.Clear();
    }

    /// <summary>
    /// Only the Guard and Dog branches require the intruder to be illuminated; the Owl branch
    /// alerts unconditionally. delayed is passed straight to the alert animation.
    /// </summary>
    public void Alert(Card selectedCard, bool delayed = false){
        
        switch (alertBehaviorType){
            case AlertBehaviorType.Guard:
                // The guard raises its own value by one alert step and records the intruder, so
                // RemoveAlertFromCard can lower it again.
                if (selectedCard.cardState.isIlluminated){
                    card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, true);
                    // store remove alert state
                    alertValueRaisedByCard.Add(selectedCard.cardState.ID);

                    switch(card.cardType){
                        case Card.CardType.Guard: 
                        case Card.CardType.Warden:
                            AudioController.Play("guardAlarmSound");
                            AudioController.Play("guardAlarmVoice");    
                        break;
                        case Card.CardType.Overseer:
                            AudioController.Play("overseerAlarmSound");
                            AudioController.Play("overseerAlarmVoice");  
                        break;
                    }
                    // The ! floater sits 185 units above the card and is tied to the card's ID.
                    GameController.Instance.floaterManager.AddFloater("!", "purple", "black", new Vector3(card.transform.position.x, card.transform.position.y + 185, 0), card.cardState.ID);   
                    StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.alert, card.cardState.isIlluminated, delayed));
                    // The alert animation type is recorded in the card's animation state as it is
                    // started.
                    card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.alert);

                    // A card that can follow starts following the intruder. RemoveAlertFromCard
                    // later removes the ID added here to stop following.
                    if (card.cardState.canFollow){
                        card.cardState.shouldFollow = true;
                        GetComponent<FollowBehavior>().cardToFollowIDs.Add(selectedCard.cardState.ID);
                        card.cardUI.UpdateCardLookingUI();
                    }
                }
            break;

            case AlertBehaviorType.Dog:
                if (selectedCard.cardState.isIlluminated){
                    AudioController.Play("wolfAlarmSound");
                    AudioController.Play("wolfAlarmVoice");                
                    GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("dog.intruder"), "purple", "black", card.transform.position + new Vector3(0, -130, 0), card.cardState.ID);    
                    StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.alert, card.cardState.isIlluminated, delayed));
                    card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.alert);
                    // The dog records the intruder in its own list but does not raise its own
                    // value, which is why RemoveAlertFromCard skips the value decrease for Dog and
                    // Owl cards.
                    alertValueRaisedByCard.Add(selectedCard.cardState.ID);
                    Card[,] cards = GameController.Instance.cards;
                    int xSize = cards.GetLength(0);
                    int ySize = cards.GetLength(1);

                    for (int x = 0; x < xSize; x++){
                        for (int y = 0; y < ySize; y++){ 
                            Card card = cards[x,y];
                            // Every board card that can look, is humanoid, is not selected and is
                            // not the intruder gets +1 alert. Each such card must carry an
                            // AlertBehavior, because the intruder ID is written into its list so
                            // its own RemoveAlertFromCard can reverse the raise.
                            if (card.cardState.canLook && card.cardState.isHumanoid && !card.cardState.isSelected && card != selectedCard){
                                card.valueController.UpdateCardValue (CardValueController.ValueUpdateType.alert, true);
                                card.GetComponent<AlertBehavior>().alertValueRaisedByCard.Add(selectedCard.cardState.ID);
                                GameController.Instance.floaterManager.AddFloater("+1", "purple", "black", card.transform.position, card.cardState.ID);    
                                // Unlike in the Owl branch, cards raised by a dog are also flagged
                                // isAlerted.
                                card.cardState.isAlerted = true;
                            }
                        }
                    }

                    // card here is the component's own field, not the loop variable, so it is the
                    // dog itself that follows.
                    if (card.cardState.canFollow){
                        card.cardState.shouldFollow = true;
                        GetComponent<FollowBehavior>().cardToFollowIDs.Add(selectedCard.cardState.ID);
                        card.cardUI.UpdateCardLookingUI();
                    }
                }
            break;

            case AlertBehaviorType.Owl:
                // The owl alerts even when the intruder is not illuminated.
                AudioController.Play("owlAlarmSound");
                AudioController.Play("owlAlarmVoice");                
                GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("owl.intruder"), "purple", "black", card.transform.position + new Vector3(0, -130, 0), card.cardState.ID);    
                StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.alert, card.cardState.isIlluminated, delayed));
                card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.alert);
                alertValueRaisedByCard.Add(selectedCard.cardState.ID);

                Card[,] cards2 = GameController.Instance.cards;
                int xSize2 = cards2.GetLength(0);
                int ySize2 = cards2.GetLength(1);

                for (int x = 0; x < xSize2; x++){
                    for (int y = 0; y < ySize2; y++){ 
                        Card card = cards2[x,y];
                        if (card.cardState.canLook && card.cardState.isHumanoid && !card.cardState.isSelected && card != selectedCard){
                            card.valueController.UpdateCardValue (CardValueController.ValueUpdateType.alert, true);
                            card.GetComponent<AlertBehavior>().alertValueRaisedByCard.Add(selectedCard.cardState.ID);
                            GameController.Instance.floaterManager.AddFloater("+1", "purple", "black", card.transform.position, card.cardState.ID);    
                        }
                    }
                }

                if (card.cardState.canFollow){
                    card.cardState.shouldFollow = true;
                    GetComponent<FollowBehavior>().cardToFollowIDs.Add(selectedCard.cardState.ID);
                    card.cardUI.UpdateCardLookingUI();
                }
            break;
        }
    }

    /// <summary>
    /// Sounds the alarm from this card, then raises every eligible humanoid watcher on the board
    /// against selectedCard, the intruder, and records the intruder's ID in each raised watcher's
    /// list. Unlike Alert, it adds nothing to this card's own list and does not start following.
    /// </summary>
    public void AlertFromIlluminatedFrontApproach(Card selectedCard){
        switch(card.cardType){
            case Card.CardType.Warden:
            case Card.CardType.Guard: 
                AudioController.Play("guardAlarmSound");
                AudioController.Play("guardAlarmVoice");    
            break;
            case Card.CardType.Overseer:
                AudioController.Play("overseerAlarmSound");
                AudioController.Play("overseerAlarmVoice");  
            break;
            case Card.CardType.Dog:
                AudioController.Play("wolfAlarmSound");
                AudioController.Play("wolfAlarmVoice");  
            break;
            case Card.CardType.Owl:
                AudioController.Play("owlAlarmSound");
                AudioController.Play("owlAlarmVoice");  
            break;
        }
        // A Warden always plays the alert animation as if unlit; every other type passes its own
        // illumination state.
        if (card.cardType != Card.CardType.Warden){
            StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.alert, card.cardState.isIlluminated, false));
            card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.alert);
        } else {
            StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.alert, false, false));
            card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.alert);
        }
        // Flags this card; RemoveAlertFromCard clears the flag and restores the animation of
        // whichever card it is given.
        card.cardState.hasAlarmedFromFrontApproach = true;

        string floaterText = string.Empty;

        // The floater text depends on the intruder's type, with the guard text as the default. It
        // is placed 130 units below the intruder.
        switch(selectedCard.cardType){
            case Card.CardType.Dog:
                floaterText = LanguageManager.GetText("dog.intruder");
            break;
            case Card.CardType.Owl:
                floaterText = LanguageManager.GetText("owl.intruder");
            break;
            default:
                floaterText = LanguageManager.GetText("guard.intruder");
            break;
        }

        GameController.Instance.floaterManager.AddFloater(floaterText, "purple", "black", selectedCard.transform.position + new Vector3(0, -130, 0), selectedCard.cardState.ID);   

        Card[,] cards = GameController.Instance.cards;
        int xSize = cards.GetLength(0);
        int ySize = cards.GetLength(1);

        for (int x = 0; x < xSize; x++){
            for (int y = 0; y < ySize; y++){ 
                Card card = cards[x,y];
                // Eligibility matches the Dog and Owl branches of Alert. This card itself is not
                // excluded, so it is raised too if it qualifies.
                if (card.cardState.canLook && card.cardState.isHumanoid && !card.cardState.isSelected && card != selectedCard){
                    card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, true);
                    card.GetComponent<AlertBehavior>().alertValueRaisedByCard.Add(selectedCard.cardState.ID);
                    GameController.Instance.floaterManager.AddFloater("+1", "purple", "black", card.transform.position + new Vector3(0, -130, 0), card.cardState.ID);    
                }
            }
        }

    }

    public void RemoveAlertFromCard(Card selectedCard){
        if (selectedCard.cardState.hasAlarmedFromFrontApproach){
            selectedCard.cardState.hasAlarmedFromFrontApproach = false;
            StartCoroutine(selectedCard.cardUI.cardAnimationController.CoRestoreAnimation(selectedCard.cardState.isIlluminated, false));
        }
        List<int> cardToRemove = new List<int>();
        // Each matching entry lowers the value once for non-dog, non-owl cards and restarts the
        // restore animation. Entries are collected first because a List cannot be changed while
        // foreach enumerates it. Example: entries 5, 7, 5 with selectedCard ID 5 lower the value
        // twice and leave only 7.
        foreach (int cardID in alertValueRaisedByCard){
            if (cardID == selectedCard.cardState.ID){
                if (card.cardType != Card.CardType.Dog && card.cardType != Card.CardType.Owl){
                    card.valueController.UpdateCardValue (CardValueController.ValueUpdateType.alert, false);
                }
                cardToRemove.Add(cardID);
                StartCoroutine(card.cardUI.cardAnimationController.CoRestoreAnimation(card.cardState.isIlluminated, false));
            }
        }

        // List.Remove drops one occurrence per call, so two collected entries of the same ID
        // remove both copies.
        foreach (int index in cardToRemove){
            alertValueRaisedByCard.Remove(index);
        }

        // Removes selectedCard's follow target. Following stops once the list is empty.
        if (card.cardState.canFollow && card.cardState.shouldFollow){
            FollowBehavior followBehavior = GetComponent<FollowBehavior>();
            followBehavior.cardToFollowIDs.Remove(selectedCard.cardState.ID);
            if (followBehavior.cardToFollowIDs.Count == 0){
                card.cardState.shouldFollow = false;
            }
            card.cardUI.UpdateCardLookingUI();
        }
    }

    /// <summary>
    /// Drops IDs of cards that are no longer on the board.
    /// </summary>
    public void UpdateAlertList(){
        List<int> cardToRemove = new List<int>();
        // query current cards on board and if they dont exist remove them from current alert list
        foreach (int cardID in alertValueRaisedByCard){
            // The flag starts true and turns false once a board cell holds a card with this ID, so
            // only IDs found nowhere on the board are removed.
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
            alertValueRaisedByCard.Remove(index);
        }
    }
}
