/*
 * Marks which board cards an ability card could be used on, and keeps the ability card's own green
 * preview in step with the object it is currently checked against. HighlightTargetCardsForAbility
 * scans the board and sets isHighlighted and the green preview on every valid target.
 * HighlightAbilityCardForTarget then reads those isHighlighted flags to decide whether a given
 * object is a valid target, and lights or clears the ability card to match. ResetHighlights clears
 * both sides. The shared state is each card's isHighlighted flag plus currentHighlightedCard,
 * which remembers the target that last lit the ability card.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AbilityPreviewUIController : MonoBehaviour {

    /// <summary>
    /// The highlighted target that last turned the ability card's preview on, or null when none is
    /// active. Comparing against it stops repeated calls over the same target from toggling
    /// anything again.
    /// </summary>
    private Card currentHighlightedCard;

    /// <summary>
    /// Walks every board cell and highlights the cards the given ability could target, skipping
    /// null cells. Self-use abilities only ever mark the player card. All other abilities go
    /// through a shared value check and then a per-ability filter.
    /// </summary>
    public void HighlightTargetCardsForAbility(Card abilityCard){
        
  
        Card[,] cards = GameController.Instance.cards;
        int xSize = cards.GetLength(0);
        int ySize = cards.GetLength(1);

        for (int x = 0; x < xSize; x++){
            for (int y = 0; y < ySize; y++){ 
                Card card = cards[x,y];
                if (card != null){
                    // Cloak, Boots, FocusPotion and ShadowOil apply to the player only: the player
                    // card is marked, and continue moves straight to the next cell, so no other
                    // card is ever marked for these. ClimbingGloves, GuildSymbol and any type not
                    // listed leave the switch and fall through to the targeting checks below.
                    switch (abilityCard.cardType){
                        case Card.CardType.Cloak:
                        case Card.CardType.Boots:
                        case Card.CardType.FocusPotion:
                        case Card.CardType.ShadowOil:
                            if (card == GameController.Instance.cardPlayer){ 
                                card.cardState.isHighlighted = true;
                                card.TogglePreviewHighlight(true, "green");
                            }
                            continue;
                        case Card.CardType.ClimbingGloves:
                        case Card.CardType.GuildSymbol:
                        break;
                    }

                    // The player card is never a target for the remaining abilities.
                    if (card != GameController.Instance.cardPlayer){
                        // This writes to the card's state, not to a local: Exit and Hide cards get
                        // a current value of 0, so they pass the value comparison for any ability
                        // value of 0 or more.
                        if (card.cardType == Card.CardType.Exit || card.cardType == Card.CardType.Hide){
                            card.cardState.currentValue = 0;
                        }
                        // A card is a candidate only if its current value does not exceed the
                        // ability's and it is not selected. Example: an ability worth 3 admits a
                        // guard at 2 or 3 but not one at 4.
                        if (card.cardState.currentValue <= abilityCard.cardState.currentValue && !card.cardState.isSelected){
                            
                            // Ability types missing from this switch mark nothing, even when a
                            // card passes the value check.
                            switch (abilityCard.cardType){
                                case Card.CardType.RopeArrow:
                                    // In tutorial game mode a rope arrow cannot target the Exit
                                    // card; in every other mode any candidate qualifies.
                                    if (ObscuredPrefs.GetString ("gameMode") == "tutorial"){
                                        if (card.cardType != Card.CardType.Exit){
                                            card.cardState.isHighlighted = true;
                                            card.TogglePreviewHighlight(true, "green");
                                        }
                                    } else {
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.NoiseArrow:
                                case Card.CardType.BlackJack:
                                    card.cardState.isHighlighted = true;
                                    card.TogglePreviewHighlight(true, "green");
                                break;
                                case Card.CardType.RagePoison:
                                    // Hide and Exit cards are left out here, even though they
                                    // passed the value check with their value forced to 0.
                                    if (card.cardType != Card.CardType.Hide && card.cardType != Card.CardType.Exit){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.ClimbingGloves:
                                    if (!card.cardState.hasClimbingGloves){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.WaterArrow:
                                    // A water arrow needs a card that both can illuminate and is
                                    // currently lit.
                                    if (card.cardState.canIlluminate && card.cardState.isIlluminated){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.NumbingPoison:
                                    // Requires a current value above 0, so Exit and Hide cards,
                                    // forced to 0 above, never qualify.
                                    if (card.cardState.currentValue > 0){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.BlindingPowder:
                                    if (card.cardState.canLook){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                                case Card.CardType.GuildSymbol:
                                    // The guild symbol only targets Guard, Warden and Overseer
                                    // cards.
                                    if (card.cardType == Card.CardType.Guard || card.cardType == Card.CardType.Warden || card.cardType == Card.CardType.Overseer){
                                        card.cardState.isHighlighted = true;
                                        card.TogglePreviewHighlight(true, "green");
                                    }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // reset highlight card
        currentHighlightedCard = null;
    }

    /// <summary>
    /// This clears the ability card and every highlighted board card. Empty board slots are
    /// skipped.
    /// </summary>
    public void ResetHighlights(Card abilityCard){
        // The ability card's preview is cleared through its cardUI, while board cards below use
        // the card's own TogglePreviewHighlight.
        abilityCard.cardState.isHighlighted = false;
        abilityCard.cardUI.TogglePreviewHighlight(false, "green");
        
        Card[,] cards = GameController.Instance.cards;
        int xSize = cards.GetLength(0);
        int ySize = cards.GetLength(1);

        for (int x = 0; x < xSize; x++){
            for (int y = 0; y < ySize; y++){ 
                Card card = cards[x,y];
                if (card != null && card.cardState.isHighlighted){
                    card.cardState.isHighlighted = false;
                    card.TogglePreviewHighlight(false, "green");
                }
            }
        }
    }

    /// <summary>
    /// Lights the ability card when target is an unslotted card, other than the ability card, that
    /// is currently marked as a valid target, and clears it in every other case. Unity's bool
    /// conversion makes a missing or destroyed target count as no target.
    /// </summary>
    public void HighlightAbilityCardForTarget(Card abilityCard, GameObject target){
        if (target){
            // Only objects tagged card whose parent is not tagged slot count as board targets.
            // Anything else, including a slotted card, takes the clearing branch further down.
            if(target.tag == "card" && target.transform.parent.tag != "slot"){
                Card card = target.GetComponent<Card>();
                if (card != abilityCard){
                    if (card.cardState.isHighlighted){
                        // Moving from one highlighted target to another only updates
                        // currentHighlightedCard. The ability preview is switched on just once,
                        // while it is off.
                        if (currentHighlightedCard != card){
                            currentHighlightedCard = card;
                            if (!abilityCard.cardState.isHighlighted){
                              abilityCard.cardState.isHighlighted = true;
                              abilityCard.cardUI.TogglePreviewHighlight(true, "green");
                            }
                        }
                    } else {
                        // A card not marked by HighlightTargetCardsForAbility turns the ability
                        // preview off and forgets the remembered target. This happens only while
                        // the preview is on, so repeated calls stay idle.
                        if (abilityCard.cardState.isHighlighted){
                            currentHighlightedCard = null;
                            abilityCard.cardState.isHighlighted = false;
                            abilityCard.cardUI.TogglePreviewHighlight(false, "green");
                        }
                    }
                } else {
                    // The target is the ability card itself, which never counts as its own target.
                    if (abilityCard.cardState.isHighlighted){
                        currentHighlightedCard = null;
                        abilityCard.cardState.isHighlighted = false;
                        abilityCard.cardUI.TogglePreviewHighlight(false, "green");
                    }
                }
            } else {
                if (abilityCard.cardState.isHighlighted){
                    currentHighlightedCard = null;
                    abilityCard.cardState.isHighlighted = false;
                    abilityCard.cardUI.TogglePreviewHighlight(false, "green");
                }   
            }
        } else { // no target neighter cards or slots
            if (abilityCard.cardState.isHighlighted){
                currentHighlightedCard = null;
                abilityCard.cardState.isHighlighted = false;
                abilityCard.cardUI.TogglePreviewHighlight(false, "green");
            }
        }
    }
}
