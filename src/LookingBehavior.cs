/*
 * Gives a guard or owl card a set of facing directions and tracks which orthogonal neighbours on
 * the card grid it watches. Setup picks starting directions from the card's grid position, and for
 * a single-direction centre card also from the player's position, then refreshes the card's
 * looking UI and eyes. UpdateLooking turns those directions into neighbour cards through
 * GetCurrentlyAffectedCards and records each link in both cards' lookingAtCards and
 * lookedAtByCards ID lists. It also reveals those neighbours. The two ChangeLookingDir methods
 * clear the old links before adding new ones, then ask every card that gained or lost a link to
 * recompute its visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class LookingBehavior : MonoBehaviour {

    public LookingType lookingType;
    public Card card;

    /// <summary>
    /// Directions this card currently faces; it can hold several. SetupLookingDirections replaces
    /// the list in the multi-direction case but appends to it in the single-direction case, so it
    /// is expected to be empty beforehand (OnSpawned clears it).
    /// </summary>
    public List<LookingDir> currentLookingDirs = new List<LookingDir>();

    public enum LookingDir {
        left,
        right,
        up,
        down
    }

    public enum LookingType {
        Guard,
        Owl
    }
    
    /// <summary>
    /// Collects the neighbour in each current direction, with up meaning y - 1 and down meaning y +
    /// 1. A direction that points off the grid (bounded by 0 and GameController width/height) or at
    /// a cell holding the shared empty card adds nothing, so a card at (0,0) facing up and left
    /// returns an empty list. A direction listed twice adds its neighbour twice.
    /// </summary>
    List<Card> GetCurrentlyAffectedCards() {
        List<Card> cards = new List<Card>();

        foreach (LookingDir dir in currentLookingDirs) {
            switch (dir) {
                case LookingDir.up:
                    if (card.y - 1 >= 0) {
                        if (GameController.Instance.cards[card.x, card.y - 1] != GameController.Instance.empty) {
                            cards.Add(GameController.Instance.cards[card.x, card.y - 1]);
                        }
                    }

                    break;
                case LookingDir.down:
                    if (card.y + 1 < GameController.Instance.height) {
                        if (GameController.Instance.cards[card.x, card.y + 1] != GameController.Instance.empty) {
                            cards.Add(GameController.Instance.cards[card.x, card.y + 1]);
                        }
                    }
                    break;
                case LookingDir.left:
                    if (card.x - 1 >= 0) {
                        if (GameController.Instance.cards[card.x - 1, card.y] != GameController.Instance.empty) {
                            cards.Add(GameController.Instance.cards[card.x - 1, card.y]);
                        }
                    }
                    break;
                case LookingDir.right:
                    if (card.x + 1 < GameController.Instance.width) {
                        if (GameController.Instance.cards[card.x + 1, card.y] != GameController.Instance.empty) {
                            cards.Add(GameController.Instance.cards[card.x + 1, card.y]);
                        }
                    }
                    break;
            }
        }

        return cards;
    }

    /// <summary>
    /// Chooses starting directions from the card's x,y, and only positions 0 to 2 on each axis are
    /// matched. A position outside that range keeps all four directions in the multi branch and
    /// gets nothing in the single branch.
    /// </summary>
    void SetupLookingDirections() {
        // Every matched cell ends with two directions that stay on the board. Corners drop both
        // outward directions, edges drop the outward one plus one of the two sideways ones at
        // random, and the centre drops two at random. E.g. at (1,0) up is removed, then left or
        // right, leaving down plus one sideways direction.
        if (card.cardState.amountOfLookingDirs > 1) {
            //start directions
            //0 0 - right down
            //1 0 - left right down |   2 0 - left down
            //0 1 - up right down   |   2 1 - left up down
            //0 2 - right up        |   2 2 - up left
            //1 2 - up left right   |   1 1 - up left right down

            List <LookingDir> possibleLookingDirs = new List<LookingDir>() { LookingDir.up, LookingDir.down, LookingDir.left, LookingDir.right };

            if (card.x == 0 && card.y == 0) {
                possibleLookingDirs.Remove(LookingDir.up);
                possibleLookingDirs.Remove(LookingDir.left);
            } else if (card.x == 1 && card.y == 0) {
                possibleLookingDirs.Remove(LookingDir.up);

                // Random.Range with ints excludes the max, so this draws 1 to 100 and the first
                // branch wins 49 times in 100.
                if (Random.Range(1, 101) < 50) {
                    possibleLookingDirs.Remove(LookingDir.left);
                } else {
                    possibleLookingDirs.Remove(LookingDir.right);
                }
            } else if (card.x == 2 && card.y == 0) {
                possibleLookingDirs.Remove(LookingDir.up);
                possibleLookingDirs.Remove(LookingDir.right);
            } else if (card.x == 0 && card.y == 1) {
                possibleLookingDirs.Remove(LookingDir.left);

                if (Random.Range(1, 101) < 50) {
                    possibleLookingDirs.Remove(LookingDir.up);
                } else {
                    possibleLookingDirs.Remove(LookingDir.down);
                }
            } else if (card.x == 1 && card.y == 1) {
                // RemoveAt re-reads Count each time, so the first call picks among 4 entries and
                // the second among the remaining 3.
                possibleLookingDirs.RemoveAt(Random.Range(0, possibleLookingDirs.Count));
                possibleLookingDirs.RemoveAt(Random.Range(0, possibleLookingDirs.Count));
            } else if (card.x == 2 && card.y == 1) {
                possibleLookingDirs.Remove(LookingDir.right);

                if (Random.Range(1, 101) < 50) {
                    possibleLookingDirs.Remove(LookingDir.up);
                } else {
                    possibleLookingDirs.Remove(LookingDir.down);
                }
            } else if (card.x == 0 && card.y == 2) {
                possibleLookingDirs.Remove(LookingDir.left);
                possibleLookingDirs.Remove(LookingDir.down);
            } else if (card.x == 1 && card.y == 2) {
                possibleLookingDirs.Remove(LookingDir.down);

                if (Random.Range(1, 101) < 50) {
                    possibleLookingDirs.Remove(LookingDir.left);
                } else {
                    possibleLookingDirs.Remove(LookingDir.right);
                }
            } else if (card.x == 2 && card.y == 2) {
                possibleLookingDirs.Remove(LookingDir.right);
                possibleLookingDirs.Remove(LookingDir.down);
            }

            // Copies into a fresh list, replacing whatever was there before.
            currentLookingDirs = new List<LookingDir>(possibleLookingDirs);
        } else {
            // Single direction: most cells get a fixed direction pointing into the board.
            // doubleTriesList gathers the candidates where two directions are possible, skipping
            // any already in currentLookingDirs, and one candidate is drawn at random.
            List<LookingDir> doubleTriesList = new List<LookingDir>();

            if (card.x == 0 && card.y == 0) {
                currentLookingDirs.Add(LookingDir.right);
            } else if (card.x == 1 && card.y == 0) {
                currentLookingDirs.Add(LookingDir.down);
            } else if (card.x == 2 && card.y == 0) {
                currentLookingDirs.Add(LookingDir.left);
            } else if (card.x == 0 && card.y == 1) {
                currentLookingDirs.Add(LookingDir.right);
            } else if (card.x == 1 && card.y == 1) {

                // The centre card turns toward the player. A player on an edge midpoint gets the
                // direction straight at it. A player in a corner gets one of the two directions
                // whose neighbour touches that corner, e.g. a player at (0,0) gives up (landing on
                // (1,0)) or left (landing on (0,1)). A player at (1,1) adds nothing.
                int playerCardX = GameController.Instance.cardPlayer.x;
                int playerCardY = GameController.Instance.cardPlayer.y;


                if (playerCardX == 0 && playerCardY == 0) { //player top left
                    if (!currentLookingDirs.Contains(LookingDir.up)) {
                        doubleTriesList.Add(LookingDir.up);
                    }

                    if (!currentLookingDirs.Contains(LookingDir.left)) {
                        doubleTriesList.Add(LookingDir.left);
                    }
                    currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
                } else if (playerCardX == 1 && playerCardY == 0) { //player top middle
                    currentLookingDirs.Add(LookingDir.up);
                } else if (playerCardX == 2 && playerCardY == 0) { //player top right
                    if (!currentLookingDirs.Contains(LookingDir.up)) {
                        doubleTriesList.Add(LookingDir.up);
                    }

                    if (!currentLookingDirs.Contains(LookingDir.right)) {
                        doubleTriesList.Add(LookingDir.right);
                    }
                    currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
                } else if (playerCardX == 0 && playerCardY == 1) {//player left middle
                    currentLookingDirs.Add(LookingDir.left);
                } else if (playerCardX == 1 && playerCardY == 1) {//player middle middle None
                    
                } else if (playerCardX == 2 && playerCardY == 1) {//player right middle
                    currentLookingDirs.Add(LookingDir.right);
                } else if (playerCardX == 0 && playerCardY == 2) {//player bottom left
                    if (!currentLookingDirs.Contains(LookingDir.down)) {
                        doubleTriesList.Add(LookingDir.down);
                    }

                    if (!currentLookingDirs.Contains(LookingDir.left)) {
                        doubleTriesList.Add(LookingDir.left);
                    }
                    currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
                } else if (playerCardX == 1 && playerCardY == 2) { //player bottom middle
                    currentLookingDirs.Add(LookingDir.down);
                } else if (playerCardX == 2 && playerCardY == 2) { //player bottom right
                    if (!currentLookingDirs.Contains(LookingDir.down)) {
                        doubleTriesList.Add(LookingDir.down);
                    }

                    if (!currentLookingDirs.Contains(LookingDir.right)) {
                        doubleTriesList.Add(LookingDir.right);
                    }
                    currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
                }
            } else if (card.x == 2 && card.y == 1) {
                currentLookingDirs.Add(LookingDir.left);
            } else if (card.x == 0 && card.y == 2) {
                // The bottom corners pick between up and one sideways direction, both leading into
                // the board.
                if (!currentLookingDirs.Contains(LookingDir.up)) {
                    doubleTriesList.Add(LookingDir.up);
                }

                if (!currentLookingDirs.Contains(LookingDir.right)) {
                    doubleTriesList.Add(LookingDir.right);
                }
                currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
            } else if (card.x == 1 && card.y == 2) {
                currentLookingDirs.Add(LookingDir.up);
            } else if (card.x == 2 && card.y == 2) {
                if (!currentLookingDirs.Contains(LookingDir.up)) {
                    doubleTriesList.Add(LookingDir.up);
                }

                if (!currentLookingDirs.Contains(LookingDir.left)) {
                    doubleTriesList.Add(LookingDir.left);
                }
                currentLookingDirs.Add(doubleTriesList[Random.Range(0, doubleTriesList.Count)]);
            }
        }
    }


    /// <summary>
    /// Empties the direction list so the next Setup starts from nothing, because the
    /// single-direction branch only appends.
    /// </summary>
    void OnSpawned() { //Reset all values
        currentLookingDirs.Clear();
    }

    /// <summary>
    /// Directions must be set before the looking UI and the eye animation read them.
    /// </summary>
    public void Setup() {
        SetupLookingDirections();
        card.cardUI.UpdateCardLookingUI();
        card.cardUI.cardAnimationController.UpdateEyes();
    }

    /// <summary>
    /// Links this card to every affected neighbour. The player card is skipped while currentStealth
    /// is above zero. IDs are added to both lists only when absent, so repeated calls don't create
    /// duplicate entries. This method only adds links; removing them is left to
    /// ClearCardsForCurrentLookingDir.
    /// </summary>
    public void UpdateLooking() {
        if (GetCurrentlyAffectedCards().Count > 0) {
            foreach (Card foundCard in GetCurrentlyAffectedCards()) {
                if (foundCard != GameController.Instance.cardPlayer || (foundCard == GameController.Instance.cardPlayer && GameController.Instance.currentStealth <= 0)) {
                    switch (lookingType) {
                        case LookingType.Guard:
                            if (!card.cardState.lookingAtCards.Contains(foundCard.cardState.ID)) {
                                card.cardState.lookingAtCards.Add(foundCard.cardState.ID);
                            }

                            if (!foundCard.cardState.lookedAtByCards.Contains(card.cardState.ID)) {
                                foundCard.cardState.lookedAtByCards.Add(card.cardState.ID);
                            }

                            // A guard reveals a neighbour only when that neighbour is illuminated,
                            // and leaves selected cards untouched.
                            if (foundCard.cardState.isIlluminated && !foundCard.cardState.isSelected) {
                                foundCard.visibilityController.ToggleVisibility(true);
                            }

                            break;
                        case LookingType.Owl:
                            if (!card.cardState.lookingAtCards.Contains(foundCard.cardState.ID)) {
                                card.cardState.lookingAtCards.Add(foundCard.cardState.ID);
                            }

                            if (!foundCard.cardState.lookedAtByCards.Contains(card.cardState.ID)) {
                                foundCard.cardState.lookedAtByCards.Add(card.cardState.ID);
                            }

                            // An owl reveals any non-selected neighbour, lit or not.
                            if (!foundCard.cardState.isSelected) {
                                foundCard.visibilityController.ToggleVisibility(true);
                            }

                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes this card's links. It removes this card's ID from the lookedAtByCards of each watched
    /// card, skipping IDs that resolve to the empty card, then empties its own lookingAtCards. It
    /// changes no visibility, so callers refresh that afterwards.
    /// </summary>
    public void ClearCardsForCurrentLookingDir() {
        foreach (int ID in card.cardState.lookingAtCards) {
            Card foundCard = GameController.Instance.cardIDManager.GetCardByID(ID);

            if (foundCard != GameController.Instance.empty) {
                if (foundCard.cardState.lookedAtByCards.Contains(card.cardState.ID)) {
                    foundCard.cardState.lookedAtByCards.Remove(card.cardState.ID);
                }
            }
        }


        card.cardState.lookingAtCards.Clear();
    }

    /// <summary>
    /// Maps an orthogonally adjacent target to the direction from this card to it, e.g. a card at
    /// (1,1) with a target at (2,1) gives right. A target that is not adjacent, including one that
    /// is diagonal or on the same cell, falls through to the default down.
    /// </summary>
    LookingDir GetNewLookingDir(Card newCardToLookAt) {
        LookingDir newLookingDir = LookingDir.down;

        if (card.x + 1 == newCardToLookAt.x && card.y == newCardToLookAt.y) { //new card is right of guard
            newLookingDir = LookingDir.right;
        }

        if (card.x - 1 == newCardToLookAt.x && card.y == newCardToLookAt.y) { //new card is left of guard
            newLookingDir = LookingDir.left;
        }

        if (card.y + 1 == newCardToLookAt.y && card.x == newCardToLookAt.x) { //new card is below guard
            newLookingDir = LookingDir.down;
        }

        if (card.y - 1 == newCardToLookAt.y && card.x == newCardToLookAt.x) { //new card is above guard
            newLookingDir = LookingDir.up;
        }

        return newLookingDir;
    }

    /// <summary>
    /// Turns the card to face one card and re-links it to a single direction. Afterwards both the
    /// new targets and the old ones recompute visibility, so a card that is no longer watched also
    /// gets updated.
    /// </summary>
    public void ChangeLookingDirToCard(Card newCardToLookAt) {
        LookingDir newLookingDir = GetNewLookingDir(newCardToLookAt);

        List<LookingDir> newlookingDirList = new List<LookingDir>();
        newlookingDirList.Add(newLookingDir);

        // The previous targets are copied first because ClearCardsForCurrentLookingDir empties
        // lookingAtCards.
        List<int> alreadyLookingCards = new List<int>(card.cardState.lookingAtCards);

        // Clearing must come before UpdateLooking; otherwise cards from the old direction would
        // keep this card's ID in lookedAtByCards.
        ClearCardsForCurrentLookingDir();

        currentLookingDirs = new List<LookingDir>(newlookingDirList);
        UpdateLooking();
        card.cardUI.UpdateCardLookingUI();
        // Shows a purple "?" floater 185 units above the card, tagged with this card's ID.
        GameController.Instance.floaterManager.AddFloater("?","purple","black", new Vector3(card.transform.position.x,card.transform.position.y + 185f, 0),card.cardState.ID);

        // Cards now being watched refresh first, then the cards from before the turn.
        foreach (int ID in card.cardState.lookingAtCards) {
            Card foundCard = GameController.Instance.cardIDManager.GetCardByID(ID);
            foundCard.visibilityController.UpdateVisibility();
        }

        foreach (int ID in alreadyLookingCards) {
            Card foundCard = GameController.Instance.cardIDManager.GetCardByID(ID);
            foundCard.visibilityController.UpdateVisibility();
        }
    }

    /// <summary>
    /// Follows the same sequence as ChangeLookingDirToCard for an explicit direction, without the
    /// floater. IDs that resolve to the empty card are skipped when refreshing visibility.
    /// </summary>
    public void ChangeLookingDirToDir(LookingDir newDir) {
        LookingDir newLookingDir = newDir;

        List<LookingDir> newlookingDirList = new List<LookingDir>();
        newlookingDirList.Add(newLookingDir);

        // Snapshot taken before clearing, so the cards that lose the link can still be refreshed
        // below.
        List<int> alreadyLookingCards = new List<int>(card.cardState.lookingAtCards);

        ClearCardsForCurrentLookingDir();

        currentLookingDirs = new List<LookingDir>(newlookingDirList);
        UpdateLooking();
        card.cardUI.UpdateCardLookingUI();

        foreach (int ID in card.cardState.lookingAtCards) {
            Card foundCard = GameController.Instance.cardIDManager.GetCardByID(ID);

            if (foundCard != GameController.Instance.empty) {
                foundCard.visibilityController.UpdateVisibility();
            }
        }


        foreach (int ID in alreadyLookingCards) {
            Card foundCard = GameController.Instance.cardIDManager.GetCardByID(ID);

            if (foundCard != GameController.Instance.empty) {
                foundCard.visibilityController.UpdateVisibility();
            }
        }
    }
}
