/*
 * Watches for a card that is outside the scroll content. During a swipe, if this object comes
 * within 80 units of the selection slot on x and its card is not the selected one, it asks the
 * controller to put that card in the slot, passing an extra true flag.
 */
using UnityEngine;

public class GuildMasterCardPlaceholder : MonoBehaviour {

	public GuildMasterCard guildMasterCard;
	public GuildMasterSelectionController guildMasterSelectionController;
	public tk2dSprite sprite;

	void Update () {
		if(!guildMasterCard.inContent){
			if(guildMasterSelectionController.scrollUI.isSwipeScrollingInProgress && guildMasterSelectionController.currentSelectedCard != guildMasterCard){
				if(this.transform.position.x > guildMasterSelectionController.selectionSlot.transform.position.x - 80){
					if(this.transform.position.x < guildMasterSelectionController.selectionSlot.transform.position.x + 80){
						StartCoroutine(guildMasterSelectionController.CoSetCardToSlot(guildMasterCard, false, true));
					}
				}
			}
		}
	}

	public void MoveCardToLayer(int layer){
		sprite.SortingOrder = layer;
	}
}
