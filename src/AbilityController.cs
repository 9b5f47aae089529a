/*
 * Resolves equipment cards dropped onto board cards. CoUseAbilityCard checks the target for each
 * card type, then either starts that type's coroutine or sends the card back. Most type coroutines
 * follow the same sequence: append a replay input, lock dragging, tween onto the target, take the
 * card out of the inventory, and compare its current value with the target's. They then spend or
 * shrink the card, change the target, and rebuild board state through GameController. Board,
 * stealth, gold and layer state are all shared through the GameController.Instance singleton,
 * while the gameMode string in ObscuredPrefs switches tutorial, replay and contract behaviour.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Expects InteractionController and InventoryController on the same GameObject. Every coroutine
/// below is started on this component, so deactivating its GameObject or destroying it stops any
/// effect that is still mid-animation.
/// </summary>
public class AbilityController : MonoBehaviour
{
    /// <summary>
    /// Used only to send a refused ability card back through MoveCardToOrgPosition.
    /// </summary>
    InteractionController interactionController;
    /// <summary>
    /// Takes the ability card out of the inventory before it resolves. It puts the card back when a
    /// value remainder is left, and also after a failed rope arrow in the tutorial.
    /// </summary>
    InventoryController inventoryController;

    private void Awake()
    {
        // Both lookups run once here and every coroutine reuses the cached fields, so the
        // components have to be on this GameObject when Awake runs.
        interactionController = this.GetComponent<InteractionController>();
        inventoryController = this.GetComponent<InventoryController>();
    }

    /// <summary>
    /// Appends the use of abilityCard on target to the newest turn of the current replay. It stores
    /// the card's slot in GameController.inventoryCards plus the target's board x and y. The scan
    /// keeps the last matching slot, and a card that is not found is stored as slot 0. For example,
    /// a card at inventoryCards[2] dropped on the card at (1,0) records (2, 1, 0). The turns list
    /// must hold at least one turn, because the newest is reached with Count - 1.
    /// </summary>
    void AddEquipmentReplay(Card abilityCard, Card target)
    {
        // Nothing is recorded in the tutorial or while a replay is being played back, so playback
        // does not append its own inputs to the replay it reads.
        if (ObscuredPrefs.GetString("gameMode") != "tutorial")
        {
            if (ObscuredPrefs.GetString("gameMode") != "replay")
            {
                // Callers run this before RemoveCardFromInventory, while the card still sits in
                // inventoryCards, so the scan can find its slot.
                int invIndex = 0;
                for (int i = 0; i < GameController.Instance.inventoryCards.Length; i++)
                {
                    if (GameController.Instance.inventoryCards[i] == abilityCard)
                    {
                        invIndex = i;
                    }
                }
                ReplayManager.Instance.currentReplay.turns[ReplayManager.Instance.currentReplay.turns.Count - 1].equipmentInput.Add(new ReplayEquipmentInput(invIndex, target.x, target.y));
            }
        }
    }

    /// <summary>
    /// Gives Hide cards a current value of 0, so the value test in the arrow coroutines passes for
    /// any ability value of 0 or more. Cards of other types are left as they are.
    /// </summary>
    void CheckCardWithoutValue(Card card)
    {
        if (card.cardType == Card.CardType.Hide)
        {
            card.cardState.currentValue = 0;
        }
    }

    /// <summary>
    /// Decides by ability type which targets are legal and starts that type's coroutine without
    /// waiting for it; an illegal target sends the card back. Water, rope and noise arrows,
    /// blackjack, blinding powder, both poisons and climbing gloves need a highlighted card other
    /// than the player. Cloak, shadow oil, boots and focus potion need the player card itself. The
    /// method ends one frame later, whatever the effect is still doing.
    /// </summary>
    public IEnumerator CoUseAbilityCard(Card abilityCard, Card targetCard)
    {
        switch (abilityCard.cardType)
        {
            case (Card.CardType.WaterArrow):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoWaterArrow(abilityCard, targetCard));
                }
                else
                {
                    // Refused cards go through MoveCardToOrgPosition and are neither recorded in
                    // the replay nor removed from the inventory, since both steps happen only
                    // inside the type coroutines.
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.RopeArrow):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    // In the tutorial, a rope arrow aimed at the Exit is refused and returned even
                    // when the Exit is highlighted.
                    if (ObscuredPrefs.GetString("gameMode") == "tutorial"  && targetCard.cardType == Card.CardType.Exit)
                    {
                        StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                    }
                    else
                    {
                        StartCoroutine(CoRopeArrow(abilityCard, targetCard));
                    }
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.NoiseArrow):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoNoiseArrow(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.Cloak):
                // Player-only abilities ignore the highlight flag, and any non-player target is
                // refused whether highlighted or not.
                if (targetCard == GameController.Instance.cardPlayer)
                {
                    StartCoroutine(CoCloak(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.ShadowOil):
                if (targetCard == GameController.Instance.cardPlayer)
                {
                    StartCoroutine(CoShadowOil(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.Boots):
                if (targetCard == GameController.Instance.cardPlayer)
                {
                    StartCoroutine(CoBoots(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.BlackJack):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoBlackJack(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.BlindingPowder):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoBlindingPowder(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.NumbingPoison):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoNumbingPoison(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.RagePoison):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoRagePoison(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.FocusPotion):
                if (targetCard == GameController.Instance.cardPlayer)
                {
                    StartCoroutine(CoFocusPotion(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.ClimbingGloves):
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted)
                {
                    StartCoroutine(CoClimbingGloves(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            case (Card.CardType.GuildSymbol):
                // The guild symbol also needs the target to be a Guard, Warden or Overseer; any
                // other highlighted card is refused.
                if ((targetCard != GameController.Instance.cardPlayer) && targetCard.cardState.isHighlighted && (targetCard.cardType == Card.CardType.Guard || targetCard.cardType == Card.CardType.Warden || targetCard.cardType == Card.CardType.Overseer))
                {
                    StartCoroutine(CoGuildSymbol(abilityCard, targetCard));
                }
                else
                {
                    StartCoroutine(interactionController.MoveCardToOrgPosition(abilityCard));
                }
                break;
            // Card types not listed here are neither resolved nor sent back, so the card stays
            // where it was dropped.
            default:
                break;
        }

        // The effect coroutines started above run on their own; this line only ends the
        // enumerator.
        yield return null;
    }

    /// <summary>
    /// Plays the shared feedback for a successful use. That means a shake of the game anchor, a
    /// sound named after the ability's card type, and a pooled particle at the target. Most types
    /// also get a dedicated animation from AnimationPool. Callers start this with StartCoroutine
    /// and do not wait for it, so it overlaps with the rest of the ability's sequence.
    /// </summary>
    public IEnumerator CoAbilityEffect(Card targetCard, Card abilityCard)
    {
        // Everything below starts one frame after the caller launched this coroutine.
        yield return null;

        StartCoroutine(UIUtility.CoShake(17, 0.2f, GameController.Instance.GameAnchor.gameObject));
        // The clip is looked up by the enum name, so Card.CardType.NoiseArrow plays "NoiseArrow".
        // Each ability type therefore needs a matching entry in AudioController.
        AudioController.Play(abilityCard.cardType.ToString());

        // The particle is parented to CardsAnchor so it sits among the cards. Its rotation and
        // scale are then reset in local space, so the anchor's transform does not tilt or resize
        // it.
        var part = PathologicalGames.PoolManager.Pools["Pool"].Spawn("abilityParticle").GetComponent<ParticleSystem>();
        part.transform.parent = GameController.Instance.CardsAnchor;
        part.transform.position = targetCard.transform.position;
        part.transform.localRotation = Quaternion.Euler(Vector3.zero);
        part.transform.localScale = Vector3.one;

        // In either branch, the particle sorts 50 above the next highest card layer so it draws
        // over the cards, the player included.
        if (targetCard == GameController.Instance.cardPlayer)
            part.GetComponent<Renderer>().sortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 50;
        else
            part.GetComponent<Renderer>().sortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 50;

        // Each case spawns its effect from AnimationPool at the target and runs CoDisplay on the
        // effect's own component, so the animation is owned by that object rather than by this
        // controller. Each effect gets the next highest layer plus 50, the same offset as the
        // particle.
        switch (abilityCard.cardType)
        {
            case (Card.CardType.BlackJack):
                var blackJack = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectBlackJack").GetComponent<CardEffectBlackJack>();
                blackJack.transform.parent = GameController.Instance.CardsAnchor;
                blackJack.transform.position = targetCard.transform.position;
                blackJack.StartCoroutine(blackJack.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.FocusPotion):
                var focusPotion = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectFocusPotion").GetComponent<CardEffectFocusPotion>();
                focusPotion.transform.parent = GameController.Instance.CardsAnchor;
                focusPotion.transform.position = targetCard.transform.position;
                focusPotion.StartCoroutine(focusPotion.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.GuildSymbol):
                var guildSymbol = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectGuildSymbol").GetComponent<CardEffectGuildSymbol>();
                guildSymbol.transform.parent = GameController.Instance.CardsAnchor;
                guildSymbol.transform.position = targetCard.transform.position;
                guildSymbol.StartCoroutine(guildSymbol.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.RagePoison):
                var ragePoison = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectRagePoison").GetComponent<CardEffectRagePoison>();
                ragePoison.transform.parent = GameController.Instance.CardsAnchor;
                ragePoison.transform.position = targetCard.transform.position;
                ragePoison.StartCoroutine(ragePoison.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.Boots):
                var boots = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectBoots").GetComponent<CardEffectBoot>();
                boots.transform.parent = GameController.Instance.CardsAnchor;
                boots.transform.position = targetCard.transform.position;
                boots.StartCoroutine(boots.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.BlindingPowder):
                var blindingPowder = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectBlindingPowder").GetComponent<CardEffectBlindingPowder>();
                blindingPowder.transform.parent = GameController.Instance.CardsAnchor;
                blindingPowder.transform.position = targetCard.transform.position;
                blindingPowder.StartCoroutine(blindingPowder.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.NoiseArrow):
                var noiseArrow = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectNoiseArrow").GetComponent<CardEffectNoiseArrow>();
                noiseArrow.transform.parent = GameController.Instance.CardsAnchor;
                noiseArrow.transform.position = targetCard.transform.position;
                noiseArrow.StartCoroutine(noiseArrow.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.ClimbingGloves):
                var climbingGloves = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectGlove").GetComponent<CardEffectGlove>();
                climbingGloves.transform.parent = GameController.Instance.CardsAnchor;
                climbingGloves.transform.position = targetCard.transform.position;
                climbingGloves.StartCoroutine(climbingGloves.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.NumbingPoison):
                var numbingPoison = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectNumbing").GetComponent<CardEffectNumbing>();
                numbingPoison.transform.parent = GameController.Instance.CardsAnchor;
                numbingPoison.transform.position = targetCard.transform.position;
                numbingPoison.StartCoroutine(numbingPoison.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.Cloak):
                var cloak = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectCloak").GetComponent<CardEffectCloak>();
                cloak.transform.parent = GameController.Instance.CardsAnchor;
                cloak.transform.position = targetCard.transform.position;
                cloak.StartCoroutine(cloak.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            case (Card.CardType.RopeArrow):
                var ropeArrow = PathologicalGames.PoolManager.Pools["AnimationPool"].Spawn("CardEffectRopeArrow").GetComponent<CardEffectRopeArrow>();
                ropeArrow.transform.parent = GameController.Instance.CardsAnchor;
                ropeArrow.transform.position = targetCard.transform.position;
                ropeArrow.StartCoroutine(ropeArrow.CoDisplay(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50));
                break;
            // Water arrow and shadow oil have no case here, so they get only the shake, sound and
            // particle.
            default:
                break;
        }
    }

    /// <summary>
    /// Turns a guard, warden or overseer into a Traitor card at the same slot when the symbol's
    /// current value is at least the target's. With a symbol of 5 against a target of 3, the symbol
    /// drops to 2 and returns to the inventory. With 3 against 3 it is used up. With 2 against 3
    /// the use fails, the symbol is lost and the target is unchanged.
    /// </summary>
    public IEnumerator CoGuildSymbol(Card abilityCard, Card targetCard)
    {
        // Recorded first, while the card is still in inventoryCards, so its slot can be found.
        AddEquipmentReplay(abilityCard, targetCard);
        // Dragging is locked so the player cannot pick the card up again while it moves to the
        // target.
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        // The tween lasts 0.2 s; waiting 0.5 s lets it land before the card leaves the inventory.
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            // The effect runs alongside the rest of this coroutine and is not awaited.
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                // Equal values spend the card. It fades for 0.5 s and returns to the pool only
                // after the wait, so the fade is seen.
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                // A larger card keeps the difference, for example 5 - 3 = 2, and shows its new
                // number before going back to the inventory. The 0.5 s wait lets that return play
                // before the board changes.
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }

            //Change target card
            int tX = targetCard.x;
            // Slot and base value are saved before the target is despawned, because the
            // replacement is built from them. The Traitor takes the target's value rather than its
            // current value, so any difference in currentValue is dropped.
            int tY = targetCard.y;
            int tempValue = targetCard.cardState.value;

            //Turn off table light if target is warden
            if (targetCard.cardType == Card.CardType.Warden)
            {
                // A warden's table light at its slot is switched off before the warden is
                // replaced.
                StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(tX, tY, false, 0));
            }

            // The old card goes back to the main pool. The new card is placed at the slot position
            // and written into the cards grid before Create builds it as a Traitor with the saved
            // value.
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(targetCard.transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
            Card traitor = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
            traitor.transform.parent = GameController.Instance.CardsAnchor;
            traitor.transform.position = GameController.Instance.slots[tX, tY].position;
            traitor.x = tX;
            traitor.y = tY;
            GameController.Instance.cards[tX, tY] = traitor;
            traitor.Create("Traitor", tempValue);

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            // Every card state is cleared first and then rebuilt, so the board is recomputed from
            // the changed cards.
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            // On failure the ability is lost. A localized failure floater appears over the target,
            // then the card fades and is despawned without returning to the inventory.
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Gives a board card climbing gloves when the gloves' current value is at least the card's
    /// current value. Hide and Exit cards are first set to 0, so gloves of any value of 0 or more
    /// succeed on them. For example, gloves of 4 on a card of 1 keep 3 and go back to the
    /// inventory. Success also clears any shadow step on the target.
    /// </summary>
    public IEnumerator CoClimbingGloves(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        //Set wall values
        if (targetCard.cardType == Card.CardType.Hide || targetCard.cardType == Card.CardType.Exit)
        {
            // This overwrites the stored current value of the Hide or Exit card itself, so the 0
            // stays on that card until something recomputes it.
            targetCard.cardState.currentValue = 0;
        }

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }

            //Change target card
            targetCard.cardState.hasClimbingGloves = true;
            targetCard.cardUI.AddStateIcon(CardUI.StateIcons.glove);

            // A shadow-stepped target loses that state. Its particle goes back to the pool, and
            // the reference is cleared so the null check above skips it on any later pass.
            if (targetCard.cardState.isShadowStepped)
            {
                targetCard.cardState.isShadowStepped = false;
                if (targetCard.cardUI.shadowStepParticle)
                {
                    PathologicalGames.PoolManager.Pools["Pool"].Despawn(targetCard.cardUI.shadowStepParticle.transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
                    targetCard.cardUI.shadowStepParticle = null;
                }
            }

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Applies to the player only and has no value test, so the potion is always spent. Its current
    /// value becomes both the game's card multiplier and the stored focus potion value; a potion of
    /// 3 sets both to 3. These fields are assigned, not added to, so an earlier potion's value is
    /// replaced.
    /// </summary>
    public IEnumerator CoFocusPotion(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

        //Change target card
        GameController.Instance.cardMultiplier = abilityCard.cardState.currentValue;
        GameController.Instance.focusPotionValue = abilityCard.cardState.currentValue;
        GameController.Instance.uiController.UpdateMultiplierUI();
        // The player UI is refreshed after the multiplier UI. The potion is then despawned at
        // once, without the fade the value-tested abilities use.
        targetCard.cardPlayerUI.UpdatePlayerUI(0);

        //Despawn card
        PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }

    /// <summary>
    /// On success, raises the target's rage poison counter by one, whatever the poison's value, and
    /// recalculates the target's value. For example, poison 4 against a target of 2 keeps 2 and
    /// goes back to the inventory, while the target's ragePoisonValue goes up by 1.
    /// </summary>
    public IEnumerator CoRagePoison(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }

            //Change target card
            targetCard.cardState.ragePoisonValue += 1;
            // The recalculation runs with the true flag, while numbing poison passes false. The
            // check below reads cardState.value after this recalculation.
            targetCard.valueController.UpdateCardValue(CardValueController.ValueUpdateType.change, true);

            if (targetCard.cardState.value >= 7)
            {
                // The upgrade is reported under NumbingPoison with index 2, on each successful use
                // that leaves the value at 7 or more.
                EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.NumbingPoison, 2);
            }

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Spends the poison against the target's value like the other poisons, but sets no flag of its
    /// own. On success it only recalculates the target's value through UpdateCardValue(change,
    /// false) and rebuilds the board.
    /// </summary>
    public IEnumerator CoNumbingPoison(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }

            //Change target card
            targetCard.valueController.UpdateCardValue(CardValueController.ValueUpdateType.change, false);

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Blinds a board card whose current value is no more than the powder's. The card stops looking
    /// in any direction, its ID is removed from the lookedAtByCards list of each card it was
    /// looking at, its looking directions are cleared, and it gets the blinding icon. A blinded
    /// card has amountOfLookingDirs 0, which is what makes CoNoiseArrow pass over it.
    /// </summary>
    public IEnumerator CoBlindingPowder(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }

            //Change target card
            targetCard.cardState.amountOfLookingDirs = 0;
            var looking = targetCard.GetComponent<LookingBehavior>();

            foreach (int lCard in targetCard.cardState.lookingAtCards)
            {
                var card = GameController.Instance.cardIDManager.GetCardByID(lCard);
                // Only the watched card's side of each link is removed here, using the target's
                // ID. Each ID in lookingAtCards is expected to resolve to a card through
                // cardIDManager.
                card.cardState.lookedAtByCards.Remove(targetCard.cardState.ID);
            }

            looking.currentLookingDirs.Clear();
            targetCard.cardUI.UpdateCardLookingUI();
            targetCard.cardUI.AddStateIcon(CardUI.StateIcons.blindingPowder);

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Knocks a board card off the table when the blackjack's current value is at least the
    /// target's, with Hide and Exit counting as 0. On success it alerts watchers, lets looking
    /// cards turn, sends the target away, frees its slot, returns it to the deck, lets followers
    /// step in, moves the board and deals again. The waits add up to 2.8 s on success.
    /// </summary>
    public IEnumerator CoBlackJack(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        //Set wall values
        if (targetCard.cardType == Card.CardType.Hide || targetCard.cardType == Card.CardType.Exit)
        {
            targetCard.cardState.currentValue = 0;
        }

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                abilityCard.cardUI.FadeCardTo(0, .5f);
                yield return new WaitForSeconds(0.5f);
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                yield return new WaitForSeconds(0.5f);
            }


            //Alert cards that looked at the card
            foreach (int lCard in targetCard.cardState.lookedAtByCards)
            {

                // Each card that had the target in view is alerted about it, unless it cannot look
                // or is selected. Each ID in lookedAtByCards is expected to resolve through
                // cardIDManager.
                var card = GameController.Instance.cardIDManager.GetCardByID(lCard);
                if (card.cardState.canLook && !card.cardState.isSelected)
                {
                    card.GetComponent<AlertBehavior>().Alert(targetCard);
                }
            }

            //Turn cards with alert
            var cards = GameController.Instance.cards;
            // Next, every non-empty card on the grid that can look and is not selected reacts to
            // the target through TurningBehavior.
            var width = cards.GetLength(0);
            var height = cards.GetLength(1);
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {

                    Card card = cards[i, j];
                    if (card != GameController.Instance.empty)
                    {
                        if (card.cardState.canLook && !card.cardState.isSelected)
                        {
                            card.GetComponent<TurningBehavior>().CheckSelectedCard(targetCard);
                        }
                    }
                }
            }

            //Move card
            targetCard.cardUI.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());

            // The target is raised to the next highest sort layer so it moves over the other
            // cards. A lit target also has its table light switched off at its slot before it
            // leaves.
            if (targetCard.cardState.canIlluminate)
            {
                if (targetCard.cardState.isIlluminated)
                {
                    StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(targetCard.x, targetCard.y, false, 0f));
                }
            }

            // The tween takes the target to world point (0, 1500, 0) in 0.5 s, and the 0.8 s wait
            // lets it finish before the slot is cleared.
            HOTween.To(targetCard.transform, .5f, "position", new Vector3(0, 1500, 0), false, EaseType.EaseInOutSine, 0f);
            yield return new WaitForSeconds(.8f);

            //Get remove card
            int removedCardX = targetCard.x;
            // Slot and ID are saved because the follow check below compares against them after the
            // target has left the grid.
            int removedCardY = targetCard.y;
            int removedCardID = targetCard.cardState.ID;

            GameController.Instance.cards[removedCardX, removedCardY] = GameController.Instance.empty;

            // Chest cards go back to ChestPool; every other card goes back to Pool.
            if (targetCard.cardType == Card.CardType.Chest)
            {
                PathologicalGames.PoolManager.Pools["ChestPool"].Despawn(targetCard.transform, PathologicalGames.PoolManager.Pools["ChestPool"].transform);
            }
            else
            {
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(targetCard.transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
            }

            // The card is also handed back to the deck creator, in addition to the pool.
            GameController.Instance.deckCreator.MoveCardBackToDeck(targetCard);

            if (targetCard.cardType == Card.CardType.Guard || targetCard.cardType == Card.CardType.Warden || targetCard.cardType == Card.CardType.Dog || targetCard.cardType == Card.CardType.Owl || targetCard.cardType == Card.CardType.Overseer)
            {
                // Guards, wardens, dogs, owls and overseers count as enemies here. The upgrade is
                // reported when the count reaches exactly 3, so the fourth and later knockouts do
                // not report it again.
                GameController.Instance.amountOfBlackJackUsedOnEnemy++;

                if (GameController.Instance.amountOfBlackJackUsedOnEnemy == 3)
                {
                    EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.BlackJack, 0);
                }
            }

            //Update follow cards
            var cards2 = GameController.Instance.cards;
            // A card that can and should follow, and is not selected, starts CoFollow into the
            // freed slot. This happens only when its latest follow target is the removed card and
            // the slot still holds the empty card. The latest target is the last ID in
            // cardToFollowIDs, as appended by CoNoiseArrow, so such a card needs at least one ID
            // there. CoFollow is started, not awaited.
            var width2 = cards.GetLength(0);
            var height2 = cards.GetLength(1);
            for (int i = 0; i < width2; ++i)
            {
                for (int j = 0; j < height2; ++j)
                {

                    Card card = cards2[i, j];
                    if (card != GameController.Instance.empty)
                    {
                        if (card.cardState.canFollow && card.cardState.shouldFollow && !GameController.Instance.selectedCards.Contains(card))
                        {
                            var followBehavior = card.GetComponent<FollowBehavior>();
                            if (followBehavior.cardToFollowIDs[followBehavior.cardToFollowIDs.Count - 1] == removedCardID && GameController.Instance.cards[removedCardX, removedCardY] == GameController.Instance.empty)
                            {
                                StartCoroutine(followBehavior.CoFollow(removedCardX, removedCardY));
                            }
                        }
                    }
                }
            }

            // Followers get 0.5 s before the board is moved.
            yield return new WaitForSeconds(.5f);

            //Move GameBoard
            StartCoroutine(GameController.Instance.CoMoveGameBoard());
            // CoMoveGameBoard gets another 0.5 s before card states are wiped.
            yield return new WaitForSeconds(.5f);

            //Reset GameBoard
            var cards1 = GameController.Instance.cards;
            // Card states are cleared directly on each non-empty card. Unlike the other abilities,
            // this branch does not start CoUpdateCardStates.
            var width1 = cards.GetLength(0);
            var height1 = cards.GetLength(1);
            for (int i = 0; i < width1; ++i)
            {
                for (int j = 0; j < height1; ++j)
                {

                    Card card = cards1[i, j];
                    if (card != GameController.Instance.empty)
                    {
                        card.cardState.ClearCardState();
                    }
                }
            }

            //Draw card if not in replay mode
            if (ObscuredPrefs.GetString("gameMode") != "replay")
            {
                // Outside replay playback a new deal starts. During playback no deal starts;
                // instead the replay controller's isBlackJackDealInProgress flag is cleared.
                StartCoroutine(GameController.Instance.CoDeal(true));
            }
            else
            {
                GameController.Instance.replayController.isBlackJackDealInProgress = false;
            }
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            // A blackjack whose value is too low is lost with a floater and fade, and the target
            // stays on the board.
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);

            abilityCard.cardUI.FadeCardTo(0, .5f);
            yield return new WaitForSeconds(0.5f);
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Player-only and not value-tested, so the boots are always spent. Their current value becomes
    /// both the total and the remaining silent steps: boots of 3 give 3 of 3, and silent boots are
    /// switched on. The values are overwritten, so a second pair replaces whatever is left of the
    /// first instead of adding to it.
    /// </summary>
    public IEnumerator CoBoots(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

        //Change target card
        targetCard.cardState.amountOfSilentSteps = abilityCard.cardState.currentValue;
        targetCard.cardState.currentSilentSteps = abilityCard.cardState.currentValue;
        targetCard.cardState.silentBootsActive = true;

        //Despawn card
        PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }

    /// <summary>
    /// Adds the cloak's value to both current and total stealth. For example, stealth 15 plus a
    /// cloak of 6 gives 21, which passes the 20 needed for the cloak upgrade report. In contract
    /// mode the gain is skipped when the current contract's thief ID is 2. A contract whose thief
    /// ID is 10 also gains the same amount of gold.
    /// </summary>
    public IEnumerator CoCloak(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

        //Change target card
        if (ObscuredPrefs.GetString("gameMode") == "contract")
        {
            // The contract is looked up by the currentContractID stored in ObscuredPrefs, so that
            // ID must be a valid index into currentContracts.contracts.
            if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID != 2)
            {
                GameController.Instance.currentStealth += abilityCard.cardState.currentValue;
                GameController.Instance.stealth += abilityCard.cardState.currentValue;

                if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
                {
                    GameController.Instance.gold += abilityCard.cardState.currentValue;
                }
            }
        }
        else
        {
            // Outside contract mode, the stealth gain always applies.
            GameController.Instance.currentStealth += abilityCard.cardState.currentValue;
            GameController.Instance.stealth += abilityCard.cardState.currentValue;

            if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
            {
                GameController.Instance.gold += abilityCard.cardState.currentValue;
            }
        }

        targetCard.cardPlayerUI.UpdatePlayerUI(0);

        // These checks run in every mode, including when the gain was skipped for thief ID 2. A
        // positive total hides the player's stealth warning.
        if (GameController.Instance.stealth >= 20)
        {
            EquipmentUpgradeManager.Instance.ReportUpgradeComplete(Card.CardType.Cloak, 2);
        }

        if (GameController.Instance.stealth > 0)
        {
            targetCard.cardPlayerUI.ToggleStealthWarning(false);
        }

        //Despawn card
        PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }

    /// <summary>
    /// Trades stealth for gold: each point of the oil's value moves one point from current stealth
    /// to gold while stealth lasts. With current stealth 3 and oil 5, the loop runs five times,
    /// takes 3 stealth and gives 3 gold. With stealth 0 it gives nothing, yet the oil is still
    /// spent.
    /// </summary>
    public IEnumerator CoShadowOil(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

        //Change target card
        var abilityValue = abilityCard.cardState.currentValue;
        var gold = 0;

        // The loop keeps counting down after stealth reaches 0, so when both values are
        // non-negative, gold ends as the smaller of the two.
        while (abilityValue > 0)
        {
            if (GameController.Instance.currentStealth > 0)
            {
                GameController.Instance.currentStealth--;
                gold++;
            }
            abilityValue--;
        }

        // Total stealth is set to the reduced current stealth, so the two end equal even if they
        // differed before.
        GameController.Instance.stealth = GameController.Instance.currentStealth;
        GameController.Instance.gold += gold;

        // One diamond is spawned per gold gained, scattered within 100 units of the player on x
        // and y. Each diamond sorts one higher than the previous one, with its shadow one below
        // its sprite, so later diamonds draw over earlier ones.
        int layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        for (int i = 0; i < gold; i++)
        {
            Debris spawnDiamond = PathologicalGames.PoolManager.Pools["Pool"].Spawn("diamond").GetComponent<Debris>();
            spawnDiamond.transform.parent = GameController.Instance.CardsAnchor;
            spawnDiamond.transform.position = new Vector3(Random.Range(GameController.Instance.cardPlayer.transform.position.x - 100, GameController.Instance.cardPlayer.transform.position.x + 100), Random.Range(GameController.Instance.cardPlayer.transform.position.y - 100, GameController.Instance.cardPlayer.transform.position.y + 100), 0);
            spawnDiamond.sprite.SortingOrder = layer + 50 + i;
            spawnDiamond.shadow.SortingOrder = layer + 50 + i - 1;
        }

        targetCard.cardPlayerUI.UpdatePlayerUI(0);

        //Despawn card
        PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }

    /// <summary>
    /// Puts out a lit card whose current value is no more than the arrow's. A card that cannot
    /// illuminate makes the arrow fail and vanish. A card that can illuminate but is not lit still
    /// takes the arrow's value, and the target is left unchanged. Only Hide cards are zeroed here,
    /// through CheckCardWithoutValue; an Exit keeps its value.
    /// </summary>
    public IEnumerator CoWaterArrow(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        CheckCardWithoutValue(targetCard);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        if (targetCard.cardState.canIlluminate)
        {
            if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
            {
                StartCoroutine(CoAbilityEffect(targetCard, abilityCard));
                yield return new WaitForSeconds(.3f);

                //Specific Behavior
                if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
                {
                    // Equal values despawn the arrow at once, without the fade the other abilities
                    // use, and the waits in this coroutine are 0.3 s instead of 0.5 s.
                    PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
                }
                else
                {
                    abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                    abilityCard.cardUI.UpdateCardValue();
                    StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
                    yield return new WaitForSeconds(.3f);
                }

                //Change target card
                if (targetCard.cardState.isIlluminated)
                {
                    // Putting out the card marks it exstinctByWaterArrow with its icon,
                    // recalculates its value for the lost illumination, clears isIlluminated and
                    // refreshes visibility. The splash is then parented to the card at its centre
                    // so it moves with it.
                    targetCard.cardUI.ToggleCardUIForIlluminatingCard(false);
                    targetCard.cardState.exstinctByWaterArrow = true;
                    targetCard.cardUI.AddStateIcon(CardUI.StateIcons.exstinct);
                    targetCard.valueController.UpdateCardValue(CardValueController.ValueUpdateType.illumination, false);
                    targetCard.cardState.isIlluminated = false;
                    targetCard.visibilityController.UpdateVisibility();

                    int layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

                    waterSplashController wSA = PathologicalGames.PoolManager.Pools["Pool"].Spawn("waterSplashAnim").GetComponent<waterSplashController>();
                    wSA.transform.parent = targetCard.transform;
                    wSA.transform.localPosition = Vector3.zero;
                    wSA.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    // The splash sprite sorts 10 above the next highest layer, and its particle
                    // sorts 11, one step over the sprite.
                    wSA.sprite.SortingOrder = layer + 10;
                    wSA.anim.PlayFromFrame(1);
                    wSA.part.GetComponent<Renderer>().sortingOrder = layer + 11;
                    yield return new WaitForSeconds(.3f);
                }
            }
            else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
            {
                // A value that is too low loses the arrow with no fade and shows a failure
                // floater.
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
                GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);
                yield return new WaitForSeconds(.3f);
            }
        }
        else
        {
            // Targets that cannot illuminate fail the same way, whatever the arrow's value.
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);
            yield return new WaitForSeconds(.3f);
        }

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }

    /// <summary>
    /// Swaps the player with a board card whose current value is no more than the arrow's, with
    /// Hide and Exit counting as 0. Both cards tween to each other's slots in 0.5 s, a lit target's
    /// table light moves to the player's old slot, and only then are x, y and the cards grid
    /// swapped. For example, a player at (1,1) and a target at (2,1) end as player (2,1) and target
    /// (1,1).
    /// </summary>
    public IEnumerator CoRopeArrow(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        // Hide is zeroed here, and after the wait both Hide and Exit are zeroed again, all before
        // the value test.
        CheckCardWithoutValue(targetCard);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        //Set wall values
        if (targetCard.cardType == Card.CardType.Hide || targetCard.cardType == Card.CardType.Exit)
        {
            targetCard.cardState.currentValue = 0;
        }

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
            }
            // A single 1.6 s wait covers both the spent case and the returned-remainder case
            // before the swap starts.
            yield return new WaitForSeconds(1.6f);


            //Change target card
            int playerX = GameController.Instance.cardPlayer.x;
            int playerY = GameController.Instance.cardPlayer.y;
            int targetX = targetCard.x;
            int targetY = targetCard.y;

            AudioController.Play("inventoryAdd");

            // Both cards are lifted to the next highest sort layers so they pass over the others
            // while moving.
            targetCard.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
            GameController.Instance.cardPlayer.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());

            if (targetCard.cardState.canIlluminate)
            {
                if (targetCard.cardState.isIlluminated)
                {
                    // The target's light is switched off at its old slot before the move and
                    // switched back on at the player's old slot after it.
                    StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(targetCard.x, targetCard.y, false, 0f));
                }
            }

            HOTween.To(targetCard.transform, .5f, "position", GameController.Instance.slots[playerX, playerY].position, false, EaseType.EaseInOutSine, 0f);
            HOTween.To(GameController.Instance.cardPlayer.transform, .5f, "position", GameController.Instance.slots[targetX, targetY].position, false, EaseType.EaseInOutSine, 0f);

            yield return new WaitForSeconds(.5f);

            if (targetCard.cardState.canIlluminate)
            {
                if (targetCard.cardState.isIlluminated)
                {
                    StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(playerX, playerY, true, 0));
                }
            }

            // Coordinates and grid entries change only after the tween, so for those 0.5 s the
            // grid still holds the old positions.
            GameController.Instance.cardPlayer.x = targetX;
            GameController.Instance.cardPlayer.y = targetY;

            targetCard.x = playerX;
            targetCard.y = playerY;

            GameController.Instance.cards[playerX, playerY] = targetCard;
            GameController.Instance.cards[targetX, targetY] = GameController.Instance.cardPlayer;

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
        else
        {
            // The value test is rejected here. In the tutorial the rope arrow goes back to the
            // inventory with no floater; in other modes it is lost and a failure floater is shown.
            if (ObscuredPrefs.GetString("gameMode") == "tutorial")
            {
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
            }
            else
            {
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
                GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);
                yield return new WaitForSeconds(.3f);
            }

            //Reset GameBoard
            GameController.Instance.ClearCardStates();
            StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
        }
    }

    /// <summary>
    /// Makes looking cards next to the target turn towards it, and followers among them start
    /// following it. Hide and Exit count as 0 for the value test. After success or failure, the
    /// board is rebuilt at the end.
    /// </summary>
    public IEnumerator CoNoiseArrow(Card abilityCard, Card targetCard)
    {
        AddEquipmentReplay(abilityCard, targetCard);
        abilityCard.cardUI.ToggleDrag(false);

        //Animation
        HOTween.To(abilityCard.transform, .2f, "position", targetCard.transform.position, false, EaseType.EaseInSine, 0);
        CheckCardWithoutValue(targetCard);
        yield return new WaitForSeconds(.5f);

        //Remove ability card from inventory
        inventoryController.RemoveCardFromInventory(abilityCard);

        //Set wall values
        if (targetCard.cardType == Card.CardType.Hide || targetCard.cardType == Card.CardType.Exit)
        {
            targetCard.cardState.currentValue = 0;
        }

        if (abilityCard.cardState.currentValue >= targetCard.cardState.currentValue)
        {
            StartCoroutine(CoAbilityEffect(targetCard, abilityCard));

            //Specific Behavior
            if (abilityCard.cardState.currentValue == targetCard.cardState.currentValue)
            {
                PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            }
            else
            {
                abilityCard.cardState.currentValue -= targetCard.cardState.currentValue;
                abilityCard.cardUI.UpdateCardValue();
                StartCoroutine(inventoryController.CoAddCardToInventory(abilityCard));
            }
            yield return new WaitForSeconds(.3f);


            //Change target card
            int targetX = 0;
            int targetY = 0;

            // The four offsets are (0,-1), (1,0), (0,1) and (-1,0). Neighbours outside 0..2 on
            // either axis are skipped, which limits this search to a 3 by 3 board. A target at
            // (0,1) checks (0,0), (1,1) and (0,2), and skips (-1,1).
            for (int i = 0; i < 4; i++)
            {
                switch (i)
                {
                    case 0:
                        targetX = 0;
                        targetY = -1;
                        break;
                    case 1:
                        targetX = 1;
                        targetY = 0;
                        break;
                    case 2:
                        targetX = 0;
                        targetY = 1;
                        break;
                    case 3:
                        targetX = -1;
                        targetY = 0;
                        break;

                    default:
                        break;
                }

                if (targetCard.x + targetX < 3 && targetCard.x + targetX >= 0)
                {
                    if (targetCard.y + targetY < 3 && targetCard.y + targetY >= 0)
                    {
                        var tempCard = GameController.Instance.cards[targetCard.x + targetX, targetCard.y + targetY];
                        // Only a neighbour that can look and still has at least one looking
                        // direction reacts, so a card blinded by CoBlindingPowder is passed over.
                        if (tempCard.cardState.canLook && tempCard.cardState.amountOfLookingDirs > 0)
                        {
                            tempCard.GetComponent<LookingBehavior>().ChangeLookingDirToCard(targetCard);

                            tempCard.cardState.turnedByNoiseArrow = true;
                            tempCard.cardUI.AddStateIcon(CardUI.StateIcons.turned);

                            if (tempCard.cardState.canFollow)
                            {
                                // The target's ID is appended at the end of the follow list, which
                                // is the entry CoBlackJack compares when a followed card is
                                // knocked out.
                                tempCard.GetComponent<FollowBehavior>().cardToFollowIDs.Add(targetCard.cardState.ID);
                                tempCard.cardState.shouldFollow = true;
                                tempCard.cardUI.UpdateCardLookingUI();
                            }
                        }
                    }
                }
            }
        }
        else if (abilityCard.cardState.currentValue < targetCard.cardState.currentValue)
        {
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(abilityCard.transform);
            GameController.Instance.floaterManager.AddFloater(LanguageManager.GetText("ability.failed"), "white", "black", targetCard.transform.position, targetCard.cardState.ID);
            yield return new WaitForSeconds(.3f);
        }

        //Reset GameBoard
        GameController.Instance.ClearCardStates();
        StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
    }
}
