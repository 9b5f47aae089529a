/*
 * Builds and unwinds the player's path of selected cards on the grid held by GameController. A tap
 * runs CoCheckPreviewForCard, which gates doors, chests and traps against stealth. PreviewForCard
 * then applies the card's effects on lookers, lights, dogs and alerts, and hands off to
 * CoAddCardToSeletedCards, which scores the card, appends it to GameController.selectedCards and
 * advances the multiplier and the tutorial. CoDeselectCard trims the path from its end back to a
 * chosen card and undoes those effects card by card through CoRemoveCardFromSelectedCards.
 * multiplierList stays parallel to selectedCards: each add pushes the new multiplier and each
 * removal pops it, so removals must run from the tail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using UnityEngine;

public class CardSelectionController : MonoBehaviour
{
    /// <summary>
    /// Sibling components on the same GameObject, fetched once in Awake; the methods below
    /// dereference them without null checks.
    /// </summary>
    private PreviewUIController previewUIController;
    private InventoryController inventoryController;
    private TutorialController tutorialController;
    private PathUIController pathUIController;
    /// <summary>
    /// One entry per selected card, in selection order: the multiplier in force after that card was
    /// added. Popping the last entry restores the value from one step earlier.
    /// </summary>
    public List<int> multiplierList = new List<int>();
    /// <summary>
    /// Set back to empty in CoRemoveCardFromSelectedCards once multiplierList runs out.
    /// </summary>
    public CardSelectionController.PathDir lastPathDir = CardSelectionController.PathDir.empty;

    /// <summary>
    /// Eight steps between neighbouring cells plus empty for no step; up means y decreasing, as
    /// GetPathDirForCards computes.
    /// </summary>
    public enum PathDir
    {
        up,
        upRight,
        right,
        downRight,
        down,
        downLeft,
        left,
        upLeft,
        empty
    }

    private void Awake()
    {
        this.previewUIController = base.GetComponent<PreviewUIController>();
        this.inventoryController = base.GetComponent<InventoryController>();
        this.tutorialController = base.GetComponent<TutorialController>();
        this.pathUIController = base.GetComponent<PathUIController>();
    }

    /// <summary>
    /// Returns true when the previous step of the path sits orthogonally next to card and card is
    /// looking toward it. The previous step is the last selected card, or the player when nothing
    /// is selected yet. Grid y grows downward, so a neighbour at y+1 needs the down direction.
    /// Example: card at (2,3), previous step at (3,3), and card looking right gives true. This must
    /// run before card is appended to selectedCards, otherwise the last entry would be the card
    /// itself.
    /// </summary>
    private bool CheckIfEnemyIsWatchingInPlayerDirection(Card card)
    {
        LookingBehavior component = card.GetComponent<LookingBehavior>();
        Card card2 = (GameController.Instance.selectedCards.Count != 0) ? GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1] : GameController.Instance.cardPlayer;

        bool result = false;
        if (card.x + 1 < GameController.Instance.width && card.x + 1 == card2.x && card.y == card2.y && component.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
        {
            result = true;
        }
        if (card.x - 1 >= 0 && card.x - 1 == card2.x && card.y == card2.y && component.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
        {
            result = true;
        }
        if (card.y + 1 < GameController.Instance.height && card.x == card2.x && card.y + 1 == card2.y && component.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
        {
            result = true;
        }
        if (card.y - 1 >= 0 && card.x == card2.x && card.y - 1 == card2.y && component.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Maps the offset from fromCard to toCard onto a PathDir, with y-1 as up and x+1 as right.
    /// Example: from (4,4) to (5,3) is upRight. Any offset that is not one of the eight neighbours,
    /// including the same cell, falls through to the initial down.
    /// </summary>
    public CardSelectionController.PathDir GetPathDirForCards(Card fromCard, Card toCard)
    {
        CardSelectionController.PathDir result = CardSelectionController.PathDir.down;
        if (fromCard.y - 1 == toCard.y && fromCard.x == toCard.x)
        {
            result = CardSelectionController.PathDir.up;
        }
        else if (fromCard.y - 1 == toCard.y && fromCard.x + 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.upRight;
        }
        else if (fromCard.y == toCard.y && fromCard.x + 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.right;
        }
        else if (fromCard.y + 1 == toCard.y && fromCard.x + 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.downRight;
        }
        else if (fromCard.y + 1 == toCard.y && fromCard.x == toCard.x)
        {
            result = CardSelectionController.PathDir.down;
        }
        else if (fromCard.y + 1 == toCard.y && fromCard.x - 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.downLeft;
        }
        else if (fromCard.y == toCard.y && fromCard.x - 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.left;
        }
        else if (fromCard.y - 1 == toCard.y && fromCard.x - 1 == toCard.x)
        {
            result = CardSelectionController.PathDir.upLeft;
        }
        return result;
    }

    /// <summary>
    /// Derives the multiplier that follows adding toCard and pushes it onto multiplierList. Only
    /// toCard's position relative to the player matters. Normally a card among the player's eight
    /// neighbours keeps the multiplier and any farther card raises it by one; in contract mode with
    /// thiefID 6 the rule is reversed. Example: multiplier 2, normal mode, toCard two cells from
    /// the player yields 3.
    /// </summary>
    public int GetCurrentMultiplier(Card fromCard, Card toCard, bool cardAdded)
    {
        int num = GameController.Instance.cardMultiplier;
        if (GameController.Instance.cardPlayer.x + 1 == toCard.x && GameController.Instance.cardPlayer.y == toCard.y || GameController.Instance.cardPlayer.x - 1 == toCard.x && GameController.Instance.cardPlayer.y == toCard.y || (GameController.Instance.cardPlayer.x == toCard.x && GameController.Instance.cardPlayer.y + 1 == toCard.y || GameController.Instance.cardPlayer.x == toCard.x && GameController.Instance.cardPlayer.y - 1 == toCard.y) || (GameController.Instance.cardPlayer.x + 1 == toCard.x && GameController.Instance.cardPlayer.y - 1 == toCard.y || GameController.Instance.cardPlayer.x - 1 == toCard.x && GameController.Instance.cardPlayer.y - 1 == toCard.y || (GameController.Instance.cardPlayer.x + 1 == toCard.x && GameController.Instance.cardPlayer.y + 1 == toCard.y || (GameController.Instance.cardPlayer.x - 1 == toCard.x && GameController.Instance.cardPlayer.y + 1 == toCard.y))))
        {
            // Contract data is indexed by the saved currentContractID, so that index must be valid
            // for currentContracts.contracts.
            if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 6)
            {
                num++;
            }
        }
        else if (ObscuredPrefs.GetString("gameMode") != "contract")
        {
            num++;
        }
        else if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID != 6)
        {
            num++;
        }
        // Pushed on every call, so each call must be matched by one pop in
        // CoRemoveCardFromSelectedCards to keep the list aligned with selectedCards.
        this.multiplierList.Add(num);
        return num;
    }

    /// <summary>
    /// Entry point for a tapped card. Without climbing gloves it first resolves doors, chests and
    /// traps, then runs PreviewForCard. With climbing gloves it skips all of that and appends the
    /// card directly, so no lookers, lights or alerts react to it.
    /// </summary>
    public IEnumerator CoCheckPreviewForCard(Card cardToCheck)
    {
        AudioController.Play("cardSelection");
        if (!cardToCheck.cardState.hasClimbingGloves)
        {
            // A locked door is not added to the path. The lock icon bounces, a floater shows, and
            // canTap is set back to true after about one second.
            if (cardToCheck.cardState.isDoor && !cardToCheck.GetComponent<DoorBehavior>().CheckIfDoorIsPassable(cardToCheck))
            {
                AudioController.Play("DoorClosed");
                // The door's current lockpick direction indexes the card's direction icons to
                // choose which icon to animate.
                tk2dSprite lockIcon = cardToCheck.cardUI.lookingDirIcons[(int)cardToCheck.GetComponent<DoorBehavior>().currentLockpickDir];
                HOTween.To(lockIcon.transform, 0.5f, "localScale", new Vector3(1.6f, 1.6f, 1.6f), false, EaseType.EaseOutBounce, 0f);
                yield return new WaitForSeconds(0.5f);
                GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("door.locked"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                yield return new WaitForSeconds(0.5f);
                GameController.Instance.canTap = true;
                HOTween.To(lockIcon.transform, 0.2f, "localScale", Vector3.one, false, EaseType.EaseInSine, 0f);
            }
            else if (cardToCheck.cardType == Card.CardType.Chest)
            {
                // The stealth budget is taken from the previous step. Standing on a Hide card
                // spends its selectedValue, so the chest must fit under currentStealth minus that.
                // Example: stealth 5, Hide selectedValue 2 and chest value 4 gives 4 > 3, so the
                // chest stays locked.
                Card card = (GameController.Instance.selectedCards.Count <= 0) ? GameController.Instance.cardPlayer : GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];
                if (card.cardType == Card.CardType.Hide)
                {
                    print("chest value: " + cardToCheck.cardState.currentValue);
                    print("stealth value: " + (GameController.Instance.currentStealth - card.cardState.selectedValue));
                    if (cardToCheck.cardState.currentValue > GameController.Instance.currentStealth - card.cardState.selectedValue)
                    {
                        GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("chest.locked"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                        AudioController.Play("ChestLocked");
                        // A locked or unpickable chest still joins the path through
                        // PreviewForCard; only canPickup records whether it will be collected.
                        cardToCheck.cardState.canPickup = false;
                        this.PreviewForCard(cardToCheck);
                    }
                    else if (!this.inventoryController.CheckIfInventoryHasEmptySlot())
                    {
                        GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("chest.inventory.full"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                        AudioController.Play("ChestLocked");
                        cardToCheck.cardState.canPickup = false;
                        this.PreviewForCard(cardToCheck);
                    }
                    else
                    {
                        cardToCheck.cardState.canPickup = true;
                        this.PreviewForCard(cardToCheck);
                    }
                }
                else if (cardToCheck.cardState.currentValue > GameController.Instance.currentStealth)
                {
                    GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("chest.locked"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                    AudioController.Play("ChestLocked");
                    cardToCheck.cardState.canPickup = false;
                    this.PreviewForCard(cardToCheck);
                }
                else if (!this.inventoryController.CheckIfInventoryHasEmptySlot())
                {
                    GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("chest.inventory.full"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                    AudioController.Play("ChestLocked");
                    cardToCheck.cardState.canPickup = false;
                    this.PreviewForCard(cardToCheck);
                }
                else
                {
                    cardToCheck.cardState.canPickup = true;
                    this.PreviewForCard(cardToCheck);
                }
            }
            else if (cardToCheck.cardState.isTrap)
            {
                // Same previous-step rule as for chests: a Hide card reduces the stealth available
                // for disarming.
                Card lastSelectedCard;
                if (GameController.Instance.selectedCards.Count > 0)
                {
                    lastSelectedCard = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];
                }
                else
                {
                    lastSelectedCard = GameController.Instance.cardPlayer;
                }
                TrapBehavior trap = cardToCheck.GetComponent<TrapBehavior>();
                if (lastSelectedCard.cardType == Card.CardType.Hide)
                {
                    // A trap worth more than the remaining stealth fires, and the card is
                    // previewed 0.5 s after CoActivateTrap starts. Otherwise the trap is disarmed
                    // and previewed at once.
                    if (cardToCheck.cardState.currentValue > GameController.Instance.currentStealth - lastSelectedCard.cardState.selectedValue)
                    {
                        base.StartCoroutine(trap.CoActivateTrap());
                        yield return new WaitForSeconds(0.5f);
                        this.PreviewForCard(cardToCheck);
                    }
                    else
                    {
                        trap.trapState = TrapBehavior.TrapState.disarmed;
                        AudioController.Play("DisarmTrap");
                        GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("trap.disarm"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                        this.PreviewForCard(cardToCheck);
                    }
                }
                else if (cardToCheck.cardState.currentValue > GameController.Instance.currentStealth)
                {
                    base.StartCoroutine(trap.CoActivateTrap());
                    yield return new WaitForSeconds(0.5f);
                    this.PreviewForCard(cardToCheck);
                }
                else
                {
                    trap.trapState = TrapBehavior.TrapState.disarmed;
                    AudioController.Play("DisarmTrap");
                    GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("trap.disarm"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
                    this.PreviewForCard(cardToCheck);
                }
            }
            else
            {
                this.PreviewForCard(cardToCheck);
            }
        }
        else
        {
            // Climbing-gloves path: the card and the player are marked selected here because
            // PreviewForCard, which normally does it, is skipped.
            cardToCheck.cardState.isSelected = true;
            if (!GameController.Instance.cardPlayer.cardState.isSelected)
            {
                GameController.Instance.cardPlayer.cardState.isSelected = true;
            }
            base.StartCoroutine(this.CoAddCardToSeletedCards(cardToCheck, cardToCheck.cardState.canIlluminate));
        }
        yield return null;
    }

    /// <summary>
    /// Applies the side effects of stepping onto a card, then appends it through
    /// CoAddCardToSeletedCards. The card is marked selected before the loops below, so the grid
    /// scan skips it as a looker. The append comes last, so CheckIfEnemyIsWatchingInPlayerDirection
    /// still sees the previous step as the last selected card.
    /// </summary>
    private void PreviewForCard(Card cardToCheck)
    {
        // Stepping onto a lit door picks its lock; isPicklocked is cleared again on removal.
        if (cardToCheck.cardState.isDoor && cardToCheck.cardState.isIlluminated)
        {
            AudioController.Play("DoorLockpick");
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("door.picklock"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
            cardToCheck.cardState.isPicklocked = true;
        }
        // Records the multiplier in force at pickup on the chest itself. It is read before
        // CoAddCardToSeletedCards raises the multiplier for this step.
        if (cardToCheck.cardType == Card.CardType.Chest && cardToCheck.cardState.canPickup && this.inventoryController.CheckIfInventoryHasEmptySlot())
        {
            AudioController.Play("ChestPickup");
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("chest.pickup"), "purple", "black", cardToCheck.transform.position, cardToCheck.cardState.ID);
            cardToCheck.cardState.currentCardMultiplier = GameController.Instance.cardMultiplier;
        }
        // A lit light-source card hides its illumination UI while on the path; CoDeselectCard
        // shows it again under the same three conditions.
        if (cardToCheck.cardState.canIlluminate && cardToCheck.cardState.isIlluminated && !cardToCheck.cardState.exstinctByWaterArrow)
        {
            cardToCheck.cardUI.ToggleCardUIForIlluminatingCard(false);
        }
        cardToCheck.cardState.isSelected = true;
        if (!GameController.Instance.cardPlayer.cardState.isSelected)
        {
            GameController.Instance.cardPlayer.cardState.isSelected = true;
        }
        // Re-evaluates the visibility of each unselected card this card looks at, passing this
        // card as the source.
        if (cardToCheck.cardState.canLook)
        {
            foreach (int key in cardToCheck.cardState.lookingAtCards)
            {
                Card cardByID = GameController.Instance.cardIDManager.GetCardByID(key);
                if (!cardByID.cardState.isSelected)
                {
                    cardByID.visibilityController.CheckVisibility(cardToCheck);
                }
            }
        }
        // Same for the cards this card lights, except the player's card, which is never
        // re-evaluated here.
        if (cardToCheck.cardState.canIlluminate)
        {
            foreach (int key2 in cardToCheck.cardState.illuminatingCards)
            {
                Card cardByID2 = GameController.Instance.cardIDManager.GetCardByID(key2);
                if (!cardByID2.cardState.isSelected && cardByID2 != GameController.Instance.cardPlayer)
                {
                    cardByID2.illuminationController.CheckIllumination(cardToCheck);
                }
            }
        }
        // Dog cards debuff guards while selected; CoDeselectCard calls BuffGuards to undo it.
        if (cardToCheck.cardType == Card.CardType.Dog)
        {
            cardToCheck.GetComponent<DogBehavior>().DebuffGuards();
        }
        // Without active silent boots, every unselected looker watching this card is alerted, with
        // a flag telling whether this card is a lit light source. Then every unselected looker on
        // the grid gets the chance to turn toward it.
        if (!GameController.Instance.cardPlayer.cardState.silentBootsActive)
        {
            foreach (int key3 in cardToCheck.cardState.lookedAtByCards)
            {
                Card cardByID3 = GameController.Instance.cardIDManager.GetCardByID(key3);
                if (cardByID3.cardState.canLook && !cardByID3.cardState.isSelected)
                {
                    if (cardToCheck.cardState.canIlluminate && cardToCheck.cardState.isIlluminated)
                    {
                        cardByID3.GetComponent<AlertBehavior>().Alert(cardToCheck, true);
                    }
                    else
                    {
                        cardByID3.GetComponent<AlertBehavior>().Alert(cardToCheck, false);
                    }
                }
            }
            // Scans the full grid; empty cells are compared against GameController.Instance.empty
            // rather than null.
            Card[,] array = GameController.Instance.cards;
            int length = array.GetLength(0);
            int length2 = array.GetLength(1);
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < length2; j++)
                {
                    if (array[i, j] != GameController.Instance.empty)
                    {
                        Card card = array[i, j];
                        if (card.cardState.canLook && !card.cardState.isSelected)
                        {
                            if (cardToCheck.cardState.canIlluminate && cardToCheck.cardState.isIlluminated)
                            {
                                card.GetComponent<TurningBehavior>().CheckSelectedCard(cardToCheck, true);
                            }
                            else
                            {
                                card.GetComponent<TurningBehavior>().CheckSelectedCard(cardToCheck, false);
                            }
                        }
                    }
                }
            }
            // Front-approach alert: a card that sees in the dark reacts whether lit or not, and
            // any other card reacts only while illuminated. In both cases it must be able to look
            // and must face the previous step.
            if (cardToCheck.cardState.canSeeInDark)
            {
                if (cardToCheck.cardState.canLook && this.CheckIfEnemyIsWatchingInPlayerDirection(cardToCheck))
                {
                    cardToCheck.GetComponent<AlertBehavior>().AlertFromIlluminatedFrontApproach(cardToCheck);
                }
            }
            else if (cardToCheck.cardState.canLook && cardToCheck.cardState.isIlluminated && this.CheckIfEnemyIsWatchingInPlayerDirection(cardToCheck))
            {
                cardToCheck.GetComponent<AlertBehavior>().AlertFromIlluminatedFrontApproach(cardToCheck);
            }
        }
        else
        {
            // With silent boots active, all the alerts above are skipped and one silent step is
            // spent; reaching zero turns the boots off. CoRemoveCardFromSelectedCards gives steps
            // back.
            GameController.Instance.cardPlayer.cardState.currentSilentSteps--;
            if (GameController.Instance.cardPlayer.cardState.currentSilentSteps == 0)
            {
                GameController.Instance.cardPlayer.cardState.silentBootsActive = false;
            }
        }
        base.StartCoroutine(this.CoAddCardToSeletedCards(cardToCheck, cardToCheck.cardState.canIlluminate));
    }

    /// <summary>
    /// Scores the card, appends it and advances the multiplier. The card is scored with the
    /// multiplier in force before it joins, then GetCurrentMultiplier computes the next one.
    /// Example in normal mode: the player, then A next to the player, then B two cells away. A
    /// scores at 1 and the multiplier stays 1; B scores at 1 and the multiplier becomes 2 for the
    /// card after B.
    /// </summary>
    private IEnumerator CoAddCardToSeletedCards(Card cardToAdd, bool isTorch)
    {
        // Count before appending, used to pick the previous step and to detect the selection
        // crossing two cards.
        int selectedCardsBefore = GameController.Instance.selectedCards.Count;
        if (!cardToAdd.cardState.hasClimbingGloves)
        {
            // Climbing-glove cards always score at multiplier 1.
            cardToAdd.valueController.AddCard(GameController.Instance.cardMultiplier);
        }
        else
        {
            cardToAdd.valueController.AddCard(1);
        }
        Card fromCard;
        if (selectedCardsBefore > 0)
        {
            fromCard = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];
        }
        else
        {
            fromCard = GameController.Instance.cardPlayer;
        }
        GameController.Instance.cardMultiplier = this.GetCurrentMultiplier(fromCard, cardToAdd, true);
        GameController.Instance.uiController.UpdateMultiplierUI();
        GameController.Instance.selectedCards.Add(cardToAdd);
        // The sound key follows the path length: the third selected card plays turn3.
        AudioController.Play("turn" + GameController.Instance.selectedCards.Count);
        switch (cardToAdd.cardType)
        {
            case Card.CardType.Sneak:
                if (cardToAdd.cardState.selectedValue > 0)
                {
                    AudioController.Play("Sneak");
                }
                break;
            case Card.CardType.Hide:
                if (!cardToAdd.cardState.isIlluminated)
                {
                    AudioController.Play("Hide");
                }
                break;
            case Card.CardType.Traitor:
                AudioController.Play("Traitor");
                break;
        }
        // Free-sneak state is evaluated after the card joins selectedCards; isFreeSneak is cleared
        // again in CoDeselectCard.
        cardToAdd.cardState.CheckFreeSneak();
        if (cardToAdd.cardState.isFreeSneakPickpocketHighlighted)
        {
            AudioController.Play("playerFreeSneak");
        }
        // Moves the card to the next highest sort layer; layers are reset once the path is empty.
        cardToAdd.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
        cardToAdd.ToggleHighlight(true);
        // The player card is highlighted once the path grows from fewer than two cards to two or
        // more; CoDeselectCard removes the highlight when the path drops below two.
        if (GameController.Instance.selectedCards.Count >= 2 && selectedCardsBefore < 2 && !GameController.Instance.cardPlayer.cardState.isHighlighted)
        {
            GameController.Instance.cardPlayer.ToggleHighlight(true);
        }
        // Refreshes the preview with this card's canIlluminate; removals always pass false here.
        base.StartCoroutine(this.previewUIController.CoUpdatePreviewUI(cardToAdd.cardState.canIlluminate, true, false));
        // Tutorial handling blocks hiding, then advances the lesson when the expected card is
        // reached. Lesson/step pairs accepted by CheckIfTutorialCanAdvance take priority over the
        // later branches.
        if (ObscuredPrefs.GetString("gameMode") == "tutorial")
        {
            this.tutorialController.canHide = false;
            if (this.CheckIfTutorialCanAdvance())
            {
                // Advancing needs an Exit card, a living player and at least one card before the
                // exit. Some lesson steps are bumped before CoNextTutorialStep runs, and canTap is
                // cleared for the transition.
                if (cardToAdd.cardType == Card.CardType.Exit && !GameController.Instance.isDead && GameController.Instance.selectedCards.Count > 1)
                {
                    if ((this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && this.tutorialController.tutorialStep == 12) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && this.tutorialController.tutorialStep == 7) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && this.tutorialController.tutorialStep == 4))
                    {
                        this.tutorialController.tutorialStep++;
                    }
                    GameController.Instance.canTap = false;
                    base.StartCoroutine(this.tutorialController.CoNextTutorialStep());
                }
            }
            else if (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Sneak && this.tutorialController.tutorialStep == 2 && cardToAdd.cardType == Card.CardType.Exit)
            {
                // Sneak lesson: reaching the exit with stealth 5 or more moves on; otherwise a
                // hint bubble is shown at slot (1,1).
                if (GameController.Instance.currentStealth >= 5)
                {
                    GameController.Instance.canTap = false;
                    this.tutorialController.tutorialStep++;
                    base.StartCoroutine(this.tutorialController.CoNextTutorialStep());
                }
                else
                {
                    this.tutorialController.DisplayTutorialBubble(GameController.Instance.slots[1, 1].position, 2, 3, true);
                }
            }
            else if (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Gold && this.tutorialController.tutorialStep == 5 && cardToAdd.cardType == Card.CardType.Exit)
            {
                // Gold lesson: needs 6 or more previewed gold at the exit.
                if (GameController.Instance.previewUIController.currentGold >= 6)
                {
                    GameController.Instance.canTap = false;
                    this.tutorialController.tutorialStep++;
                    base.StartCoroutine(this.tutorialController.CoNextTutorialStep());
                }
                else
                {
                    this.tutorialController.DisplayTutorialBubble(GameController.Instance.slots[1, 1].position, 7, 5, true);
                }
            }
            else if (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Chest && this.tutorialController.tutorialStep == 8 && cardToAdd.cardType == Card.CardType.Exit)
            {
                // Chest lesson: passes only if some selected chest was marked pickable in
                // CoCheckPreviewForCard.
                bool flag = false;
                foreach (Card card in GameController.Instance.selectedCards)
                {
                    if (card.cardType == Card.CardType.Chest && card.cardState.canPickup)
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    GameController.Instance.canTap = false;
                    this.tutorialController.tutorialStep++;
                    base.StartCoroutine(this.tutorialController.CoNextTutorialStep());
                }
            }
            else if (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Hide && this.tutorialController.tutorialStep == 2 && cardToAdd.cardType == Card.CardType.Hide)
            {
                // Hide lesson: advances as soon as a Hide card is selected and clears the preview
                // highlights.
                GameController.Instance.canTap = false;
                this.tutorialController.tutorialStep++;
                base.StartCoroutine(this.tutorialController.CoNextTutorialStep());
                GameController.Instance.previewUIController.RemoveAllPreviewHighlights(null);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Lists the lesson/step pairs handled by the generic exit branch in CoAddCardToSeletedCards;
    /// the pairs are independent, so their order does not matter.
    /// </summary>
    private bool CheckIfTutorialCanAdvance()
    {
        bool result = false;
        if ((this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.HowToMove && this.tutorialController.tutorialStep == 5) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && this.tutorialController.tutorialStep == 5) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Light && this.tutorialController.tutorialStep == 5) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && this.tutorialController.tutorialStep == 12) || (this.tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && this.tutorialController.tutorialStep == 7))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Trims the path back from its end. Tapping the first card clears everything, tapping the last
    /// removes only that card, and tapping a middle card keeps it and removes everything after it.
    /// Example: five selected and index 2 tapped gives stopAt 3, so indices 4 and 3 go and 0 to 2
    /// remain. Highlights drop first; after 0.21 s each card's effects are undone from the tail
    /// down.
    /// </summary>
    public IEnumerator CoDeselectCard(Card cardToDeselect)
    {
        // Removing from the first card empties the path, so the player's own selection is cleared
        // too.
        if (GameController.Instance.selectedCards.IndexOf(cardToDeselect) == 0)
        {
            if (GameController.Instance.cardPlayer.cardState.isSelected)
            {
                GameController.Instance.cardPlayer.cardState.isSelected = false;
            }
            if (GameController.Instance.selectedCards.Count > 1)
            {
                this.previewUIController.RemoveAllPreviewHighlights(null);
            }
        }
        int stopAt = GameController.Instance.selectedCards.IndexOf(cardToDeselect);
        if (GameController.Instance.selectedCards.Count - 1 != stopAt && stopAt != 0)
        {
            stopAt++;
        }
        int amountOfDeselectedCards = 0;
        for (int j = GameController.Instance.selectedCards.Count - 1; j >= stopAt; j--)
        {
            GameController.Instance.selectedCards[j].ToggleHighlight(false);
            amountOfDeselectedCards++;
        }
        // The player highlight goes when fewer than two cards will remain, matching the rule in
        // CoAddCardToSeletedCards.
        if (GameController.Instance.selectedCards.Count - amountOfDeselectedCards < 2 && GameController.Instance.cardPlayer.cardState.isHighlighted)
        {
            GameController.Instance.cardPlayer.ToggleHighlight(false);
        }
        // The path UI is reset only when every selected card is being removed.
        if (GameController.Instance.selectedCards.Count == amountOfDeselectedCards)
        {
            this.pathUIController.ResetPath();
        }
        yield return new WaitForSeconds(0.21f);
        // Runs from the tail so that multiplierList pops line up with selectedCards.
        // CoRemoveCardFromSelectedCards removes its card before its first yield, so after each
        // iteration index i-1 is the new last element.
        for (int i = GameController.Instance.selectedCards.Count - 1; i >= stopAt; i--)
        {
            AudioController.Play("cardSelection");
            GameController.Instance.selectedCards[i].cardState.isSelected = false;
            GameController.Instance.selectedCards[i].cardState.isFreeSneak = false;
            // Climbing-glove cards never triggered the effects in PreviewForCard, so none are
            // undone for them.
            if (!GameController.Instance.selectedCards[i].cardState.hasClimbingGloves)
            {
                if (GameController.Instance.selectedCards[i].cardState.canIlluminate && GameController.Instance.selectedCards[i].cardState.isIlluminated && !GameController.Instance.selectedCards[i].cardState.exstinctByWaterArrow)
                {
                    GameController.Instance.selectedCards[i].cardUI.ToggleCardUIForIlluminatingCard(true);
                }
                // Lookers that turned because of this card, tracked by its ID, are told to update
                // their sight direction.
                Card[,] array = GameController.Instance.cards;
                int length = array.GetLength(0);
                int length2 = array.GetLength(1);
                for (int k = 0; k < length; k++)
                {
                    for (int j = 0; j < length2; j++)
                    {
                        if (array[k, j] != GameController.Instance.empty && array[k, j].GetComponent<TurningBehavior>())
                        {
                            TurningBehavior component = array[k, j].GetComponent<TurningBehavior>();
                            if (component.LookingDirChangedByCards.Contains(GameController.Instance.selectedCards[i].cardState.ID))
                            {
                                base.StartCoroutine(component.CoUpdateSightDirAfterDeselect(GameController.Instance.selectedCards[i], GameController.Instance.selectedCards[i].cardState.canIlluminate));
                            }
                        }
                    }
                }
                // Alerts raised by this card are withdrawn from every alerting card on the grid.
                Card[,] array2 = GameController.Instance.cards;
                int length3 = array2.GetLength(0);
                int length4 = array2.GetLength(1);
                for (int k = 0; k < length3; k++)
                {
                    for (int j = 0; j < length4; j++)
                    {
                        if (array2[k, j] != GameController.Instance.empty && array2[k, j].GetComponent<AlertBehavior>())
                        {
                            AlertBehavior component2 = array2[k, j].GetComponent<AlertBehavior>();
                            if (component2.alertValueRaisedByCard.Contains(GameController.Instance.selectedCards[i].cardState.ID))
                            {
                                component2.RemoveAlertFromCard(GameController.Instance.selectedCards[i]);
                            }
                        }
                    }
                }
                // A card that alerted from a front approach drops that state and restores its
                // animation.
                if (GameController.Instance.selectedCards[i].GetComponent<AlertBehavior>() && GameController.Instance.selectedCards[i].cardState.hasAlarmedFromFrontApproach)
                {
                    GameController.Instance.selectedCards[i].cardState.hasAlarmedFromFrontApproach = false;
                    base.StartCoroutine(GameController.Instance.selectedCards[i].cardUI.cardAnimationController.CoRestoreAnimation(GameController.Instance.selectedCards[i].cardState.isIlluminated, false));
                }
                // Reverses the visibility and illumination checks from PreviewForCard, again
                // skipping cards that are still selected.
                if (GameController.Instance.selectedCards[i].cardState.canLook)
                {
                    foreach (int key in GameController.Instance.selectedCards[i].cardState.lookingAtCards)
                    {
                        if (!GameController.Instance.cardIDManager.GetCardByID(key).cardState.isSelected)
                        {
                            GameController.Instance.cardIDManager.GetCardByID(key).visibilityController.UpdateVisibility();
                        }
                    }
                }
                if (GameController.Instance.selectedCards[i].cardState.canIlluminate)
                {
                    foreach (int key2 in GameController.Instance.selectedCards[i].cardState.illuminatingCards)
                    {
                        if (!GameController.Instance.cardIDManager.GetCardByID(key2).cardState.isSelected)
                        {
                            GameController.Instance.cardIDManager.GetCardByID(key2).illuminationController.UpdateIllumination();
                        }
                    }
                }
                // Undoes the DebuffGuards applied when the dog card was selected.
                if (GameController.Instance.selectedCards[i].cardType == Card.CardType.Dog)
                {
                    GameController.Instance.selectedCards[i].GetComponent<DogBehavior>().BuffGuards();
                }
                // A light trap that has alarmed cards gets 0.5 s after deactivation before the
                // next card is processed; other traps continue at once.
                if (GameController.Instance.selectedCards[i].cardState.isTrap)
                {
                    TrapBehavior trap = GameController.Instance.selectedCards[i].GetComponent<TrapBehavior>();
                    bool delayed = false;
                    if (trap.trapType == TrapBehavior.TrapType.Light && trap.cardsAlarmedByThisTrap.Count > 0)
                    {
                        delayed = true;
                    }
                    trap.DeactivateTrap();
                    if (delayed)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }
            // Only the final removal, at stopAt, passes canUpdatePreview true, which selects a
            // different third argument for CoUpdatePreviewUI.
            bool update = false;
            if (i == stopAt)
            {
                update = true;
            }
            base.StartCoroutine(this.CoRemoveCardFromSelectedCards(GameController.Instance.selectedCards[i], GameController.Instance.selectedCards[i].cardState.canIlluminate, update));
        }
        yield return null;
    }

    /// <summary>
    /// Removes one card and rolls back its per-card state. isDelayed receives the card's
    /// canIlluminate from CoDeselectCard, and canUpdatePreview is true only for the last card of a
    /// trim.
    /// </summary>
    public IEnumerator CoRemoveCardFromSelectedCards(Card cardToRemove, bool isDelayed, bool canUpdatePreview)
    {
        GameController.Instance.selectedCards.Remove(cardToRemove);
        // An empty path also resets the sorting layers raised by MoveCardToLayer.
        if (GameController.Instance.selectedCards.Count == 0)
        {
            GameController.Instance.layerManager.ResetSortingLayers();
        }
        // Pops this card's multiplier, so the new tail is the multiplier from before the card was
        // added. With nothing left, the multiplier returns to 1, or to focusPotionValue when that
        // is positive, and lastPathDir goes back to empty.
        if (this.multiplierList.Count > 0)
        {
            this.multiplierList.Remove(this.multiplierList[this.multiplierList.Count - 1]);
        }
        if (this.multiplierList.Count > 0)
        {
            GameController.Instance.cardMultiplier = this.multiplierList[this.multiplierList.Count - 1];
        }
        else
        {
            this.lastPathDir = CardSelectionController.PathDir.empty;
            GameController.Instance.cardMultiplier = 1;
            if (GameController.Instance.focusPotionValue > 0)
            {
                GameController.Instance.cardMultiplier = GameController.Instance.focusPotionValue;
            }
        }
        GameController.Instance.uiController.UpdateMultiplierUI();
        // Clears flags set while the card was on the path, so a later selection starts fresh.
        if (cardToRemove.cardState.isCardThatCaughtThePlayer)
        {
            cardToRemove.cardState.isCardThatCaughtThePlayer = false;
        }
        if (cardToRemove.cardState.isPicklocked)
        {
            cardToRemove.cardState.isPicklocked = false;
        }
        if (cardToRemove.cardState.hasDoubleGoldValue)
        {
            cardToRemove.cardState.hasDoubleGoldValue = false;
        }
        // Gives back a silent step spent in PreviewForCard, capped at amountOfSilentSteps and only
        // while fewer cards than that remain selected. Example: 2 steps allowed, 0 left, and the
        // removal leaves 1 card; 1 < 2, so one step returns and the boots turn on.
        if (!cardToRemove.cardState.hasClimbingGloves && GameController.Instance.cardPlayer.cardState.currentSilentSteps < GameController.Instance.cardPlayer.cardState.amountOfSilentSteps && GameController.Instance.selectedCards.Count < GameController.Instance.cardPlayer.cardState.amountOfSilentSteps)
        {
            GameController.Instance.cardPlayer.cardState.currentSilentSteps++;
            if (GameController.Instance.cardPlayer.cardState.currentSilentSteps > 0)
            {
                GameController.Instance.cardPlayer.cardState.silentBootsActive = true;
            }
        }
        // Drops any pickpocket state icon from the card.
        if (cardToRemove.cardUI.stateIconList.Contains(CardUI.StateIcons.pickpocket))
        {
            cardToRemove.cardUI.RemoveStateIcon(CardUI.StateIcons.pickpocket);
        }
        // Light-source cards wait 0.25 s before the preview refresh and the value removal.
        if (isDelayed)
        {
            yield return new WaitForSeconds(0.25f);
        }
        if (canUpdatePreview)
        {
            base.StartCoroutine(this.previewUIController.CoUpdatePreviewUI(false, false, false));
        }
        else
        {
            base.StartCoroutine(this.previewUIController.CoUpdatePreviewUI(false, false, true));
        }
        // When not delayed, this runs after the rollback above, so the value is removed using the
        // multiplier from before the card was added rather than the one this card produced.
        cardToRemove.valueController.RemoveCard(GameController.Instance.cardMultiplier);
    }
}
