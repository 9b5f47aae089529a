/*
 * Keeps a card's illumination in step with the cards that light it and drives the visuals that
 * follow. UpdateIllumination and CheckIllumination resolve the IDs in illuminatedByCards through
 * the card ID manager and start CoToggleIllumination to switch the card on or off. That coroutine
 * updates value, the pickpocket flag, the flip animation, the light source, icons and visibility.
 * CheckLightState shows directional lights on a card that is not a light source, one for each
 * orthogonal neighbour in the GameController.cards grid that is a lit, unselected source. Turning
 * a source off calls UpdateIllumination on every card in its illuminatingCards list, so changes
 * spread across the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;

public class CardIlluminationController : MonoBehaviour
{
	public Card card;
	
	public CardIlluminationController()
	{
		
	}
	
	/// <summary>
	/// Returns true if any card in lookedAtByCards can look and is not selected; an empty list
	/// gives false.
	/// </summary>
	bool CheckIfEnemyCanSeeThisCard()
	{
		bool returnValue = false;
		
		foreach(int id in card.cardState.lookedAtByCards)
		{
			Card _card = GameController.Instance.cardIDManager.GetCardByID(id);
			
			if(_card.cardState.canLook && !_card.cardState.isSelected)
			{
				returnValue = true;
			}
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Only runs for cards that are not light sources. Each of the four neighbours that lies inside
	/// the width by height grid and is not null sets the light on that side. The light is on if the
	/// neighbour can illuminate, is lit and is not selected, and off otherwise. Sides whose
	/// neighbour is off-grid or empty are left as they were. Player cards use cardPlayerUI and the
	/// rest use cardUI.
	/// </summary>
	public void CheckLightState()
	{
		if(!card.cardState.canIlluminate)
		{
			if(card.x+1 < GameController.Instance.width && GameController.Instance.cards[card.x+1, card.y] != null)
			{
				if(GameController.Instance.cards[card.x+1, card.y].cardState.canIlluminate && GameController.Instance.cards[card.x+1, card.y].cardState.isIlluminated && !GameController.Instance.cards[card.x+1, card.y].cardState.isSelected)
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.right, true);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.right, true);
					}
				}
				else
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.right, false);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.right, false);
					}
				}
			}
			
			if(card.x-1 >= 0 && GameController.Instance.cards[card.x-1, card.y] != null)
			{
				if(GameController.Instance.cards[card.x-1, card.y].cardState.canIlluminate && GameController.Instance.cards[card.x-1, card.y].cardState.isIlluminated && !GameController.Instance.cards[card.x-1, card.y].cardState.isSelected)
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.left, true);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.left, true);
					}
				}
				else
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.left, false);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.left, false);
					}
				}
			}
			
			// The cell at y+1 is shown as the bottom light and the cell at y-1 as the top light.
			if(card.y+1 < GameController.Instance.height && GameController.Instance.cards[card.x, card.y+1] != null)
			{
				if(GameController.Instance.cards[card.x, card.y+1].cardState.canIlluminate && GameController.Instance.cards[card.x, card.y+1].cardState.isIlluminated && !GameController.Instance.cards[card.x, card.y+1].cardState.isSelected)
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.bottom, true);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.bottom, true);
					}
				}
				else
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.bottom, false);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.bottom, false);
					}
				}
			}
			
			if(card.y-1 >= 0 && GameController.Instance.cards[card.x, card.y-1] != null)
			{
				if(GameController.Instance.cards[card.x, card.y-1].cardState.canIlluminate && GameController.Instance.cards[card.x, card.y-1].cardState.isIlluminated && !GameController.Instance.cards[card.x, card.y-1].cardState.isSelected)
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.top, true);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.top, true);
					}
				}
				else
				{
					if(card.cardType != Card.CardType.Player)
					{
						card.cardUI.DisplayCardLight(CardUI.LightDirections.top, false);
					}
					else
					{
						card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.top, false);
					}
				}
			}
		}
	}
	
	public IEnumerator CoToggleIllumination(bool illuminated)
	{	
		// Switches on only if the card is not already lit and is not marked exstinctByWaterArrow.
		// Switches off only if it is lit. Any other call changes no illumination, but the door and
		// chest refresh at the end still runs.
		if(illuminated && !card.cardState.isIlluminated && !card.cardState.exstinctByWaterArrow)
		{
			card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.illumination, true);
			
			// Flags are set before the flip starts and before the 0.25 s wait, so anything that
			// reads cardState meanwhile already sees the card as lit.
			card.cardState.isIlluminated = true;
			card.cardState.isPickpocketable = false;
			
			StartCoroutine(CardUIUtility.CoFlipCard(card));
			
			yield return new WaitForSeconds(0.25f);
			
			// A source card lights itself through IlluminationBehavior and turns on the table
			// light at its own cell. A non-source card only refreshes its directional lights from
			// its neighbours.
			if(card.cardState.canIlluminate)
			{
				EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.WaterArrow, 2);
				card.GetComponent<IlluminationBehavior>().Illuminate();
				
				StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(card.x, card.y, true, 0));
			}
			else
			{
				CheckLightState();
			}
			
			
			card.UpdateCardUI();
			
			card.visibilityController.UpdateVisibility();
			
			if(card.cardType != Card.CardType.Player)
				card.cardUI.AddStateIcon(CardUI.StateIcons.illuminated);
			
			if(card.cardType != Card.CardType.Player && card.cardState.isLightTrapped)
			{
				card.cardUI.AddStateIcon(CardUI.StateIcons.lightTrap);
			}
		}
		else if(!illuminated && card.cardState.isIlluminated)
		{
			card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.illumination, false);
			
			card.cardState.isIlluminated = false;
			card.cardState.isPickpocketable = true;
			
			StartCoroutine(CardUIUtility.CoFlipCard(card));
			
			yield return new WaitForSeconds(0.25f);
			
			if(card.cardState.canIlluminate)
			{
				// Each card this source lights re-evaluates now that isIlluminated is false. A
				// non-source card with no other lit source turns off, and that can cascade
				// further.
				foreach(int lightingCards in card.cardState.illuminatingCards)
				{
					GameController.Instance.cardIDManager.GetCardByID(lightingCards).illuminationController.UpdateIllumination();
				}
				
				StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(card.x, card.y, false, 0));
			}
			
			// Hide cards are re-enabled when darkened, unless the game's isDead flag is set.
			if(card.cardType == Card.CardType.Hide && !GameController.Instance.isDead)
			{
				card.cardState.isDisabled = false;
			}
			
			card.UpdateCardUI();
			
			if(card.cardType != Card.CardType.Player)
				card.cardUI.RemoveStateIcon(CardUI.StateIcons.illuminated);
			
			if(card.cardType != Card.CardType.Player)
			{
				card.cardUI.DisableCardLights();
			}
			else
			{
				card.cardPlayerUI.DisableCardLights();
			}
			
			
			
			card.visibilityController.UpdateVisibility();
			
			// When darkened, a light-trapped card loses its trap icon and flag.
			if(card.cardType != Card.CardType.Player)
			{
				if(card.cardState.isLightTrapped)
				{
					card.cardUI.RemoveStateIcon(CardUI.StateIcons.lightTrap);
					
					card.cardState.isLightTrapped = false;
				}
				else
				{
					card.cardUI.RemoveStateIcon(CardUI.StateIcons.illuminated);
				}
			}
		}
		
		if(card.cardState.isDoor)
		{
			GetComponent<DoorBehavior>().UpdateDoorState();
		}
		
		if(card.cardType == Card.CardType.Chest)
		{
			GetComponent<ChestBehavior>().UpdateChestState();
		}
		
		yield return null;
	}
	
	/// <summary>
	/// selectedCard is treated as gone: only lit sources that can illuminate, other than
	/// selectedCard and not selected themselves, keep the card on. If none remain, a lit,
	/// unselected card that is not a source is turned off. For example, a card lit only by A goes
	/// dark when A is passed in. Source cards are never turned off here.
	/// </summary>
	public void CheckIllumination(Card selectedCard)
	{
		CheckLightState();
		
		bool doUpdate = false;
		
		foreach(int lightedBy in card.cardState.illuminatedByCards)
		{
			Card _card = GameController.Instance.cardIDManager.GetCardByID(lightedBy);
			
			if(_card.cardState.canIlluminate && _card.cardState.isIlluminated && !_card.cardState.isSelected && _card != selectedCard)
			{
				doUpdate = true;
			}
		}
		
		if(!doUpdate && card.cardState.isIlluminated && !card.cardState.isSelected && !card.cardState.canIlluminate)
		{
			StartCoroutine(CoToggleIllumination(false));
		}
	}
	
	/// <summary>
	/// Unlike CheckIllumination, a selected source still counts, since both branches set the flag.
	/// The card turns on if any listed source can illuminate and is lit. It turns off only if it is
	/// lit and not a source itself; an empty list counts as no light.
	/// </summary>
	public void UpdateIllumination()
	{
		bool isIlluminated = false;
		
		foreach(int lightedBy in card.cardState.illuminatedByCards)
		{
			Card _card = GameController.Instance.cardIDManager.GetCardByID(lightedBy);
			
			if(_card.cardState.canIlluminate && _card.cardState.isIlluminated)
			{
				if(!_card.cardState.isSelected)
				{
					isIlluminated = true;
				}
				else
				{
					isIlluminated = true;
				}
			}
		}
		
		CheckLightState();
		
		if(isIlluminated && !card.cardState.isIlluminated)
		{
			StartCoroutine(CoToggleIllumination(true));
		}
		else if(!isIlluminated && card.cardState.isIlluminated && !card.cardState.canIlluminate)
		{
			StartCoroutine(CoToggleIllumination(false));
		}
	}
}
