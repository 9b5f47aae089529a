/*
 * Shows the status panel for one selected equipment card, either an unlock panel with insignia
 * requirement slots and an unlock button, or an upgrade panel with one lamp per upgrade entry, a
 * text and an upgrade button; Setup picks one from the card's saved isUnlocked string. A button
 * press goes through GuildMasterUnlockButtonUI into CoUnlock, which saves the new state before any
 * visuals run. An upgrade is applied and redrawn at once. An unlock plays as a staged animation in
 * which each call to CoNextCardUnlockStep runs one step, kept in currentUnlockStep and
 * currentUnlockCard. The last step hands the card back to its slot, calls Setup again and restores
 * tapping and scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using Holoville.HOTween;

public class GuildMasterStatusUI : MonoBehaviour {

	public GameObject unlockUI;
	public tk2dSlicedSprite unlockUIBg;

	public List<GuildmasterUnlockUIItem> unlockItems;
	public GuildMasterUnlockButtonUI unlockButtonUI;

	/// <summary>
	/// Indexed by requirement count minus one, so the count must be 1 to 4; two requirements give
	/// 250, and the unlock button is then placed at x = 250 + 90 = 340.
	/// </summary>
	List<int> unlockUIBgWidths = new List<int>{70, 250, 430, 610};

	public GameObject upgradeUI;
	public tk2dTextMesh upgradeText;
	public GuildMasterUnlockButtonUI upgradeButtonUI;

	/// <summary>
	/// Selects which case of CoNextCardUnlockStep runs next; CoUnlock resets it to 0 and each step
	/// from 0 to 5 adds one.
	/// </summary>
	public int currentUnlockStep;
	public GuildMasterCard currentUnlockCard;

	public GuildMasterController guildMasterController;

	public GameObject unlockOverlayPrefab;
	/// <summary>
	/// Created in step 0 and hidden in step 6, so step 6 relies on step 0 having run first.
	/// </summary>
	UnlockOverlayController uOC;

	public GameObject keyParticle;
	public GameObject chainParticle;
	public GameObject packParticle;
	public GameObject cardParticle;
	public GameObject unlockFloater;
	/// <summary>
	/// Holds the card during the unlock animation and is destroyed in step 6.
	/// </summary>
	GameObject currentUnlockFloater;
	public GameObject levelUpAnim;
	/// <summary>
	/// One lamp per upgrade entry is used, so this list needs at least as many lamps as any card
	/// has upgrade entries.
	/// </summary>
	public List<tk2dSprite> upradeLamps;

	public IEnumerator CoUnlock(GuildMasterCard card, GuildMasterUnlockButtonUI.UnlockType unlockType){
		if(unlockType == GuildMasterUnlockButtonUI.UnlockType.unlock){
			// Tapping and scrolling stay off until step 6 of CoNextCardUnlockStep turns them back
			// on.
			guildMasterController.canTap = false;
			guildMasterController.guildMasterEquipmentController.scrollUI.canScroll = false;


			currentUnlockCard = card;
			currentUnlockStep = 0;
			EquipmentCard equipmentCard = EquipmentDataManager.Instance.equipment.equipmentCards[card.ID];
			
			//Save Data
			equipmentCard.isUnlocked = "true";
			EquipmentDataManager.Instance.Save();
			CloudSaveManager.Instance.SaveCurrentSaveWithProgressCheck();
			
			// This runs only step 0; each later step runs on a further call to
			// CoNextCardUnlockStep.
			StartCoroutine(CoNextCardUnlockStep());
		}
		else if(unlockType == GuildMasterUnlockButtonUI.UnlockType.upgrade){
			EquipmentCard equipmentCard = EquipmentDataManager.Instance.equipment.equipmentCards[card.ID];
			int currentUpgradeLevel =  0;
			bool hitUpgradeCheck = false;
			// Finds the first upgrade that is completed but not yet upgraded, e.g. isCompleted
			// true,true,false with isUpgraded true,false,false gives index 1; if none matches,
			// index 0 is used.
			for(int i = 0; i < equipmentCard.upgrade.Count; i++){
				if(hitUpgradeCheck == false && bool.Parse(equipmentCard.upgrade[i].isCompleted) && !bool.Parse(equipmentCard.upgrade[i].isUpgraded)){
					currentUpgradeLevel = i;
					hitUpgradeCheck = true;
				}
			}
			equipmentCard.upgrade[currentUpgradeLevel].isUpgraded = "true";
			// The level is stored as a string, so it is parsed, raised by one and stored back: "3"
			// becomes "4".
			equipmentCard.level = (int.Parse(equipmentCard.level) + 1).ToString();
			
			// Only the shown text gets value + 1; card.value itself is not changed here.
			card.valueText.SetText((card.value + 1).ToString());
			
						
			EquipmentDataManager.Instance.Save();
			CloudSaveManager.Instance.SaveCurrentSaveWithProgressCheck();
			
			//Shaky Sounds
			AudioController.Play("ChestValue");
			guildMasterController.StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			
			//Particle
			GameObject cardPart = GameObject.Instantiate(cardParticle);
			cardPart.transform.position = card.transform.position;
			cardPart.transform.parent = card.transform;
			cardPart.transform.localScale = card.transform.localScale;
			// Offsets of +15 for the particle and +16 for the level-up animation draw both above
			// the card base, with the animation on top.
			cardPart.GetComponent<SortingLayerExposed>().UpdateOrder(card.cardBase.SortingOrder + 15);
			
			//Level Up Anim
			tk2dSpriteAnimator animObj = GameObject.Instantiate(levelUpAnim).GetComponent<tk2dSpriteAnimator>();
			animObj.transform.parent = card.transform;
			animObj.transform.localPosition = new Vector3(0,150,0);
			animObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			animObj.transform.localScale = Vector3.one;
			animObj.GetComponent<tk2dSprite>().SortingOrder = card.cardBase.SortingOrder + 16;
			animObj.PlayFromFrame(1);
			// The level-up animation removes itself after 2 seconds.
			animObj.gameObject.AddComponent<DestroyAfterTime>().timeToDestroy = 2f;
						
			
			// Redraws the panel from the saved data so it shows the next upgrade or the finished
			// state.
			Setup(equipmentCard, card);
		}

		yield return null;
	}


	/// <summary>
	/// Each call runs exactly one case and returns, so the sequence moves forward only through
	/// repeated calls; a step of 7 or more matches no case and does nothing.
	/// </summary>
	public IEnumerator CoNextCardUnlockStep(){
		switch(currentUnlockStep){
		case 0:
			AudioController.Play("swoosh");
			
			uOC = GameObject.Instantiate(unlockOverlayPrefab).GetComponent<UnlockOverlayController>();
			uOC.StartCoroutine(uOC.CoToggleDisplay(true, guildMasterController.guildMasterChestController.layerManager.GetNextHighestSortLayer()));
			currentUnlockCard.MoveCardToLayer(guildMasterController.guildMasterChestController.layerManager.GetNextHighestSortLayer());
			HOTween.To(currentUnlockCard.transform, 0.9f, "position", Vector3.zero, false, EaseType.EaseOutSine, 0);
			HOTween.To(currentUnlockCard.transform, 0.9f, "localScale", new Vector3(1.5f, 1.5f, 1.5f), false, EaseType.EaseOutSine, 0);
			// Each tween takes 0.9 s to bring the card to the origin at 1.5 scale with a random
			// tilt between -3 and 3 degrees; the 1 s wait lets them finish before the first key
			// appears.
			HOTween.To(currentUnlockCard.transform, 0.9f, "localRotation", new Vector3(0, 0, UnityEngine.Random.Range(-3.0f, 3.0f)), false, EaseType.EaseOutSine, 0);
			yield return new WaitForSeconds(1f);
			
			currentUnlockCard.key0.gameObject.SetActive(true);
			HOTween.Shake(currentUnlockCard.lockUI, 1, "localRotation", new Vector3(0,0, 4.0f), 6, 0.5f);
			
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			
			AudioController.Play("keyTurn");
			GameObject keyPart0 = GameObject.Instantiate(keyParticle);
			keyPart0.transform.parent = currentUnlockCard.transform;
			keyPart0.transform.localScale = currentUnlockCard.transform.localScale;
			keyPart0.transform.position = currentUnlockCard.key0.transform.position;
			keyPart0.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.cardBase.SortingOrder + 15);
			
			// The card is parented to a floater at the world origin and zeroed locally, so it sits
			// centred inside it until step 6.
			currentUnlockFloater = GameObject.Instantiate(unlockFloater);
			currentUnlockFloater.transform.position = Vector3.zero;
			currentUnlockCard.transform.parent = currentUnlockFloater.transform;
			currentUnlockCard.transform.localPosition = Vector3.zero;
			
			// Every step from 0 to 5 ends by setting isCardUnlock and advancing the step.
			guildMasterController.isCardUnlock = true;
			currentUnlockStep++;
			break;
		case 1:
			// The key sprites are shown one after another, key0 to key1 to key2, one per step.
			currentUnlockCard.key0.gameObject.SetActive(false);
			currentUnlockCard.key1.gameObject.SetActive(true);
			
			GameObject keyPart = GameObject.Instantiate(keyParticle);
			keyPart.transform.parent = currentUnlockCard.transform;
			keyPart.transform.localScale = currentUnlockCard.transform.localScale;
			keyPart.transform.position = currentUnlockCard.key1.transform.position;
			keyPart.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.cardBase.SortingOrder + 15);
			
			HOTween.Shake(currentUnlockCard.lockUI, 1, "localRotation", new Vector3(0,0, 4.0f), 6, 0.5f);
			
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			AudioController.Play("keyTurn");
			yield return new WaitForSeconds(0.5f);
			guildMasterController.isCardUnlock = true;
			currentUnlockStep++;
			break;
		case 2:
			currentUnlockCard.key0.gameObject.SetActive(false);
			currentUnlockCard.key1.gameObject.SetActive(false);
			currentUnlockCard.key2.gameObject.SetActive(true);
			
			GameObject keyPart2 = GameObject.Instantiate(keyParticle);
			keyPart2.transform.parent = currentUnlockCard.transform;
			keyPart2.transform.localScale = currentUnlockCard.transform.localScale;
			keyPart2.transform.position = currentUnlockCard.key1.transform.position;
			keyPart2.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.cardBase.SortingOrder + 15);
			// The lock anchor turns to -50 degrees over 0.3 s with an overshooting ease.
			HOTween.To(currentUnlockCard.lockAnchor.transform, 0.3f, "localRotation", new Vector3(0f, 0f, -50f), false, EaseType.EaseOutBack, 0f);
			HOTween.Shake(currentUnlockCard.lockUI, 1, "localRotation", new Vector3(0,0, 4.0f), 6, 0.5f);
			
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			
			AudioController.Play("keyTurn");
			yield return new WaitForSeconds(0.5f);
			guildMasterController.isCardUnlock = true;
			currentUnlockStep++;
			break;
		case 3:
			currentUnlockCard.key2.gameObject.SetActive(false);
			
			// Both lock halves rise 100 units from their current local positions while fading to
			// alpha 0, all over 0.3 s.
			HOTween.To(currentUnlockCard.lockTop.transform, 0.3f, "localPosition", new Vector3(currentUnlockCard.lockTop.transform.localPosition.x, currentUnlockCard.lockTop.transform.localPosition.y + 100, 0), false, EaseType.EaseOutSine, 0f);
			HOTween.To(currentUnlockCard.lockBottom.transform, 0.3f, "localPosition", new Vector3(currentUnlockCard.lockBottom.transform.localPosition.x, currentUnlockCard.lockBottom.transform.localPosition.y + 100, 0), false, EaseType.EaseOutSine, 0f);
			
			HOTween.To(currentUnlockCard.lockTop, 0.3f, "color", new Color(1f,1f,1f,0f), false, EaseType.EaseOutSine, 0);
			HOTween.To(currentUnlockCard.lockBottom, 0.3f, "color", new Color(1f,1f,1f,0f), false, EaseType.EaseOutSine, 0);
			
			currentUnlockCard.chainUI.gameObject.SetActive(false);
			GameObject chainPart = GameObject.Instantiate(chainParticle);
			chainPart.transform.position = currentUnlockCard.transform.position;
			chainPart.transform.parent = currentUnlockCard.transform;
			chainPart.transform.localScale = currentUnlockCard.transform.localScale;
			// Each child of the chain particle is reset to unit scale and drawn in the same order
			// as the first chain sprite.
			foreach(Transform t in chainPart.transform)
			{
				t.transform.localScale = new Vector3(1,1,1);
				t.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.chainSprites[0].SortingOrder);
			}
			AudioController.Play("chain");

			
			HOTween.Shake(currentUnlockCard.transform, 1, "localRotation", new Vector3(0,0, 1f), 3, 0.5f);
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			
			yield return new WaitForSeconds(0.5f);
			guildMasterController.isCardUnlock = true;

			currentUnlockStep++;
			break;
		case 4:
			currentUnlockCard.pack.SetSprite("packOpen");
			AudioController.Play("tear");
			
			GameObject packPart = GameObject.Instantiate(packParticle);
			packPart.transform.position = currentUnlockCard.transform.position;
			packPart.transform.parent = currentUnlockCard.transform;
			packPart.transform.localScale = currentUnlockCard.transform.localScale;
			packPart.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.cardBase.SortingOrder + 15);
						
			HOTween.Shake(currentUnlockCard.transform, 1, "localRotation", new Vector3(0,0, 1f), 3, 0.5f);
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
			
			yield return new WaitForSeconds(0.5f);
			guildMasterController.isCardUnlock = true;
			
			currentUnlockStep++;
			break;
		case 5:
			GameObject cardPart = GameObject.Instantiate(cardParticle);
			cardPart.transform.position = currentUnlockCard.transform.position;
			cardPart.transform.parent = currentUnlockCard.transform;
			cardPart.transform.localScale = currentUnlockCard.transform.localScale;
			cardPart.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockCard.cardBase.SortingOrder + 15);
			
			// Fading the pack to alpha 0 over 0.1 s reveals the card under it.
			HOTween.To(currentUnlockCard.pack, 0.1f, "color", new Color(1,1,1,0), false, EaseType.EaseOutSine, 0);
			
			HOTween.Shake(currentUnlockCard.transform, 1, "localRotation", new Vector3(0,0, 1f), 3, 0.5f);
			StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
						
			AudioController.Play("Highscore");
			
			yield return new WaitForSeconds(0.5f);
			guildMasterController.isCardUnlock = true;
			currentUnlockStep++;
			break;
		case 6:
			uOC.StartCoroutine(uOC.CoToggleDisplay(false, 45));
			// The card is moved out of the floater before the floater is destroyed, because
			// Unity's Destroy also removes child objects.
			currentUnlockCard.transform.parent = guildMasterController.guildMasterEquipmentController.selectionSlot;
			Destroy(currentUnlockFloater);
			
			HOTween.To(currentUnlockCard.transform, 1f, "localPosition", Vector3.zero, false, EaseType.EaseInOutSine, 0);
			HOTween.To(currentUnlockCard.transform, 1f, "localScale", new Vector3(0.9237f, 0.9237f, 1f), false, EaseType.EaseInOutSine, 0);
			HOTween.To(currentUnlockCard.transform, 1f, "localRotation", new Vector3(0,0,0), false, EaseType.EaseInOutSine, 0);

			yield return new WaitForSeconds(1f);

			// The collider comes back only after the 1 s return tween, so the card can't be tapped
			// while it moves.
			currentUnlockCard.boxCollider.enabled = true;
	
			EquipmentCard currentEquipmentCard = EquipmentDataManager.Instance.equipment.equipmentCards[currentUnlockCard.ID];
			// The saved card is now unlocked, so Setup switches this panel to the upgrade view.
			Setup(currentEquipmentCard, currentUnlockCard);
			
			guildMasterController.canTap = true;
			
			guildMasterController.guildMasterEquipmentController.scrollUI.canScroll = true;
			

			currentUnlockCard.cardPlaceholder.sprite.color = new Color32(255, 255, 255, 109);

			break;
		
		}
		
		yield return null;
	}

	/// <summary>
	/// Finds the current upgrade as the first entry that is either not completed, or completed but
	/// not upgraded. With isCompleted true,false and isUpgraded true,false this gives index 1,
	/// which is not completed: the text key is "upgrade.&lt;ID&gt;.1" and the button stays
	/// disabled. If every entry is completed and upgraded below max level, index 0 is used.
	/// </summary>
	void UpdateUpgradeUI(EquipmentCard currentEquipmentCard, GuildMasterCard GMCard){
		//Text + button
		int level = int.Parse(currentEquipmentCard.level);
		// A card at max level gets the finished view instead.
		if(level != int.Parse(currentEquipmentCard.maxLevel)){
			
			int currentUpgradeLevel = 0;
			bool hitUpgradeCheck = false;
			for(int i = 0; i < currentEquipmentCard.upgrade.Count; i++){
				if(hitUpgradeCheck == false){
					if(bool.Parse(currentEquipmentCard.upgrade[i].isCompleted)){
						if(!bool.Parse(currentEquipmentCard.upgrade[i].isUpgraded)){
							currentUpgradeLevel = i;
							hitUpgradeCheck = true;
						}
					}
					else{
						currentUpgradeLevel = i;
						hitUpgradeCheck = true;
					}
				}
			}
			
			// Every lamp is first switched off and hidden; then one is shown per upgrade entry and
			// lit only where that entry is upgraded.
			foreach(tk2dSprite sprite in upradeLamps){
				sprite.SetSprite("lampeAus");
				sprite.gameObject.SetActive(false);
			}
			for(int i = 0; i < currentEquipmentCard.upgrade.Count; i++){
				upradeLamps[i].gameObject.SetActive(true);
				if(bool.Parse(currentEquipmentCard.upgrade[i].isUpgraded)){
					upradeLamps[i].SetSprite("lampeAn");
				}
			}
			
			Upgrade upgrade = currentEquipmentCard.upgrade[currentUpgradeLevel];
			upgradeText.SetText(LanguageManager.GetText("upgrade." + currentEquipmentCard.ID + "." + (currentUpgradeLevel)));
			upgradeButtonUI.buttonIcon.gameObject.SetActive(true);
			upgradeButtonUI.keyIcon.gameObject.SetActive(true);
			upgradeButtonUI.completeIcon.gameObject.SetActive(false);
			// Only a completed upgrade enables the button, marks it as an upgrade and hands it
			// this card, so a press reaches the upgrade branch of CoUnlock.
			if(bool.Parse(upgrade.isCompleted)){
				upgradeButtonUI.unlockType = GuildMasterUnlockButtonUI.UnlockType.upgrade;
				upgradeText.SetText(LanguageManager.GetText("upgrade.menu.upgrade") + 
				                                               " " + LanguageManager.GetText("upgrade.menu.complete") 
				                                               + "!");
				upgradeButtonUI.boxCollider.enabled = true;
				upgradeButtonUI.keyIcon.SetSprite("updateUnlocked");
				upgradeButtonUI.card = GMCard;
			}
			else{
				upgradeButtonUI.boxCollider.enabled = false;
				upgradeButtonUI.keyIcon.SetSprite("updateLocked");
			}
		}
		else{
			foreach(tk2dSprite sprite in upradeLamps){
				sprite.SetSprite("lampeAus");
				sprite.gameObject.SetActive(false);
			}
			for(int i = 0; i < currentEquipmentCard.upgrade.Count; i++){
				upradeLamps[i].gameObject.SetActive(true);
				if(bool.Parse(currentEquipmentCard.upgrade[i].isUpgraded)){
					upradeLamps[i].SetSprite("lampeAn");
				}
			}
			
			// At max level the key and button icons are hidden, the complete icon is shown and the
			// button cannot be pressed.
			upgradeButtonUI.buttonIcon.gameObject.SetActive(false);
			upgradeButtonUI.keyIcon.gameObject.SetActive(false);
			upgradeButtonUI.completeIcon.gameObject.SetActive(true);
			upgradeButtonUI.boxCollider.enabled = false;
			upgradeText.SetText(LanguageManager.GetText("upgrade.menu.finished"));
		}
	}
	/// <summary>
	/// Fills one slot per unlock requirement and enables the unlock button only when every
	/// requirement has collected at least as many insignia as it needs.
	/// </summary>
	void UpdateUnlockUI(EquipmentCard currentEquipmentCard, GuildMasterCard GMCard){
		//Unlock icons Set
		foreach(GuildmasterUnlockUIItem item in unlockItems){
			item.gameObject.SetActive(false);
		}
		for(int i = 0; i < currentEquipmentCard.unlockRequirements.Count; i++){
			unlockItems[i].gameObject.SetActive(true);
			
			// Icons from the previous setup are sent back to the pool before the list is cleared,
			// so redrawing does not stack new icons onto old ones.
			foreach(tk2dSprite sprite in unlockItems[i].insigniaIcons){
				PoolManager.Pools["Pool"].Despawn(sprite.transform);
			}
			
			unlockItems[i].insigniaIcons.Clear();
			int newInsigniaPos = 0;
			int newInsigniaYPos = 0;
			
			unlockItems[i].unlockIconBox.gameObject.SetActive(true);
			
			unlockItems[i].unlockIconBox.SetSprite("insigniaBg" + currentEquipmentCard.unlockRequirements[i].insigniaTypeNeeded);
			
			// Spawns one icon per collected insignia, capped by the amount needed and by 3.
			// Collected 5 with needed 4 gives icons for z = 0, 1 and 2, stacked 10 units apart in
			// y.
			for(int z = 0; z < int.Parse(currentEquipmentCard.unlockRequirements[i].insigniaAmountCollected); z++){
				if(z < int.Parse(currentEquipmentCard.unlockRequirements[i].insigniaAmountNeeded) && z < 3){
					GameObject newInsignia = PoolManager.Pools["Pool"].Spawn("insigniaIcon").gameObject;
					tk2dSprite sprite = newInsignia.GetComponent<tk2dSprite>();
					sprite.SetSprite("insignia" + currentEquipmentCard.unlockRequirements[i].insigniaTypeNeeded);
					sprite.transform.parent = unlockItems[i].unlockIconStack.transform;
					sprite.transform.localPosition = new Vector3((float)newInsigniaPos, (float)newInsigniaYPos, 0);
					sprite.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
										
					unlockItems[i].insigniaIcons.Add(sprite);
					if(z != 0){
						// insigniaIcons[z - 1] lines up with z because icons are added for each z
						// from 0 onward until the cap is hit.
						sprite.SortingOrder = unlockItems[i].insigniaIcons[z - 1].SortingOrder + 1;
					}
					else{
						// The first icon uses order 52 and hides the empty slot box, so the box
						// shows only while nothing is collected.
						sprite.SortingOrder = 52;
						unlockItems[i].unlockIconBox.gameObject.SetActive(false);
					}
					
					newInsigniaYPos += 10;
				}
			}
			// The text caps collected at needed: 5 of 4 reads "4/4".
			if(int.Parse(currentEquipmentCard.unlockRequirements[i].insigniaAmountCollected) > int.Parse(currentEquipmentCard.unlockRequirements[i].insigniaAmountNeeded)){
				unlockItems[i].unlockText.SetText(currentEquipmentCard.unlockRequirements[i].insigniaAmountNeeded + "/" + currentEquipmentCard.unlockRequirements[i].insigniaAmountNeeded);
			}
			else{
				unlockItems[i].unlockText.SetText(currentEquipmentCard.unlockRequirements[i].insigniaAmountCollected + "/" + currentEquipmentCard.unlockRequirements[i].insigniaAmountNeeded);
			}
		}
		
		//Adjust bg
		int currentBgWidth = unlockUIBgWidths[currentEquipmentCard.unlockRequirements.Count - 1];
		unlockButtonUI.transform.localPosition = new Vector3((float)currentBgWidth + 90, 0,0);
		
		
		// A single requirement below its amount keeps the button locked.
		bool meetsUnlockRequirements = true;
		
		foreach(UnlockRequirement unlockRequirement in currentEquipmentCard.unlockRequirements){
			if(int.Parse(unlockRequirement.insigniaAmountCollected) < int.Parse(unlockRequirement.insigniaAmountNeeded)){
				meetsUnlockRequirements = false;
			}
		}
		
		if(meetsUnlockRequirements){
			unlockButtonUI.boxCollider.enabled = true;
			unlockButtonUI.keyIcon.SetSprite("keyUnlocked");
			unlockButtonUI.card = GMCard;
			unlockButtonUI.unlockType = GuildMasterUnlockButtonUI.UnlockType.unlock;
		}
		else{
			unlockButtonUI.boxCollider.enabled = false;
			unlockButtonUI.keyIcon.SetSprite("keyLocked");
		}
	}
	
	/// <summary>
	/// Shows the panel and draws the unlock or the upgrade view. bool.Parse accepts only "true" or
	/// "false", ignoring case, and throws on any other string.
	/// </summary>
	public void Setup(EquipmentCard currentEquipmentCard, GuildMasterCard GMCard){
		if(bool.Parse(currentEquipmentCard.isUnlocked)){
			gameObject.SetActive(true);
			unlockUI.SetActive(false);
			upgradeUI.SetActive(true);
			UpdateUpgradeUI(currentEquipmentCard, GMCard);
		}
		else{
			gameObject.SetActive(true);
			unlockUI.SetActive(true);
			upgradeUI.SetActive(false);
			UpdateUnlockUI(currentEquipmentCard, GMCard);
		}	
		
	}
	
}
