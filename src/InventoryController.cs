/*
 * Deals and shows equipment cards in the inventory row along a fixed order of steps. Awake places
 * the slot row and inventory panel for the screen height. Then CoDealEquipmentCards, or
 * CoDisplayArmAnimation (which also swings the arm in), spawns up to three cards from the daily
 * deck, the contract thief's loadout or the saved selection. Each card goes into the first free
 * slot of GameController.Instance.inventoryCards through CoAddCardToInventoryArm, and the IDs used
 * are joined into equipmentCardsUsedString. The two public flags tell callers when dealing or the
 * arm animation has finished. Removing and re-adding cards work on the same shared inventoryCards
 * array, where GameController.Instance.empty marks a free slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class InventoryController : MonoBehaviour
{
    /// <summary>
    /// Row holding the inventory slots; Awake moves it up or down by screen height.
    /// </summary>
    public Transform slots;

    /// <summary>
    /// Panel that Awake places for the screen height and that CoAddCardToInventoryArm briefly dips
    /// as each card lands.
    /// </summary>
    public Transform inventory;
    /// <summary>
    /// Pivot of the arm; its rotation, scale and position are tweened by CoDisplayArmAnimation and
    /// set directly by AlignArm.
    /// </summary>
    public Transform armAnchor;
    public Transform inventoryHand;
    public Transform inventoryArm;
    public tk2dSprite inventoryHandShadow;
    public tk2dSprite inventoryArmShadow;


    /// <summary>
    /// False while CoDisplayArmAnimation runs and true once its cards are dealt; CreateInventory
    /// also sets it true when the inventory is rebuilt from a save.
    /// </summary>
    public bool armAnimationDone;
    /// <summary>
    /// Set true only at the end of CoDealEquipmentCards; CoDisplayArmAnimation also sets it true at
    /// its start.
    /// </summary>
    public bool equipmentCardsDone;
    /// <summary>
    /// Comma-joined equipment IDs built from equipmentCardsUsedList, e.g. "3,empty,empty" when only
    /// one card was dealt.
    /// </summary>
    public string equipmentCardsUsedString;
    /// <summary>
    /// Always rebuilt as three entries, one per dealt card; slots that got no card keep the text
    /// "empty".
    /// </summary>
    public List<string> equipmentCardsUsedList;

    /// <summary>
    /// Lays out the slot row first, then the inventory panel, so later rules can override earlier
    /// ones.
    /// </summary>
    void Awake()
    {
        // Any height other than 960 or 1920 raises the slot row to 130.
        if (UIUtility.GetScreenHeight() != 960 && UIUtility.GetScreenHeight() != 1920)
        {
            slots.localPosition = new Vector3(slots.localPosition.x, 130, slots.localPosition.z);
        }
        // For 1024 or 2048 the previous rule has already applied, so this overrides it. For
        // example, height 2048 goes 130 and then 60.
        if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
        {
            slots.localPosition = new Vector3(slots.localPosition.x, 60, slots.localPosition.z);
        }


        // Panel y is -1970 for 1024/2048, -1920 for 1920, and -2180 for every other height.
        if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
        {
            inventory.transform.localPosition = new Vector3(0, -1970, 0);
        }
        else if (UIUtility.GetScreenHeight() == 1920)
        {
            inventory.transform.localPosition = new Vector3(0, -1920, 0);
        }
        else
        {
            inventory.transform.localPosition = new Vector3(0, -2180, 0);
        }

        // The iPhone X check runs after the height rules and replaces their result whatever the
        // height.
        if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
            inventory.transform.localPosition = new Vector3(0, -2419, 0);
    }

    //DEAL EQUIPMENT CARDS STATE
    public IEnumerator CoDealEquipmentCards()
    {
        // Reset to three "empty" placeholders so that unfilled positions still serialise.
        equipmentCardsUsedList = new List<string>()
        {
            "empty",
            "empty",
            "empty"
        };

        equipmentCardsUsedString = string.Empty;

        // The daily, contract and other non-tutorial modes each deal; tutorial mode deals nothing
        // and only builds the string of placeholders.
        if (ObscuredPrefs.GetString("gameMode") == "daily")
        {
            // The daily deck is stored as JSON in prefs; its first three seeded equipment cards
            // are dealt.
            SeededDeckObj dailyDeck = JsonConvert.DeserializeObject<SeededDeckObj>(ObscuredPrefs.GetString("dailyDeck"));
            SeededDeck dDeck = dailyDeck.seededDeck;

            for (int i = 0; i < 3; i += 1)
            {
                // Pooled card, parked 500 units above the anchor and hidden before Create fills
                // its type and level.
                Card nextCard = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                nextCard.gameObject.transform.parent = GameController.Instance.CardsAnchor;
                nextCard.gameObject.transform.localPosition = new Vector3(0, 500, 0);
                nextCard.cardUI.HideCard();
                nextCard.Create(dDeck.seededEquipmentCards[i].type, int.Parse(dDeck.seededEquipmentCards[i].value));
                // The placing animation runs on its own. The 0.65 s wait staggers the cards so
                // each claims the next free slot in turn.
                StartCoroutine(CoAddCardToInventoryArm(nextCard));
				yield return new WaitForSeconds(0.65f);

				// Records the equipment ID for the card's name, not the seeded value.
				equipmentCardsUsedList[i] = EquipmentDataManager.Instance.GetIDForEquipmentByName(dDeck.seededEquipmentCards[i].type);
            }
        }
        else if (ObscuredPrefs.GetString("gameMode") != "tutorial")
        {
			// Stays null when neither the thief nor the saved selection has cards, which skips
			// dealing.
			string[] equipmentCardIDs = null;

            if (ObscuredPrefs.GetString("gameMode") == "contract")
            {
                // The contract chosen by the stored currentContractID gives a thief index, and
                // that thief's saved loadout gives a comma-separated string of equipment indices.
                int thiefIndex = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
                string ss = ThiefDataManager.Instance.thieves.thief[thiefIndex].selectedEquipmentCards;

                if (!string.IsNullOrEmpty(ss))
                {
                    if (ObscuredPrefs.GetString("gameMode") == "contract")
                    {
                        // The thief with ID 5 gets one entry, chosen at random when there are
                        // several, used three times. For example, "4,7" may become "7,7,7".
                        if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 5)
                        {
                            string[] ssArr = ss.Split(',');
                            string thirdPersonSetting = string.Empty;
                            string newSS = string.Empty;
                            if (ssArr.Length > 1)
                            {
                                thirdPersonSetting = ssArr[UnityEngine.Random.Range(0, ssArr.Length)]; //Pick a random number from the array
                            }
                            else
                            {
                                thirdPersonSetting = ssArr[0];
                            }

                            newSS = thirdPersonSetting + "," + thirdPersonSetting + "," + thirdPersonSetting;

                            equipmentCardIDs = newSS.Split(',');
                        }
                        else
                        {
                            equipmentCardIDs = ss.Split(',');
                        }
                    }
                    else
                    {
                        equipmentCardIDs = ss.Split(',');
                    }
                }
            }
            else if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("selectedEquipmentCards")))
            {
                // Outside contracts, the player's own saved selection is used.
                equipmentCardIDs = ObscuredPrefs.GetString("selectedEquipmentCards").Split(',');
            }

            if(equipmentCardIDs != null)
            {
                for (int i = 0; i < equipmentCardIDs.Length; i++)
                {
                    // Each ID is parsed as an index into the equipment list; the card is created
                    // from that entry's name and level string.
                    EquipmentCard currentEquipment = EquipmentDataManager.Instance.equipment.equipmentCards[int.Parse(equipmentCardIDs[i])];
                    Card nextCard = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                    nextCard.gameObject.transform.parent = GameController.Instance.CardsAnchor;
                    nextCard.gameObject.transform.localPosition = new Vector3(0, 500, 0);
                    nextCard.cardUI.HideCard();
                    nextCard.Create(currentEquipment.name, int.Parse(currentEquipment.level));
                    StartCoroutine(CoAddCardToInventoryArm(nextCard));
                    yield return new WaitForSeconds(0.65f);

					// Written by loop index, so the Nth ID fills the Nth of the three
					// placeholders.
					equipmentCardsUsedList[i] = EquipmentDataManager.Instance.GetIDForEquipmentByName(currentEquipment.name);
                }
            }
        }


        // Joins with commas except after index 2. Three entries a, b, c give "a,b,c".
        for (int i = 0; i < equipmentCardsUsedList.Count; i++)
        {
            equipmentCardsUsedString += equipmentCardsUsedList[i];
            if(i != 2)
            equipmentCardsUsedString += ",";
        }

        // Set only after the last card's wait and the string are done.
        equipmentCardsDone = true;
    }

    //ANIMATION FOR ARM
    public IEnumerator CoDisplayArmAnimation()
    {
        // Callers can poll armAnimationDone until the final line sets it true again.
        armAnimationDone = false;
        equipmentCardsDone = true;

        // The arm's travel time, also used as the wait before the second phase.
        float timeDown = 1.15f;
        AudioController.Play("inventoryArm");

        EaseType ease = EaseType.EaseInOutSine;
        // Shadows and arm start together; the shadows take 0.8 s, the arm 1.15 s.
        HOTween.To(inventoryArmShadow.transform, 0.8f, "localPosition", new Vector3(0, 0, 0), false, ease, 0f);
        HOTween.To(inventoryHandShadow.transform, 0.8f, "localPosition", new Vector3(0, 0, 0), false, ease, 0f);
        HOTween.To(armAnchor, timeDown, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, 1f)), false, ease, 0f);
        HOTween.To(inventoryHand, timeDown, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, 0f)), false, ease, 0f);
        HOTween.To(armAnchor, timeDown, "localScale", new Vector3(1, 1, 1), false, EaseType.EaseOutSine, 0f);
        // Target x for the first swing; the second phase slides on to 827, the x that AlignArm
        // uses.
        int xPos = 800;
        if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
        {
            HOTween.To(armAnchor, timeDown, "localPosition", new Vector3(xPos, -2125f, 0), false, ease, 0f);
        }
        else
        {
            if (UIUtility.GetScreenHeight() == 1920)
            {
                HOTween.To(armAnchor, timeDown, "localPosition", new Vector3(xPos, -2078f, 0), false, ease, 0f);
            }
            else
            {
                HOTween.To(armAnchor, timeDown, "localPosition", new Vector3(xPos, -2334, 0), false, ease, 0f);
            }

            // Inside the non-1024/2048 branch, the iPhone X target starts a second position tween
            // on top of the one just started.
            if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
                HOTween.To(armAnchor, timeDown, "localPosition", new Vector3(xPos, -2573, 0), false, ease, 0f);
        }

        // Waits out the swing so that the settle tweens start from the arm's end pose.
        yield return new WaitForSeconds(timeDown);

        HOTween.To(armAnchor, 0.5f, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, 0f)), false, EaseType.EaseInOutSine, 0f);
        // Keeps the y the arm has reached and moves only x to 827.
        HOTween.To(armAnchor, 0.5f, "localPosition", new Vector3(827, armAnchor.transform.localPosition.y, 0), false, EaseType.EaseInOutSine, 0f);
        yield return new WaitForSeconds(0.5f);

        // From here the dealing steps repeat those of CoDealEquipmentCards, but finish by setting
        // armAnimationDone instead of equipmentCardsDone.
        equipmentCardsUsedList = new List<string>()
        {
            "empty",
            "empty",
            "empty"
        };

        equipmentCardsUsedString = string.Empty;

        if (ObscuredPrefs.GetString("gameMode") == "daily")
        {
            SeededDeckObj dailyDeck = JsonConvert.DeserializeObject<SeededDeckObj>(ObscuredPrefs.GetString("dailyDeck"));
            SeededDeck dDeck = dailyDeck.seededDeck;

            for (int i = 0; i < 3; i += 1)
            {
                Card nextCard = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                nextCard.gameObject.transform.parent = GameController.Instance.CardsAnchor;
                nextCard.gameObject.transform.localPosition = new Vector3(0, 500, 0);
                nextCard.cardUI.HideCard();
                nextCard.Create(dDeck.seededEquipmentCards[i].type, int.Parse(dDeck.seededEquipmentCards[i].value));
                StartCoroutine(CoAddCardToInventoryArm(nextCard));
				yield return new WaitForSeconds(0.65f);

				equipmentCardsUsedList[i] = EquipmentDataManager.Instance.GetIDForEquipmentByName(dDeck.seededEquipmentCards[i].type);
            }
        }
        else if (ObscuredPrefs.GetString("gameMode") != "tutorial")
        {
			string[] equipmentCardIDs = null;

            if (ObscuredPrefs.GetString("gameMode") == "contract")
            {
                int thiefIndex = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID;
                string ss = ThiefDataManager.Instance.thieves.thief[thiefIndex].selectedEquipmentCards;
                if (!string.IsNullOrEmpty(ss))
                {
                    if (ObscuredPrefs.GetString("gameMode") == "contract")
                    {
                        if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 5)
                        {
                            string[] ssArr = ss.Split(',');
                            string thirdPersonSetting = string.Empty;
                            string newSS = string.Empty;
                            if (ssArr.Length > 1)
                            {
                                thirdPersonSetting = ssArr[UnityEngine.Random.Range(0, ssArr.Length)]; //Pick a random number from the array
                            }
                            else
                            {
                                thirdPersonSetting = ssArr[0];
                            }

                            newSS = thirdPersonSetting + "," + thirdPersonSetting + "," + thirdPersonSetting;

                            equipmentCardIDs = newSS.Split(',');
                        }
                        else
                        {
                            equipmentCardIDs = ss.Split(',');
                        }
                    }
                    else
                    {
                        equipmentCardIDs = ss.Split(',');
                    }
                }
            }
            else if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("selectedEquipmentCards")))
            {
                equipmentCardIDs = ObscuredPrefs.GetString("selectedEquipmentCards").Split(',');
            }

            if(equipmentCardIDs != null)
            {
                for (int i = 0; i < equipmentCardIDs.Length; i++)
                {
                    EquipmentCard currentEquipment = EquipmentDataManager.Instance.equipment.equipmentCards[int.Parse(equipmentCardIDs[i])];
                    Card nextCard = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                    nextCard.gameObject.transform.parent = GameController.Instance.CardsAnchor;
                    nextCard.gameObject.transform.localPosition = new Vector3(0, 500, 0);
                    nextCard.cardUI.HideCard();
                    nextCard.Create(currentEquipment.name, int.Parse(currentEquipment.level));
                    StartCoroutine(CoAddCardToInventoryArm(nextCard));
                    yield return new WaitForSeconds(0.65f);

					equipmentCardsUsedList[i] = EquipmentDataManager.Instance.GetIDForEquipmentByName(currentEquipment.name);
                }
            }
        }

        for (int i = 0; i < equipmentCardsUsedList.Count; i++)
        {
            equipmentCardsUsedString += equipmentCardsUsedList[i];
            if (i != 2)
                equipmentCardsUsedString += ",";
        }

        // Set only after all dealing waits, so it also means the cards are in place.
        armAnimationDone = true;
    }

    //MANUAL ALIGNMENT
    public void AlignArm()
    {
        // Snaps the arm straight to the end pose of CoDisplayArmAnimation (x 827, same height
        // rules) without tweening.
        armAnchor.transform.localScale = Vector3.one;
        armAnchor.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        inventoryHand.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
        {
            armAnchor.transform.localPosition = new Vector3(827, -2125f, 0);
        }
        else
        {
            if (UIUtility.GetScreenHeight() == 1920)
            {
                armAnchor.transform.localPosition = new Vector3(827, -2078f, 0);
            }
            else
            {
                armAnchor.transform.localPosition = new Vector3(827, -2334, 0);
            }

            if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
                armAnchor.transform.localPosition = new Vector3(827, -2573, 0);
        }
    }

    //Create Inventory from Save
    public void CreateInventory(List<GameStateManager.Slot> slots)
    {
        // Save entries are matched by index to inventoryCards and inventorySlots, so entry j fills
        // slot j.
        for (int j = 0; j < slots.Count; j++)
        {
            // hasCard is stored as text and parsed; entries without a card leave their slot as it
            // is.
            if (bool.Parse(slots[j].hasCard))
            {
                Card card = null;

                // Chest cards come from their own pool and prefab; all other types use the shared
                // card template.
                if (slots[j].cardType == "Chest")
                {
                    card = PathologicalGames.PoolManager.Pools["ChestPool"].Spawn("cardChest").gameObject.GetComponent<Card>();
                }
                else
                {
                    card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                }
                card.gameObject.transform.parent = GameController.Instance.CardsAnchor;
                card.gameObject.transform.localPosition = new Vector3(0, 500, 0);
                card.Create(slots[j].cardType, slots[j].value);

                // After Create, chest cards get their saved value copied into both current and
                // base value and are redrawn.
                if (card.cardType == Card.CardType.Chest)
                {
                    card.cardState.currentValue = slots[j].value;
                    card.cardState.value = card.cardState.currentValue;
                    card.cardUI.UpdateCardVisuals();
                }

                // Placed directly at (0,0,10) at full scale, without the dealing animation.
                GameController.Instance.inventoryCards[j] = card;
                // Each restored card takes a new, higher sort layer, so later slots draw above
                // earlier ones.
                card.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
                card.transform.parent = GameController.Instance.inventorySlots[j].transform;
                card.transform.localRotation = Quaternion.Euler(Vector3.zero);
                card.transform.localPosition = new Vector3(0, 0, 10);
                card.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        // Marks the arm as done, since restoring skips CoDisplayArmAnimation.
        armAnimationDone = true;
    }

    //TEST TO SEE IF INVENTORY IS FULL
    public bool CheckIfInventoryHasEmptySlot()
    {
        // Scans the whole array and returns true if any slot holds the empty marker; an array of
        // length zero gives false.
        bool hasEmptySlot = false;

        for (int j = 0; j < GameController.Instance.inventoryCards.Length; j++)
        {
            if (GameController.Instance.inventoryCards[j] == GameController.Instance.empty)
            {
                hasEmptySlot = true;
            }
        }

        return hasEmptySlot;
    }

    //Remove Card From Inventory
    public void RemoveCardFromInventory(Card card)
    {
        // Clears every slot that holds this card, not just the first. If the card is not present,
        // nothing changes.
        for (int j = 0; j < GameController.Instance.inventoryCards.Length; j++)
        {
            if (GameController.Instance.inventoryCards[j] == card)
            {
                // Puts the shared empty marker back, which the slot searches treat as free.
                GameController.Instance.inventoryCards[j] = GameController.Instance.empty;
            }
        }
    }

    //ADD CARD TO  Inventory
    public IEnumerator CoAddCardToInventoryArm(Card card)
    {
        // Ensures that only the first free slot is used; with no free slot the card is left where
        // it is and nothing animates.
        bool done = false;
        for (int j = 0; j < GameController.Instance.inventoryCards.Length; j++)
        {
            if (GameController.Instance.inventoryCards[j] == GameController.Instance.empty && !done)
            {
                done = true;
                // A new highest sort layer draws the arriving card above all others.
                card.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
                GameController.Instance.inventoryCards[j] = card;
                card.transform.parent = GameController.Instance.inventorySlots[j].transform;
                card.transform.localRotation = Quaternion.Euler(Vector3.zero);
                // Starts at y -250 and is then raised by 550, so the card appears at (0,300,10) at
                // 0.95 scale before dropping to (0,0,10).
                card.transform.localPosition = new Vector3(0, -250, 10);
                card.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y + 550, 10);
                // Fades in and grows to full scale over 0.2 s; the 0.4 s wait lets both finish
                // before the drop.
                card.cardUI.FadeEquipmentCardTo(1, 0.2f);
                HOTween.To(card.transform, 0.2f, "localScale", new Vector3(1, 1, 1), false, EaseType.EaseOutSine, 0f);
                yield return new WaitForSeconds(0.4f);
                HOTween.To(card.transform, 0.2f, "localPosition", new Vector3(0, 0, 10), false, EaseType.EaseOutSine, 0f);

                yield return new WaitForSeconds(0.2f);
                // After the drop, arm and panel dip 10 and 15 units for 0.1 s as the card lands.
                HOTween.To(armAnchor, 0.1f, "localPosition", new Vector3(armAnchor.localPosition.x, armAnchor.localPosition.y - 10f, 0), false, EaseType.EaseOutQuad, 0f);
                HOTween.To(inventory, 0.1f, "localPosition", new Vector3(inventory.localPosition.x, inventory.localPosition.y - 15f, 0), false, EaseType.EaseOutQuad, 0f);
                AudioController.Play("inventoryAdd");
                yield return new WaitForSeconds(0.1f);
                // Reads the positions after the dip, so adding 10 and 15 returns both to where
                // they started.
                HOTween.To(armAnchor, 0.1f, "localPosition", new Vector3(armAnchor.localPosition.x, armAnchor.localPosition.y + 10, 0), false, EaseType.EaseInQuad, 0f);
                HOTween.To(inventory, 0.1f, "localPosition", new Vector3(inventory.localPosition.x, inventory.localPosition.y + 15, 0), false, EaseType.EaseInQuad, 0f);
            }
        }
    }

    //ADD CARD TO  Inventory
    public IEnumerator CoAddCardToInventory(Card card)
    {
        // Puts a card into the first free slot from its current position, for cards added outside
        // dealing.
        bool done = false;
        for (int j = 0; j < GameController.Instance.inventoryCards.Length; j++)
        {
            if (GameController.Instance.inventoryCards[j] == GameController.Instance.empty && !done)
            {
                done = true;
                // Clears the selection before the card leaves the board for the inventory.
                card.cardState.isSelected = false;
                card.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
                GameController.Instance.inventoryCards[j] = card;
                card.transform.parent = GameController.Instance.inventorySlots[j].transform;

                // Drag is switched on for the 0.3 s slide and off after the 0.35 s wait.
                card.cardUI.ToggleDrag(true);
                // Slides to the slot height given by the interaction controller, keeping the
                // card's current z.
                HOTween.To(card.transform, 0.3f, "localPosition", new Vector3(0, GameController.Instance.interactionController.GetCardSlotPosition(), card.transform.localPosition.z), false, EaseType.EaseInSine, 0f);
                yield return new WaitForSeconds(0.35f);
                card.cardUI.ToggleDrag(false);

                yield return new WaitForSeconds(0.2f);
                AudioController.Play("inventoryAdd");
                // Forces z to 10 and then settles the card at the slot centre (0,0,10).
                card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, 10);
                HOTween.To(card.transform, 0.2f, "localPosition", new Vector3(0, 0, 10), false, EaseType.EaseInSine, 0f);

            }
        }
    }

}
