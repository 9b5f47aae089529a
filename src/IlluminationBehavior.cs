/*
 * Spreads light from a lit card to its orthogonal neighbours and records the link on both sides:
 * illuminatedByCards on the neighbour and illuminatingCards on the source, each without
 * duplicates. Illuminate lights any unlit neighbour. UpdateIllumination relinks the current
 * neighbours and then lights every unlit, unselected card in illuminatingCards, including cards
 * linked in earlier calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class IlluminationBehavior : MonoBehaviour {

    public Card card;

    /// <summary>
    /// Cards start lit when this callback runs.
    /// </summary>
    private void OnSpawn(){
        card.cardState.isIlluminated = true;
    }

    /// <summary>
    /// Returns the neighbours within bounds that are not the board's empty placeholder.
    /// </summary>
    private List<Card> GetCardsToIlluminated(){
        List<Card> cardsToIlluminate = new List<Card>();
        if (card.x + 1 < GameController.Instance.width && GameController.Instance.cards[card.x + 1, card.y] != GameController.Instance.empty){
            cardsToIlluminate.Add(GameController.Instance.cards[card.x + 1, card.y]);
        }
        
        if (card.x - 1 >= 0 && GameController.Instance.cards[card.x - 1, card.y] != GameController.Instance.empty){
            cardsToIlluminate.Add(GameController.Instance.cards[card.x - 1, card.y]);
        }
        
        if (card.y + 1 < GameController.Instance.height && GameController.Instance.cards[card.x, card.y + 1] != GameController.Instance.empty){
            cardsToIlluminate.Add(GameController.Instance.cards[card.x, card.y + 1]);
        }
        
        if (card.y - 1 >= 0 && GameController.Instance.cards[card.x, card.y - 1] != GameController.Instance.empty){
            cardsToIlluminate.Add(GameController.Instance.cards[card.x, card.y - 1]);
        }

        return cardsToIlluminate;
    }

	public void Illuminate(){
        // An unlit card spreads nothing.
        if (card.cardState.isIlluminated){
            List<Card> cardsToIlluminate = new List<Card>(GetCardsToIlluminated());
            foreach (Card cardToIlluminate in cardsToIlluminate){

                if (!cardToIlluminate.cardState.illuminatedByCards.Contains(card.cardState.ID)){
                    cardToIlluminate.cardState.illuminatedByCards.Add(card.cardState.ID);
                }

                if (!card.cardState.illuminatingCards.Contains(cardToIlluminate.cardState.ID)){
                    card.cardState.illuminatingCards.Add(cardToIlluminate.cardState.ID);
                }

                // Only unlit neighbours get the illumination coroutine. Unlike in
                // UpdateIllumination, selected cards are not excluded here.
                if (!cardToIlluminate.cardState.isIlluminated){
                    StartCoroutine(cardToIlluminate.illuminationController.CoToggleIllumination(true));
                }
            }
        }
    }

    public void UpdateIllumination(){
        if (card.cardState.isIlluminated){
            List<Card> cardsToIlluminate = new List<Card>(GetCardsToIlluminated());
            foreach (Card cardToIlluminate in cardsToIlluminate){

                if (!cardToIlluminate.cardState.illuminatedByCards.Contains(card.cardState.ID)){
                    cardToIlluminate.cardState.illuminatedByCards.Add(card.cardState.ID);
                }

                if (!card.cardState.illuminatingCards.Contains(cardToIlluminate.cardState.ID)){
                    card.cardState.illuminatingCards.Add(cardToIlluminate.cardState.ID);
                }
            }

            // Walks the whole stored list, not just the current neighbours, since nothing here
            // removes old links.
            foreach (int cardID in card.cardState.illuminatingCards){
                Card neighbour = GameController.Instance.cardIDManager.GetCardByID(cardID);
                if (!neighbour.cardState.isIlluminated && !neighbour.cardState.isSelected){
                    StartCoroutine(neighbour.illuminationController.CoToggleIllumination(true));
                }
            }
        }
    }
}
