/*
 * Adjusts a card's currentValue, value and selectedValue in cardState as the card is lit, seen,
 * alerted, changed or picked, and asks cardUI to redraw its number when cardUI is set.
 */
using UnityEngine;
public class CardValueController : MonoBehaviour {
	public Card card;

	public enum ValueUpdateType {illumination,visibility,alert,chest, change};

	/// <summary>
	/// Chests and traps keep their plain currentValue, while other cards multiply it; e.g.
	/// currentValue 3 with multiplier 2 gives selectedValue 6.
	/// </summary>
	public void AddCard(int cardMultiplier){
		if(card.cardType != Card.CardType.Chest && ! card.cardState.isTrap){
			card.cardState.selectedValue = card.cardState.currentValue * cardMultiplier;
		}
		else{
			card.cardState.selectedValue = card.cardState.currentValue;
		}
		if(card.cardUI!=null){
			card.cardUI.UpdateCardValue();
		}
	}
	/// <summary>
	/// Only redraws; selectedValue is left untouched and the multiplier is not read.
	/// </summary>
	public void RemoveCard(int cardMultiplier){
		if(card.cardUI!=null){
			card.cardUI.UpdateCardValue();
		}
	}

	/// <summary>
	/// Illumination and visibility compare active with the card's current flag and do nothing when
	/// they already agree, so callers apply this before flipping the flag. The illumination case
	/// does not redraw cardUI.
	/// </summary>
	public void UpdateCardValue(ValueUpdateType type,bool active){
		switch(type){
		case ValueUpdateType.illumination:
			if(active && !card.cardState.isIlluminated){
				switch(card.cardClass){
				case Card.CardClass.Enemy:
				case Card.CardClass.Treasure:
					card.cardState.currentValue +=1;
					break;
				case Card.CardClass.Skill:
				case Card.CardClass.Ability:
					// Lit skills and abilities drop to 0 plus any positive ragePoisonValue, e.g. 2
					// stacks give 2; going dark restores value.
					card.cardState.currentValue = 0;
					if(card.cardState.ragePoisonValue >0)//treat rageStacks as poison
					{
						card.cardState.currentValue += card.cardState.ragePoisonValue;
					}
						
					break;
			
				}
			}
			else if( !active && card.cardState.isIlluminated){
				switch(card.cardClass){
				case Card.CardClass.Enemy:
				case Card.CardClass.Treasure:
					// Keeps the illumination and visibility decrements from going below zero; the
					// alert, chest and change cases subtract without this check.
					if(card.cardState.currentValue>0){
						card.cardState.currentValue -=1;
					}
					break;
				case Card.CardClass.Skill:
				case Card.CardClass.Ability:
					card.cardState.currentValue = card.cardState.value;
					break;
				}
			}
			break;
		case ValueUpdateType.visibility:
			if(active && !card.cardState.isVisible){
				switch(card.cardClass){
				case Card.CardClass.Treasure:
				case Card.CardClass.Enemy:
					card.cardState.currentValue +=1;
					break;
				}
			}
			else if( !active && card.cardState.isVisible){
				switch(card.cardClass){
				case Card.CardClass.Treasure:
				case Card.CardClass.Enemy:
					if(card.cardState.currentValue>0){
						card.cardState.currentValue -=1;
					}
					break;
				}
			}
			if(card.cardUI!=null){
				card.cardUI.UpdateCardValue();
			}
			break;
		case ValueUpdateType.alert:
			if(active){
				card.cardState.currentValue +=1;
				card.cardState.value += 1;
			}
			else{
				card.cardState.currentValue -=1;
				card.cardState.value -= 1;
			}
			if(card.cardUI!=null){
				card.cardUI.UpdateCardValue();
			}
			break;
		case ValueUpdateType.chest:
			if(active){
				// When the card is lit or visible, currentValue already holds a bonus, so both
				// values rise by one; otherwise currentValue is reset to the new value, e.g. value
				// 2 becomes 3 and currentValue becomes 3.
				if(card.cardState.isIlluminated || card.cardState.isVisible){
					card.cardState.currentValue +=1;
					card.cardState.value += 1;
				}
				else{
					card.cardState.value++;
					card.cardState.currentValue = card.cardState.value;
				}
			}
			else{
				card.cardState.currentValue -=1;
				card.cardState.value -= 1;
			}
			if(card.cardUI!=null){
				card.cardUI.UpdateCardValue();
			}
			break;
		case ValueUpdateType.change:
			if(active){
				card.cardState.currentValue +=1;
				card.cardState.value += 1;
			}
			else{
				card.cardState.currentValue -=1;
				card.cardState.value -= 1;
			}
			if(card.cardUI!=null){
				card.cardUI.UpdateCardValue();
			}
			break;
			
		}
	}
}
