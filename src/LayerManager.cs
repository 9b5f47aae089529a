/*
 * Hands out ever-increasing sort orders in steps of 5, starting from 5, so the card or path that
 * asks last draws on top. ResetSortingLayers restarts the count and gives board cards, then
 * inventory cards, fresh orders in sequence, then puts the path canvas below them all.
 */
using UnityEngine;

public class LayerManager : MonoBehaviour
{
    /// <summary>
    /// Last order handed out; the first GetNextHighestSortLayer call after a reset returns 10.
    /// </summary>
    public int highestSortingLayer = 5;

    //GET NEXT SORT LAYER
    public int GetNextHighestSortLayer()
    {
        highestSortingLayer += 5;
        return highestSortingLayer;
    }

    //RESET SORTING LAYERS
    public void ResetSortingLayers()
    {
        // Board cards are renumbered row by row first, then inventory cards, so the inventory ends
        // up above the board.
        highestSortingLayer = 5;
        {
            Card card;
            Card[,] objArray = GameController.Instance.cards;
            int length = objArray.GetLength(0);
            int len2 = objArray.GetLength(1);

            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < len2; j++)
                {
                    card = objArray[i, j];
                    if (card != GameController.Instance.empty)
                    {
                        card.MoveCardToLayer(GetNextHighestSortLayer());
                    }
                }
            }
            #region inventory Cards
            for (int i = 0; i < GameController.Instance.inventoryCards.Length; i++)
            {
                Card invCard = GameController.Instance.inventoryCards[i];
                if (invCard != GameController.Instance.empty)
                {
                    invCard.MoveCardToLayer(GetNextHighestSortLayer());
                }
            }
            #endregion
        }

        // Uses the PathUIController on the same object; a drawn path goes back to order 5, below
        // every card, since the first card gets 10.
        if (GetComponent<PathUIController>().pathCreated)
        {
            Vectrosity.VectorLine.canvas.sortingOrder = 5;
        }
    }
}
