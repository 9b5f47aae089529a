/*
 * Awake routes the button's click message to Unlock, which starts CoUnlock with this button's card
 * and type and turns off the collider. The status panel enables it again.
 */
using UnityEngine;

public class GuildMasterUnlockButtonUI : MonoBehaviour {
	public BoxCollider boxCollider;
	public tk2dSprite keyIcon;
	public tk2dUIItem button;
	public tk2dSprite buttonIcon;
	public tk2dSprite completeIcon;
	
	public GuildMasterStatusUI guildMasterStatusUI;
	
	public GuildMasterCard card;
	
	public enum UnlockType{unlock, upgrade};
	public UnlockType unlockType;
	
	void Awake(){
		button.sendMessageTarget = this.gameObject;
		button.SendMessageOnClickMethodName = "Unlock";
	}
	
	void Unlock(){
		StartCoroutine(guildMasterStatusUI.CoUnlock(card, unlockType));
		boxCollider.enabled = false;
	}
	

}
