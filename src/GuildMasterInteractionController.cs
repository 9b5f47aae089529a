/*
 * Drives drag-and-drop of guild master cards between the scrolling equipment and thief lists,
 * three inventory slots and a chest inventory slot, using tap and drag gesture callbacks. A drag
 * starts on a card, lifts it to the top sort layer, pauses its list's scrolling and enables the
 * drop colliders. Each update moves the card toward the finger. On release, the parent slot's tag
 * and the collider under the finger pick an add, swap, remove, unlock or return path. The
 * coroutines that finish each path reset the shared drag flags and re-enable
 * guildMasterController.canTap, which gates any new drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GuildMasterInteractionController : MonoBehaviour
{
    /// <summary>
    /// The card picked in the Started phase. The Updated and Ended phases and the return and move
    /// coroutines all act on it, so it must be set before they run.
    /// </summary>
    private GuildMasterCard draggedCard;
    public Camera gameCamera;
    public BoxCollider inventoryDropAreaSlot0;
    public BoxCollider inventoryDropAreaSlot1;
    public BoxCollider inventoryDropAreaSlot2;
    public BoxCollider chestInventoryDropArea;
    /// <summary>
    /// World-space gap between the card and the touch point at drag start. It is added to each new
    /// touch point so the card keeps its grab offset instead of jumping to centre on the finger.
    /// </summary>
    private Vector3 offSet;
    /// <summary>
    /// canDrag gates movement in the Updated phase and canDrop gates handling in the Ended phase.
    /// Both are set only when a drag starts on an eligible card, and both are cleared when it ends.
    /// </summary>
    private bool canDrag;
    private bool canDrop;
    /// <summary>
    /// Stays true until the card first breaks free of its slot. While true, an inventory card is
    /// held to vertical movement. For list cards it means the pick-up sound and drag visual have
    /// not played yet.
    /// </summary>
    private bool firstDrag = true;
    private GuildMasterController guildMasterController;
    public GuildMasterSelectionController guildMasterEquipmentController;
    public GuildMasterSelectionController guildMasterThievesController;
    public GuildMasterChestController guildMasterChestController;
    private LayerManager layerManager;

    /// <summary>
    /// Drop colliders start disabled so they cannot catch gestures until a drag begins. The
    /// controller and layer manager are looked up on this same GameObject.
    /// </summary>
    private void Awake ()
    {
        guildMasterController = GetComponent<GuildMasterController>();
        layerManager = GetComponent<LayerManager>();
        inventoryDropAreaSlot0.enabled = false;
        inventoryDropAreaSlot1.enabled = false;
        inventoryDropAreaSlot2.enabled = false;
        chestInventoryDropArea.enabled = false;
    }

    /// <summary>
    /// Returns the local y height a card passes through when leaving or entering an inventory slot.
    /// It is 250 when the screen is exactly 960 pixels high and 134 for any other height, such as
    /// 768.
    /// </summary>
    public float GetCardSlotPosition()
    {
        float inventorySlotPosition = 250;
        if(Screen.height != 960)
        {
            inventorySlotPosition = 134;
        }
        return inventorySlotPosition;
    }

    /// <summary>
    /// Enables or disables all four drop colliders together; they are on only between a drag start
    /// and its release.
    /// </summary>
    void ToggleDropAreas(bool enabled)
    {
        chestInventoryDropArea.enabled = enabled;
        inventoryDropAreaSlot0.enabled = enabled;
        inventoryDropAreaSlot1.enabled = enabled;
        inventoryDropAreaSlot2.enabled = enabled;
    }
        
    /// <summary>
    /// Parents the card to the slot, then animates the dragged card to the slot's local origin at z
    /// 10. A card above the slot height, or below it but off the slot's x axis, first glides to (0,
    /// slot height) and drops in after 0.25 s. A card centred in x below that height drops straight
    /// in. E.g. with height 250: y 300 takes two steps, y 100 at x 0 takes one, and y 100 at x 20
    /// takes two. Afterwards it clears the drag flags, re-enables taps, shakes the screen and
    /// restores scrolling for the card's list.
    /// </summary>
    public IEnumerator CoMoveCardToInventorySlot(GuildMasterCard card, Transform slot)
    {
        card.transform.parent = slot;
        // A y exactly equal to the slot height falls to the direct branch, whatever x is.
        if(card.transform.localPosition.y > GetCardSlotPosition() || (card.transform.localPosition.y < GetCardSlotPosition() &&  card.transform.localPosition.x != 0))
        {
            card.ToggleDrag(false);
            HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, GetCardSlotPosition(), draggedCard.transform.localPosition.z), false, EaseType.EaseInSine, 0f);
            // Waits slightly longer than the 0.2 s tween so the first move finishes before the
            // depth change and the second tween start.
            yield return new WaitForSeconds(0.25f);
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, Mathf.Abs(10));
            HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, 0, Mathf.Abs(10)), false, EaseType.EaseInSine, 0f);
            AudioController.Play("inventoryAdd");
        }
        else
        {
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, Mathf.Abs(10));
            HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, 0, Mathf.Abs(10)), false, EaseType.EaseInSine, 0f);
            AudioController.Play("inventoryAdd");
        }

        // Taps and scrolling stay off until the final 0.2 s tween has had time to finish.
        yield return new WaitForSeconds(0.25f);
        canDrag = false;
        canDrop = false;
        firstDrag = true;
        guildMasterController.canTap = true;
        StartCoroutine(guildMasterController.CoShake(3f, 0.1f));
        // Only equipment and thief cards have a list whose scrolling is switched back on.
        if (card.type == GuildMasterCard.Type.equipment)
        {
            guildMasterEquipmentController.ToggleScroll(true);
        }
        else if (card.type == GuildMasterCard.Type.thief)
        {
            guildMasterThievesController.ToggleScroll(true);
        }
    }

    /// <summary>
    /// Returns a card to its slot after a release that did not complete a move. For "equipment" or
    /// "thieves" it tweens to the local origin at z -1. For "inventory" it repeats the two-step or
    /// direct drop of CoMoveCardToInventorySlot at z 10, then shakes the screen 0.2 s later. Any
    /// other string skips to the final wait. Taps are blocked for the whole animation, and the drag
    /// flags, taps and list scrolling are restored at the end.
    /// </summary>
    public IEnumerator MoveCardToOrgPosition(GuildMasterCard card, string type)
    {
        guildMasterController.canTap = false;
        card.ToggleDrag(false);
        if (type == "equipment" || type == "thieves")
        {
            // List cards rest at z -1 in their slots, while inventory cards rest at z 10.
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, -1f);
            HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, 0, -1f), false, EaseType.EaseInSine, 0f);
            AudioController.Play("inventoryAdd");
        }
        else if (type == "inventory")
        {
            if (card.transform.localPosition.y > GetCardSlotPosition() || (card.transform.localPosition.y < GetCardSlotPosition() && card.transform.localPosition.x != 0))
            {
                HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, GetCardSlotPosition(), draggedCard.transform.localPosition.z), false, EaseType.EaseInSine, 0f);
                yield return new WaitForSeconds(0.25f);
                AudioController.Play("inventoryAdd");
                card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, Mathf.Abs(10));
                HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, 0, Mathf.Abs(10)), false, EaseType.EaseInSine, 0f);
                AudioController.Play("inventoryAdd");
            }
            else
            {
                AudioController.Play("inventoryAdd");
                card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, Mathf.Abs(10));
                HOTween.To(draggedCard.transform, .2f, "localPosition", new Vector3(0, 0, Mathf.Abs(10)), false, EaseType.EaseInSine, 0f);
                AudioController.Play("inventoryAdd");
            }
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(guildMasterController.CoShake(3f, 0.1f));
        }
        yield return new WaitForSeconds(0.25f);
        canDrag = false;
        canDrop = false;
        firstDrag = true;
        guildMasterController.canTap = true;
        if (card.type == GuildMasterCard.Type.equipment)
        {
            guildMasterEquipmentController.ToggleScroll(true);
        }
        else if (card.type == GuildMasterCard.Type.thief)
        {
            guildMasterThievesController.ToggleScroll(true);
        }
    }

    /// <summary>
    /// A tap advances whichever pending step is active. The two checks are independent, so a tap
    /// with both flags set advances both. The unlock flag is cleared before its step starts, so one
    /// tap runs that step once.
    /// </summary>
    void OnTap (TapGesture gesture)
    {
        if (guildMasterController.needToConfirmLoot)
        {
            StartCoroutine(guildMasterChestController.CoNextChestOpenStep());
        }
        if (guildMasterController.isCardUnlock)
        {
            guildMasterController.isCardUnlock = false;
            // The coroutine is started on the status UI component, so it runs under that object
            // rather than this one.
            guildMasterController.guildMasterEquipmentController.guildMasterStatusUI.StartCoroutine(guildMasterController.guildMasterEquipmentController.guildMasterStatusUI.CoNextCardUnlockStep());
        }
    }

    /// <summary>
    /// Handles one drag through its three phases. Nothing happens while taps are disabled or loot
    /// awaits confirmation, and that includes a release arriving during those times.
    /// </summary>
    void OnDrag (DragGesture gesture)
    {
        if (guildMasterController.canTap && !guildMasterController.needToConfirmLoot)
        {
            if (gesture.Phase == ContinuousGesturePhase.Started)
            {
                if (gesture.Selection != null)
                {
                    // Only objects tagged card qualify, and cards whose direct parent is tagged
                    // equipmentContent or thievesContent cannot be picked up.
                    if (gesture.Selection.tag == "card" && gesture.Selection.transform.parent.tag != "equipmentContent" && gesture.Selection.transform.parent.tag != "thievesContent")
                    {
                        draggedCard = gesture.Selection.GetComponent<GuildMasterCard>();
                        // Raising the card to the next highest sort layer keeps it drawn above
                        // other cards while it moves.
                        draggedCard.MoveCardToLayer(layerManager.GetNextHighestSortLayer());
                        offSet = draggedCard.transform.position - gameCamera.ScreenToWorldPoint(gesture.Position);
                        canDrag = true;
                        canDrop = true;
                        firstDrag = true;

                        // A list still moving with snap-back velocity in either direction is
                        // snapped into place. A list at rest has its scrolling turned off so the
                        // drag does not also scroll it.
                        if(draggedCard.type == GuildMasterCard.Type.equipment)
                        {
                            if(guildMasterEquipmentController.scrollUI.snapBackVelocity > 0)
                            {
                                guildMasterEquipmentController.SnapContentObjToPosition();
                            }
                            else if(guildMasterEquipmentController.scrollUI.snapBackVelocity < 0)
                            {
                                guildMasterEquipmentController.SnapContentObjToPosition();
                            }
                            else
                            {
                                guildMasterEquipmentController.ToggleScroll(false);
                            }
                        }
                        else if(draggedCard.type == GuildMasterCard.Type.thief)
                        {
                            if(guildMasterThievesController.scrollUI.snapBackVelocity > 0)
                            {
                                guildMasterThievesController.SnapContentObjToPosition();
                            }
                            else if(guildMasterThievesController.scrollUI.snapBackVelocity < 0)
                            {
                                guildMasterThievesController.SnapContentObjToPosition();
                            }
                            else
                            {
                                guildMasterThievesController.ToggleScroll(false);
                            }
                        }
                        // The drop colliders must be on so that the Ended phase can see one of
                        // them as gesture.Selection.
                        ToggleDropAreas(true);
                    }
                }
            }
            else if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                if (canDrag)
                {
                    // The card eases toward the target rather than jumping. The lerp factor 17 ×
                    // deltaTime is about 0.28 at 60 fps, so each frame closes roughly 28% of the
                    // remaining gap.
                    Vector3 newPosition = gameCamera.ScreenToWorldPoint(gesture.Position);
                    newPosition = newPosition + offSet;
                    if (draggedCard.transform.parent.tag == "equipmentSlot" || draggedCard.transform.parent.tag == "thievesSlot")
                    {
                        draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(newPosition.x, newPosition.y, draggedCard.transform.position.z), 17f * Time.deltaTime);
                        if(firstDrag)
                        {
                            draggedCard.ToggleDrag(true);
                            firstDrag = false;
                            AudioController.Play("cardSelection");
                        }
                    }
                    else if (draggedCard.transform.parent.tag == "inventorySlot" || draggedCard.transform.parent.tag == "chestInventorySlot")
                    {
                        // An inventory card is held on its slot's x and follows only the finger's
                        // y until its local y reaches the slot height. From then on, or once
                        // firstDrag is cleared, it moves freely.
                        if (draggedCard.transform.localPosition.y < GetCardSlotPosition() && firstDrag)
                        {
                            draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(draggedCard.transform.parent.position.x, newPosition.y/*drag position y*/, draggedCard.transform.position.z), 17f * Time.deltaTime);
                            // While held, its z is forced to 10, and coming back from the lifted
                            // depth 3 also switches the drag visual off.
                            if (draggedCard.transform.localPosition.z != Mathf.Abs(10))
                            {
                                if(draggedCard.transform.localPosition.z == Mathf.Abs(3))
                                {
                                    draggedCard.ToggleDrag(false);
                                }
                                draggedCard.transform.localPosition = new Vector3(draggedCard.transform.localPosition.x, draggedCard.transform.localPosition.y, Mathf.Abs(10));
                            }
                        }
                        else
                        {
                            // Clearing firstDrag keeps free movement for the rest of the drag,
                            // even if the card goes back below the slot height.
                            firstDrag = false;
                            draggedCard.transform.position = Vector3.Lerp(draggedCard.transform.position, new Vector3(newPosition.x, newPosition.y, draggedCard.transform.position.z), 17f * Time.deltaTime);
                            // Depth 3 marks the card as lifted out. The remove sound and drag
                            // visual therefore fire once per transition rather than every frame.
                            if (draggedCard.transform.localPosition.z != Mathf.Abs(3))
                            {
                                draggedCard.ToggleDrag(true);
                                AudioController.Play("inventoryRemove");
                                draggedCard.transform.localPosition = new Vector3(draggedCard.transform.localPosition.x, draggedCard.transform.localPosition.y, Mathf.Abs(3));
                            }
                        }
                    }
                }
            }
            else if (gesture.Phase == ContinuousGesturePhase.Ended)
            {
                if (canDrop)
                {
                    // Taps stay disabled until the coroutine started below re-enables them. The
                    // flags are reset first so later Updated events no longer move the card.
                    guildMasterController.canTap = false;
                    canDrag = false;
                    canDrop = false;
                    firstDrag = true;
                    // The path depends on where the card came from (its parent's tag) and which
                    // collider is under the release point.
                    if (draggedCard.transform.parent.tag == "equipmentSlot")
                    {
                        if (gesture.Selection == inventoryDropAreaSlot0.gameObject || gesture.Selection == inventoryDropAreaSlot1.gameObject || gesture.Selection == inventoryDropAreaSlot2.gameObject)
                        {
                            ToggleDropAreas(false);
                            // Slot 0 is the default, and the two checks below override it when the
                            // release hit slot 1 or slot 2.
                            int inventoryID = 0;

                            if (gesture.Selection == inventoryDropAreaSlot1.gameObject)
                            {
                                inventoryID = 1;
                            }
                            if (gesture.Selection == inventoryDropAreaSlot2.gameObject)
                            {
                                inventoryID = 2;
                            }

                            // An occupied slot swaps its card out for the dragged one, while an
                            // empty slot takes the card directly.
                            if (guildMasterEquipmentController.inventoryCards[inventoryID] != null)
                            {
                                StartCoroutine(CoSwapCards(draggedCard, guildMasterEquipmentController.inventoryCards[inventoryID],inventoryID));
                            }
                            else
                            {
                                StartCoroutine(guildMasterEquipmentController.CoAddCardToInventory(draggedCard, inventoryID));
                            }


                        }
                        else
                        {
                            ToggleDropAreas(false);
                            StartCoroutine(MoveCardToOrgPosition(draggedCard, "equipment"));
                        }
                    }
                    else if (draggedCard.transform.parent.tag == "thievesSlot")
                    {
                    }
                    else if (draggedCard.transform.parent.tag == "inventorySlot")
                    {
                        // Releasing an inventory card over any inventory drop area sends it back
                        // to its own slot rather than to another slot.
                        if (gesture.Selection == inventoryDropAreaSlot0.gameObject || gesture.Selection == inventoryDropAreaSlot1.gameObject || gesture.Selection == inventoryDropAreaSlot2.gameObject)
                        {
                            ToggleDropAreas(false);
                            StartCoroutine(MoveCardToOrgPosition(draggedCard, "inventory"));
                        }
                        else
                        {
                            ToggleDropAreas(false);
                            // Released elsewhere, the card leaves the inventory only when the open
                            // menu matches its type; otherwise it returns to its slot.
                            if (draggedCard.type == GuildMasterCard.Type.equipment)
                            {
                                if (guildMasterController.currentGuildMasterMenu == GuildMasterController.GuildMasterMenu.equipment)
                                {
                                    StartCoroutine(guildMasterEquipmentController.CoRemoveCardFromInventory(draggedCard));
                                }
                                else
                                {
                                    StartCoroutine(MoveCardToOrgPosition(draggedCard, "inventory"));
                                }
                            }
                            else if (draggedCard.type == GuildMasterCard.Type.thief)
                            {
                                if (guildMasterController.currentGuildMasterMenu == GuildMasterController.GuildMasterMenu.thieves)
                                {
                                    StartCoroutine(guildMasterThievesController.CoRemoveCardFromInventory(draggedCard));
                                }
                                else
                                {
                                    StartCoroutine(MoveCardToOrgPosition(draggedCard, "inventory"));
                                }
                            }
                        }
                    }
                    else if (draggedCard.transform.parent.tag == "chestInventorySlot")
                    {
                        // A chest inventory card released back over the chest drop area returns to
                        // its slot.
                        if (gesture.Selection == chestInventoryDropArea.gameObject)
                        {
                            Debug.Log("drop: reset");
                            ToggleDropAreas(false);
                            StartCoroutine(MoveCardToOrgPosition(draggedCard, "inventory"));
                        }
                        else
                        {
                            ToggleDropAreas(false);
                            // Released elsewhere, it goes to the unlock slot only if no chest is
                            // currently being unlocked; otherwise it returns.
                            if (guildMasterChestController.currentUnlockChest == null)
                            { 
                                StartCoroutine(guildMasterChestController.CoMoveCardToUnlockSlot(draggedCard));
                            }
                            else
                            {
                                StartCoroutine(MoveCardToOrgPosition(draggedCard, "inventory"));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the card in an occupied inventory slot. The old card's removal starts first, and
    /// after 0.2 s the new card is added at the same slot index. Both coroutines run on the
    /// equipment controller, so they belong to that component rather than this one.
    /// </summary>
    public IEnumerator CoSwapCards(GuildMasterCard cardToAdd, GuildMasterCard cardToRemove, int inventoryID)
    {
        guildMasterController.canTap = false;
        guildMasterEquipmentController.StartCoroutine(guildMasterEquipmentController.CoRemoveCardFromInventory(cardToRemove));

        yield return new WaitForSeconds(0.2f);

         
        guildMasterEquipmentController.StartCoroutine(guildMasterEquipmentController.CoAddCardToInventory(cardToAdd, inventoryID));
    }
}
