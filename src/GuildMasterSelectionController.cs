/*
 * Lays out a horizontally scrolling row of pooled cards, one for each equipment card record. It
 * moves the chosen card, or only its placeholder, into a central selection slot, and moves cards
 * between that row and a fixed array of inventory slots, saving the chosen IDs after each
 * inventory change. Setup builds the row, restores saved inventory choices from ObscuredPrefs or
 * from the current contract's thief record, then starts CoSetCardToSlot for the first card. After
 * a scroll, snapping rounds the row to a card position and GetNextCardForSlot picks the card lying
 * nearest the slot. The fields cardInSelectionSlot, placeHolderInSelectionSlot and
 * currentSelectedCard are shared by every move, and guildMasterController.canTap is cleared and
 * restored around the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Holoville.HOTween;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildMasterSelectionController : MonoBehaviour
{
	public Transform contentObj;
	public Transform selectionSlot;
	public tk2dUIScrollableArea scrollUI;
	public List<GuildMasterCard> cards = new List<GuildMasterCard>();
	/// <summary>
	/// The real card currently parented under selectionSlot. It is null when only a placeholder
	/// occupies the slot, for example when the chosen card sits in an inventory slot.
	/// </summary>
	public GuildMasterCard cardInSelectionSlot;
	/// <summary>
	/// Set whenever a card is chosen, whether the card itself or its placeholder went into the
	/// slot. CoRemoveCardFromInventory reads it to decide whether a returning card goes back into
	/// the slot or back into the row.
	/// </summary>
	public GuildMasterCard currentSelectedCard;
	public GuildMasterCardPlaceholder placeHolderInSelectionSlot;
	public Transform[] inventorySlots;
	/// <summary>
	/// Parallel to inventorySlots by index. A null entry marks a free slot, and UpdateSelectedcards
	/// saves the non-null entries in index order.
	/// </summary>
	public GuildMasterCard[] inventoryCards;
	public GuildMasterController guildMasterController;
	public GuildMasterInteractionController guildMasterInteractionController;
	public LayerManager layerManager;
	public SelectionType selectionType;
	/// <summary>
	/// Row cards use this sort layer and their placeholders use one below it. The card in the
	/// selection slot uses layerOnTopBoard, and its placeholder again sits one below.
	/// </summary>
	private int layerBehindBoard = 31; 
	private int layerOnTopBoard = 53;
	public tk2dTextMesh cardNameText;
	public tk2dTextMesh cardDescText;
	public GuildMasterStatusUI guildMasterStatusUI;
	
	public enum SelectionType{
		equipment,
		thieves
	}
	
	/// <summary>
	/// Brings card into the selection slot. When isPlaceHolder is true, only the card's placeholder
	/// moves into the slot and the card stays where it is; otherwise the card itself moves in. Any
	/// previous occupant and placeholder go back to their stored x,y inside contentObj on the
	/// behind-board layers. After 0.3 s, scrolling and tapping are re-enabled.
	/// </summary>
	public IEnumerator CoSetCardToSlot(GuildMasterCard card, bool isStart, bool isPlaceHolder = false)
	{
		// Killing every running HOTween tween stops half-finished moves from writing positions
		// after the reset below. This is global, so it also stops tweens started elsewhere, such
		// as a row snap or an inventory move.
		foreach (IHOTweenComponent anim in HOTween.GetAllTweens())
		{
			anim.Kill ();
		}
		
		// Each card child of contentObj goes back to its stored layout position, so a card
		// interrupted mid-tween ends where the layout expects it.
		foreach (Transform t in contentObj)
		{
			if (t.GetComponent<GuildMasterCard>())
			{
				GuildMasterCard tCard = t.GetComponent<GuildMasterCard>();
				tCard.transform.localPosition = new Vector3(tCard.x, tCard.y, 0);
			}
		}
		AudioController.Play("button");
		if(isPlaceHolder)
		{
			UpdateCardStatus(card);
			// Choosing the card already held as the real slot card changes nothing here beyond the
			// status update above.
			if(cardInSelectionSlot != card)
			{
				if(cardInSelectionSlot != null)
				{
				// The previous real card returns to the row behind the board, with inContent set
				// and its collider off so it cannot be grabbed from the row.
				cardInSelectionSlot.transform.parent = contentObj;
				cardInSelectionSlot.transform.localPosition = new Vector3(cardInSelectionSlot.x, cardInSelectionSlot.y, 0);
				cardInSelectionSlot.MoveCardToLayer(layerBehindBoard);
				cardInSelectionSlot.inContent = true;
				cardInSelectionSlot.boxCollider.enabled = false;
					cardInSelectionSlot = null;
				}
				
				if(placeHolderInSelectionSlot != null)
					{
				placeHolderInSelectionSlot.transform.parent = contentObj;
				placeHolderInSelectionSlot.transform.localPosition = new Vector3(placeHolderInSelectionSlot.guildMasterCard.x, placeHolderInSelectionSlot.guildMasterCard.y, 0);
				placeHolderInSelectionSlot.MoveCardToLayer(layerBehindBoard-1);
				placeHolderInSelectionSlot = null;
					}

				card.cardPlaceholder.transform.parent = selectionSlot;
				card.cardPlaceholder.transform.localPosition = new Vector3(0, 0, 0);
				card.cardPlaceholder.MoveCardToLayer(layerOnTopBoard-1);
				StartCoroutine(guildMasterController.CoShake(2, 0.1f));
				placeHolderInSelectionSlot = card.cardPlaceholder;
				currentSelectedCard = card;
			}
		}
		else
		{
			// Slot holds no real card, only possibly a placeholder: the card moves in at z -1, and
			// any old placeholder returns to the row before this card's placeholder takes the
			// slot.
			if(cardInSelectionSlot == null)
			{
				card.inContent = false;
				card.transform.parent = selectionSlot;
				card.transform.localPosition = new Vector3(0, 0, -1);
				card.MoveCardToLayer(layerOnTopBoard);
				cardInSelectionSlot = card;
				currentSelectedCard = card;
				UpdateCardStatus(cardInSelectionSlot);
				if(placeHolderInSelectionSlot != null)
				{
					placeHolderInSelectionSlot.transform.parent = contentObj;
					placeHolderInSelectionSlot.transform.localPosition = new Vector3(placeHolderInSelectionSlot.guildMasterCard.x, placeHolderInSelectionSlot.guildMasterCard.y, 0);
					placeHolderInSelectionSlot.MoveCardToLayer(layerBehindBoard-1);
					placeHolderInSelectionSlot = null;
				}
			card.cardPlaceholder.transform.parent = selectionSlot;
			card.cardPlaceholder.transform.localPosition = new Vector3(0, 0, 0);
			card.cardPlaceholder.MoveCardToLayer(layerOnTopBoard-1);
			StartCoroutine(guildMasterController.CoShake(2, 0.1f));
			placeHolderInSelectionSlot = card.cardPlaceholder;
			}
			else if(cardInSelectionSlot != card)
			{
				card.inContent = false;
				card.transform.parent = selectionSlot;
				card.transform.localPosition = new Vector3(0, 0, 0);
				card.MoveCardToLayer(layerOnTopBoard);
				card.boxCollider.enabled = true;
				StartCoroutine(guildMasterController.CoShake(2, 0.1f));
				cardInSelectionSlot.transform.parent = contentObj;
				cardInSelectionSlot.transform.localPosition = new Vector3(cardInSelectionSlot.x, cardInSelectionSlot.y, 0);
				cardInSelectionSlot.MoveCardToLayer(layerBehindBoard);
				cardInSelectionSlot.inContent = true;
				cardInSelectionSlot.boxCollider.enabled = false;
				
				cardInSelectionSlot = card;
				currentSelectedCard = card;
				UpdateCardStatus(cardInSelectionSlot);
				if (placeHolderInSelectionSlot != null)
				{
					placeHolderInSelectionSlot.transform.parent = contentObj;
					placeHolderInSelectionSlot.transform.localPosition = new Vector3(placeHolderInSelectionSlot.guildMasterCard.x, placeHolderInSelectionSlot.guildMasterCard.y, 0);
					placeHolderInSelectionSlot.MoveCardToLayer(layerBehindBoard-1);
					placeHolderInSelectionSlot = null;
				}
				card.cardPlaceholder.transform.parent = selectionSlot;
				card.cardPlaceholder.transform.localPosition = new Vector3(0, 0, 0);
				card.cardPlaceholder.MoveCardToLayer(layerOnTopBoard-1);
				StartCoroutine(guildMasterController.CoShake(2, 0.1f));
				placeHolderInSelectionSlot = card.cardPlaceholder;
			}
		}
		yield return new WaitForSeconds(0.3f);
		ToggleScroll(true);
		guildMasterController.canTap = true;
	}
	
	/// <summary>
	/// Returns the index of the first null entry, for example 1 for [card, null, null]. It also
	/// returns 0 when no entry is null, so CheckFreeInventorySlot is what tells a free slot 0 apart
	/// from a full inventory.
	/// </summary>
	private int GetNextFreeInventorySlot()
	{
		int nextId = 0;
		
		bool idSet = false;
		
		for (int i = 0; i < inventoryCards.Length; i++)
		{
			if(inventoryCards[i] == null && !idSet)
			{
				nextId = i;
				idSet = true;
			}
		}
		return nextId;
	}
	
	/// <summary>
	/// True if any entry is null. An empty array yields false.
	/// </summary>
	public bool CheckFreeInventorySlot()
	{
		bool slotFree = false;
		
		for (int i = 0; i < inventoryCards.Length; i++)
		{
			if(inventoryCards[i] == null)
			{
				slotFree = true;
			}
		}
		return slotFree;
	}
	
	/// <summary>
	/// Rounds the row's scroll offset to the nearest multiple of 315. For example, contentObj at x
	/// -700 gives index 2.22, which rounds to 2, so the target is -630. It tweens there over 0.2 s,
	/// waits for the tween, then looks for the card now under the slot.
	/// </summary>
	private IEnumerator CoSnapCardsToNextPosition()
	{
		float cardOffset = 315;
		float index = (contentObj.transform.localPosition.x * -1) / cardOffset;
		float moveToX = -(cardOffset * Mathf.Round(index));
		HOTween.To(contentObj.transform, 0.2f, "localPosition", new Vector3(moveToX, contentObj.transform.localPosition.y, 0), false, EaseType.EaseOutBack, 0);
		yield return new WaitForSeconds(0.2f);
		GetNextCardForSlot();
		
	}
	
	/// <summary>
	/// Enabling sets the scroll area's snap-back velocity to 0.2. Disabling zeroes the current
	/// swipe velocity so an ongoing swipe stops.
	/// </summary>
	public void ToggleScroll(bool enabled)
	{
		if (enabled)
		{
			scrollUI.snapBackVelocity = 0.2f;
		}
		else
		{
			scrollUI.swipeCurrVelocity = 0;
		}
		
	}
	
	public void SnapContentObjToPosition()
	{
		scrollUI.snapBackVelocity = 0;
	}
	
	/// <summary>
	/// Same rounding as CoSnapCardsToNextPosition, but it moves the row at once and picks no card
	/// afterwards.
	/// </summary>
	public void SnapcardsToNextPosition()
	{
		float cardOffset = 315;
		float index = (contentObj.transform.localPosition.x * -1) / cardOffset;
		float moveToX = -(cardOffset * Mathf.Round(index));
		contentObj.transform.localPosition = new Vector3(moveToX, contentObj.transform.localPosition.y, 0);
	}
	
	/// <summary>
	/// Returns 0 when the list is empty or no ID exceeds 0.
	/// </summary>
	private int GetHighestEquipmentCardID()
	{
		int max = 0;
		
		foreach (GuildMasterCard card in cards)
		{
			if(card.ID > max)
			{
				max = card.ID;
			}
		}
		
		return max;
	}
	
	/// <summary>
	/// A card counts as under the slot when its world x lies strictly within 80 units either side
	/// of the slot's world x. Every card in range starts CoSetCardToSlot, in list order. If none is
	/// in range, the row is snapped, and the snap calls back here once it finishes.
	/// </summary>
	private void GetNextCardForSlot()
	{
		bool isCardInSlot = false;
			foreach (GuildMasterCard card in cards)
			{
				if(card.transform.position.x > selectionSlot.transform.position.x - 80)
				{
					if (card.transform.position.x < selectionSlot.transform.position.x + 80)
					{
						isCardInSlot = true;
						StartCoroutine(CoSetCardToSlot(card, false));
					}
					
				}
				
				
			}
		if (!isCardInSlot)
		{
			StartCoroutine(CoSnapCardsToNextPosition());
		}
		
	}
	
	/// <summary>
	/// Builds a comma-separated list of inventory card IDs in slot order. For example, slots [ID 3,
	/// null, ID 7] give "3,7" once the trailing comma is removed, and an all-empty inventory saves
	/// an empty string.
	/// </summary>
	private void UpdateSelectedcards()
	{
		string newSaveCards = string.Empty;
		
		for (int i = 0; i < inventoryCards.Length; i++)
		{
			if(inventoryCards[i] != null)
			{
				newSaveCards += inventoryCards[i].ID.ToString();
				newSaveCards += ",";
			}
		}
			
		if(!string.IsNullOrEmpty(newSaveCards))
			newSaveCards = newSaveCards.Remove(newSaveCards.Length-1);
		
		// The save target matches where Setup reads from. Equipment mode uses the current
		// contract's thief record when contractEquipment is set and ObscuredPrefs otherwise;
		// thieves mode always writes selectedThiefCard.
		if(selectionType == SelectionType.equipment)
		{
			
				if(ObscuredPrefs.GetBool("contractEquipment"))
				{
					int thiefId = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
					
					ThiefDataManager.Instance.thieves.thief[thiefId].selectedEquipmentCards = newSaveCards;
					
					ThiefDataManager.Instance.Save();
				}
				else
				{
					ObscuredPrefs.SetString("selectedEquipmentCards", newSaveCards);
					ObscuredPrefs.Save();
				}
			
		}

		else
		{
			ObscuredPrefs.SetString("selectedThiefCard", newSaveCards);
			ObscuredPrefs.Save();
		}

	}
	
	/// <summary>
	/// Shows the localized type and description texts for the card. For equipment, it looks up the
	/// record at list index GMcard.ID, so it relies on IDs matching positions in equipmentCards.
	/// The collider is enabled only when isUnlocked parses as true, and bool.Parse throws for
	/// strings other than true or false.
	/// </summary>
	public void UpdateCardStatus(GuildMasterCard GMcard)
	{
		cardDescText.SetText(LanguageManager.GetText("cardType."+GMcard.card.cardType) + "\n" + LanguageManager.GetText("cardDesc."+GMcard.card.cardType));
		
		if(GMcard.type == GuildMasterCard.Type.equipment)
		{
			if(bool.Parse(EquipmentDataManager.Instance.equipment.equipmentCards[GMcard.ID].isUnlocked))
			{
				GMcard.boxCollider.enabled = true;
			}
			else
			{
				GMcard.boxCollider.enabled = false;
			}

			guildMasterStatusUI.Setup(EquipmentDataManager.Instance.equipment.equipmentCards[GMcard.ID], GMcard);
		}
	}
	
	public void Setup()
	{

		// The first card sits at x 142 and each next card 316 further right, so the card at i = 2
		// lands at x 774.
		int y = -200;
		int x = 142;
		
		if (selectionType == SelectionType.equipment)
		{

			for (int i = 0; i < EquipmentDataManager.Instance.equipment.equipmentCards.Count; i++)
			{
				EquipmentCard equipmentCard = EquipmentDataManager.Instance.equipment.equipmentCards[i];

				// Each record gets two pooled objects, a card and a placeholder, placed at the
				// same row position and linked to each other.
				Card card = PoolManager.Pools["Pool"].Spawn("cardTemplateGuildMaster").gameObject.GetComponent<Card>();
				GuildMasterCardPlaceholder cardPlaceholder = PoolManager.Pools["Pool"].Spawn("GuildMasterCardPlaceholder").GetComponent<GuildMasterCardPlaceholder>();
				
				card.gameObject.transform.parent = contentObj;
				card.gameObject.transform.localPosition = new Vector3(x, y, 0);
				
				cardPlaceholder.transform.parent = contentObj;
				cardPlaceholder.gameObject.transform.localPosition = new Vector3(x, y, 0);
				
				GuildMasterCard tempGuildMasterCard = card.GetComponent<GuildMasterCard>();
				tempGuildMasterCard.cardPlaceholder = cardPlaceholder;
				tempGuildMasterCard.guildMasterController = guildMasterController;
				cardPlaceholder.guildMasterCard = tempGuildMasterCard;
				cardPlaceholder.guildMasterSelectionController = this;
				cardPlaceholder.sprite.SetSprite(equipmentCard.name);
				
				
				if(!bool.Parse(equipmentCard.isUnlocked))
				{
					// A locked record's placeholder is made fully transparent.
					cardPlaceholder.sprite.color = new Color(1, 1 ,1 ,0);
				}
				
				cardPlaceholder.name = equipmentCard.name + " Placeholder";
				
				card.Create(equipmentCard.name, int.Parse (equipmentCard.level));
				tempGuildMasterCard.MoveCardToLayer(layerBehindBoard);
				tempGuildMasterCard.inContent = true;
				tempGuildMasterCard.guildMasterSelectionController = this;
				tempGuildMasterCard.type = GuildMasterCard.Type.equipment;
				tempGuildMasterCard.x = x;
				tempGuildMasterCard.y = y;
				tempGuildMasterCard.ID = int.Parse(equipmentCard.ID);
				// Row cards start with colliders off; colliders are switched on when a card moves
				// into the slot or an inventory slot.
				tempGuildMasterCard.boxCollider.enabled = false;
				cardPlaceholder.GetComponent<tk2dSprite>().SortingOrder = layerBehindBoard - 1;
				
				
				if(bool.Parse(equipmentCard.isUnlocked))
				{
					tempGuildMasterCard.unlockUI.gameObject.SetActive(false);
				}
				
				cards.Add(tempGuildMasterCard);
				card.name = equipmentCard.name + " / " + i;
					
				x += 316;
				
			}
			// Recalculated only after every card has been added, so the scroll range spans the
			// whole row.
			scrollUI.CalculateContentLength();
		string[] splitArray = null;
		bool hasSelectedCards = false;
		
		if(ObscuredPrefs.GetBool("contractEquipment"))
		{
			int thiefId = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
			
			string savedCards = ThiefDataManager.Instance.thieves.thief[thiefId].selectedEquipmentCards;
			
			if(!string.IsNullOrEmpty(savedCards))
			{
				splitArray = savedCards.Split(',');
				hasSelectedCards = true;
			}
			
		}
		else if(!string.IsNullOrEmpty(ObscuredPrefs.GetString("selectedEquipmentCards")))
			{
				splitArray = ObscuredPrefs.GetString("selectedEquipmentCards").Split(',');
				hasSelectedCards = true;
			}
		
		if(hasSelectedCards)
		{
			// Saved IDs are matched to cards as strings. Each match is parented to the next free
			// inventory slot in saved order, and inContent false marks it as out of the row.
			for (int i = 0; i < splitArray.Length; i++)
			{
				for (int j = 0; j < cards.Count; j++)
				{
					if(cards[j] != null && cards[j].ID.ToString() == splitArray[i])
					{
						int slotID = GetNextFreeInventorySlot();
						
						cards[j].transform.parent = inventorySlots[slotID];
						
						inventoryCards[slotID] = cards[j];
						
						cards[j].transform.localPosition = new Vector3(0, 0, 10);
						cards[j].MoveCardToLayer(layerManager.GetNextHighestSortLayer());
						cards[j].boxCollider.enabled = true;
						cards[j].inContent = false;
					}
				}
			}
		}
			
			// If the first card is still in the row it goes into the slot itself; if it was
			// restored to inventory, only its placeholder does. cards[0] is read unconditionally,
			// so at least one equipment record must exist.
			if (cards[0].inContent)
			{
				StartCoroutine(CoSetCardToSlot(cards[0], true, false));
			}
			else
			{
				StartCoroutine(CoSetCardToSlot(cards[0], true, true));
			}
		}
		
		else if (selectionType == SelectionType.thieves)
		{
				// Thieves mode shows a single fixed card in inventory slot 0. Its number and value
				// UI are hidden and its collider is off.
				Card card = PoolManager.Pools["Pool"].Spawn("cardTemplateGuildMaster").gameObject.GetComponent<Card>();
				card.transform.parent = inventorySlots[0];
				card.transform.localPosition = new Vector3(0, 0, 10);
				card.Create("Magpie", 0);
				card.cardUI.cardNumberBg.gameObject.SetActive(false);
				card.cardUI.cardValueText.gameObject.SetActive(false);
				card.GetComponent<GuildMasterCard>().boxCollider.enabled = false;
				card.GetComponent<GuildMasterCard>().unlockUI.gameObject.SetActive(false);
				card.MoveCardToLayer(layerManager.GetNextHighestSortLayer());
				card.GetComponent<GuildMasterCard>().UpdateSWFLayer();
		}
		
	}
	
	/// <summary>
	/// Clears every inventory entry holding card, then animates the card in an arc. The currently
	/// selected card rises 200 above the slot, switches to the top layer, and drops to the slot
	/// centre as the real slot card. Any other card rises 350 above its placeholder, switches
	/// behind the board, and drops onto the placeholder. Changing the layer at the top of the arc
	/// means the card crosses the board only while raised.
	/// </summary>
	public IEnumerator CoRemoveCardFromInventory(GuildMasterCard card)
	{
		guildMasterController.canTap = false;
		for (int i = 0; i < inventoryCards.Length; i++)
		{
			if(inventoryCards[i] == card)
			{
				inventoryCards[i] = null;
			}
		}
		
		card.transform.parent = contentObj;
		
		if(currentSelectedCard == card)
		{
			
			card.inContent = false;
			card.transform.parent = selectionSlot;
			
			HOTween.To(card.transform, 0.3f, "localPosition", new Vector3(0, 200, -1), false, EaseType.EaseInOutSine, 0);
			yield return new WaitForSeconds(0.3f);
			card.ToggleDrag(false);
			card.MoveCardToLayer(layerOnTopBoard);
			HOTween.To(card.transform, 0.3f, "localPosition", new Vector3(0, 0, -1), false, EaseType.EaseInSine, 0);
			AudioController.Play("inventoryAdd");
			
			cardInSelectionSlot = card;
			UpdateCardStatus(cardInSelectionSlot);
		}
		else
		{
			card.inContent = true;
			card.boxCollider.enabled = false;
			
			HOTween.To(card.transform, 0.3f, "localPosition", new Vector3(card.cardPlaceholder.transform.localPosition.x, card.cardPlaceholder.transform.localPosition.y + 350, 0), false, EaseType.EaseInOutSine, 0);
			yield return new WaitForSeconds(0.3f);
			card.ToggleDrag(false);
			card.MoveCardToLayer(layerBehindBoard);
			HOTween.To(card.transform, 0.3f, "localPosition", new Vector3(card.cardPlaceholder.transform.localPosition.x, card.cardPlaceholder.transform.localPosition.y, 0), false, EaseType.EaseInSine, 0);
			AudioController.Play("inventoryAdd");
		}
		
		// Waits for the second tween to finish before saving the new selection and re-enabling
		// taps.
		yield return new WaitForSeconds(0.3f);
		UpdateSelectedcards();
		ToggleScroll(true);
		guildMasterController.canTap = true;
		
	}
	
	/// <summary>
	/// Records card at inventoryID and starts the move toward that slot without waiting for it to
	/// finish. The slot card is then cleared and the selection saved immediately. canTap is set
	/// false here and not restored within this coroutine.
	/// </summary>
	public IEnumerator CoAddCardToInventory(GuildMasterCard card, int inventoryID)
	{ 
		guildMasterController.canTap = false;
		scrollUI.swipeCurrVelocity = 0;
		inventoryCards[inventoryID] = card;
		StartCoroutine(guildMasterInteractionController.CoMoveCardToInventorySlot(card, inventorySlots[inventoryID]));
		cardInSelectionSlot = null;
		UpdateSelectedcards();
		yield return null;
	}
	
	/// <summary>
	/// Lays out the cards again at 316 spacing from x 142 and stores each x,y, so later resets in
	/// CoSetCardToSlot use the new layout. With isSetup the cards move instantly with no delay;
	/// otherwise they tween over 0.3 s.
	/// </summary>
	private IEnumerator UpdateCardList(bool isSetup, int indexOfRemovedCard)
	{
		int y = -200;
		int x = 142;

		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].x = x;
			cards[i].y = y;
			
			if(!isSetup)
			{
			HOTween.To(cards[i].transform, 0.3f, "localPosition", new Vector3(x, y, 0), false, EaseType.EaseOutBack, 0);
			}
			else
			{
				cards[i].transform.localPosition = new Vector3(x, y, 0);
			}
			
			x += 316;
		}
		// For a removed index above 0, the row shifts 316 to the right, one card spacing.
		if(indexOfRemovedCard > 0)
			HOTween.To(contentObj, 0.3f, "localPosition", new Vector3(contentObj.localPosition.x + 316, contentObj.localPosition.y, 0), false, EaseType.EaseOutBack, 0);
		if(!isSetup)
		yield return new WaitForSeconds(0.3f);
		scrollUI.CalculateContentLength();
		if(!isSetup)
		{
			
		// After a relayout outside setup with an empty slot, the card now under the slot is
		// chosen. Otherwise scrolling and tapping are simply re-enabled.
		if(cardInSelectionSlot == null)
		{
				GetNextCardForSlot();
		}
		else
		{
			ToggleScroll(true);
			guildMasterController.canTap = true;
		}
		}
		else
		{
				ToggleScroll(true);
				guildMasterController.canTap = true;
		}
		yield return null;
		
	}
}
