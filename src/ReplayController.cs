using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Holoville.HOTween;

/// <summary>
/// Plays ReplayManager.nextReplayToShow in replay mode. Each turn deals the recorded cards, then
/// uses the recorded equipment and selects the recorded path through the game's own ability and
/// selection code, and commits it with CoScore as a held thief does. GameController calls
/// CoReplayDealCards after each move and returns to the main menu at the exit. Between two inputs
/// the replay waits until the game takes input again; only then can it be paused.
/// </summary>
public class ReplayController : MonoBehaviour
{
    public bool isPaused = false;
    public bool canPause = false;
    public bool isBlackJackDealInProgress = false;

    GameController GC;
    Replay replay;
    int turn;
    int cardsDealt;

    /// <summary>
    /// Builds the board as GameController.CoStart does, with the recorded hand and thief in place
    /// of the drawn ones, then deals the first turn.
    /// </summary>
    public void StartReplay(List<ReplayCardData> cardsDealt, ReplayPlayerPosition playerPosition)
    {
        GC = GameController.Instance;
        replay = ReplayManager.Instance.nextReplayToShow;

        int index = 0;
        for (int y = 0; y < GC.height; y++)
        {
            for (int x = 0; x < GC.width; x++)
            {
                GC.cards[x, y] = GC.empty;
                GC.slots[x, y] = GC.slotTransforms[index];
                index++;
            }
        }
        GC.inventoryCards = new Card[3] { GC.empty, GC.empty, GC.empty };
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay());

        GC.inventoryController.equipmentCardsUsedString = replay.inventoryData.equipmentCardsUsedString;
        GC.inventoryController.AlignArm();
        GC.inventoryController.CreateInventory(replay.inventoryData.slot);

        Card player = PoolManager.Pools["Pool"].Spawn("cardPlayer").gameObject.GetComponent<Card>();
        player.transform.parent = GC.CardsAnchor;
        player.transform.localScale = Vector3.one;
        GC.cardPlayer = player;
        GC.cards[playerPosition.x, playerPosition.y] = player;
        player.x = playerPosition.x;
        player.y = playerPosition.y;
        player.Create("Player");
        player.MoveCardToLayer(GC.layerManager.GetNextHighestSortLayer());
        player.transform.position = new Vector3(GC.slots[player.x, player.y].position.x, GC.slots[player.x, player.y].position.y, 0f);
        player.cardPlayerUI.fadeOutSwf = true;
        player.cardPlayerUI.UpdatePlayerUI();

