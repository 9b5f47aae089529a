using UnityEngine;
public class CardVisibilityController : MonoBehaviour {
	public Card card;
	
	public void ToggleVisibility(bool visible){
		
		// The value must change before the flag is set, because UpdateCardValue reads the old
		// isVisible.
		if(visible && !card.cardState.isVisible){
			card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.visibility,true);
			card.cardState.isVisible = true;

			// Empty cards change value and flag but show no state icon.
			if(card.cardType != Card.CardType.Empty)
				card.cardUI.AddStateIcon(CardUI.StateIcons.visible);

		}
		else if(!visible && card.cardState.isVisible){
			card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.visibility,false);
			card.cardState.isVisible = false;

			if(card.cardType != Card.CardType.Empty)
				card.cardUI.RemoveStateIcon(CardUI.StateIcons.visible);
			
		}
		
		// Doors and chests refresh after every call, even when visibility did not change.
		if(card.cardState.isDoor){
			GetComponent<DoorBehavior>().UpdateDoorState();
		}
		
		if(card.cardType == Card.CardType.Chest){
			GetComponent<ChestBehavior>().UpdateChestState();
		}

	}


	/// <summary>
	/// Checks visibility for when cards move around on board
	/// Relies on the cards being in the looked at list
	/// </summary>
	public void CheckVisibility(Card selectedCard){
		// selectedCard is left out because it is being moved and no longer watches from its old
		// spot.
		bool shouldBeVisible = false;
		bool seeInDark = false;
		//Iterate through all the cards in the looked at by cards list.
		foreach(var cardID in card.cardState.lookedAtByCards) {
			Card tempCard = GameController.Instance.cardIDManager.GetCardByID(cardID); //get the card and check it's looking capability
			if(tempCard.cardState.canLook &&!tempCard.cardState.isSelected && tempCard != selectedCard ){ //if the card is moved, since it isn't in list anymore it will not be counted
				shouldBeVisible = true;
				if(tempCard.cardState.canSeeInDark)
					seeInDark = true;
			}
		}

		// When no watcher is left the card is hidden, unless it is the selected card itself.
		if(!shouldBeVisible){
			if(card.cardState.isVisible && !card.cardState.isSelected){
				ToggleVisibility(false);
			}
			return; //Check if should not be visible, if so turn off visibility and return
		}

		//Check to see if visibility should be turned off, when the card is illuminated
		if(!card.cardState.isIlluminated && seeInDark && card.cardState.isVisible){
			// dont do anything 
		}
		else if(!card.cardState.isIlluminated && !seeInDark && card.cardState.isVisible){
			ToggleVisibility(false);
		}
		
	}

	/// <summary>
	/// Updates the visibility. This basically is used to turn visibility on and off by an enemy or by a card being drawn.
		/// </summary>
	public void UpdateVisibility()
	{
		bool shouldBeVisible = false;
		bool seeInDark = false;
		//Iterate through all the cards in the looked at by cards list.
		foreach(var cardID in card.cardState.lookedAtByCards) {
			Card tempCard = GameController.Instance.cardIDManager.GetCardByID(cardID); //get the card and check it's looking capability

			// Empty watchers are skipped. When this card is selected, no watcher counts, so a
			// selected card always turns invisible.
			if(tempCard != GameController.Instance.empty && tempCard.cardState.canLook && !tempCard.cardState.isSelected && !card.cardState.isSelected){
				shouldBeVisible = true; // turns on visiblility if card is looking in the card's direction
				if(tempCard.cardState.canSeeInDark)
					seeInDark = true; // make sure to store see in dark value for enemies.
			}
		} // iterate through the lookedatbycards list

		// Lit cards are seen by any watcher; unlit cards only by one that can see in the dark.
		if(shouldBeVisible){ // check to see if card should be visible, so we don't loop through again if it ifs false.
			if(seeInDark){ // sees in the dark - turn visible on
				if(!card.cardState.isVisible){
					ToggleVisibility(true);
				}
			} 
			else if(card.cardState.isIlluminated){ 
				if(!card.cardState.isVisible){
					ToggleVisibility(true);
				}
			}
			else if(card.cardState.isVisible){ // turn visibility off
				ToggleVisibility(false);
			}
		}
		else{
			if(card.cardState.isVisible){
				ToggleVisibility(false);
			}
		}

	}
}
