/*
 * Shows one card in the guild master selection and keeps it in sync with the Card component on the
 * same object. Setup fills the value and type texts and colours, then calls UpdateCardImage to
 * pick the base sprite or spawn an animation. UpdateSWFLayer needs SWF, which only the Magpie
 * branch assigns here. While the card is in the scroll content, Update hands it to the selection
 * controller whenever a swipe carries it close to the selection slot.
 */
using UnityEngine;
using System.Collections.Generic;
using HeistDataModules;
using System;
using PathologicalGames;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;
using GAF.Core;
public class GuildMasterCard : MonoBehaviour {

	public tk2dSprite cardBase;
	public tk2dSprite cardIcon;
	public tk2dSprite cardImage;
	public tk2dSprite cardShadow;
	public tk2dSprite cardNumberBg;
	public GuildMasterCardPlaceholder cardPlaceholder;
	public tk2dTextMesh valueText;
	public tk2dTextMesh typeText;
	public BoxCollider boxCollider;
	public GAFMovieClip SWF;
	public int value;

	public float x;
	public float y;

	public bool inContent = false;

	public GuildMasterController guildMasterController;
	public GuildMasterSelectionController guildMasterSelectionController;

	public int ID;
	public int ThiefID;
	public enum Type{
		equipment,
		thief,
		chest
	}
	public Type type;
	public Card card;

	public int chestType;
	public int chestRank;
	public string chestTime;

	//Locking
	public Transform unlockUI;
	public tk2dSprite pack;
	public tk2dSprite lockBottom;
	public tk2dSprite lockTop;
	public Transform lockAnchor;
	public Transform lockUI;
	public Transform chainUI;
	public tk2dSprite key0;
	public tk2dSprite key1;
	public tk2dSprite key2;
	public List<tk2dSprite> chainSprites;
	public List<tk2dSprite> chainShadowSprites;

	/// <summary>
	/// The cached Card is used by every other method, so none of them should run before Awake.
	/// </summary>
	void Awake(){
		card = GetComponent<Card>();
	}

	/// <summary>
	/// Hides the image and the type text, then picks the base sprite by card type. Equipment types
	/// use the enum name from the equipment collection. Chests append chestType, so chestType 2
	/// gives "cardChestLight2". Magpie spawns an animation, and all other types get the default
	/// sprite.
	/// </summary>
	public void UpdateCardImage(){
		cardImage.gameObject.SetActive(false);
		card.cardUI.cardTypeText.gameObject.SetActive(false);
		switch (card.cardType){
			case Card.CardType.WaterArrow:
			case Card.CardType.RopeArrow:
			case Card.CardType.NoiseArrow:
			case Card.CardType.Cloak:
			case Card.CardType.BlackJack:
			case Card.CardType.Boots:
			case Card.CardType.BlindingPowder:
			case Card.CardType.NumbingPoison:
			case Card.CardType.RagePoison:
			case Card.CardType.FocusPotion:
			case Card.CardType.ClimbingGloves:
			case Card.CardType.GuildSymbol:
				cardBase.SetSprite(guildMasterController.cardEquipmentCollection,card.cardType.ToString());
			break;
			case Card.CardType.Chest:
				cardBase.SetSprite(guildMasterController.cardChestCollection,"cardChestLight" + chestType);
			break;
			case Card.CardType.Magpie:
				cardBase.SetSprite("cardTorchShadow");
				// With the contract-equipment flag set, the animation is chosen by the current
				// contract's thief ID, so thiefID 3 spawns "cardAnimationThief3". Without the
				// flag, the magpie animation is spawned.
				if(ObscuredPrefs.GetBool("contractEquipment")){
					int id = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
					SWF = PoolManager.Pools["Pool"].Spawn("cardAnimationThief" + id).GetComponent<GAFMovieClip>();
				}else{
					SWF = PoolManager.Pools["Pool"].Spawn("cardAnimationMagpie").GetComponent<GAFMovieClip>();
				}
				// Parenting to the card makes the animation move with it. Position, rotation and
				// scale are then set explicitly in the card's local space.
				SWF.transform.parent = card.transform;
				SWF.transform.localPosition = new Vector3(-155,235,0);
				SWF.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
				SWF.transform.localScale = Vector3.one;
			break;
			default:
				cardBase.SetSprite("cardTorchShadow");
			break;
		}
	}

