/*
 * Drives a trap card on the board: Setup resets it and sets its stealth value, CoActivateTrap
 * finds the cards affected by the trap's type and applies the effect, and DeactivateTrap undoes
 * it. The affected cards are stored as IDs in cardsAlarmedByThisTrap. Activation fills that list
 * and deactivation empties it, so deactivation works on whatever the last activation recorded.
 * Alarm traps alert orthogonal neighbours and Light traps illuminate them. Noise traps turn every
 * looking card on the grid toward the trap, using directions from GetNewLookingDirsForCard passed
 * to TurningBehavior.UpdateLookingDir. Timed coroutines spawn pooled particles and play sounds at
 * the same time as the effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class TrapBehavior : MonoBehaviour {
    /// <summary>
    /// Card component on the same GameObject, cached in Awake. Its grid x/y is the trap position
    /// used by every neighbour and direction check.
    /// </summary>
    Card card;

    /// <summary>
    /// Set by Setup and copied into the card's displayed value. It stays 0 for a trap type outside
    /// Setup's switch.
    /// </summary>
    public int stealthRequirement;

    /// <summary>
    /// notPlayed after Setup or DeactivateTrap, and activated once CoActivateTrap starts. disarmed
    /// is not assigned anywhere in this class.
    /// </summary>
    public TrapState trapState;
    public enum TrapState { notPlayed, activated, disarmed}

    /// <summary>
    /// Selects the branch taken in Setup, CoPlayTrapSound, CoActivateTrap and DeactivateTrap.
    /// </summary>
    public TrapType trapType;
    public enum TrapType { Alarm, Light, Noise}

    //Trap
    public List<int> cardsAlarmedByThisTrap = new List<int>();

    /// <summary>
    /// Works out which way cardToCheck must turn to face this trap. That direction is paired with
    /// each direction the card already holds, giving UpdateLookingDir one replacement candidate per
    /// held direction. Grid y grows toward "down", so a trap one row above the card (smaller y)
    /// yields up. Nothing is added when the card already looks that way or when the trap sits at an
    /// offset not tested below. An empty result means the card is left alone.
    /// </summary>
    private List<NewLookingDir> GetNewLookingDirsForCard(Card cardToCheck)
    {
        var newCardDirs = new List<NewLookingDir>();

        var lookingBehavior = cardToCheck.GetComponent<LookingBehavior>();

        // The position test repeats for each held direction, and only the paired old direction
        // differs between iterations. Example: a card holding [left, right] in the same column as
        // the trap but at larger y gets (up, left) and (up, right).
        for (int i = 0; i < lookingBehavior.currentLookingDirs.Count; i++)
        {
            // Diagonal and near-diagonal offsets within two cells. For 2-by-1 offsets the longer
            // axis decides: trap two columns left and one row off gives left, and trap one column
            // off and two rows above gives up. Exact diagonals at one or two cells resolve to up
            // or down. The offsets (+2, -2) and (-2, +2) match no case.
            if (card.y != cardToCheck.y && card.x != cardToCheck.x)
            {
                if (card.x + 1 == cardToCheck.x && card.y - 1 == cardToCheck.y)
                {
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));
                }

                if(card.x + 1 == cardToCheck.x && card.y + 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 1 == cardToCheck.x && card.y + 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 1 == cardToCheck.x && card.y - 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));

                if (card.x + 2 == cardToCheck.x && card.y - 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.left, lookingBehavior.currentLookingDirs[i]));

                if (card.x + 2 == cardToCheck.x && card.y + 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.left, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 2 == cardToCheck.x && card.y - 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.right, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 2 == cardToCheck.x && card.y + 1 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.right, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 1 == cardToCheck.x && card.y - 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));

                if (card.x + 1 == cardToCheck.x && card.y - 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 1 == cardToCheck.x && card.y + 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));

                if (card.x + 1 == cardToCheck.x && card.y + 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));

                if (card.x + 2 == cardToCheck.x && card.y + 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));

                if (card.x - 2 == cardToCheck.x && card.y - 2 == cardToCheck.y)
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));

            }

            else if (card.x == cardToCheck.x)
            {
                // Same column, at any distance: a trap at smaller y means up, otherwise down.
                if (card.y < cardToCheck.y)
                {
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));
                }
                else
                {
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));
                }
            }
            else if (card.y == cardToCheck.y)
            {
                // Same row, at any distance: a trap at smaller x means left, otherwise right.
                if (card.x < cardToCheck.x)
                {
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.left, lookingBehavior.currentLookingDirs[i]));
                }
                else
                {
                    if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
                        newCardDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.right, lookingBehavior.currentLookingDirs[i]));
                }
            }

        }
        return newCardDirs;

    }

    /// <summary>
    /// Caches the Card before Setup or any coroutine reads it.
    /// </summary>
    private void Awake()
    {
        card = GetComponent<Card>();
    }

    //Trap
    public void Setup()
    {
        // Resets all trap state so a reused card starts with no affected cards, notPlayed, and a
        // fresh stealth value.
        cardsAlarmedByThisTrap.Clear();
        stealthRequirement = 0;
        trapState = TrapState.notPlayed;

        // Each listed type sets 5, and any other type keeps the 0 set above.
        switch (trapType)
        {
            case TrapType.Alarm:
                stealthRequirement = 5;
                break;
            case TrapType.Light:
                stealthRequirement = 5;
                break;
            case TrapType.Noise:
                stealthRequirement = 5;
                break;
            default:
                break;
        }

        // The stealth requirement becomes the card's displayed value, and UpdateCardUI redraws it.
        card.cardState.currentValue = stealthRequirement;

        card.UpdateCardUI();
    }

    #region VisualEffects
    //Trap
    public IEnumerator CoDisplayDebris()
    {
        // After 0.1 s, shakes the game anchor and scatters glass debris below the trap card.
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(UIUtility.CoShake(10.0f, 0.2f, GameController.Instance.GameAnchor.gameObject));


        // One sort layer is fetched per burst, so all pieces of the burst are ordered relative to
        // it.
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        // Random.Range with ints excludes the upper bound, so 4 to 9 pieces spawn.
        var rand = UnityEngine.Random.Range(4, 10);
        for (var i = 0; i < rand; i++)
        {
            // Pieces come from the shared "Pool" pool and are parented under CardsAnchor, in the
            // cards' hierarchy.
            var debris = PoolManager.Pools["Pool"].Spawn("glas").GetComponent<Debris>();

            debris.transform.parent = GameController.Instance.CardsAnchor;

            // x is random within 50 units either side of the card's centre, and y is fixed 130
            // units below it.
            debris.transform.position = new Vector3(UnityEngine.Random.Range((card.transform.position.x - 50), (card.transform.position.x + 50)), card.transform.position.y - 130, 0);

            // Each piece gets its own order above layer + 50, with its shadow one step under it.
            // For example, layer 10 and i = 2 gives sprite 62 and shadow 61.
            debris.sprite.SortingOrder = layer + 50 + i;
            debris.shadow.SortingOrder = (layer + 50 + i) - 1;
        }
    }

    //Trap
    public IEnumerator CoDisplayFlys()
    {
        // The 0.3 s delay matches the Noise sound in CoPlayTrapSound. The flies appear 50 units
        // below the trap card at layer + 51.
        yield return new WaitForSeconds(0.3f);
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        var flyPart = PoolManager.Pools["Pool"].Spawn("FlyParticle").GetComponent<SortingLayerExposed>();

        flyPart.transform.parent = GameController.Instance.CardsAnchor;
        flyPart.transform.position = new Vector3(card.transform.position.x, card.transform.position.y - 50, 0);

        flyPart.UpdateOrder(layer + 51);
    }

    //Trap
    public IEnumerator CoDisplayAlert(Card cardToAlert)
    {
        // The alert particle is placed on the alerted card, not the trap, after the same 0.3 s
        // delay as the Alarm sound.
        yield return new WaitForSeconds(0.3f);
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        var part = PoolManager.Pools["Pool"].Spawn("AlertParticle").GetComponent<AlertParticleController>();

        part.transform.parent = GameController.Instance.CardsAnchor;
        part.transform.position = cardToAlert.transform.position;

        part.Display(layer + 51);
    }

    //Trap
    public IEnumerator CoDisplayFireTrap()
    {
        // The 0.35 s delay matches the Light sound. The particle sits 60 units above the trap
        // card.
        yield return new WaitForSeconds(0.35f);
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        var part = PoolManager.Pools["Pool"].Spawn("FireTrapParticle").GetComponent<FireTrapParticleController>();

        part.transform.parent = GameController.Instance.CardsAnchor;
        part.transform.position = new Vector3(card.transform.position.x, card.transform.position.y + 60, 0);

        part.Display(layer + 51);
    }

    //Trap
    public IEnumerator CoDisplayLittleFire(Card cardToDisplayAt)
    {
        // Started for each lit card after CoActivateTrap's 0.5 s wait, so it shows about 0.85 s
        // after activation.
        yield return new WaitForSeconds(0.35f);
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer();

        var part = PoolManager.Pools["Pool"].Spawn("LittleFireParticle").GetComponent<SortingLayerExposed>();

        part.transform.parent = GameController.Instance.CardsAnchor;
        part.transform.position = cardToDisplayAt.transform.position;

        part.UpdateOrder(layer + 51);
    }

    //Trap
    public IEnumerator CoPlayTrapSound()
    {
        // Each delay lines up with the particle of the same trap type, so sound and visual start
        // together. An unlisted type plays nothing.
        switch (trapType)
        {
            case TrapType.Alarm:
                yield return new WaitForSeconds(0.3f);
                AudioController.Play("AlarmTrap");
                break;

            case TrapType.Noise:
                yield return new WaitForSeconds(0.3f);
                AudioController.Play("NoiseTrap");
                break;

            case TrapType.Light:
                yield return new WaitForSeconds(0.35f);
                AudioController.Play("LightTrap");
                break;

            default:
                break;
        }
    }
    #endregion
    #region Activation
    //Trap
    public IEnumerator CoActivateTrap()
    {
        // Static mode, a stored ObscuredPrefs flag, shows a static trap image instead of the
        // activated animation. DeactivateTrap makes the same choice.
        if (ObscuredPrefs.GetBool("staticMode"))
        {
            card.cardUI.ToggleStaticTrap(true);
        }


        else
           StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.activated, card.cardState.isIlluminated));

        // Everything up to the first yield runs in the frame the coroutine is started. Alarm and
        // Noise have no yield, so their whole effect applies in that frame.
        trapState = TrapState.activated;

        StartCoroutine(CoDisplayDebris());

        // Cleared before refilling, so IDs from an earlier activation do not carry over.
        cardsAlarmedByThisTrap.Clear();

        StartCoroutine(CoPlayTrapSound());

        switch (trapType)
        {
            case TrapType.Alarm:
                // Alarm: each in-bounds orthogonal neighbour is affected unless it is selected, is
                // the player card, or is a Hide card. Diagonals are not checked.
                if (card.x + 1 < GameController.Instance.width)
                {
                    if (!GameController.Instance.cards[card.x + 1, card.y].cardState.isSelected && GameController.Instance.cards[card.x + 1, card.y] != GameController.Instance.cardPlayer &&
                    GameController.Instance.cards[card.x + 1, card.y].cardType != Card.CardType.Hide)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x + 1, card.y].cardState.ID);
                    }
                }

                if (card.x - 1 >= 0)
                {
                    if (!GameController.Instance.cards[card.x - 1, card.y].cardState.isSelected && GameController.Instance.cards[card.x - 1, card.y] != GameController.Instance.cardPlayer &&
                        GameController.Instance.cards[card.x - 1, card.y].cardType != Card.CardType.Hide)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x - 1, card.y].cardState.ID);
                    }
                }
                if (card.y + 1 < GameController.Instance.height)
                {

                    if (!GameController.Instance.cards[card.x, card.y + 1].cardState.isSelected && GameController.Instance.cards[card.x, card.y + 1] != GameController.Instance.cardPlayer &&
                        GameController.Instance.cards[card.x, card.y + 1].cardType != Card.CardType.Hide)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x, card.y + 1].cardState.ID);
                    }
                }
                if (card.y - 1 >= 0)
                {
                    if (!GameController.Instance.cards[card.x, card.y - 1].cardState.isSelected && GameController.Instance.cards[card.x, card.y - 1] != GameController.Instance.cardPlayer
                        && GameController.Instance.cards[card.x, card.y - 1].cardType != Card.CardType.Hide)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x, card.y - 1].cardState.ID);
                    }
                }

                // Each alarmed card gets alert added to its value, an alert particle, the alarm
                // icon and its flag. DeactivateTrap reverses the value change, icon and flag.
                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToAlert = GameController.Instance.cardIDManager.GetCardByID(cardID);
                    cardToAlert.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert, true);
                    StartCoroutine(CoDisplayAlert(cardToAlert));
                    cardToAlert.cardUI.AddStateIcon(CardUI.StateIcons.alarmTrap);
                    cardToAlert.cardState.isAlarmTrapped = true;

                }
                    break;
            case TrapType.Light:
                // Light: the fire particle starts first. The same four neighbours are then tested,
                // but already illuminated cards are skipped instead of Hide cards.
                StartCoroutine(CoDisplayFireTrap());

                if (card.x + 1 < GameController.Instance.width)
                {

                    if (!GameController.Instance.cards[card.x + 1, card.y].cardState.isSelected && GameController.Instance.cards[card.x + 1, card.y] != GameController.Instance.cardPlayer &&
                    !GameController.Instance.cards[card.x + 1, card.y].cardState.isIlluminated)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x + 1, card.y].cardState.ID);
                    }


                }

                if (card.x - 1 >= 0)
                {
                    if (!GameController.Instance.cards[card.x - 1, card.y].cardState.isSelected && GameController.Instance.cards[card.x - 1, card.y] != GameController.Instance.cardPlayer &&
                        !GameController.Instance.cards[card.x - 1, card.y].cardState.isIlluminated)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x - 1, card.y].cardState.ID);
                    }

                }
                if (card.y + 1 < GameController.Instance.height)
                {

                    if (!GameController.Instance.cards[card.x, card.y + 1].cardState.isSelected && GameController.Instance.cards[card.x, card.y + 1] != GameController.Instance.cardPlayer &&
                        !GameController.Instance.cards[card.x, card.y + 1].cardState.isIlluminated)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x, card.y + 1].cardState.ID);
                    }
                }
                if (card.y - 1 >= 0)
                {
                    if (!GameController.Instance.cards[card.x, card.y - 1].cardState.isSelected && GameController.Instance.cards[card.x, card.y - 1] != GameController.Instance.cardPlayer
                        && !GameController.Instance.cards[card.x, card.y - 1].cardState.isIlluminated)
                    {
                        cardsAlarmedByThisTrap.Add(GameController.Instance.cards[card.x, card.y - 1].cardState.ID);
                    }
                }

                // Waits 0.5 s so the fire particle plays before the neighbours light up. IDs are
                // resolved to cards only after the wait.
                yield return new WaitForSeconds(0.5f);

                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToAlert = GameController.Instance.cardIDManager.GetCardByID(cardID);
                    StartCoroutine(CoDisplayLittleFire(cardToAlert));
                    Debug.Log("light Card: " + cardID);


                    cardToAlert.cardState.isLightTrapped = true;
                    // Illumination is switched on through each card's illuminationController, and
                    // DeactivateTrap switches it off for the same IDs.
                    StartCoroutine(cardToAlert.illuminationController.CoToggleIllumination(true));


                }

                        break;
            case TrapType.Noise:
                // Noise: scans the whole grid, not just neighbours, taking every non-empty card
                // that can look and is not selected.
                StartCoroutine(CoDisplayFlys());
                var cardGrid = GameController.Instance.cards;
                var columnSize = cardGrid.GetLength(0);
                var rowSize = cardGrid.GetLength(1);
                for (var col = 0; col < columnSize; col++)
                {
                    for (var row = 0; row < rowSize; row++)
                    {
                        var cardToCheck = cardGrid[col, row];
                        // Comparing with GameController.Instance.empty skips slots that hold the
                        // shared empty card.
                        if (cardToCheck != GameController.Instance.empty && cardToCheck.cardState.canLook && !cardToCheck.cardState.isSelected)
                        {
                            cardsAlarmedByThisTrap.Add(cardToCheck.cardState.ID);
                        }
                    }
                }


                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToTurn = GameController.Instance.cardIDManager.GetCardByID(cardID);

                    // Only cards that get a new direction are turned and marked. DeactivateTrap
                    // still runs its cleanup on every listed ID, turned or not. The trap card, not
                    // a selected card, is passed to UpdateLookingDir, so the trap's ID is what
                    // TurningBehavior records for restoring the old directions.
                    if (GetNewLookingDirsForCard(cardToTurn).Count > 0)
                    {
                        cardToTurn.GetComponent<TurningBehavior>().UpdateLookingDir(card, GetNewLookingDirsForCard(cardToTurn));

                        // A purple question-mark floater appears 185 units above the turned card,
                        // tagged with its ID.
                        GameController.Instance.floaterManager.AddFloater("?", "purple", "black", new Vector3(cardToTurn.transform.position.x,
                                                                                    cardToTurn.transform.position.y + 185,
                                                                                     0), cardToTurn.cardState.ID);
                        cardToTurn.cardUI.AddStateIcon(CardUI.StateIcons.noiseTrap);
                        cardToTurn.cardState.isNoiseTrapped = true;
                    }
                }

                        break;
            default:
                break;
        }
    }

    //Trap
    public void DeactivateTrap()
    {
        // Undoes CoActivateTrap for the recorded IDs and empties the list. With an empty list it
        // only resets the visuals and the state.
        if (ObscuredPrefs.GetBool("staticMode"))
        {
            card.cardUI.ToggleStaticTrap(false);
        }
        else
            StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated));

        // Returns the trap to notPlayed from either activated or disarmed.
        if (trapState != TrapState.notPlayed)
            trapState = TrapState.notPlayed;

        switch (trapType)
        {
            case TrapType.Alarm:
                // Alert is removed by calling the same alert update with false.
                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToAlert = GameController.Instance.cardIDManager.GetCardByID(cardID);
                    cardToAlert.valueController.UpdateCardValue(CardValueController.ValueUpdateType.alert,false);
                    cardToAlert.cardUI.RemoveStateIcon(CardUI.StateIcons.alarmTrap);
                    cardToAlert.cardState.isAlarmTrapped = false;
                }

                cardsAlarmedByThisTrap.Clear();

                break;
            case TrapType.Light:
                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToAlert = GameController.Instance.cardIDManager.GetCardByID(cardID);
                    cardToAlert.cardUI.RemoveStateIcon(CardUI.StateIcons.lightTrap);
                    cardToAlert.cardState.isLightTrapped = false;
                    // Turns off the illumination that activation switched on for each recorded
                    // card.
                    StartCoroutine(cardToAlert.illuminationController.CoToggleIllumination(false));
                }

                cardsAlarmedByThisTrap.Clear();

                break;
            case TrapType.Noise:
                // Directions turned by a Noise trap are not restored here.
                // TurningBehavior.CoUpdateSightDirAfterDeselect can restore them from its stored
                // history when given the trap card.
                foreach (var cardID in cardsAlarmedByThisTrap)
                {
                    var cardToTurn = GameController.Instance.cardIDManager.GetCardByID(cardID);
                    cardToTurn.cardUI.RemoveStateIcon(CardUI.StateIcons.noiseTrap);
                    cardToTurn.cardState.isNoiseTrapped = false;
                }
                cardsAlarmedByThisTrap.Clear();
                break;
            default:
                break;
        }
    }
    #endregion
}




/// <summary>
/// Pairs a direction to turn to with the held direction it would replace. UpdateLookingDir keeps
/// only pairs whose old direction is still held.
/// </summary>
public class NewLookingDir {
    public LookingBehavior.LookingDir newLookingDir;
    public LookingBehavior.LookingDir oldLookingDir;

    public NewLookingDir(LookingBehavior.LookingDir newDir, LookingBehavior.LookingDir oldDir)
    {
        newLookingDir = newDir;
        oldLookingDir = oldDir;
    }
}
