/*
 * Runs the guild master's chest screen: one unlock slot and a row of inventory slots holding chest
 * cards, rebuilt from ChestDataManager's saved state by Setup, plus the buy, unlock and open
 * buttons wired in Awake. CoMoveCardToUnlockSlot moves an inventory chest into the unlock slot,
 * saves it as the current unlock and starts the timer unless the "isUnlocked" pref is set. Opening
 * is a small step machine: CoOpenChest resets currentChestOpenStep to 0, and each call to
 * CoNextChestOpenStep advances it through two key-turn steps, a loot step that rolls, records and
 * deals the drop cards, and a fourth step that starts CoRemoveLoot. droppedItems and
 * cardUnlockfloaters are filled during the reveal and emptied by CoRemoveLoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildMasterChestController : MonoBehaviour
{
    public Transform chestSlot;
    public GuildMasterCard currentUnlockChest;

    public tk2dTextMesh chestDescText;
    public tk2dTextMesh chestUnlockTimeText;

    public tk2dUIItem buyButton;
    public tk2dTextMesh buyButtonText;
    public tk2dUIItem unlockButton;
    public tk2dTextMesh unlockButtonText;
    public tk2dUIItem openButton;
    public tk2dTextMesh openButtonText;

    public Transform[] inventorySlots;
    public GuildMasterCard[] inventoryCards;

    public LayerManager layerManager;
    public GuildMasterController guildMasterController;
    public GuildMasterTimeController guildMasterTimeController;
    public LootController lootController;
    public GuildMasterSelectionController guildMasterSelectionController;

    public GameObject videoAdMenuPrefab;
    public GameObject videoAdErrorMenuPrefab;

    public UnlockOverlayController currentUnlockOverlay;
    public GameObject unlockOverlayPrefab;
    public GameObject chestUnlockParticle;
    public GameObject cardFloater;

    /// <summary>
    /// Reset to 0 when the open animation ends; CoNextChestOpenStep pre-increments it, so the first
    /// call runs case 1 and any value above 4 matches no case and leaves needToConfirmLoot false.
    /// </summary>
    private int currentChestOpenStep;
    /// <summary>
    /// Drop cards dealt in step 3, in loot order; the index of each one picks its x position, and
    /// CoRemoveLoot fades, despawns and clears them.
    /// </summary>
    private List<DropItemController> droppedItems = new List<DropItemController>();
    /// <summary>
    /// Floater objects that the opened chest and every drop card are reparented under; CoRemoveLoot
    /// destroys them all and clears the list.
    /// </summary>
    private List<GameObject> cardUnlockfloaters = new List<GameObject>();

    /// <summary>
    /// Nulls every slot holding chestCard and returns the index of the last match. If the card is
    /// not in the array the result is 0, which the caller then treats as inventory slot 0.
    /// </summary>
    private int RemoveCardFromInventory(GuildMasterCard chestCard)
    {
        int removedIndex = 0;
        for (int i = 0; i < inventoryCards.Length; i++)
        {
            if (inventoryCards[i] == chestCard)
            {
                removedIndex = i;
                inventoryCards[i] = null;
            }
        }
        return removedIndex;
    }

    /// <summary>
    /// Swaps the unlock button for the open button. While an object named "VideoAdMenu" exists, the
    /// open button's collider stays disabled so it cannot take clicks under that menu.
    /// </summary>
    public void UnlockCurrentChest()
    {
        unlockButton.gameObject.SetActive(false);
        openButton.gameObject.SetActive(true);

        if (GameObject.Find("VideoAdMenu"))
        {
            openButton.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void UnlockCurrentChestFromVideo()
    {
        // With canUpdateTimer false, Unlock ignores further presses, because it requires the flag
        // to be true.
        guildMasterTimeController.canUpdateTimer = false;

        System.DateTime now = UnbiasedTime.Instance.Now();
        // Stores the current UnbiasedTime as the chest's time in the sortable "s" pattern, for
        // example 2020-01-31T14:05:00, then saves, so the unlock survives a restart.
        ChestDataManager.Instance.chests.chest[0].currentUnlock[0].time = now.ToString("s");
        ChestDataManager.Instance.Save();

        chestUnlockTimeText.SetText(string.Empty);
        UnlockCurrentChest();

        GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
        animContr.hasChest = true;
        animContr.chestOpen = true;
    }

    public void Awake()
    {
        // This pref selects one of two layouts: when it is set, the buy and unlock buttons are
        // hidden and the description is centred; otherwise the buy button shows the price.
        bool isUnlocked = ObscuredPrefs.GetBool("isUnlocked");

        chestDescText.SetText(LanguageManager.GetText(isUnlocked ? "guildmaster.chest.desc.unlocked" : "guildmaster.chest.desc"));
        chestUnlockTimeText.SetText(string.Empty);

        // Clicks reach the private Buy, Unlock and Open methods by name through SendMessage, so
        // renaming any of them breaks its button without a compile error.
        buyButton.sendMessageTarget = gameObject;
        buyButton.SendMessageOnClickMethodName = "Buy";
        unlockButton.sendMessageTarget = gameObject;
        unlockButton.SendMessageOnClickMethodName = "Unlock";
        openButton.sendMessageTarget = gameObject;
        openButton.SendMessageOnClickMethodName = "Open";

        if (!isUnlocked)
        {
            string price = PurchaseManager.Instance.localizedPrice;
            // When the store price is null or empty, the button shows the localized generic buy
            // label.
            buyButtonText.SetText(string.IsNullOrEmpty(price) ? LanguageManager.GetText("button.buy") : price);
        }

        unlockButtonText.SetText(LanguageManager.GetText("button.unlock"));
        openButtonText.SetText(LanguageManager.GetText("button.open"));

        // Hidden in both layouts at start; Setup or CoMoveCardToUnlockSlot shows it once a chest
        // sits in the unlock slot and "isUnlocked" is set.
        openButton.gameObject.SetActive(false);

        if (isUnlocked)
        {
            buyButton.gameObject.SetActive(false);
            unlockButton.gameObject.SetActive(false);
            openButton.transform.localPosition = new Vector3(143f, 117f, 0f);

            chestDescText.anchor = TextAnchor.MiddleCenter;
            // Commit pushes the new anchor to the text mesh before the text is moved to its
            // centred spot.
            chestDescText.Commit();
            chestDescText.transform.localPosition = new Vector3(159f, 320f, 0f);
        }
        else
        {
            unlockButton.gameObject.SetActive(false);
        }
    }

    private void Buy()
    {
        // Disables every "button" item before the purchase flow starts, so no second press can
        // overlap it.
        UIUtility.ToggleButtons(false, "button");
        PurchaseManager.Instance.Unlock();
    }

    private void Unlock()
    {
        // Acts only when the unlock slot holds a chest and the countdown is running. It then opens
        // the video ad menu five sort layers above the current top and plays the potion animation.
        if (currentUnlockChest != null && guildMasterTimeController.canUpdateTimer)
        {
            UIUtility.ToggleButtons(false, "button");

            GameObject videoAdMenuObject = Instantiate<GameObject>(videoAdMenuPrefab);
            videoAdMenuObject.transform.localPosition = new Vector3(0f, 1500f, 0f);

            VideoAdMenu videoAdMenu = videoAdMenuObject.GetComponent<VideoAdMenu>();
            videoAdMenu.MoveToLayer(layerManager.GetNextHighestSortLayer() + 5);
            videoAdMenu.guildMasterAnimationController = guildMasterController.guildMasterAnimationController;

            GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
            animContr.hasChest = true;
            animContr.chestOpen = false;
            animContr.StartCoroutine(animContr.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.potion));
        }
    }

    private void Open()
    {
        // Wrapper so the SendMessage click target can start the opening coroutine.
        StartCoroutine(CoOpenChest());
    }

    private IEnumerator CoOpenChest()
    {
        // Taps and loot confirmation stay off while the chest flies to the centre; they are turned
        // back on after the one-second wait below.
        guildMasterController.canTap = false;
        guildMasterController.needToConfirmLoot = false;

        currentUnlockOverlay = Instantiate<GameObject>(unlockOverlayPrefab).GetComponent<UnlockOverlayController>();
        currentUnlockOverlay.StartCoroutine(currentUnlockOverlay.CoToggleDisplay(true, layerManager.GetNextHighestSortLayer()));
        currentUnlockChest.MoveCardToLayer(layerManager.GetNextHighestSortLayer());

        openButton.gameObject.SetActive(false);

        GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
        animContr.hasChest = true;
        animContr.chestOpen = true;
        animContr.StartCoroutine(animContr.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.idle));

        // The saved unlock slot is marked empty before any loot is rolled, so a restart after this
        // point does not rebuild the chest.
        ChestDataManager.Instance.chests.chest[0].currentUnlock[0].hasChest = "false";
        ChestDataManager.Instance.Save();

        currentUnlockChest.ToggleDrag(true);
        AudioController.Play("swoosh");

        Transform chestTransform = currentUnlockChest.transform;
        chestTransform.parent = guildMasterController.UIAnchor;
        // Moves the chest to the world origin and scales it to 1.2 over 0.8 seconds; the
        // one-second wait lets both tweens finish before the chest is reparented.
        HOTween.To(chestTransform, 0.8f, "position", new Vector3(0f, 0f, 0f), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(chestTransform, 0.8f, "localScale", new Vector3(1.2f, 1.2f, 1f), false, EaseType.EaseInOutSine, 0f);

        yield return new WaitForSeconds(1f);

        GameObject floater = Instantiate<GameObject>(cardFloater);
        floater.transform.position = Vector3.zero;
        // Unity keeps the world position when the parent changes, so the chest stays centred under
        // the floater, which is also placed at the origin.
        chestTransform.parent = floater.transform;
        cardUnlockfloaters.Add(floater);

        // Together with the step reset, this lets the next confirmation run case 1 of
        // CoNextChestOpenStep.
        guildMasterController.needToConfirmLoot = true;
        currentChestOpenStep = 0;
    }

    public IEnumerator CoNextChestOpenStep()
    {
        currentChestOpenStep++;
        // Confirmation stays off while each step animates; cases 1 to 3 turn it back on after
        // their waits, and case 4 leaves that to CoRemoveLoot.
        guildMasterController.needToConfirmLoot = false;

        switch (currentChestOpenStep)
        {
            // Cases 1 and 2 differ only in target scale, 1.25 and then 1.3, so the chest grows
            // with each key turn. The particle is sorted 10 above the chest's base so it draws on
            // top of it.
            case 1:
            {
                StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
                AudioController.Play("keyTurn");

                GameObject chestParticle = Instantiate<GameObject>(chestUnlockParticle);
                chestParticle.transform.position = currentUnlockChest.transform.position;
                chestParticle.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockChest.cardBase.SortingOrder + 10);

                HOTween.To(currentUnlockChest.transform, 0.3f, "localScale", new Vector3(1.25f, 1.25f, 1f), false, EaseType.EaseOutBack, 0f);
                HOTween.Shake(currentUnlockChest.transform, 0.5f, "localRotation", new Vector3(0f, 0f, 4f), 6f, 0.5f);

                yield return new WaitForSeconds(0.6f);
                guildMasterController.needToConfirmLoot = true;
                break;
            }
            case 2:
            {
                StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
                AudioController.Play("keyTurn");

                GameObject chestParticle = Instantiate<GameObject>(chestUnlockParticle);
                chestParticle.transform.position = currentUnlockChest.transform.position;
                chestParticle.GetComponent<SortingLayerExposed>().UpdateOrder(currentUnlockChest.cardBase.SortingOrder + 10);

                HOTween.To(currentUnlockChest.transform, 0.3f, "localScale", new Vector3(1.3f, 1.3f, 1f), false, EaseType.EaseOutBack, 0f);
                HOTween.Shake(currentUnlockChest.transform, 0.5f, "localRotation", new Vector3(0f, 0f, 4f), 6f, 0.5f);

                yield return new WaitForSeconds(0.6f);
                guildMasterController.needToConfirmLoot = true;
                break;
            }
            case 3:
            {
                // The final step clears the overlay text, rolls and records the loot, removes the
                // chest and deals the drop cards.
                currentUnlockOverlay.text.SetText(string.Empty);
                StartCoroutine(guildMasterController.CoShake(12f, 0.2f));
                AudioController.Play("DoorLockpick");

                GameObject chestParticle = Instantiate<GameObject>(chestUnlockParticle);
                chestParticle.transform.position = currentUnlockChest.transform.position;
                // The chest is despawned later in this step, so the particle is sorted 20 above
                // the current top layer instead of relative to the chest.
                chestParticle.GetComponent<SortingLayerExposed>().UpdateOrder(layerManager.GetNextHighestSortLayer() + 20);

                StatisticsManager.Instance.UpdateChestOpened();

                int chestType = currentUnlockChest.chestType;
                int chestRank = currentUnlockChest.chestRank;
                // The loot is copied into a new list, so the insignia substitution below edits
                // this list rather than replacing elements of the returned collection.
                List<Drop> drops = new List<Drop>(lootController.GetLootForChest(chestType, chestRank));
                bool insigniasAdded = false;

                // The very first chest always contains an insignia.
                if (!ObscuredPrefs.GetBool("firstChestDone"))
                {
                    ObscuredPrefs.SetBool("firstChestDone", true);
                    ObscuredPrefs.Save();

                    // If no drop is already an insignia, the first drop is turned into insignia
                    // type 0; otherwise the roll is kept unchanged.
                    bool hasInsignia = false;
                    foreach (Drop drop in drops)
                    {
                        if (drop.type == "insignia")
                        {
                            hasInsignia = true;
                        }
                    }

                    if (!hasInsignia)
                    {
                        Debug.Log("Add insignia");
                        drops[0].insigniaType = 0;
                        drops[0].type = "insignia";
                    }
                }

                // Each insignia is added to both the equipment and heist managers; every other
                // drop is added as a stolen good of its value for this chest type.
                foreach (Drop drop in drops)
                {
                    if (drop.type == "insignia")
                    {
                        EquipmentDataManager.Instance.AddInsignia(drop.insigniaType);
                        HeistDataManager.Instance.AddInsignia(drop.insigniaType);
                        insigniasAdded = true;
                    }
                    else
                    {
                        print("Add stolen good: " + drop.value + " / " + chestType);
                        StolenGoodsManager.Instance.Add(drop.value, chestType);
                    }
                }

                // The selected card's status is refreshed only when an insignia was granted,
                // because only insignias are passed to those managers.
                if (insigniasAdded)
                {
                    guildMasterSelectionController.UpdateCardStatus(guildMasterSelectionController.currentSelectedCard);
                }

                PoolManager.Pools["Pool"].Despawn(currentUnlockChest.transform);
                // Clearing the reference makes Unlock do nothing until a new chest is placed in
                // the slot.
                currentUnlockChest = null;

                List<int> itemIDs = new List<int>();
                for (int id = 0; id < 17; id++)
                {
                    itemIDs.Add(id);
                }

                foreach (Drop drop in drops)
                {
                    // Each drop gets a pooled card. Every field is set in both branches because
                    // pooled cards may carry state from an earlier use.
                    DropItemController dropItem = PoolManager.Pools["Pool"].Spawn("DropItem").GetComponent<DropItemController>();

                    if (drop.type == "insignia")
                    {
                        dropItem.card.SetSprite("insigniaItemCard");
                        dropItem.insigniaSprite.SetSprite("insignia" + drop.insigniaType);
                        dropItem.itemSprite.gameObject.SetActive(false);
                        dropItem.insigniaSprite.gameObject.SetActive(true);
                        dropItem.numberBg.gameObject.SetActive(false);
                        dropItem.text.SetText(string.Empty);
                        dropItem.isInsignia = true;
                        dropItem.sparkPart.gameObject.SetActive(true);
                        dropItem.descText.SetText(LanguageManager.GetText("guildmaster.insignia"));
                    }
                    else
                    {
                        dropItem.sparkPart.gameObject.SetActive(false);

                        // Background tier by value: 1–3 bg0, 4–6 bg1, 7–10 bg2, 11–13 bg3, 14 and
                        // above bg4 with the spark on. For example, a value of 8 gets bg2 and no
                        // spark.
                        if (drop.value <= 3)
                        {
                            dropItem.card.SetSprite("stolenGoodsBg0");
                        }
                        else if (drop.value <= 6)
                        {
                            dropItem.card.SetSprite("stolenGoodsBg1");
                        }
                        else if (drop.value <= 10)
                        {
                            dropItem.card.SetSprite("stolenGoodsBg2");
                        }
                        else if (drop.value <= 13)
                        {
                            dropItem.card.SetSprite("stolenGoodsBg3");
                        }
                        else
                        {
                            dropItem.card.SetSprite("stolenGoodsBg4");
                            dropItem.sparkPart.gameObject.SetActive(true);
                        }

                        // Item images exist per value up to 16; a larger value shows one of
                        // stolenGoods14 to 16 picked at random (integer Range excludes 17), while
                        // the number text still shows the real value, such as 20.
                        if (drop.value > 16)
                        {
                            dropItem.itemSprite.SetSprite("stolenGoods" + Random.Range(14, 17));
                        }
                        else
                        {
                            dropItem.itemSprite.SetSprite("stolenGoods" + drop.value);
                        }

                        dropItem.insigniaSprite.gameObject.SetActive(false);
                        dropItem.itemSprite.gameObject.SetActive(true);
                        dropItem.numberBg.gameObject.SetActive(true);
                        dropItem.isInsignia = false;
                        dropItem.text.SetText(drop.value.ToString());
                        dropItem.descText.SetText(LanguageManager.GetText("guildmaster.trash"));
                    }

                    // Spawned at zero scale; the scale tween below grows it in.
                    dropItem.transform.localScale = new Vector3(0f, 0f, 0f);
                    dropItem.MoveToLayer(layerManager.GetNextHighestSortLayer());
                    droppedItems.Add(dropItem);
                }

                // Left, centre and right x positions, read by the drop's index.
                List<float> dropPosition = new List<float>() { -410f, 0f, 410f };

                for (int i = 0; i < droppedItems.Count; i++)
                {
                    Transform itemTransform = droppedItems[i].transform;
                    itemTransform.parent = guildMasterController.Shaker.transform;
                    // Starts each card half a screen height below the anchor's origin; after
                    // reparenting, only x is tweened and the current local y is kept.
                    itemTransform.localPosition = new Vector3(0f, -(UIUtility.GetScreenHeight() / 2), 0f);

                    GameObject floater = Instantiate<GameObject>(cardFloater);
                    floater.transform.position = Vector3.zero;
                    itemTransform.parent = floater.transform;
                    cardUnlockfloaters.Add(floater);

                    HOTween.To(itemTransform, 1f, "localPosition", new Vector3(dropPosition[i], itemTransform.localPosition.y, 0f), false, EaseType.EaseOutBack, 0f);

                    // Insignias settle slightly larger (1.2) than stolen goods (1.1) so they stand
                    // out.
                    Vector3 targetScale = droppedItems[i].isInsignia ? new Vector3(1.2f, 1.2f, 1.2f) : new Vector3(1.1f, 1.1f, 1.1f);
                    HOTween.To(itemTransform, 1f, "localScale", targetScale, false, EaseType.EaseOutBack, 0f);
                    // Integer Random.Range gives a tilt of -3 to 2 degrees.
                    HOTween.To(itemTransform, 1f, "localRotation", Quaternion.Euler(new Vector3(0f, 0f, Random.Range(-3, 3))), false, EaseType.EaseOutBack, 0f);

                    itemTransform.GetComponent<DropItemController>().Fade(1f, 0.5f);
                    AudioController.Play("cardFlip");

                    // Staggers the deal by 0.2 seconds per card; the extra second afterwards lets
                    // the last tweens finish before confirmation returns.
                    yield return new WaitForSeconds(0.2f);
                }

                yield return new WaitForSeconds(1f);
                guildMasterController.needToConfirmLoot = true;
                break;
            }
            case 4:
                // Run as its own coroutine, so this step ends at once and CoRemoveLoot decides
                // when confirmation and taps come back.
                StartCoroutine(CoRemoveLoot());
                break;
        }
    }

    public IEnumerator CoRemoveLoot()
    {
        // Blocks input while the loot is cleared. The overlay hides at sort layer 45 and the guild
        // master goes back to idle with no chest.
        guildMasterController.canTap = false;
        guildMasterController.needToConfirmLoot = false;

        currentUnlockOverlay.StartCoroutine(currentUnlockOverlay.CoToggleDisplay(false, 45));

        GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
        animContr.hasChest = false;
        animContr.chestOpen = false;
        animContr.StartCoroutine(animContr.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.idle));

        // Fades the cards one at a time, 0.2 seconds apart, before any are despawned, so each fade
        // can be seen.
        foreach (DropItemController item in droppedItems)
        {
            item.Fade(0f, 0.2f);
            AudioController.Play("cardRemove");
            yield return new WaitForSeconds(0.2f);
        }

        SpawnPool pool = PoolManager.Pools["Pool"];
        foreach (DropItemController item in droppedItems)
        {
            // Every card goes back to the pool under the pool's own transform, which takes it out
            // of its floater before the floaters are destroyed below.
            pool.Despawn(item.transform, pool.transform);
        }
        // Both lists are emptied so the next opening starts fresh; otherwise old cards would take
        // the first x positions.
        droppedItems.Clear();

        foreach (GameObject floater in cardUnlockfloaters)
        {
            Destroy(floater);
        }
        cardUnlockfloaters.Clear();

        guildMasterController.needToConfirmLoot = false;
        // Input returns only after all cleanup is done.
        guildMasterController.canTap = true;

        yield return null;
    }

    public void Setup()
    {
        // Saved state is stored as strings: bool.Parse accepts only "true" or "false" in any
        // letter case and throws otherwise, and int.Parse throws on text that is not a number.
        CurrentUnlock currentUnlock = ChestDataManager.Instance.chests.chest[0].currentUnlock[0];

        if (bool.Parse(currentUnlock.hasChest))
        {
            // Rebuilds the chest in the unlock slot with its collider off, so it cannot be
            // touched, and shows its rank as the value text.
            Card card = PoolManager.Pools["Pool"].Spawn("cardTemplateGuildMaster").gameObject.GetComponent<Card>();
            card.gameObject.transform.parent = chestSlot;
            card.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

            GuildMasterCard chestCard = card.GetComponent<GuildMasterCard>();
            chestCard.guildMasterController = guildMasterController;
            card.Create("Chest", 0);
            chestCard.MoveCardToLayer(layerManager.GetNextHighestSortLayer());
            chestCard.type = GuildMasterCard.Type.chest;
            chestCard.boxCollider.enabled = false;

            currentUnlockChest = chestCard;
            currentUnlockChest.chestType = int.Parse(currentUnlock.type);
            currentUnlockChest.chestRank = int.Parse(currentUnlock.rank);
            currentUnlockChest.chestTime = currentUnlock.time;
            chestCard.UpdateCardImage();

            card.name = "Chest /" + currentUnlockChest.chestType + " /" + currentUnlockChest.chestRank;

            chestCard.unlockUI.gameObject.SetActive(false);
            chestCard.valueText.gameObject.SetActive(true);
            chestCard.valueText.SetText(currentUnlock.rank);

            // Without "isUnlocked", the countdown coroutine starts; with it, the chest can be
            // opened right away.
            if (!ObscuredPrefs.GetBool("isUnlocked"))
            {
                guildMasterTimeController.canUpdateTimer = true;
                guildMasterTimeController.StartCoroutine(guildMasterTimeController.CoUpdateChestTime());
            }
            else
            {
                openButton.gameObject.SetActive(true);
            }

            GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
            animContr.hasChest = true;
            animContr.chestOpen = false;
            animContr.StartCoroutine(animContr.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.working));
        }

        List<Inventory> inventory = ChestDataManager.Instance.chests.chest[0].inventory;
        // Saved inventory entry i maps to inventorySlots[i] and inventoryCards[i], so both arrays
        // need at least as many entries as the saved list. Empty entries are skipped and leave
        // their slot untouched.
        for (int i = 0; i < inventory.Count; i++)
        {
            Inventory slot = inventory[i];
            if (!bool.Parse(slot.hasChest))
            {
                continue;
            }

            Card card = PoolManager.Pools["Pool"].Spawn("cardTemplateGuildMaster").gameObject.GetComponent<Card>();
            card.gameObject.transform.parent = chestSlot;
            card.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

            GuildMasterCard chestCard = card.GetComponent<GuildMasterCard>();
            chestCard.guildMasterController = guildMasterController;
            card.Create("Chest", 0);
            chestCard.MoveCardToLayer(layerManager.GetNextHighestSortLayer());
            chestCard.type = GuildMasterCard.Type.chest;
            chestCard.chestType = int.Parse(slot.type);
            chestCard.chestRank = int.Parse(slot.rank);
            chestCard.UpdateCardImage();
            chestCard.name = "Chest /" + chestCard.chestType + " /" + chestCard.chestRank;

            inventoryCards[i] = chestCard;
            chestCard.transform.parent = inventorySlots[i];
            // Placed at z 10 inside the slot, with its collider on so it can be touched, unlike
            // the unlock-slot chest.
            chestCard.transform.localPosition = new Vector3(0f, 0f, 10f);
            chestCard.MoveCardToLayer(layerManager.GetNextHighestSortLayer());
            chestCard.boxCollider.enabled = true;

            chestCard.unlockUI.gameObject.SetActive(false);
            chestCard.valueText.gameObject.SetActive(true);
            chestCard.valueText.SetText(slot.rank);
        }

        // The load overlay is hidden only after every card has been built, at the current top sort
        // layer.
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(layerManager.GetNextHighestSortLayer()));
    }

    public IEnumerator CoMoveCardToUnlockSlot(GuildMasterCard chestCard)
    {
        // The inventory entry is marked empty only in memory here; the save at the end of the move
        // writes it together with the new current unlock.
        int index = RemoveCardFromInventory(chestCard);
        Inventory inventory = ChestDataManager.Instance.chests.chest[0].inventory[index];
        inventory.hasChest = "false";

        chestCard.transform.parent = chestSlot;
        // Lifts the card 100 units above the slot, waits half a second, turns off dragging, then
        // drops it into place with an expo ease and a small screen shake.
        HOTween.To(chestCard.transform, 0.2f, "localPosition", new Vector3(0f, 100f, 0f), false, EaseType.EaseInOutSine, 0f);

        yield return new WaitForSeconds(0.5f);

        chestCard.ToggleDrag(false);
        HOTween.To(chestCard.transform, 0.2f, "localPosition", new Vector3(0f, 0f, 0f), false, EaseType.EaseInExpo, 0f);

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(guildMasterController.CoShake(5f, 0.15f));
        AudioController.Play("cardSelection");

        currentUnlockChest = chestCard;

        CurrentUnlock unlockChest = ChestDataManager.Instance.chests.chest[0].currentUnlock[0];
        // Records the chest's type and rank as the current unlock; the unlock time is not written
        // here.
        unlockChest.hasChest = "true";
        unlockChest.type = currentUnlockChest.chestType.ToString();
        unlockChest.rank = currentUnlockChest.chestRank.ToString();
        ChestDataManager.Instance.Save();

        GuildMasterAnimationController animContr = guildMasterController.guildMasterAnimationController;
        animContr.hasChest = true;
        animContr.chestOpen = false;
        animContr.StartCoroutine(animContr.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.working));

        // Without "isUnlocked", the chest timer starts and the unlock button's collider is
        // enabled; with it, the open button appears at once.
        if (!ObscuredPrefs.GetBool("isUnlocked"))
        {
            guildMasterTimeController.StartChestTimer();
            unlockButton.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            openButton.gameObject.SetActive(true);
        }

        // Tapping is turned back on only after the move, the save and the button updates are all
        // done.
        guildMasterController.canTap = true;
    }
}
