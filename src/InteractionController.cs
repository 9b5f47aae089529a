/*
 * Turns taps, long presses, drags and finger up/down events on cards into game actions: building a
 * chain of selected cards outward from the player card, deselecting, scoring, showing tooltips and
 * using ability cards from the slots. Taps and long presses check grid adjacency and the tutorial
 * gates, then hand the work to the selection, ability and score coroutines.
 * GameController.Instance.canTap acts as a shared lock: each handler clears it before starting
 * work and sets it back on every path that starts nothing. fingerIsDown and tooltipUsed link a
 * finger-down to the delayed icon coroutines, to the long press that follows, and to the tap that
 * should then be ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using Holoville.HOTween;

/// <summary>
/// Methods named On followed by a gesture or finger event receive the input messages. The other
/// components it needs are read from this same GameObject in Awake.
/// </summary>
public class InteractionController : MonoBehaviour {

    /// <summary>
    /// True until a dragged card first crosses the slot line during the current drag. While it
    /// stays true, the card can only move up and down in its column.
    /// </summary>
    private bool firstDrag = true;

    private CardSelectionController cardSelectionController;

    [HideInInspector]
    public AbilityController abilityController;

    private AbilityPreviewUIController abilityPreviewController;

    private TutorialController tutorialController;

    private PreviewUIController previewUIController;

    /// <summary>
    /// Card picked up in the Started phase of OnDrag and moved during Updated and Ended.
    /// MoveCardToOrgPosition tweens this field rather than its own argument.
    /// </summary>
    private Card draggedCard;
    private Card cardDroppedOn;

    /// <summary>
    /// Public and not set anywhere in this class, so it has to be assigned before any drag or icon
    /// code runs, since that code converts screen positions with it.
    /// </summary>
    public Camera gameCamera;

    /// <summary>
    /// World-space gap between the card and the finger when the drag starts. Adding it each frame
    /// keeps the grab point under the finger instead of snapping the card's centre to it.
    /// </summary>
    private Vector3 offSet;

    /// <summary>
    /// canDrag lets Updated move the card and canDrop lets Ended act on it. Both are set together
    /// in Started and cleared together when the card returns or an ability is used.
    /// </summary>
    private bool canDrag;
    private bool canDrop;

    /// <summary>
    /// Set when a finger goes down on a card and cleared on finger up, on a long press and on a
    /// drag start. The delayed icon coroutines check it so that a quick tap shows no icon.
    /// </summary>
    private bool fingerIsDown;

    private GameObject currentHoverHighlight;

    private MoveIcon moveIcon;

    private Tooltip toolTipIcon;

    private GameObject shadowStepPart;

    /// <summary>
    /// Type of the card pressed in OnFingerDown, stored so the long-press handler can look up that
    /// card's description text.
    /// </summary>
    private Card.CardType toolTipCardType;

    /// <summary>
    /// Pooled text bubble currently shown. OnFingerUp and a drag start remove it and null the
    /// reference.
    /// </summary>
    private TextBubble toolTipBubble;

    /// <summary>
    /// Set whenever a press-and-hold shows an icon or bubble. The next OnTap sees it set, skips all
    /// tap handling, and clears it, so lifting the finger after a hold does not also select a card.
    /// </summary>
    private bool tooltipUsed;

    /// <summary>
    /// Every controller is fetched from this GameObject. Any that is missing stays null and causes
    /// errors later, in the first handler that uses it.
    /// </summary>
    void Awake () {
        cardSelectionController = GetComponent<CardSelectionController> ();
        abilityController = GetComponent<AbilityController> ();
        abilityPreviewController = GetComponent<AbilityPreviewUIController> ();
        tutorialController = GetComponent<TutorialController> ();
        previewUIController = GetComponent<PreviewUIController> ();
    }

    /// <summary>
    /// Puts the player card in front of the selected cards to form the full path. Reports whether
    /// second is next to first in that path: the entry just before first, or the entry just after,
    /// under the index bound on the following-entry test below. The adjacency check uses it to find
    /// diagonal steps that would cut across an existing link.
    /// </summary>
    bool CheckIfCardsAreConnected (Card first, Card second) {
        bool cardsAreConnected = false;

        // The list is a copy, so inserting the player card at index 0 leaves GameController's
        // selection untouched.
        List<Card> cardList = new List<Card> (GameController.Instance.selectedCards);
        cardList.Insert (0, GameController.Instance.cardPlayer);

        for (int i = 0; i < cardList.Count; i++) {

            if (cardList[i] == first) {

                // The following entry is tested only when i + 1 is below Count - 1. Example: path
                // [player, A, B], first A at i=1: i+1=2 is not below 2, so B is not compared here.
                if (i + 1 < cardList.Count - 1 && cardList[i + 1] == second) {
                    cardsAreConnected = true;
                }

                // The preceding entry is tested whenever one exists, so the player card at index 0
                // is compared only with its follower.
                if (i - 1 >= 0 && cardList[i - 1] == second) {
                    cardsAreConnected = true;
                }
            }

        }

        return cardsAreConnected;
    }

    /// <summary>
    /// Returns true when selectedCard is one of the eight grid neighbours of lastCard in cards[x,
    /// y], where y - 1 is the row above. Each direction is bounds-checked against width and height
    /// first. A diagonal neighbour counts only if the two orthogonal cards sharing that corner are
    /// not consecutive in the path. Example: lastCard (2,2) and selected (3,1) are refused when
    /// cards[2,1] and cards[3,2] are linked, because the new step would cross that link.
    /// </summary>
    bool CheckIfSelectedCardIsNextToLastCard (Card selectedCard, Card lastCard) {

        bool connected = false;

        //Card above last card
        if (lastCard.y - 1 >= 0) {
            if (GameController.Instance.cards[lastCard.x, lastCard.y - 1] == selectedCard) {
                connected = true;
            }
        }


        //Card above and to the right
        if (lastCard.y - 1 >= 0 && lastCard.x + 1 < GameController.Instance.width) {

            Card cardToTheAbove = GameController.Instance.cards[lastCard.x, lastCard.y - 1];

            Card cardToTheRight = GameController.Instance.cards[lastCard.x + 1, lastCard.y];

            // Diagonal up-right: allowed only when the cards above and to the right of lastCard
            // are not linked in the path.
            if (GameController.Instance.cards[lastCard.x + 1, lastCard.y - 1] == selectedCard && !CheckIfCardsAreConnected (cardToTheAbove, cardToTheRight)) {
                connected = true;
            }

        }

        //Card to the right of last card
        if (lastCard.x + 1 < GameController.Instance.width) {
            if (GameController.Instance.cards[lastCard.x + 1, lastCard.y] == selectedCard) {
                connected = true;
            }
        }

        //Card below and to the right
        if (lastCard.y + 1 < GameController.Instance.height && lastCard.x + 1 < GameController.Instance.width) {

            Card cardToTheBelow = GameController.Instance.cards[lastCard.x, lastCard.y + 1];

            Card cardToTheRight = GameController.Instance.cards[lastCard.x + 1, lastCard.y];

            // Diagonal down-right, with the same rule, this time using the cards below and to the
            // right.
            if (GameController.Instance.cards[lastCard.x + 1, lastCard.y + 1] == selectedCard && !CheckIfCardsAreConnected (cardToTheBelow, cardToTheRight)) {
                connected = true;
            }

        }

        //Card below last card
        if (lastCard.y + 1 < GameController.Instance.height) {
            if (GameController.Instance.cards[lastCard.x, lastCard.y + 1] == selectedCard) {
                connected = true;
            }
        }

        //Card below and to the left
        if (lastCard.y + 1 < GameController.Instance.height && lastCard.x - 1 >= 0) {

            Card cardToTheBelow = GameController.Instance.cards[lastCard.x, lastCard.y + 1];

            Card cardToTheLeft = GameController.Instance.cards[lastCard.x - 1, lastCard.y];

            if (GameController.Instance.cards[lastCard.x - 1, lastCard.y + 1] == selectedCard && !CheckIfCardsAreConnected (cardToTheBelow, cardToTheLeft)) {
                connected = true;
            }

        }

        //Card to the left
        if (lastCard.x - 1 >= 0) {
            if (GameController.Instance.cards[lastCard.x - 1, lastCard.y] == selectedCard) {
                connected = true;
            }
        }

        //Card to the left and above
        if (lastCard.y - 1 >= 0 && lastCard.x - 1 >= 0) {

            Card cardToTheLeft = GameController.Instance.cards[lastCard.x - 1, lastCard.y];

            Card cardToTheTop = GameController.Instance.cards[lastCard.x, lastCard.y - 1];

            if (GameController.Instance.cards[lastCard.x - 1, lastCard.y - 1] == selectedCard && !CheckIfCardsAreConnected (cardToTheTop, cardToTheLeft)) {
                connected = true;
            }

        }

        return connected;
    }

    /// <summary>
    /// Each stage must pass in turn: the game accepts taps, the tutorial has not blocked tapping,
    /// no hold has just shown a tooltip, and the mode is not replay. Then canTap is cleared.
    /// Branches that start a selection or deselection coroutine leave it cleared. Every other
    /// branch sets it back to true before returning.
    /// </summary>
    void OnTap (TapGesture gesture) {

        if (GameController.Instance.canTap) {

            if (!tutorialController.tapBlocked) {

                if (!tooltipUsed) {

                    // In replay mode a tap does nothing, and canTap is left as it was.
                    if (ObscuredPrefs.GetString ("gameMode") != "replay") {

                        // Cleared before the tap is examined, so a second tap arriving while a
                        // coroutine from this one runs fails the canTap test above.
                        GameController.Instance.canTap = false;

                        if (gesture.Selection != null) {

                            // Only board cards can be tapped. Cards whose parent is tagged slot
                            // are handled by OnDrag instead.
                            if (gesture.Selection.tag == "card" && gesture.Selection.transform.parent.tag != "slot") {

                                Card cardSelected = gesture.Selection.GetComponent<Card>();

                                //First Card
                                if (GameController.Instance.selectedCards.Count == 0) {

                                    // A player-type card can never start a chain. The first pick
                                    // must be next to the player card itself, using the same
                                    // diagonal rule as later steps.
                                    if (cardSelected.cardType != Card.CardType.Player) {
                                        if (CheckIfSelectedCardIsNextToLastCard (cardSelected, GameController.Instance.cardPlayer)) {
                                            if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
                                                StartCoroutine (cardSelectionController.CoCheckPreviewForCard (cardSelected));
                                            }
                                            else {
                                                if (!CheckIfBlockedByTutorial(false)) {
                                                    StartCoroutine (cardSelectionController.CoCheckPreviewForCard (cardSelected));
                                                }
                                                else {
                                                    GameController.Instance.canTap = true;
                                                }
                                            }
                                        }
                                        else {

                                            GameController.Instance.canTap = true;
                                        }
                                    }
                                    else {
                                        GameController.Instance.canTap = true;
                                    }

                                }
                                //Not first card
                                else {

                                    //Card already selected
                                    if (GameController.Instance.selectedCards.Contains(cardSelected)) {

                                        if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
                                            if (ObscuredPrefs.GetString ("gameMode") == "contract") {
                                                // In contract mode, a contract whose thiefID is 1
                                                // turns tapping a selected card into a no-op. For
                                                // any other contract, the card is deselected as
                                                // usual.
                                                if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 1) {
                                                    GameController.Instance.canTap = true;
                                                } else {
                                                    StartCoroutine(cardSelectionController.CoDeselectCard(cardSelected));

                                                }
                                            }
                                            else {
                                                StartCoroutine(cardSelectionController.CoDeselectCard(cardSelected));
                                            }
                                        }
                                        else {
                                            if (!CheckIfBlockedByTutorial(false)) {
                                                StartCoroutine(cardSelectionController.CoDeselectCard(cardSelected));
                                            }
                                            else {
                                                GameController.Instance.canTap = true;
                                            }
                                        }
                                    }


                                    //Card not already selected
                                    else {

                                        // With at least one card selected, a new card must be next
                                        // to the newest one in the chain.
                                        Card lastCard = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1];


                                        if (cardSelected != GameController.Instance.cardPlayer) {

                                            if (CheckIfSelectedCardIsNextToLastCard (cardSelected, lastCard)) {

                                                // The chain cannot extend past an Exit card unless
                                                // that card's state has hasClimbingGloves.
                                                if (lastCard.cardType != Card.CardType.Exit || (lastCard.cardType == Card.CardType.Exit && lastCard.cardState.hasClimbingGloves)) {
                                                    if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {

                                                        // Outside the tutorial, a dead state blocks further
                                                        // picks only once more than one card is selected. In
                                                        // the tutorial, isDead blocks any further pick.
                                                        if (GameController.Instance.isDead && GameController.Instance.selectedCards.Count > 1) {
                                                            GameController.Instance.canTap = true;
                                                        }
                                                        else {
                                                            StartCoroutine(cardSelectionController.CoCheckPreviewForCard(cardSelected));
                                                        }
                                                    }
                                                    else {

                                                        if (!CheckIfBlockedByTutorial(false)) {

                                                            if (GameController.Instance.isDead) {
                                                                GameController.Instance.canTap = true;
                                                            }
                                                            else {
                                                                StartCoroutine(cardSelectionController.CoCheckPreviewForCard(cardSelected));
                                                            }
                                                        }
                                                        else {
                                                            GameController.Instance.canTap = true;
                                                        }
                                                    }
                                                }
                                                else {
                                                    GameController.Instance.canTap = true;
                                                }
                                            }
                                            else {
                                                GameController.Instance.canTap = true;
                                            }

                                        }

                                        //Player Card Selected
                                        else {

                                            if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
                                                if (ObscuredPrefs.GetString ("gameMode") == "contract") {
                                                    if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 1) {
                                                        GameController.Instance.canTap = true;
                                                    } else {
                                                        // Tapping the player card while a chain exists
                                                        // deselects selectedCards[0], the first card of the
                                                        // chain, under the same contract and tutorial gates
                                                        // as tapping a selected card.
                                                        StartCoroutine(cardSelectionController.CoDeselectCard(GameController.Instance.selectedCards[0]));
                                                    }
                                                }
                                                else {

                                                    StartCoroutine(cardSelectionController.CoDeselectCard(GameController.Instance.selectedCards[0]));
                                                }
                                            }
                                            else {
                                                if (!CheckIfBlockedByTutorial(false)) {
                                                    StartCoroutine(cardSelectionController.CoDeselectCard(GameController.Instance.selectedCards[0]));
                                                }
                                                else {
                                                    GameController.Instance.canTap = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                GameController.Instance.canTap = true;
                            }
                        }
                        else {
                            GameController.Instance.canTap = true;
                        }
                    }
                }
            }
        }

        // Runs whether or not the tap was handled, so a tap swallowed after a hold clears the flag
        // and the next tap is processed normally.
        if (tooltipUsed) {
            tooltipUsed = false;
        }


    }

    /// <summary>
    /// Acts only for the first finger, while the game is running and taps are allowed. Pressing the
    /// player card starts the confirm (move) icon. Pressing another card outside the tutorial
    /// records its type and starts the tooltip icon. Both icons appear only if the finger is still
    /// down after the coroutine's delay.
    /// </summary>
    void OnFingerDown (FingerDownEvent e) {

        if (!fingerIsDown) {
            if (!GameController.Instance.gameEnd) {

                if (GameController.Instance.canTap) {

                    if (e.Selection != null && e.Selection.tag == "card") {

                        // Compares GameObjects, because a gesture's Selection is the touched
                        // object, not the Card component.
                        if (e.Selection == GameController.Instance.cardPlayer.gameObject) {

                            fingerIsDown = true;
                            StartCoroutine (CoDisplayConfirmIcon (e.Position));
                        }
                        else {
                            if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
                                fingerIsDown = true;
                                // Stored now because OnLongPress builds the description from this
                                // value after the icon has been despawned.
                                toolTipCardType = e.Selection.GetComponent<Card>().cardType;
                                StartCoroutine (CoDisplayTooltipIcon (e.Position));
                            }
                        }
                    }

                }
            }
        }
    }


    /// <summary>
    /// Clears everything a press may have created: it stops the icon tweens and sounds, returns
    /// pooled icons, and fades out the bubble. The fields are nulled so the delayed coroutines and
    /// OnLongPress see that nothing is showing.
    /// </summary>
    void OnFingerUp (FingerUpEvent e) {

        fingerIsDown = false;

        if (moveIcon) {

            HOTween.Kill (moveIcon.gameObject);

            HOTween.Kill (moveIcon.dot.gameObject);

            if (AudioController.IsPlaying ("confirmIconSound")) {
                AudioController.Stop ("confirmIconSound");
            }

            // The tweens are killed before despawning so a pooled icon does not keep animating
            // after it returns to the pool. It is reparented under the pool's transform.
            PoolManager.Pools["Pool"].Despawn (moveIcon.transform, PoolManager.Pools["Pool"].transform);
            moveIcon = null;

        }

        if (toolTipIcon) {
            if (AudioController.IsPlaying ("tooltipBook")) {
                AudioController.Stop ("tooltipBook");
            }
            HOTween.Kill (toolTipIcon.gameObject);
            PoolManager.Pools["Pool"].Despawn (toolTipIcon.transform, PoolManager.Pools["Pool"].transform);
            toolTipIcon = null;
        }

        if (toolTipBubble) {
            StartCoroutine (toolTipBubble.CoRemove ());
            toolTipBubble = null;
        }


    }

    /// <summary>
    /// After 0.3 s, shows the tooltip icon only if the finger is still down and no icon exists. If
    /// an icon is still spawned from earlier, this run removes it instead. If the finger was lifted
    /// and there is no icon, nothing happens.
    /// </summary>
    IEnumerator CoDisplayTooltipIcon (Vector2 pos) {
        yield return new WaitForSeconds (0.3f);

        //Display Tooltip
        if (toolTipIcon == null && fingerIsDown) {
            // Set here so that the tap ending this hold is ignored by OnTap.
            tooltipUsed = true;

            // Screen-to-world through gameCamera. Only x and y are kept, and the icon is placed
            // 150 units above the touch so the finger does not cover it.
            Vector2 iconPosition = gameCamera.ScreenToWorldPoint (pos);

            toolTipIcon = PoolManager.Pools["Pool"].Spawn ("tooltip").GetComponent<Tooltip>();

            // Starts fully transparent, and the tween below fades alpha to 1 over 0.2 s with a
            // bounce ease. The colour is reset on each spawn because the pooled object keeps its
            // last colour.
            toolTipIcon.sprite.color = new Color (1f, 1f, 1f, 0f);

            toolTipIcon.sprite.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer ();

            toolTipIcon.transform.position = new Vector3 (iconPosition.x, iconPosition.y + 150f, 0f);

            HOTween.To (toolTipIcon.sprite, 0.2f, "color", new Color (1f, 1f, 1f, 1f), false, EaseType.EaseOutBounce, 0f);

            toolTipIcon.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);

            AudioController.Play("tooltipBook");

        }
        else if (toolTipIcon != null) {
            //Cleanup
            if (PoolManager.Pools["Pool"].IsSpawned(toolTipIcon.transform)) {
                // Despawns only if the pool still counts the icon as spawned, because OnFingerUp
                // or OnLongPress may already have returned it.
                PoolManager.Pools["Pool"].Despawn(toolTipIcon.transform);
            }

            toolTipIcon = null;

        }
        yield return null;
    }

    /// <summary>
    /// Same delayed pattern as the tooltip icon, used for the player card. It plays the confirm
    /// sound and grows the move icon's parts 200 units above the touch.
    /// </summary>
    IEnumerator CoDisplayConfirmIcon (Vector2 pos) {
        yield return new WaitForSeconds (0.3f);

        //Display Icon
        if (moveIcon == null && fingerIsDown) {
            tooltipUsed = true;

            Vector2 iconPosition = gameCamera.ScreenToWorldPoint (pos);

            moveIcon = PoolManager.Pools["Pool"].Spawn ("moveIcon").GetComponent<MoveIcon>();

            // Pooled icons keep the rotation and scale their last tweens left behind, so both are
            // reset to the starting pose before the new animation.
            moveIcon.ring.transform.localRotation = Quaternion.Euler (Vector3.zero);

            moveIcon.dot.transform.localRotation = Quaternion.Euler (Vector3.zero);

            moveIcon.ring.transform.localScale = Vector3.one;

            moveIcon.dot.transform.localScale = Vector3.one;

            // The centre starts at zero scale and grows to full size over 0.5 s, while the ring
            // and dot tween for 0.8 s.
            moveIcon.center.transform.localScale = Vector3.zero;

            moveIcon.ring.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer ();
            moveIcon.dot.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer ();
            moveIcon.center.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer ();

            moveIcon.transform.position = new Vector3 (iconPosition.x, iconPosition.y + 200f, 0f);


            AudioController.Play ("confirmIconSound");

            // The dot shrinks to 0.75 and turns -90 degrees around z, and the ring scales to
            // (0.42, 0.42, 0.55). All use EaseOutSine with no delay.
            HOTween.To (moveIcon.dot.transform, 0.8f, "localScale", new Vector3 (0.75f, 0.75f, 0.75f), false, EaseType.EaseOutSine, 0f);

            HOTween.To (moveIcon.ring.transform, 0.8f, "localScale", new Vector3 (0.42f, 0.42f, 0.55f), false, EaseType.EaseOutSine, 0f);

            HOTween.To (moveIcon.center.transform, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0f);

            HOTween.To (moveIcon.dot.transform, 0.8f, "localRotation", new Vector3 (0f, 0f, -90f), false, EaseType.EaseOutSine, 0f);

        }//Destroy the Icon
        else if (moveIcon != null) {

            //Cleanup
            if (PoolManager.Pools["Pool"].IsSpawned (moveIcon.transform)) {
                PoolManager.Pools["Pool"].Despawn (moveIcon.transform);
            }

            moveIcon = null;

        }
        yield return null;
    }

    /// <summary>
    /// A long press on the player card either shows a hint or scores the chain. A long press on
    /// another card turns the tooltip icon into a text bubble. Either path runs only while
    /// fingerIsDown is still set, which OnFingerUp and a drag start clear.
    /// </summary>
    void OnLongPress (LongPressGesture gesture) {

        if (gesture.Selection != null && gesture.Selection.tag == "card") {

            // fingerIsDown is cleared right away so OnFingerUp and the delayed icon coroutines
            // stop treating this press as active.
            if (gesture.Selection == GameController.Instance.cardPlayer.gameObject && fingerIsDown) {

                //Cleanup
                if (moveIcon != null) {
                    PoolManager.Pools["Pool"].Despawn (moveIcon.transform);
                    moveIcon = null;
                }

                //Score
                fingerIsDown = false;

                // With zero or one selected card there is nothing to score, so a text bubble
                // explains the move or, in contract mode, describes the contract's thief.
                if (GameController.Instance.selectedCards.Count <= 1) {

                    tooltipUsed = true;

                    // Parented to GameAnchor, so the bubble moves with the board.
                    toolTipBubble = PoolManager.Pools["Pool"].Spawn ("TextBubble").GetComponent<TextBubble>();
                    toolTipBubble.transform.parent = GameController.Instance.GameAnchor;


                    if (ObscuredPrefs.GetString ("gameMode") == "contract") {
                        // The text key is "contract.desc." followed by the name of the thief
                        // picked by the current contract's thiefID.
                        toolTipBubble.CreateTextBubble (LanguageManager.GetText ("contract.desc." + ThiefDataManager.Instance.thieves.thief[ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt ("currentContractID")].thiefID].name), CardUIUtility.GetColor ("black"), new Vector3 (0f, 0f, 0f));
                    }
                    else {
                        //Show move from door tooltip
                        toolTipBubble.CreateTextBubble (LanguageManager.GetText ("game.move.desc"), CardUIUtility.GetColor ("black"), new Vector3 (0f, 0f, 0f));
                    }

                }
                else {

                    if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {

                        // A shake of the game anchor (3 and 0.15 passed to CoShake) plays
                        // alongside the score coroutine, outside the tutorial only.
                        StartCoroutine (UIUtility.CoShake (3f, 0.15f, GameController.Instance.GameAnchor.gameObject));

                        StartCoroutine (GameController.Instance.CoScore ());
                    }
                    else {

                        // scoreInput true selects the set of steps where scoring is not yet
                        // allowed. After a permitted score, the multiplier lesson step 6 and
                        // HowToMove step 5 clear their bubbles.
                        if (!CheckIfBlockedByTutorial(true)) {

                            StartCoroutine (GameController.Instance.CoScore ());
                            if (tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && tutorialController.tutorialStep == 6) {
                                tutorialController.RemoveTutorialBubbles ();
                            }
                            if (tutorialController.tutorialLesson == TutorialController.TutorialLesson.HowToMove && tutorialController.tutorialStep == 5) {
                                tutorialController.RemoveTutorialBubbles ();
                                // Moves the HowToMove lesson on from step 5 to 6 once the score is
                                // accepted.
                                tutorialController.tutorialStep = 6;
                            }
                        }
                        else {
                            GameController.Instance.canTap = true;

                            // When the score is refused, canTap is restored and a tutorial bubble
                            // is shown at slot [1,1]. The pointer argument is 1 for the Hide
                            // lesson and 0 otherwise.
                            int badPointer = 0;
                            if (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Hide) {
                                badPointer = 1;
                            }

                            tutorialController.DisplayTutorialBubble (GameController.Instance.slots[1, 1].position, 10, badPointer, true);
                        }
                    }
                }
            }
            else if (gesture.Selection != GameController.Instance.cardPlayer.gameObject && fingerIsDown) {
                // A long press on any other card uses the stored card type and the icon's world
                // position for the bubble, then returns the icon to the pool.
                fingerIsDown = false;
                if (toolTipIcon != null) {
                    // Checks toolTipIcon, because the 0.3 s icon delay may not have finished when
                    // the long press fires.
                    StartCoroutine (CoDisplayToolTip (toolTipCardType, toolTipIcon.transform.position));
                }

                if (toolTipIcon) {
                    PoolManager.Pools["Pool"].Despawn (toolTipIcon.transform);
                    toolTipIcon = null;
                }

            }


        }

    }

    /// <summary>
    /// Sets tooltipUsed so the following tap is ignored, then shows the card's description bubble.
    /// It finishes in a single frame.
    /// </summary>
    IEnumerator CoDisplayToolTip (Card.CardType type, Vector3 pos) {

        tooltipUsed = true;
        toolTipBubble = PoolManager.Pools["Pool"].Spawn  ("TextBubble").GetComponent<TextBubble>();
        // Appending the enum to the string uses the member's name, so a Gold card reads the key
        // "cardDesc.Gold". The bubble sits at x 0 and 50 units above the icon.
        toolTipBubble.CreateTextBubble (LanguageManager.GetText ("cardDesc." + type), CardUIUtility.GetColor ("black"), new Vector3 (0f, pos.y + 50f, 0f));

        yield return null;
    }

    /// <summary>
    /// Returns true when the current lesson and step forbid the requested input. scoreInput true is
    /// asked before scoring, and false before a tap selects or deselects. Each lesson blocks
    /// scoring at its card-selection step and blocks tapping at its scoring step, so the learner
    /// must do the expected action.
    /// </summary>
    bool CheckIfBlockedByTutorial (bool scoreInput) {

        bool isBlocked = false;

        /*

        Tutorial Steps - Score
        Exit - 6
        Multiplier - 6
        Sneak - 3
        Hide - 3
        Light - 6
        Guards - 13
        Equipment - 8
        Gold - 6
        Chest - 9

        Tutorial Steps - Select Card - For score
        Exit - 5
        Multiplier - 4,5
        Sneak - 2
        Hide - 2
        Light - 5
        Guards - 12
        Equipment - 7
        Gold - 5
        Chest - 8
        */

        if (scoreInput) {

            // The first clause is a single && group, because && binds tighter than ||. HowToMove
            // step 5 blocks scoring only when the newest selected card is not Exit, and reading
            // that card needs at least one selection, which the long-press caller guarantees.
            if (tutorialController.tutorialLesson == TutorialController.TutorialLesson.HowToMove && tutorialController.tutorialStep == 5 && GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1].cardType != Card.CardType.Exit ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && tutorialController.tutorialStep == 4) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && tutorialController.tutorialStep == 5) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Sneak && tutorialController.tutorialStep == 2) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Hide && tutorialController.tutorialStep == 2) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Light && tutorialController.tutorialStep == 5) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && tutorialController.tutorialStep == 12) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && tutorialController.tutorialStep == 7) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Gold && tutorialController.tutorialStep == 5) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Chest && tutorialController.tutorialStep == 8)) {

                isBlocked = true;
            }


        }
        else {

            // Tap blocks, one step after each lesson's score block. Multiplier, for example,
            // blocks scoring at steps 4 and 5 and blocks tapping at step 6.
            if ((tutorialController.tutorialLesson == TutorialController.TutorialLesson.HowToMove && tutorialController.tutorialStep == 6) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.multiplier && tutorialController.tutorialStep == 6) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Sneak && tutorialController.tutorialStep == 3) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Hide && tutorialController.tutorialStep == 3) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Light && tutorialController.tutorialStep == 6) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Guards && tutorialController.tutorialStep == 13) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Equipment && tutorialController.tutorialStep == 8) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Gold && tutorialController.tutorialStep == 6) ||
                (tutorialController.tutorialLesson == TutorialController.TutorialLesson.Chest && tutorialController.tutorialStep == 9)) {

                isBlocked = true;
            }



        }


        return isBlocked;
    }

    /// <summary>
    /// Local y of the line between the slot row and the grid, chosen by screen height. For example,
    /// 1920 gives 230, 2048 gives 200 (the first test sets 134, then the second overrides it), and
    /// any other height gives 134.
    /// </summary>
    public float GetCardSlotPosition () {
        float cardSlotPosition = 230f;
        // UIUtility.GetScreenHeight is called once for each test and compared with exact values,
        // so only these two heights get their own offset.
        if (UIUtility.GetScreenHeight () != 1920) {
            cardSlotPosition = 134f;
        }
        if (UIUtility.GetScreenHeight () == 2048) {
            cardSlotPosition = 200f;
        }
        return cardSlotPosition;
    }

    /// <summary>
    /// Returns a dropped slot card to its slot over about 0.5 s and locks tapping meanwhile.
    /// Callers pass draggedCard, and the tweens act on that field. On the way out it resets the
    /// three drag flags, re-enables taps and refreshes the preview UI.
    /// </summary>
    public IEnumerator MoveCardToOrgPosition (Card card) {

        GameController.Instance.canTap = false;

        // A card above the slot line, or below it but moved off x = 0, first goes back to (0, slot
        // line). That keeps the return inside the slot column instead of cutting across the grid.
        if (card.transform.localPosition.y > GetCardSlotPosition () || (card.transform.localPosition.y < GetCardSlotPosition () && card.transform.localPosition.x != 0f)) {

            HOTween.To (draggedCard.transform, 0.2f, "localPosition", new Vector3 (0f, GetCardSlotPosition (), draggedCard.transform.localPosition.z), false, EaseType.EaseInSine, 0f);

            // Waits 0.05 s longer than the 0.2 s tween so the first leg finishes before z changes
            // and the second leg starts.
            yield return new WaitForSeconds (0.25f);

            card.transform.localPosition = new Vector3 (card.transform.localPosition.x, card.transform.localPosition.y, 10f);

            AudioController.Play ("inventoryAdd");


            // z 10 is the resting depth that OnDrag also uses for a card inside its column.
            HOTween.To (draggedCard.transform, 0.2f, "localPosition", new Vector3 (0f, 0f, 10f), false, EaseType.EaseInSine, 0f);


        }
        else {
            AudioController.Play ("inventoryAdd");
            card.transform.localPosition = new Vector3 (card.transform.localPosition.x, card.transform.localPosition.y, 10f);

            HOTween.To (draggedCard.transform, 0.2f, "localPosition", new Vector3 (0f, 0f, 10f), false, EaseType.EaseInSine, 0f);
        }

        // Keeps taps locked until the final 0.2 s tween has ended.
        yield return new WaitForSeconds (0.25f);

        // Cleared here, so a later Updated or Ended phase from the same gesture does nothing.
        canDrag = false;

        canDrop = false;

        firstDrag = true;

        GameController.Instance.canTap = true;

        // CoUpdatePreviewUI receives the flags false, true, false, which rebuilds the previews
        // that the drag removed.
        StartCoroutine (previewUIController.CoUpdatePreviewUI (false, true, false));

    }


    /// <summary>
    /// Drags apply only to slot cards and only while no board cards are selected. Started grabs the
    /// card, Updated moves it (confined to its column until it crosses the slot line, then free),
    /// and Ended either uses an ability on a board card or sends the card back.
    /// </summary>
    void OnDrag (DragGesture gesture) {

        // Together with the slot-parent test, this keeps the ability drag and the card-chain
        // selection from being active at once.
        if (GameController.Instance.canTap && GameController.Instance.selectedCards.Count == 0) {

            if (!tutorialController.tapBlocked) {

                if (gesture.Phase == ContinuousGesturePhase.Started) {
                    if (gesture.Selection != null) {
                        if (gesture.Selection.tag == "card") {
                            // Starting a drag cancels any pending hold, so the confirm icon and
                            // text bubble are removed and fingerIsDown is cleared.
                            if (gesture.Selection.transform.parent.tag == "slot") {
                                fingerIsDown = false;

                                if (moveIcon) {

                                    HOTween.Kill (moveIcon.gameObject);

                                    HOTween.Kill (moveIcon.dot.gameObject);

                                    PoolManager.Pools["Pool"].Despawn (moveIcon.transform, PoolManager.Pools["Pool"].transform);
                                    moveIcon = null;
                                }

                                if (toolTipBubble) {
                                    StartCoroutine (toolTipBubble.CoRemove ());
                                    toolTipBubble = null;
                                }

                                draggedCard = gesture.Selection.GetComponent<Card>();


                                // Chest cards skip this setup, so dragging one does not set the
                                // drag flags here.
                                if (draggedCard.cardType != Card.CardType.Chest) {

                                    draggedCard.MoveCardToLayer (GameController.Instance.layerManager.GetNextHighestSortLayer ());

                                    // Measured in world space, the same space as the
                                    // ScreenToWorldPoint result it is later added to.
                                    offSet = draggedCard.transform.position - gameCamera.ScreenToWorldPoint (gesture.Position);

                                    canDrag = true;

                                    canDrop = true;

                                    firstDrag = true;
                                }

                            }
                        }
                    }

                }
                else if (gesture.Phase == ContinuousGesturePhase.Updated) {


                    // Each update lerps the card toward the finger with factor 17 × deltaTime,
                    // about 0.28 at 60 fps. The card follows smoothly instead of jumping.
                    if (canDrag) {

                        Vector3 newPos = gameCamera.ScreenToWorldPoint (gesture.Position);

                        newPos += offSet;

                        //Card is only moved in the grid not into players hand
                        if (draggedCard.transform.localPosition.y < GetCardSlotPosition () && firstDrag) {

                            //Move card
                            draggedCard.transform.position = Vector3.Lerp (draggedCard.transform.position, new Vector3 (draggedCard.transform.parent.position.x, newPos.y, draggedCard.transform.position.z), 17f * Time.deltaTime);

                            //Z position of the card stays the same as before
                            if (draggedCard.transform.localPosition.z != 10f) {

                                // z 3 marks a card that has been in free drag, so returning below
                                // the line also switches its drag visuals off before z goes back
                                // to 10.
                                if (draggedCard.transform.localPosition.z == 3f) {
                                    draggedCard.cardUI.ToggleDrag (false);
                                }

                                draggedCard.transform.localPosition = new Vector3 (draggedCard.transform.localPosition.x, draggedCard.transform.localPosition.y, 10f);
                            }

                        }
                        else {

                            //Card is moved into the players hand
                            if (firstDrag) {
                                //Remove cards effected by focus
                                previewUIController.RemoveAllPreviewHighlights (null);

                                //Remove shadow steps

                                previewUIController.RemovAllShadowSteps (false);

                                //Effect cards with highlight
                                abilityPreviewController.HighlightTargetCardsForAbility (draggedCard);


                            }

                            // Once cleared, firstDrag stays false for the rest of the drag, so the
                            // card moves freely even if it comes back below the line. The preview
                            // cleanup and target highlighting above ran only on the frame it
                            // crossed.
                            firstDrag = false;

                            //Move card freely
                            draggedCard.transform.position = Vector3.Lerp (draggedCard.transform.position, new Vector3 (newPos.x, newPos.y, draggedCard.transform.position.z), 17f * Time.deltaTime);

                            //Z position of the card stays the same as before
                            if (draggedCard.transform.localPosition.z != 3f) {
                                // Runs once per change into free drag, because z becomes 3 and the
                                // test fails on later frames. The sound therefore plays once, not
                                // every frame.
                                draggedCard.cardUI.ToggleDrag (true);
                                draggedCard.transform.localPosition = new Vector3 (draggedCard.transform.localPosition.x, draggedCard.transform.localPosition.y, 3f);
                                AudioController.Play ("inventoryRemove");
                            }

                        }


                        //Check the card that is being hovered over
                        if (GameController.Instance.selectedCards.Count == 0) {

                            //Color the ability cards
                            abilityPreviewController.HighlightAbilityCardForTarget (draggedCard, gesture.Selection);

                        }

                    }

                }
                else if (gesture.Phase == ContinuousGesturePhase.Ended) {
                    // canTap stays false on the ability branch because this method does not
                    // restore it there. On the return branch, MoveCardToOrgPosition restores it
                    // when it finishes.
                    if (canDrop) {

                        GameController.Instance.canTap = false;

                        draggedCard.cardUI.ToggleDrag (false);

                        //Drop it onto a card to use it
                        if (gesture.Selection != null && gesture.Selection.GetComponent<Card>()) {

                            // The target must be a different card, tagged card, not in a slot, and
                            // the dragged card must be of Ability class. Anything else falls back
                            // to returning the card.
                            cardDroppedOn = gesture.Selection.GetComponent<Card>();

                            //Make sure ability cards can not be used on themselves
                            if (cardDroppedOn != draggedCard && cardDroppedOn.tag == "card" && cardDroppedOn.transform.parent.tag != "slot" && draggedCard.cardClass == Card.CardClass.Ability) {
                                // The flags are reset here because the return coroutine, which
                                // would otherwise reset them, is not run on this branch.
                                canDrag = false;

                                canDrop = false;

                                firstDrag = true;

                                StartCoroutine (abilityController.CoUseAbilityCard (draggedCard, cardDroppedOn));
                            }
                            else {
                                StartCoroutine (MoveCardToOrgPosition (draggedCard));
                            }

                        }
                        else {

                            StartCoroutine (MoveCardToOrgPosition (draggedCard));
                        }

                        // Runs after either outcome so highlights set during the drag are cleared
                        // whether the ability was used or the card went back.
                        abilityPreviewController.ResetHighlights (draggedCard);
                    }
                }
            }

        }

    }

}