	/// <summary>
	/// Draws every SWF renderer two orders above the card base and clears tints. It then sets idle,
	/// and moves the child clip named state_idle_clip to its shadow sequence with all its children
	/// restarted from frame 1.
	/// </summary>
	public void UpdateSWFLayer(){
		foreach(Renderer r in SWF.GetComponentsInChildren<Renderer>()){
			r.sortingOrder = card.cardUI.cardBase.SortingOrder + 2;
		}
		foreach(GAFMovieClip c in SWF.GetComponentsInChildren<GAFMovieClip>()){
			c.setColorAndOffset(new Color(1.0f,1.0f,1.0f,1.0f),Vector4.zero);
		}
		SWF.setSequence("idle",true);
		foreach(GAFMovieClip c in SWF.GetComponentsInChildren<GAFMovieClip>()){
			if(c.name == "state_idle_clip"){
				c.setSequence("shadow",true);
				foreach(GAFMovieClip cc in c.GetComponentsInChildren<GAFMovieClip>()){
					cc.gotoAndPlay(1);
				}
			}
		}
	}

	public void Setup(int startValue){
		value = startValue;
		valueText.SetText(value.ToString());
		typeText.SetText(LanguageManager.GetText("cardType." + card.cardType.ToString()));
		cardIcon.SetSprite(card.cardUI.GetIconForCardType());
		cardIcon.color = CardUIUtility.GetColorForCardIconByType(cardIcon.color,card.cardClass,card.cardType,false);
		valueText.color = CardUIUtility.GetColorForCardIconByType(valueText.color,card.cardClass,card.cardType,false);
		typeText.color = CardUIUtility.GetColorForCardIconByType(typeText.color,card.cardClass,card.cardType,false);

		UpdateCardImage();
	}


	/// <summary>
	/// From back to front: shadow at layer-1, base, then image and number background at +1, icon
	/// and texts at +2, pack at +3, chain shadows at +4, chains at +5, lock top at +6, lock bottom
	/// at +7 and keys at +8. For example, layer 20 gives a shadow at 19 and keys at 28.
	/// </summary>
	public void MoveCardToLayer(int layer){
		cardBase.SortingOrder = layer;
		if(cardImage){
			cardImage.SortingOrder = layer+1;
		}
		cardIcon.SortingOrder = layer+2;
		cardShadow.SortingOrder = layer-1;
		cardNumberBg.SortingOrder = layer + 1;
		valueText.SortingOrder = layer + 2;
		typeText.SortingOrder = layer + 2;
		pack.SortingOrder = layer + 3;
		foreach(tk2dSprite s in chainShadowSprites){
			s.SortingOrder = layer + 4;
		}
		foreach(tk2dSprite s in chainSprites){
			s.SortingOrder = layer + 5;
		}
		lockTop.SortingOrder = layer + 6;
		lockBottom.SortingOrder = layer + 7;
		key0.SortingOrder = layer + 8;
		key1.SortingOrder = layer + 8;
		key2.SortingOrder = layer + 8;
	}

	/// <summary>
	/// Picking up scales the card to 1.05 and shifts the shadow by +50 x and -50 y from wherever it
	/// is now. Releasing scales it to 0.9237 and always returns the shadow to the origin.
	/// </summary>
	public void ToggleDrag(bool active){
		int offset = 50;
		if(active){
			HOTween.To(this.gameObject.transform,0.2f,"localScale",new Vector3(1.05f,1.05f,1.05f),false, EaseType.EaseOutBack,0.0f);
			HOTween.To(cardShadow.transform,0.2f,"localPosition",new Vector3(cardShadow.transform.localPosition.x + offset,cardShadow.transform.localPosition.y - offset,cardShadow.transform.localPosition.z),false, EaseType.EaseOutBack,0.0f);
		}else{
			HOTween.To(this.gameObject.transform,0.2f,"localScale",new Vector3(0.9237f,0.9237f,1f),false, EaseType.EaseInSine,0.0f);
			HOTween.To(cardShadow.transform,0.2f,"localPosition",new Vector3(0,0,0),false, EaseType.EaseInSine,0.0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only equipment and thief cards inside the scroll content can snap this way. Chest cards
		// never do.
		if(type == Type.equipment || type == Type.thief){
			if(inContent){
				if(guildMasterSelectionController.scrollUI.isSwipeScrollingInProgress){
					// The window is 80 units either side of the slot's world x. The check runs
					// every frame, so a coroutine starts on each frame the card stays inside it.
					if(this.transform.position.x > guildMasterSelectionController.selectionSlot.transform.position.x - 80){
						if(this.transform.position.x < guildMasterSelectionController.selectionSlot.transform.position.x + 80){
							StartCoroutine(guildMasterSelectionController.CoSetCardToSlot(this, false));
						}
					}
				}
			}
		}
	}
}
