/*
 * Runs the vault screen, where treasure cards are dragged out of a horizontal scroll list and fed
 * into the vault. Start spawns one pooled card per stored treasure item, and OnDrag moves a card,
 * first only vertically and then freely once it crosses the slot line. On release, OnDrag either
 * returns the card through MoveCardToOrgPosition or feeds it through CoFeed. Feeding adds the
 * card's value to a saved counter, rewrites the stored treasure list from the remaining cards and
 * re-lays the list; reaching maxFeedAmount unlocks shadow oil, which stops all dragging. The flags
 * canDrag, canDrop and firstDrag are shared between the gesture handler and these coroutines,
 * which clear them once their animations end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using PathologicalGames;
using UnityEngine;

public class VaultController : MonoBehaviour
{
    public Transform feedUI;
    public Transform cardAnker;
    public tk2dTextMesh descText;
    public tk2dTextMesh amountText;
    public tk2dSlicedSprite bar;
    public Transform barUI;
    public tk2dUIItem feedButton;
    public tk2dTextMesh feedButtonText;
    public BoxCollider dropArea;
    public tk2dUIScrollableArea scrollUI;
    public Transform content;

    public GameObject vaultAnker;
    /// <summary>
    /// Set when a drag starts on a card and used by the later gesture phases and by the return
    /// animation.
    /// </summary>
    private VaultCard draggedCard;
    private VaultCard cardDroppedOn;

    public Camera gameCamera;
    /// <summary>
    /// World-space gap between the card and the pointer at drag start, so the card keeps its grip
    /// point instead of jumping under the pointer.
    /// </summary>
    private Vector3 offSet;
    /// <summary>
    /// canDrag gates the drag-update phase and canDrop gates the release phase; both are set on a
    /// card press and cleared when a return, feed or unlock finishes.
    /// </summary>
    private bool canDrag;
    private bool canDrop;
    public DragTarget currentDragTarget;
    /// <summary>
    /// Local position at drag start, which is the target a returned card slides back to.
    /// </summary>
    private float cardOrgX;
    private float cardOrgY;
    /// <summary>
    /// World y at drag start, the lowest point a card may reach while it is still in the
    /// vertical-only phase.
    /// </summary>
    private float cardOrgYGlobal;
    /// <summary>
    /// True while the card has not yet left the vertical-only phase; once false, the drop area is
    /// active and the card has been raised to a higher layer.
    /// </summary>
    private bool firstDrag = true;
    /// <summary>
    /// Feed total that unlocks shadow oil, and also the full scale of the progress bar.
    /// </summary>
    private int maxFeedAmount = 10;

    public enum DragTarget
    {
        card,
        board,
        empty
    }

    /// <summary>
    /// Restarts the layer counter and puts every list card back on layer 5, so a returned card no
    /// longer draws above its neighbours.
    /// </summary>
    void ResetSortingLayer()
    {
        layer = 25;

        for(int i = 0; i < vaultCards.Count; i++)
        {
            vaultCards[i].MoveToLayer(5);
        }
    }

    int layer = 25;
    /// <summary>
    /// Each call raises the counter by 5 and returns it; after a reset the calls give 30, 35, 40
    /// and so on.
    /// </summary>
    int GetNextHighestLayer()
    {
        layer = layer + 5;
        return layer;
    }

    List<VaultCard> vaultCards = new List<VaultCard>();

    void Awake()
    {
        // hide feed ui
        feedUI.localPosition = new Vector3(0, -UIUtility.GetScreenHeight(), 0);

        // When shadow oil was already unlocked on an earlier visit, the bar is hidden and the oil
        // card is placed on the anchor at once, with no unlock animation.
        if(ObscuredPrefs.GetBool("shadowOilActive"))
        {
            descText.SetText(LanguageManager.GetText("vault.shadowoil.desc"));
            barUI.gameObject.SetActive(false);

            ShadowOilVaultCard shadowOilCard = PathologicalGames.PoolManager.Pools["Pool"].Spawn("ShadowOilVault").gameObject.GetComponent<ShadowOilVaultCard>();
            shadowOilCard.gameObject.transform.parent = cardAnker;
            shadowOilCard.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            shadowOilCard.MoveToLayer(15);
        }
        else
        {
            descText.SetText(LanguageManager.GetText("vault.feed.desc"));
        }
    }

    // Use this for initialization
    void Start()
    {
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(250));

        // check if we have any feed cards
        if(TreasureDataManager.Instance.treasureItems.items.Count > 0)
        {
            // Cards are laid left to right from x 143 at y -217, 306 apart; for example, the third
            // card (i = 2) lands at x 755.
            int offset = 143;
            int offsetY = -217;
            for(int i = 0; i < TreasureDataManager.Instance.treasureItems.items.Count; i++)
            {
                VaultCard card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("VaultCard").gameObject.GetComponent<VaultCard>();
                card.gameObject.transform.parent = content;
                card.gameObject.transform.localPosition = new Vector3(offset, offsetY, -1f);
                card.gameObject.transform.localScale = new Vector3(0.92f, 0.92f, 0.92f);
                card.MoveToLayer(5);  
                vaultCards.Add(card);
                // The card's index and value come from the stored item at the same position, and
                // its label shows that item's quality.
                card.text.SetText(TreasureDataManager.Instance.treasureItems.items[i].itemQuality.ToString());
                card.index = i;
                card.value = TreasureDataManager.Instance.treasureItems.items[i].itemQuality;
                offset = offset + 306;
            }

            // update scroll right away
            scrollUI.CalculateContentLength(20f);
        }

        // Runs even when there are no cards, so the bar always reflects the saved counter.
        UpdateBarUI();
    }

    /// <summary>
    /// When the removed card was not the last one, the remaining cards slide onto the same 143 +
    /// 306·i grid to close the gap, and the wait lets the 0.2 s tweens finish first. Removing the
    /// last card leaves no gap, so that step is skipped.
    /// </summary>
    public IEnumerator CoUpdateScrollUI(bool isLastCard)
    {
        if(false == isLastCard)
        {
            int offset = 143;
            int offsetY = -217;
            for (int i = 0; i < vaultCards.Count; i++)
            {
                HOTween.To(vaultCards[i].transform, 0.2f, "localPosition", new Vector3(offset, offsetY, -3), false, EaseType.EaseOutSine, 0f);
                offset = offset + 306;
            }
            yield return new WaitForSeconds(0.3f);
        }
       
        // center items if we have less than 4 items
        if (vaultCards.Count < 4)
        {
            // Fewer than four cards are pulled back to x 0 on the content, and the content length
            // is recalculated only when more than two cards remain.
            HOTween.To(content.transform, 0.2f, "localPosition", new Vector3(0f, content.transform.localPosition.y, content.transform.localPosition.z), false, EaseType.EaseOutSine, 0f);
        }

        if(vaultCards.Count > 2)
            scrollUI.CalculateContentLength(20f);
    }

    /// <summary>
    /// Local y 30 is the slot line: below it a dragged card moves only vertically, and a returning
    /// card that went past it passes through this height first.
    /// </summary>
    public float GetCardSlotPosition()
    {
        float feed = 30f;
        return feed;
    }

    public IEnumerator CoFeed(VaultCard card)
    {
        // Feeding happens only while the saved counter is below the maximum; a card's whole value
        // is added, so the total can overshoot, for example 8 + 5 = 13.
        if (ObscuredPrefs.GetInt("currentFeedAmount") < maxFeedAmount)
        {
            ObscuredPrefs.SetInt("currentFeedAmount", ObscuredPrefs.GetInt("currentFeedAmount") + card.value);
            ObscuredPrefs.Save();

            // The last-card check must run before Remove, because CoUpdateScrollUI skips re-laying
            // the cards in that case.
            bool lastCard = false;
            if(vaultCards[vaultCards.Count-1] == card)
                lastCard = true;

            vaultCards.Remove(card);
            // The stored treasure list is rebuilt from the remaining cards' values in on-screen
            // order, so the saved data matches the layout on the next Start.
            TreasureDataManager.Instance.treasureItems.items.Clear();
            for(int i = 0; i < vaultCards.Count; i++)
            {
                TreasureDataManager.Instance.treasureItems.items.Add(new TreasureItem(vaultCards[i].value));
            }

            TreasureDataManager.Instance.Save();

            PathologicalGames.PoolManager.Pools["Pool"].Despawn(card.transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
            StartCoroutine(UIUtility.CoShake(10f, 0.2f, vaultAnker));
            StartCoroutine(CoUpdateScrollUI(lastCard));

            // Runs before the counter is reset below, so on an unlock the bar shows full, capped
            // at 10/10, before the animation hides it.
            UpdateBarUI();

            if (ObscuredPrefs.GetInt("currentFeedAmount") >= maxFeedAmount)
            {
                ObscuredPrefs.SetBool("shadowOilActive", true);
                ObscuredPrefs.SetInt("currentFeedAmount", 0);
                ObscuredPrefs.Save();

                StartCoroutine(CoShadowOilUnlockAnimation());
            }
            else
            {
                // Without an unlock, the flags are cleared at once; on an unlock, the animation
                // clears them when it ends.
                canDrag = false;
                canDrop = false;
                firstDrag = true;
            }
        }
        else
        {
            // At the maximum, the card is not consumed and slides back to where it started.
            StartCoroutine(MoveCardToOrgPosition(card));
        }

        yield return null;
    }

    /// <summary>
    /// Pops a new oil card from scale 0 to 1, swaps the bar for the oil text, then after a second
    /// raises it to local y 200 and drops it back to 0 with a second shake. Dragging stays off
    /// afterwards, since OnDrag checks shadowOilActive.
    /// </summary>
    IEnumerator CoShadowOilUnlockAnimation()
    {
        ShadowOilVaultCard card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("ShadowOilVault").gameObject.GetComponent<ShadowOilVaultCard>();
        card.gameObject.transform.parent = cardAnker;
        card.gameObject.transform.position = new Vector3(0f, 0f, 0f);
        card.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        card.MoveToLayer(15);

        StartCoroutine(UIUtility.CoShake(10f, 0.3f, vaultAnker));
        HOTween.To(card.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseOutBack, 0f);
        barUI.gameObject.SetActive(false);
        descText.SetText(LanguageManager.GetText("vault.shadowoil.desc"));

        yield return new WaitForSeconds(1f);

        HOTween.To(card.transform, 1f, "localPosition", new Vector3(0f, 200f, 0f), false, EaseType.EaseInOutSine, 0f);
        yield return new WaitForSeconds(1f);
        HOTween.To(card.transform, 0.2f, "localPosition", new Vector3(0f, 0f, 0f), false, EaseType.EaseInSine, 0f);
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(UIUtility.CoShake(10f, 0.3f, vaultAnker));

        yield return null;

        canDrag = false;
        canDrop = false;
        firstDrag = true;
    }

    void UpdateBarUI()
    {
        // For example, a counter of 7 gives 70 %, so the bar width is 490 of 700.
        float percentage = (((float)ObscuredPrefs.GetInt("currentFeedAmount") / (float)maxFeedAmount)*100f);

        // if not an int, round it!
        int newPercentage = Mathf.RoundToInt(percentage);

        amountText.SetText(ObscuredPrefs.GetInt("currentFeedAmount") + "/" +maxFeedAmount);   

        // A counter above the maximum, say 13, gives 130 %; it is capped to 100 % and shown as
        // 10/10 with the full width.
        if(newPercentage > 100)
        {
            newPercentage = 100;
            amountText.SetText(maxFeedAmount + "/" + maxFeedAmount); 
        }

        // bar is 700 wide
        int totalWidth = 700;
        float currentWidth = (newPercentage * totalWidth) / 100;
        
        bar.dimensions = new Vector2(currentWidth, bar.dimensions.y);
    }

    /// <summary>
    /// The original coordinates are copied into locals at entry, so the final tween still uses them
    /// if a new drag overwrites the fields during the wait.
    /// </summary>
    public IEnumerator MoveCardToOrgPosition(VaultCard card)
    {
        float orgX = cardOrgX;
        float orgY = cardOrgY;
        // A card that crossed the slot line, or that came back below it after leaving the vertical
        // phase, first moves to the slot-line height above its column, then drops into place once
        // the layers are reset. A card that only moved vertically slides straight back.
        if(card.transform.localPosition.y > GetCardSlotPosition() || (card.transform.localPosition.y < GetCardSlotPosition() && false == firstDrag))
        {
            HOTween.To(draggedCard.transform, 0.2f, "localPosition", new Vector3(cardOrgX, GetCardSlotPosition(), draggedCard.transform.localPosition.z), false, EaseType.EaseInSine, 0f);
            
            yield return new WaitForSeconds(0.25f);
            ResetSortingLayer();
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, -3);
            HOTween.To(card.transform, 0.2f, "localPosition", new Vector3(orgX, orgY, -3), false, EaseType.EaseInSine, 0f);
        }
        else
        {
            HOTween.To(draggedCard.transform, 0.2f, "localPosition", new Vector3(cardOrgX, cardOrgY, -3), false, EaseType.EaseInSine, 0f);
        }
        
        // The flags are cleared only after the 0.2 s tween has had time to end.
        yield return new WaitForSeconds(0.25f);
        
        canDrag = false;
        canDrop = false;
        firstDrag = true;
    }

    #region Dragging
    private void OnDrag(DragGesture gesture)
    {
        // While shadow oil is active, every gesture is ignored.
        if (false == ObscuredPrefs.GetBool("shadowOilActive"))
        {
            // start drag
            if (gesture.Phase == ContinuousGesturePhase.Started)
            {
                if (gesture.Selection != null)
                {
                    // Only a selection tagged "card" starts a drag; any other press leaves canDrag
                    // and canDrop false, so the later phases do nothing.
                    if (gesture.Selection.tag == "card")
                    {
                        draggedCard = gesture.Selection.GetComponent<VaultCard>();
                        offSet = draggedCard.transform.position - gameCamera.ScreenToWorldPoint(gesture.Position);
                        canDrag = true;
                        canDrop = true;
                        firstDrag = true;
                        cardOrgX = draggedCard.transform.localPosition.x;
                        cardOrgY = draggedCard.transform.localPosition.y;
                        cardOrgYGlobal = draggedCard.transform.position.y;
                        currentDragTarget = DragTarget.card;
                    }
                }
            }
            // dragging
            else if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                if (canDrag)
                {
                    Vector3 mousePos = gameCamera.ScreenToWorldPoint(gesture.Position);
                    mousePos += offSet;
                    if (currentDragTarget == DragTarget.card)
                    {
                        // In the vertical phase x stays fixed. The card follows the pointer
                        // upward, or eases back to its start height when the pointer goes lower,
                        // so it never sinks below where it began.
                        if (draggedCard.transform.localPosition.y < GetCardSlotPosition() && firstDrag)
                        {
                            // limit drag on y
                            if (mousePos.y > cardOrgYGlobal)    // allow if dragging up
                            {
                                // A lerp factor of 17·deltaTime moves the card about 0.28 of the
                                // remaining distance per frame at 60 fps, which smooths the
                                // motion.
                                draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(draggedCard.transform.position.x, mousePos.y, draggedCard.transform.position.z), 17 * Time.deltaTime);
                            }
                            else if (draggedCard.transform.position.y > cardOrgYGlobal)    // allow if dragging back down
                            {
                                draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(draggedCard.transform.position.x, cardOrgYGlobal, draggedCard.transform.position.z), 17 * Time.deltaTime);
                            }
                        }
                        else
                        {
                            // On the first frame past the slot line, the drop area is enabled and
                            // the card is raised above the others. Scrolling is locked with its
                            // velocity zeroed, so the list does not slide under the dragged card.
                            if (firstDrag)
                            {
                                dropArea.gameObject.SetActive(true);
                                draggedCard.MoveToLayer(GetNextHighestLayer());
                                scrollUI.canScroll = false;
                                scrollUI.swipeCurrVelocity = 0f;
                            }
                            // From here on the card stays in free mode, even if it is dragged back
                            // below the slot line.
                            firstDrag = false;

                            // unlimited drag
                            draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(mousePos.x, mousePos.y, draggedCard.transform.position.z), 17 * Time.deltaTime);

                            if (draggedCard.transform.localPosition.z != 3)
                            {
                                // move above everything else
                                draggedCard.transform.localPosition = new Vector3(draggedCard.transform.localPosition.x, draggedCard.transform.localPosition.y, 3);
                            }
                        }

                    }
                }
            }

            // drag end
            else if (gesture.Phase == ContinuousGesturePhase.Ended)
            {
                // Scrolling is turned back on for any release of a drag that started on a card. A
                // release over the drop area sends the card back, a release elsewhere after free
                // dragging feeds it, and a card still in the vertical phase always returns.
                if (canDrop)
                {
                    scrollUI.canScroll = true;
                    // are we dragging anything?
                    if (gesture.Selection != null && false == firstDrag)
                    {
                        // did we drop on the drop target?
                        if(gesture.Selection == dropArea.gameObject)
                        {
                            dropArea.gameObject.SetActive(false);
                            StartCoroutine(MoveCardToOrgPosition(draggedCard));
                        }
                        else    // we dropped somewhere else, feed the card
                        {
                            dropArea.gameObject.SetActive(false);
                            StartCoroutine(CoFeed(draggedCard));
                        }
                    }
                    else
                    {
                        dropArea.gameObject.SetActive(false);
                        StartCoroutine(MoveCardToOrgPosition(draggedCard));
                    }
                }
                // Cleared on every release, including releases that never started on a card.
                currentDragTarget = DragTarget.empty;
            }
        }
    }
    #endregion
}