        turn = 0;
        StartCoroutine(CoPlayTurn(cardsDealt));
    }

    /// <summary>
    /// Called by GameController after a move that did not end the heist: the next turn.
    /// </summary>
    public IEnumerator CoReplayDealCards()
    {
        turn++;
        yield return StartCoroutine(CoPlayTurn(replay.turns[turn].cardsDealt));
    }

    IEnumerator CoPlayTurn(List<ReplayCardData> deal)
    {
        ReplayTurn t = replay.turns[turn];
        yield return StartCoroutine(CoDeal(new Queue<ReplayCardData>(deal)));

        Queue<ReplayCardData> blackJackCards = new Queue<ReplayCardData>(t.blackJackDeals);
        AbilityPreviewUIController abilityPreview = GetComponent<AbilityPreviewUIController>();
        foreach (ReplayEquipmentInput input in t.equipmentInput)
        {
            yield return StartCoroutine(CoWaitForInput());
            Card ability = GC.inventoryCards[input.invIndex];
            bool blackJack = ability.cardType == Card.CardType.BlackJack;
            isBlackJackDealInProgress = blackJack;
            // As a hand card dropped on its target: the targets are highlighted while it is dragged.
            abilityPreview.HighlightTargetCardsForAbility(ability);
            StartCoroutine(GC.interactionController.abilityController.CoUseAbilityCard(ability, GC.cards[input.x, input.y]));
            abilityPreview.ResetHighlights(ability);

            // A black jack that knocked its target out leaves the deal to the replay.
            while (isBlackJackDealInProgress && !GC.canTap)
            {
                yield return null;
            }
            if (blackJack && !isBlackJackDealInProgress)
            {
                yield return StartCoroutine(CoDeal(blackJackCards));
            }
            isBlackJackDealInProgress = false;
        }

        foreach (ReplayMoveInput move in t.moveInput)
        {
            yield return StartCoroutine(CoWaitForInput());
            StartCoroutine(GC.cardSelectionController.CoCheckPreviewForCard(GC.cards[move.x, move.y]));
        }

        yield return StartCoroutine(CoWaitForInput());
        StartCoroutine(UIUtility.CoShake(3f, 0.15f, GC.GameAnchor.gameObject));
        StartCoroutine(GC.CoScore());
    }

    /// <summary>
    /// Waits until the game takes input again and keeps that input for the replay. The viewer may
    /// pause while the step is shown; the replay goes on once the pause menu is closed.
    /// </summary>
    IEnumerator CoWaitForInput()
    {
        while (!GC.canTap)
        {
            yield return null;
        }
        GC.canTap = false;
        canPause = true;
        yield return new WaitForSeconds(0.5f);
        while (isPaused)
        {
            yield return null;
        }
        canPause = false;
        GC.canTap = false;
    }

    /// <summary>
    /// Deals the recorded cards into the empty slots in the order CoDeal fills them, with the
    /// recorded looking directions and locks in place of the drawn ones.
    /// </summary>
    IEnumerator CoDeal(Queue<ReplayCardData> deal)
    {
        GC.canTap = false;

        for (int y = GC.height - 1; y >= 0; y--)
        {
            for (int x = GC.width - 1; x >= 0; x--)
            {
                if (GC.cards[x, y] == GC.empty && deal.Count > 0)
                {
                    ReplayCardData data = deal.Dequeue();
                    Card card;
                    if (data.cardType == "Chest")
                    {
                        card = PoolManager.Pools["ChestPool"].Spawn("cardChest").gameObject.GetComponent<Card>();
                    }
                    else
                    {
                        card = PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
                    }
                    card.transform.parent = GC.CardsAnchor;
                    card.transform.localPosition = new Vector3(0, 500, 0);
                    card.transform.localScale = Vector3.one;
                    card.x = x;
                    card.y = y;
                    GC.cards[x, y] = card;
                    card.Create(data.cardType, data.value);

                    if (data.isEnemyThatCanLook == "true")
                    {
                        LookingBehavior looking = card.GetComponent<LookingBehavior>();
                        looking.currentLookingDirs.Clear();
                        foreach (string dir in data.currentLookingDirs)
                        {
                            looking.currentLookingDirs.Add((LookingBehavior.LookingDir)System.Enum.Parse(typeof(LookingBehavior.LookingDir), dir));
                        }
                        card.cardUI.UpdateCardLookingUI();
                        card.cardUI.cardAnimationController.UpdateEyes();
                    }
                    if (card.cardState.hasLock)
                    {
                        card.GetComponent<DoorBehavior>().currentLockpickDir = (DoorBehavior.LockpickDir)data.currentLockpickDir;
                        card.cardUI.UpdateCardLockpickUI();
                    }

                    card.cardUI.MoveCardToLayer(GC.layerManager.GetNextHighestSortLayer());
                    HOTween.To(card.transform, 0.35f, "position", GC.slots[x, y].position, false, EaseType.EaseOutSine, 0.0f);
                    AudioController.Play("cardSelection");
                    StartCoroutine(CardUIUtility.CoDealCard(card));

                    // The deck counter counts down from the recorded deck size; the chest and the
                    // exit are not in the deck.
                    if (card.cardType == Card.CardType.Exit)
                    {
                        StartCoroutine(GC.CoChangeTheme());
                    }
                    else if (card.cardType != Card.CardType.Chest)
                    {
                        cardsDealt++;
                    }
                    GC.uiController.UpdateDeckDisplay(Mathf.Max(0, replay.deckSize - cardsDealt));

                    yield return new WaitForSeconds(0.22f);

                    if (card.cardState.canIlluminate && card.cardState.isIlluminated)
                    {
                        StartCoroutine(GC.tableLightController.CoToggleLight(x, y, true, 0.0f));
                    }
                }
            }
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(GC.CoUpdateCardStates());
    }
}
