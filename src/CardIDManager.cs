using UnityEngine;
public class CardIDManager : MonoBehaviour {

	public int ID = 1;

	/// <summary>
	/// Gets a new card ID when called by a card. 
	/// </summary>
	/// <returns>The new card ID.</returns>
	public int GetNewCardID(){
		// IDs are counted up before being returned, so the first ID given out is 2 and values are
		// never reused.
		ID = ID+1;
		return ID;
	}
	/// <summary>
	/// Scans the whole board in O(width × height); returns null if no card has the ID, and if IDs
	/// repeat, the last match in scan order wins.
	/// </summary>
	public Card GetCardByID(int ID){

		Card card = null; 
		var cards = GameController.Instance.cards;
		int xBoundry = cards.GetLength(0);
		int yBoundry = cards.GetLength(1);
		Card tempCard;
		for(int i = 0; i <xBoundry;i++){
			for(int j= 0; j <yBoundry;j++){
				tempCard = cards[i,j];
				if(tempCard != GameController.Instance.empty && tempCard.cardState.ID == ID){
					card = tempCard;
				}

			}
		}
		return card;

	}
}
