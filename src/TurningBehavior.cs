/*
 * Turns a looking card toward a selected card next to it and later turns it back.
 * CheckSelectedCard checks whether the selected card is an orthogonal neighbour the card is not
 * already facing, plays distraction feedback, and passes candidate directions to UpdateLookingDir.
 * UpdateLookingDir swaps held directions for new ones and refreshes sight and visibility. Before
 * the swap it saves the old direction list and the causing card's ID in two parallel lists.
 * CoUpdateSightDirAfterDeselect later finds that ID, restores the saved list and removes both
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
public class TurningBehavior : MonoBehaviour {
    public Card card;

    public TurningType turningType;
    public enum TurningType { Guard, Dog, Owl }

    //Looking
    LookingBehavior lookingBehavior;

    /// <summary>
    /// Parallel to previousLookingDirs: entry i is the ID of the card whose selection caused the
    /// snapshot at index i. The same ID may appear more than once.
    /// </summary>
    public List<int> LookingDirChangedByCards = new List<int>();
    /// <summary>
    /// Each entry is the direction list held just before a turn. Both lists are cleared together on
    /// spawn and trimmed together on restore.
    /// </summary>
    public List<List<LookingBehavior.LookingDir>> previousLookingDirs = new List<List<LookingBehavior.LookingDir>>();

    public void Awake()
    {
        lookingBehavior = GetComponent<LookingBehavior>();
    }

    /// <summary>
    /// Runs when the object is spawned from the pool, so a reused card carries no turn history from
    /// earlier use.
    /// </summary>
    void OnSpawned()
    {
        LookingDirChangedByCards.Clear();
        previousLookingDirs.Clear();
    }

    #region Looking
    //Looking
    public void CheckSelectedCard(Card selectedCard, bool delayed = false)
    {
        // foundNewDir gates any reaction. overrideDir skips the general loop when the card looks
        // both ways along one axis.
        bool foundNewDir = false;
        List<NewLookingDir> newLookingDirs = new List<NewLookingDir>();

        bool overrideDir = false;

        // Special case when the first two held directions are exactly up then down, or left then
        // right. A neighbour beside that axis replaces a fixed entry: right neighbour replaces up,
        // left replaces down, lower neighbour (y + 1) replaces left, upper replaces right.
        if(lookingBehavior.currentLookingDirs.Count > 1)
        {
            if (lookingBehavior.currentLookingDirs[0] == LookingBehavior.LookingDir.up && lookingBehavior.currentLookingDirs[1] == LookingBehavior.LookingDir.down)
            {
                if (card.x + 1 < GameController.Instance.width && card.x + 1 == selectedCard.x && card.y == selectedCard.y)
                {
                    foundNewDir = true;
                    overrideDir = true;
                    newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.right, lookingBehavior.currentLookingDirs[0]));
                }

                if (card.x - 1 >= 0 && card.x - 1 == selectedCard.x && card.y == selectedCard.y)
                {
                    foundNewDir = true;
                    overrideDir = true;
                    newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.left, lookingBehavior.currentLookingDirs[1]));
                }
            }
            else if (lookingBehavior.currentLookingDirs[0] == LookingBehavior.LookingDir.left && lookingBehavior.currentLookingDirs[1] == LookingBehavior.LookingDir.right)
            {
                if (card.y + 1 < GameController.Instance.height && card.x == selectedCard.x && card.y + 1 == selectedCard.y)
                {
                    foundNewDir = true;
                    overrideDir = true;
                    newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[0]));
                }

                if (card.y - 1 >= 0 && card.x == selectedCard.x && card.y - 1 == selectedCard.y)
                {
                    foundNewDir = true;
                    overrideDir = true;
                    newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[1]));
                }
            }
        }
        // General case: for each held direction perpendicular to the neighbour's side, propose
        // turning toward the neighbour unless already facing that way. Example: holding [left]
        // with the selected card at (x, y + 1) gives (down, left). Holding [right] with it at (x +
        // 1, y) gives nothing. A selected card that is not an orthogonal neighbour yields no
        // candidates.
        if (!overrideDir)
        {

            for (int i = 0; i < lookingBehavior.currentLookingDirs.Count; i++)
            {
                if (card.x + 1 < GameController.Instance.width && card.x + 1 == selectedCard.x && card.y == selectedCard.y)
                {
                    if (lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.down || lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.up)
                    {
                        if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
                        {
                            foundNewDir = true;
                            newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.right, lookingBehavior.currentLookingDirs[i]));
                        }
                    }
                }

                if (card.x - 1 >= 0 && card.x - 1 == selectedCard.x && card.y == selectedCard.y)
                {
                    if (lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.down || lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.up)
                    {
                        if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
                        {
                            foundNewDir = true;
                            newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.left, lookingBehavior.currentLookingDirs[i]));
                        }
                    }
                }

                if (card.y + 1 < GameController.Instance.height && card.x == selectedCard.x && card.y + 1 == selectedCard.y)
                {
                    if (lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.left || lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.right)
                    {
                        if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))

                        {
                            foundNewDir = true;
                            newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.down, lookingBehavior.currentLookingDirs[i]));
                        }
                    }
                }

                if (card.y - 1 >= 0 && card.x == selectedCard.x && card.y - 1 == selectedCard.y)
                {
                    if (lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.left || lookingBehavior.currentLookingDirs[i] == LookingBehavior.LookingDir.right)
                    {
                        if (!lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
                        {
                            foundNewDir = true;
                            newLookingDirs.Add(new NewLookingDir(LookingBehavior.LookingDir.up, lookingBehavior.currentLookingDirs[i]));
                        }
                    }
                }
            }
        }

        // A card already turned by a noise arrow ignores selections.
        if (foundNewDir && !card.cardState.turnedByNoiseArrow)
        {
            switch (turningType)
            {
                // Guards react only when the selected card is illuminated, while dogs and owls
                // react regardless.
                case TurningType.Guard:
                    //Check if illuminated
                    if(selectedCard.cardState.isIlluminated)
                    {
                       
                        // The distract animation is recorded in the card's animation state as well
                        // as played, with the caller's delay.
                        card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.distract);
                        StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.distract, card.cardState.isIlluminated, delayed));

                        // The voice depends on the card type, and any other type plays no voice.
                        switch (card.cardType)
                        {
                            case Card.CardType.Guard:
                            case Card.CardType.Warden:
                                AudioController.Play("guardSuspicousVoice");
                                break;
                            case Card.CardType.Overseer:
                                AudioController.Play("overseerSuspicousVoice");
                                break;
                        }


                        GameController.Instance.floaterManager.AddFloater("?", "purple", "black", new Vector3(card.transform.position.x,
                                                                                   card.transform.position.y + 185,
                                                                                    0), card.cardState.ID);
                        // Follow targets are collected, and CoUpdateSightDirAfterDeselect removes
                        // the deselected card's one.
                        if (card.cardState.canFollow)
                        {
                            card.cardState.shouldFollow = true;
                            GetComponent<FollowBehavior>().cardToFollowIDs.Add(selectedCard.cardState.ID);
                        }

                        // Turns after the feedback. UpdateLookingDir records the selected card's
                        // ID so the turn can be restored on deselect.
                        UpdateLookingDir(selectedCard, newLookingDirs);

                    }

                    break;
                // Dog and owl share this branch and skip the illumination check.
                case TurningType.Dog:
                case TurningType.Owl:
                        card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.distract);

                        StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.distract, card.cardState.isIlluminated, delayed));

                        switch (card.cardType)
                        {
                            case Card.CardType.Dog:
                                AudioController.Play("wolfSuspicousVoice");
                                break;
                            case Card.CardType.Owl:
                                AudioController.Play("owlSuspicousVoice");
                                break;
                        }

                        GameController.Instance.floaterManager.AddFloater("?", "purple", "black", new Vector3(card.transform.position.x,
                                                                                    card.transform.position.y + 185,
                                                                                     0), card.cardState.ID);

                        if (card.cardState.canFollow)
                        {
                            card.cardState.shouldFollow = true;
                            GetComponent<FollowBehavior>().cardToFollowIDs.Add(selectedCard.cardState.ID);
                        }


                        UpdateLookingDir(selectedCard, newLookingDirs);

                    break;
            }
        }
    }


    /// <summary>
    /// Replaces held directions with matched candidates and refreshes sight. It is also called
    /// directly by a Noise trap, with the trap card as selectedCard.
    /// </summary>
    public void UpdateLookingDir(Card selectedCard, List<NewLookingDir> newLookingDirs)
    {
        // Copy of the cards seen before the turn, so cards that drop out of sight still get their
        // visibility refreshed.
        List<int> prevLookingCards = new List<int>(card.cardState.lookingAtCards);


        LookingDirChangedByCards.Add(selectedCard.cardState.ID);
        // The current list object is stored rather than copied. This method replaces it with a new
        // list instead of editing it, so the stored list keeps the old directions.
        previousLookingDirs.Add(lookingBehavior.currentLookingDirs);

        var oldLookingDirs = new List<LookingBehavior.LookingDir>();
        var newLookingDirsL = new List<LookingBehavior.LookingDir>();

        // Collects matched pairs in held-direction order. A candidate whose old direction is not
        // held is dropped.
        foreach(var dir in lookingBehavior.currentLookingDirs)
        {
            foreach(var newDir in newLookingDirs)
            {
                if(newDir.oldLookingDir == dir)
                {
                    oldLookingDirs.Add(dir);
                    newLookingDirsL.Add(newDir.newLookingDir);
                }
            }
        }

        var tempList = new List<LookingBehavior.LookingDir>(lookingBehavior.currentLookingDirs);

        

        // With two or more matches, exactly one pair is dropped at random, and Random.Range
        // excludes its upper bound. Example: holding [up, down] with candidates (left, up) and
        // (left, down), the result is [up, left] or [down, left].
        if(oldLookingDirs.Count > 1)
        {
            //Remove one random dir
            var randInt = UnityEngine.Random.Range(0, oldLookingDirs.Count);
            oldLookingDirs.RemoveAt(randInt);
            newLookingDirsL.RemoveAt(randInt);
        }


        //remove old
        foreach (var dir in oldLookingDirs)
        {
            // List.Remove drops only the first matching entry.
            tempList.Remove(dir);
        }
        
        //add new
        foreach(var dir in newLookingDirsL)
        {
            tempList.Add(dir);
        }

        // Clears what the old directions saw before the list is replaced. UpdateLooking then
        // recomputes sight from the new directions.
        lookingBehavior.ClearCardsForCurrentLookingDir();

        lookingBehavior.currentLookingDirs = new List<LookingBehavior.LookingDir>(tempList);

        lookingBehavior.UpdateLooking();

        card.cardUI.UpdateCardLookingUI();

        // Visibility is refreshed for cards seen now and cards seen before, skipping selected
        // cards. A card in both lists is refreshed twice.
        foreach (var cardID in card.cardState.lookingAtCards)
        {
            var cardToUpdate = GameController.Instance.cardIDManager.GetCardByID(cardID);
            if (!cardToUpdate.cardState.isSelected)
            {
                cardToUpdate.visibilityController.UpdateVisibility();
            }
        }

        foreach (var cardID in prevLookingCards)
        {
            var cardToUpdate = GameController.Instance.cardIDManager.GetCardByID(cardID);
            if (!cardToUpdate.cardState.isSelected)
            {
                cardToUpdate.visibilityController.UpdateVisibility();
            }

        }


    }
    #endregion


    /// <summary>
    /// Runs its whole body in the frame it is started and finishes one frame later. cardToCheck's
    /// ID must be in LookingDirChangedByCards: otherwise IndexOf returns -1 and the list lookup
    /// throws.
    /// </summary>
    public IEnumerator CoUpdateSightDirAfterDeselect(Card cardToCheck, bool isDelayed)
    {
        if (card.cardState.canFollow && card.cardState.shouldFollow)
        {
            var followBehavior = GetComponent<FollowBehavior>();
            // Removes the deselected card's follow target. Following stops once none remain.
            followBehavior.cardToFollowIDs.Remove(cardToCheck.cardState.ID);
            if (followBehavior.cardToFollowIDs.Count == 0)
                card.cardState.shouldFollow = false;
        }

        
        // Restores the card's animation from the distract state, keeping its current illumination.
        StartCoroutine(card.cardUI.cardAnimationController.CoRestoreAnimation(card.cardState.isIlluminated));

        lookingBehavior.ClearCardsForCurrentLookingDir();


        // IndexOf finds the oldest entry for this ID. When the same card caused several turns, the
        // state before its first turn is restored.
        var index = LookingDirChangedByCards.IndexOf(cardToCheck.cardState.ID);
        lookingBehavior.currentLookingDirs = previousLookingDirs[index];


        lookingBehavior.UpdateLooking();

        card.UpdateCardLookingUI();
        // Both parallel lists lose the same index so later lookups stay aligned.
        LookingDirChangedByCards.RemoveAt(index);
        previousLookingDirs.RemoveAt(index);

        yield return null;
    }
}
