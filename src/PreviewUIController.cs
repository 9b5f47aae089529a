/*
 * Builds the live preview for the card route the player is drawing. It totals stealth, guard,
 * sneak and gold along GC.selectedCards, decides whether the route kills the player, and colours
 * the reachable neighbours and the route itself green, yellow or red. CoUpdatePreviewUI drives the
 * work: it reads the grid and route from the shared GameController, writes back GC.currentStealth
 * and GC.isDead, and then calls GetCardsToCheck, CheckShadowStep, the free-sneak checks and the
 * highlight helpers. Each shadow-step mark is a cardState flag plus a pooled particle in cardUI,
 * so every place that clears the flag also despawns the particle. The coroutine ends by setting
 * GC.canTap unless it opens the shadow-step mini tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class PreviewUIController : MonoBehaviour
{
	public PathUIController pathUIController;
	public CardSelectionController cardSelectionController;
	public List<int> previewMultiplierList = new List<int>();
	/// <summary>
	/// Shared game state: the card grid (GC.cards indexed [x, y] within GC.width and GC.height),
	/// the selected route, the player card and the stealth values all come from here.
	/// </summary>
	GameController GC;
	/// <summary>
	/// Gold the current route would earn. It is rebuilt from zero on each CoUpdatePreviewUI pass
	/// and handed to the player UI, and it can go negative through guard cards under contract
	/// thiefID 10.
	/// </summary>
	public int currentGold;
	/// <summary>
	/// Refilled during each preview pass with every unselected, non-player grid card, and cleared
	/// just before each refill.
	/// </summary>
	List<Card> cardsAddedThisTurn = new List<Card>();
	/// <summary>
	/// Set after the half-second wait when any grid card is shadow-stepped; it decides whether the
	/// shadow-step mini tutorial opens.
	/// </summary>
	bool cardWasShadowStepped =false;
	/// <summary>
	/// Both controllers are read from this same GameObject, so PathUIController and
	/// CardSelectionController must sit beside this component.
	/// </summary>
	private void Awake()
	{
		pathUIController = GetComponent<PathUIController>();
		cardSelectionController = GetComponent<CardSelectionController>();
		GC = GameController.Instance.GetComponent<GameController>();
	}

	/// <summary>
	/// Clears preview state on each non-empty card whose ID is not in cardsIlluminated; a null list
	/// spares no card. For each preview-highlighted card it calls UpdateCardValueForPreview(1), the
	/// value CoUpdatePreviewUI gives cards with no multiplier, hides the free-sneak pickpocket
	/// marker and clears the selection highlight. Cards that are not preview-highlighted keep any
	/// pickpocket marker they show.
	/// </summary>
	public void RemoveAllPreviewHighlights(List<int> cardsIlluminated = null)
	{
		if (cardsIlluminated == null)
		{
			cardsIlluminated = new List<int>();
		}
		foreach (Card a in GC.cards)
		{
			if (a != GC.empty && !cardsIlluminated.Contains(a.cardState.ID) )
			{
				if (a.cardState.isPreviewHighlighted)
				{
					a.cardUI.UpdateCardValueForPreview(1);
					a.TogglePreviewHighlight(false, string.Empty);
					a.cardState.isSelectionHighlighted = false;
					if (a.cardState.isFreeSneakPickpocketHighlighted)
					{
						a.cardUI.ToggleFreeSneakPickpocket(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Strips stale state after a preview pass. Every non-empty, non-Start card outside
	/// selectableCards loses its preview highlight, and it also loses its free-sneak pickpocket
	/// marker unless the card is on the route. Cards in selectableCards are left alone because
	/// CoUpdatePreviewUI has just coloured them.
	/// </summary>
	public void UpdatePreviewHighlights(List<Card> cardsAddedThisTurn, List<Card> selectableCards)
	{
		foreach (Card a in GC.cards)
		{
			if (a != GC.empty && !selectableCards.Contains(a) && a.cardType != Card.CardType.Start)
			{
				if (a.cardState.isPreviewHighlighted)
				{
					a.TogglePreviewHighlight(false, string.Empty);
					a.cardState.isSelectionHighlighted = false;
				}
				if (a.cardState.isFreeSneakPickpocketHighlighted && !a.cardState.isSelected)
				{
					a.cardUI.ToggleFreeSneakPickpocket(false);
				}
			}
		}
	}
	/// <summary>
	/// Reports whether first and second sit next to each other on the route, which is the player
	/// card followed by GC.selectedCards in order. GetCardsToCheck uses this to reject a diagonal
	/// step that cuts across a corner the route already passes. A null argument matches only if the
	/// route itself holds a null entry.
	/// </summary>
	bool CheckIfCardsAreConnected(Card first, Card second)
	{
		bool retValue = false;
		List<Card> cardList = new List<Card>(GC.selectedCards);
		cardList.Insert(0, GC.cardPlayer);
		for (int c = 0; c < cardList.Count; c++)
		{
			if (cardList[c] == first)
			{

				if (c + 1 < cardList.Count - 1)
				{
					if (cardList[c + 1] == second)
					{
						retValue = true;
					}
				}
				if (c - 1 >= 0)
				{
					if (cardList[c - 1] == second)
					{
						retValue = true;
					}

				}
			}
		}
		return retValue;
	}
	/// <summary>
	/// Tests a grid slot against the shared GC.empty sentinel card. x and y are not range-checked,
	/// so callers must test bounds first, as GetCardsToCheck does.
	/// </summary>
	bool CheckIfCardIsEmpty(int x,int y)
	{
		bool retValue = false;
		if(GC.cards[x,y] == GC.empty)
		{
			retValue = true;
		}
		return retValue;
	}

	/// <summary>
	/// Lists the cards the next step may reach: the eight grid neighbours of the route's end, which
	/// is the last selected card or the player card when nothing is selected. A neighbour is
	/// skipped when it is out of bounds, empty or already selected. A diagonal also takes the two
	/// cards that flank its corner, cardC in the anchor's column and cardD in its row, and is
	/// dropped when those two are consecutive on the route. Example: anchor (2,2) and diagonal
	/// (3,1); if the route stepped between (2,1) and (3,2), (3,1) is left out.
	/// </summary>
	public List<Card> GetCardsToCheck()
	{
		Card cardToCheck = null;
		if (GC.selectedCards.Count > 0)
		{
			cardToCheck = GC.selectedCards[GC.selectedCards.Count -1];
		}
		else
		{
			cardToCheck = GC.cardPlayer;
		}
		List<Card> tempCards = new List<Card>();

		if (cardToCheck.y - 1 >= 0 && !CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y - 1) && !GC.cards[cardToCheck.x, cardToCheck.y -1].cardState.isSelected)
		{
			tempCards.Add(GC.cards[cardToCheck.x, cardToCheck.y -1]);
		}
		// An empty flanking slot leaves cardC or cardD null, so that pair does not normally count
		// as connected and the diagonal stays available.
		if (cardToCheck.y - 1 >= 0 && cardToCheck.x + 1 < GC.width && !CheckIfCardIsEmpty(cardToCheck.x + 1, cardToCheck.y - 1))
		{
			Card cardC = null;
			Card cardD = null;
			if (!CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y - 1))
			{
				cardC = GC.cards[cardToCheck.x, cardToCheck.y - 1];
			}
			if (!CheckIfCardIsEmpty(cardToCheck.x + 1, cardToCheck.y))
			{
				cardD = GC.cards[cardToCheck.x + 1, cardToCheck.y];
			}
			if (!GC.cards[cardToCheck.x + 1, cardToCheck.y - 1].cardState.isSelected && !CheckIfCardsAreConnected(cardC,cardD))
			{
				tempCards.Add(GC.cards[cardToCheck.x + 1, cardToCheck.y - 1]);
			}
		}
		if (cardToCheck.x + 1 < GC.width && !CheckIfCardIsEmpty(cardToCheck.x + 1, cardToCheck.y) && !GC.cards[cardToCheck.x + 1, cardToCheck.y].cardState.isSelected )
		{
			tempCards.Add(GC.cards[cardToCheck.x + 1, cardToCheck.y]);
		}
		if (cardToCheck.y + 1 < GC.height && cardToCheck.x + 1 < GC.width && !CheckIfCardIsEmpty(cardToCheck.x + 1, cardToCheck.y + 1))
		{
			Card cardC = null;
			Card cardD = null;
			if (!CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y + 1))
			{
				cardC = GC.cards[cardToCheck.x, cardToCheck.y + 1];
			}
			if (!CheckIfCardIsEmpty(cardToCheck.x + 1, cardToCheck.y ))
			{
				cardD = GC.cards[cardToCheck.x + 1, cardToCheck.y];
			}
			if (!GC.cards[cardToCheck.x + 1 , cardToCheck.y + 1].cardState.isSelected && !CheckIfCardsAreConnected(cardC, cardD))
			{
				tempCards.Add(GC.cards[cardToCheck.x + 1, cardToCheck.y + 1]);
			}
		}
		if (cardToCheck.y + 1 < GC.height && !CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y + 1) &&!GC.cards[cardToCheck.x, cardToCheck.y+ 1].cardState.isSelected )
		{
			tempCards.Add(GC.cards[cardToCheck.x , cardToCheck.y+ 1]);
		}
		if (cardToCheck.y + 1 < GC.height && cardToCheck.x -1 >= 0 && !CheckIfCardIsEmpty(cardToCheck.x - 1, cardToCheck.y + 1))
		{
			Card cardC = null;
			Card cardD = null;
			if (!CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y + 1))
			{
				cardC = GC.cards[cardToCheck.x, cardToCheck.y + 1];
			}
			if (!CheckIfCardIsEmpty(cardToCheck.x - 1, cardToCheck.y))
			{
				cardD = GC.cards[cardToCheck.x - 1, cardToCheck.y];
			}
			if (!GC.cards[cardToCheck.x - 1, cardToCheck.y + 1].cardState.isSelected && !CheckIfCardsAreConnected(cardC, cardD))
			{
				tempCards.Add(GC.cards[cardToCheck.x - 1, cardToCheck.y + 1]);
			}
		}
		if (cardToCheck.x - 1 >= 0 && !CheckIfCardIsEmpty(cardToCheck.x - 1, cardToCheck.y) && !GC.cards[cardToCheck.x - 1, cardToCheck.y].cardState.isSelected )
		{
			tempCards.Add(GC.cards[cardToCheck.x - 1, cardToCheck.y]);
		}
		if (cardToCheck.y - 1 >= 0 && cardToCheck.x - 1 >= 0 && !CheckIfCardIsEmpty(cardToCheck.x - 1, cardToCheck.y - 1))
		{
			Card cardC = null;
			Card cardD = null;
			if (!CheckIfCardIsEmpty(cardToCheck.x, cardToCheck.y - 1))
			{
				cardC = GC.cards[cardToCheck.x, cardToCheck.y - 1];
			}
			if (!CheckIfCardIsEmpty(cardToCheck.x - 1, cardToCheck.y))
			{
				cardD = GC.cards[cardToCheck.x - 1, cardToCheck.y];
			}
			if (!GC.cards[cardToCheck.x - 1, cardToCheck.y - 1].cardState.isSelected && !CheckIfCardsAreConnected(cardC, cardD))
			{
				tempCards.Add(GC.cards[cardToCheck.x - 1, cardToCheck.y - 1]);
			}
		}
		return tempCards;
	}

	/// <summary>
	/// Tells whether cardToCheck can be passed unseen, judged from the route's end (the last
	/// selected card or the player). With exactly one looking direction, the result is true only
	/// when the card is an orthogonal neighbour of that end, is unlit, and looks the same way as
	/// the step from the end to it: right for x+1, left for x-1, down for y+1, up for y-1. A card
	/// with no looking directions always passes, and a card with two or more never does, whatever
	/// its position or light. The card must carry a LookingBehavior. Example: from end (1,1), card
	/// (2,1) looking only right and unlit gives true; looking left gives false.
	/// </summary>
	public bool CheckFreeSneakForCard(Card cardToCheck)
	{
		Card cardToCompare = null;
		if(GC.selectedCards.Count > 0)
		{
			cardToCompare = GC.selectedCards[GC.selectedCards.Count - 1];
		}
		else
		{
			cardToCompare = GC.cardPlayer;
		}

		LookingBehavior lookingBehavior = cardToCheck.GetComponent<LookingBehavior>();
		bool retValue = false;
		if (cardToCompare.x + 1 == cardToCheck.x && cardToCompare.y == cardToCheck.y )
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x - 1 == cardToCheck.x && cardToCompare.y == cardToCheck.y)
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x == cardToCheck.x && cardToCompare.y + 1 == cardToCheck.y)
		{

			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x== cardToCheck.x && cardToCompare.y - 1 == cardToCheck.y)
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if(lookingBehavior.currentLookingDirs.Count > 1)
		{
			return false;
		}
		if(lookingBehavior.currentLookingDirs.Count == 0)
		{
			return true;
		}
		return retValue;
	}
	/// <summary>
	/// Applies the same test as CheckFreeSneakForCard, but measures from the card before the
	/// route's end (the second-to-last selected card, or the player when at most one card is
	/// selected). The path colour code calls it on the last selected card to judge the step that
	/// reached it.
	/// </summary>
	bool CheckFreeSneakForPath(Card cardToCheck)
	{
		Card cardToCompare = null;
		if (GC.selectedCards.Count > 1)
		{
			cardToCompare = GC.selectedCards[GC.selectedCards.Count - 2];
		}
		else
		{
			cardToCompare = GC.cardPlayer;
		}

		LookingBehavior lookingBehavior = cardToCheck.GetComponent<LookingBehavior>();
		bool retValue = false;
		if (cardToCompare.x + 1 == cardToCheck.x && cardToCompare.y == cardToCheck.y)
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x - 1 == cardToCheck.x && cardToCompare.y == cardToCheck.y)
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x == cardToCheck.x && cardToCompare.y + 1 == cardToCheck.y)
		{

			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (cardToCompare.x == cardToCheck.x && cardToCompare.y - 1 == cardToCheck.y)
		{
			if (lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up) && !cardToCheck.cardState.isIlluminated)
			{
				retValue = true;
			}
		}
		if (lookingBehavior.currentLookingDirs.Count > 1)
		{
			return false;
		}
		if (lookingBehavior.currentLookingDirs.Count == 0)
		{
			return true;
		}
		return retValue;
	}

	/// <summary>
	/// Returns GC.cardMultiplier for any pair of cards, so every scored card in a pass shows the
	/// same multiplier.
	/// </summary>
	int GetPreviewMulitplier(Card cardFrom, Card toCard, bool cardAdded)
	{
		return GC.cardMultiplier;
	}
	/// <summary>
	/// Marks the deadly neighbours the player can slip past once stealth is spent. A marked card
	/// gets isShadowStepped and a pooled "shadowStepPart" particle, and loses both when it stops
	/// qualifying. This runs only while the player is unlit, stealth is at or below zero, the
	/// player is alive and the mode is not "tutorial"; otherwise every mark except those on
	/// selected cards is cleared. Selected cards keep their mark in every branch.
	/// </summary>
	public void CheckShadowStep()
    {
		if(GC.cardPlayer.cardState.isIlluminated == false  &&  GC.currentStealth <=0 && GameController.Instance.isDead == false && ObscuredPrefs.GetString("gameMode") != "tutorial")
        {
			List<Card> currentSelectableCards = new List<Card>(GetCardsToCheck());
			foreach (Card a in currentSelectableCards)
			{
				bool canShadowStep = true;
				// An owl with any active looking direction cannot be shadow-stepped, and this loop
				// leaves it as it is.
				if (a.cardType == Card.CardType.Owl)
				{
					LookingBehavior lookingBehavior = a.GetComponent<LookingBehavior>();
					if(lookingBehavior.currentLookingDirs.Count > 0)
					{
						canShadowStep = false;
					}
				}
				if (a != GC.empty && canShadowStep)
				{
					// A mark needs a deadly, unlit card that neither passes CheckFreeSneakForCard
					// nor holds climbing gloves. The isShadowStepped test stops repeated calls
					// from spawning a second particle.
					if (a.cardState.isDeadly && !a.cardState.isIlluminated)
					{
						if (!CheckFreeSneakForCard(a) && !a.cardState.hasClimbingGloves)
						{
							if (!a.cardState.isShadowStepped && !a.cardState.isSelected)
							{
								a.cardState.isShadowStepped = true;
								a.cardUI.shadowStepParticle = PoolManager.Pools["Pool"].Spawn("shadowStepPart").GetComponent<ParticleSystem>();
								a.cardUI.shadowStepParticle.transform.parent = GC.GameAnchor;
								a.cardUI.shadowStepParticle.transform.position = a.transform.position;
								// The particle is parented to GameAnchor at the card's position
								// and drawn five sorting steps above the card base.
								a.cardUI.shadowStepParticle.GetComponent<SortingLayerExposed>().UpdateOrder(a.cardUI.cardBase.SortingOrder + 5);
							}
						}
						else if(a.cardState.hasClimbingGloves)
                        {
							// Gloved cards, and in the branch below free-sneak cards, lose any
							// earlier mark, and the particle goes back to the pool.
							if (a.cardState.isShadowStepped && !a.cardState.isSelected)
							{
								a.cardState.isShadowStepped = false;

								if (a.cardUI.shadowStepParticle)
								{
									PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
									a.cardUI.shadowStepParticle = null;
								}
							}
						}
						else
						{
							if (a.cardState.isShadowStepped && !a.cardState.isSelected)
							{
								a.cardState.isShadowStepped = false;
								if (a.cardUI.shadowStepParticle)
								{
									PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
									a.cardUI.shadowStepParticle = null;
								}
							}
						}
					}
					else
					{
						// Non-deadly or lit neighbours lose any earlier mark.
						if (a.cardState.isShadowStepped && !a.cardState.isSelected)
						{
							a.cardState.isShadowStepped = false;
							if (a.cardUI.shadowStepParticle)
							{
								PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
								a.cardUI.shadowStepParticle = null;
							}
						}
					}
				}
			}
			// Cards that are no longer neighbours of the route's end lose their mark, unless they
			// are on the route.
			foreach (Card a in GC.cards)
			{
				if (!currentSelectableCards.Contains(a))
				{
					if (a.cardState.isShadowStepped && !a.cardState.isSelected)
					{
						a.cardState.isShadowStepped = false;
						if (a.cardUI.shadowStepParticle)
						{
							PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
							a.cardUI.shadowStepParticle = null;
						}
					}
				}
			}
		}
		else
        {
			RemovAllShadowSteps(true);
        }
	}
	/// <summary>
	/// Clears isShadowStepped and despawns the particle on every card except the player that still
	/// holds a particle. With excludeSelected true, cards on the route keep both. The flag is
	/// cleared only together with a despawn, so a flagged card without a particle is not touched.
	/// </summary>
	public void RemovAllShadowSteps(bool excludeSelected = false)
    {
		foreach (Card a in GC.cards)
		{
			if (a != null && a != GC.cardPlayer)
			{
				if (a.cardUI.shadowStepParticle != null)
				{
					if (excludeSelected)
					{
						if (!a.cardState.isSelected)
						{
							a.cardState.isShadowStepped = false;
							PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
							a.cardUI.shadowStepParticle = null;
						}
					}
					else
					{
						a.cardState.isShadowStepped = false;
						PoolManager.Pools["Pool"].Despawn(a.cardUI.shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
						a.cardUI.shadowStepParticle = null;
					}

				}
			}
		}
	}
	/// <summary>
	/// Recomputes the whole preview after the route changes. isDelayed waits 0.25 s first.
	/// cardAdded means the route just grew: it allows the death shake, runs an early shadow-step
	/// pass on an empty route, and stops an empty route from being reset. pathOnly skips
	/// recolouring grid cards but still updates the totals, the player UI and the path colour.
	/// </summary>
	public IEnumerator CoUpdatePreviewUI(bool isDelayed, bool cardAdded, bool pathOnly = false)
	{
		if(isDelayed)
		{
			yield return new WaitForSeconds(0.25f);
		}
		
		// Totals start at zero and GC.isDead is cleared, so each pass rebuilds death and gold from
		// the route alone.
		currentGold = 0;
		int sneak = 0;
		int guard = 0;
		// Records whether stealth was above zero on the previous pass, before it is recomputed, so
		// the warning below toggles only when stealth crosses zero.
		bool stealthAboveZero = false;
		GC.isDead = false;
		if (GC.currentStealth > 0)
		{
			stealthAboveZero = true;
		}
		if (GC.selectedCards.Count == 0 && cardAdded)
		{
			CheckShadowStep();
		}
		// Walks the route in order. The running stealth GC.stealth - guard + sneak after each card
		// decides thiefID 7's gold doubling and whether that card kills.
		for (int c = 0;  c < GC.selectedCards.Count; c ++)
		{
			// Cards with climbing gloves add nothing to any total and can never kill.
			if(!GC.selectedCards[c].cardState.hasClimbingGloves)
            {
				// Guard counts enemies that are not traps, exits or free sneaks. Under contract
				// thiefID 10 the same amount is also taken from gold.
				if (GC.selectedCards[c].cardState.isEnemy && !GC.selectedCards[c].cardState.isTrap && GC.selectedCards[c].cardType != Card.CardType.Exit && !GC.selectedCards[c].cardState.isFreeSneak)
				{
					guard += GC.selectedCards[c].cardState.selectedValue;
					if (ObscuredPrefs.GetString("gameMode") == "contract")
					{
						if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
						{
							currentGold -= GC.selectedCards[c].cardState.selectedValue;
						}
					}
				}
				// Sneak and Traitor cards raise stealth only while the player is still alive on
				// this pass. In contract mode thiefID 2 gets no sneak from them, and thiefID 10
				// also earns their value as gold.
				if (GC.selectedCards[c].cardType == Card.CardType.Sneak || GC.selectedCards[c].cardType == Card.CardType.Traitor)
				{
					if (!GC.isDead)
					{
						if (ObscuredPrefs.GetString("gameMode") == "contract")
						{
							if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID != 2)
							{
								sneak += GC.selectedCards[c].cardState.selectedValue;

								if (ObscuredPrefs.GetString("gameMode") == "contract")
								{
									if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
									{
										currentGold += GC.selectedCards[c].cardState.selectedValue;
									}
								}
							}
						}
						else
						{
							sneak += GC.selectedCards[c].cardState.selectedValue;
						}
					}
				}
				// Treasure adds its selectedValue as gold. For contract thiefID 7 the value is
				// doubled, and the card is flagged hasDoubleGoldValue, when running stealth is 1
				// or less. Example: stealth 4, guard 3 and sneak 0 give 1, so a value of 5 pays
				// 10. Other contract thieves get single gold, and thiefID 10 also adds it to
				// sneak.
				if (GC.selectedCards[c].cardClass == Card.CardClass.Treasure)
				{
					if (ObscuredPrefs.GetString("gameMode") == "contract")
					{
						if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 7)
						{
							if (GC.stealth - guard + sneak <= 1)
							{
								currentGold += GC.selectedCards[c].cardState.selectedValue * 2;
								GC.selectedCards[c].cardState.hasDoubleGoldValue = true;
							}
							else
							{
								currentGold += GC.selectedCards[c].cardState.selectedValue;
							}

						}
						else
						{
							currentGold += GC.selectedCards[c].cardState.selectedValue;
							if (ObscuredPrefs.GetString("gameMode") == "contract")
							{
								if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
								{
									sneak += GC.selectedCards[c].cardState.selectedValue;
								}
							}
						}
					}
					else
					{
						currentGold += GC.selectedCards[c].cardState.selectedValue;
					}
				}
				// Chests pay currentValue times their own currentCardMultiplier instead of
				// selectedValue, and only when canPickup is set.
				if (GC.selectedCards[c].cardType == Card.CardType.Chest && GC.selectedCards[c].cardState.canPickup)
				{
					int value = GC.selectedCards[c].cardState.currentValue * GC.selectedCards[c].cardState.currentCardMultiplier ;
					currentGold += value;

					if (ObscuredPrefs.GetString("gameMode") == "contract")
					{
						if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
						{
							sneak += value;
						}
					}
				}
				// A Traitor takes one gold per point of selectedValue, but only while GC.gold +
				// currentGold stays above zero, so it never lowers that total below zero. Example:
				// GC.gold 0, currentGold 2 and value 5 make currentGold go 1, then 0, where it
				// stays. Under thiefID 10 sneak drops by the same count.
				if (GC.selectedCards[c].cardType == Card.CardType.Traitor)
				{
					for (int i = 0; i < GC.selectedCards[c].cardState.selectedValue; i++)
					{
						if (GC.gold + currentGold > 0)
						{
							currentGold--;
							if (ObscuredPrefs.GetString("gameMode") == "contract")
							{
								if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
								{
									sneak--;
								}
							}
						}
					}
				}
                // Pickpocketing pays only on a card that is not shadow-stepped. The pickpocket
                // icon is added once, and the gold follows the same contract rules as treasure.
                if(GC.selectedCards[c].cardState.canPickpocket && GC.selectedCards[c].cardState.isPickpocketable && !GC.selectedCards[c].cardState.isShadowStepped)
                {
                    if (!GC.selectedCards[c].cardUI.stateIconList.Contains(CardUI.StateIcons.pickpocket) )
                    {
                        GC.selectedCards[c].cardUI.AddStateIcon(CardUI.StateIcons.pickpocket);
                    }
					if (ObscuredPrefs.GetString("gameMode") == "contract")
					{
						if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 7)
						{
							if (GC.stealth - guard + sneak <= 1)
							{
								GC.selectedCards[c].cardState.hasDoubleGoldValue = true;
								currentGold += GC.selectedCards[c].cardState.selectedValue * 2;
							}
							else
							{
								currentGold += GC.selectedCards[c].cardState.selectedValue;
							}

						}
						else
						{
							currentGold += GC.selectedCards[c].cardState.selectedValue;
							if (ObscuredPrefs.GetString("gameMode") == "contract")
							{
								if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
								{
									sneak += GC.selectedCards[c].cardState.selectedValue;
								}
							}
						}
					}
					else
					{
						currentGold += GC.selectedCards[c].cardState.selectedValue;
					}
				}	

				// Written after every card so the death test below sees stealth including this
				// card.
				GC.currentStealth = GC.stealth - guard + sneak;
				// The last clause equals selectedValue != GC.currentStealth + selectedValue, which
				// reduces to GC.currentStealth != 0. So only running stealth below zero kills, and
				// landing exactly on 0 is survived. Example: stealth 5, sneak 0, and this card
				// adds 5 guard gives 0, so no death; if it adds 6, stealth is -1 and the player
				// dies unless the card is a free sneak, shadow-stepped or has selectedValue 0.
				if (GC.currentStealth <= 0 && GC.selectedCards[c].cardState.isDeadly && !GC.selectedCards[c].cardState.isFreeSneak && !GC.selectedCards[c].cardState.isShadowStepped && GC.selectedCards[c].cardState.selectedValue != 0 && GC.selectedCards[c].cardState.selectedValue != (GC.stealth - (guard - GC.selectedCards[c].cardState.selectedValue) + sneak))
				{
					if (!GC.isDead)
					{
						// The GameAnchor shake plays only for the first killing card and only when
						// the route just grew. Later killing cards on the same route are still
						// flagged isCardThatCaughtThePlayer.
						if (cardAdded)
						{
                            StartCoroutine(UIUtility.CoShake(10f, 0.2f, GC.GameAnchor.gameObject));
                        }
					}

					GC.isDead = true;
					GC.selectedCards[c].cardState.isCardThatCaughtThePlayer = true;
				}
			}
			
		}

		// Set again after the loop, so an empty route, or one ending on gloved cards, still gets
		// GC.stealth - guard + sneak.
		GC.currentStealth = GC.stealth - guard + sneak;
		cardWasShadowStepped = false;
		// Shadow steps are re-evaluated with the final stealth and death state, before the Hide
		// top-up below is applied.
		CheckShadowStep();
		// The warning turns on only when stealth falls from above zero to zero or below, and off
		// only when it climbs back above zero; otherwise it keeps its state.
		if (GC.currentStealth <= 0)
		{
			if (stealthAboveZero == true)
			{
				GC.cardPlayer.cardPlayerUI.ToggleStealthWarning(true);
			}
		}
		else
		{
			if (stealthAboveZero == false)
			{
				GC.cardPlayer.cardPlayerUI.ToggleStealthWarning(false);
			}
		}
		if (GC.selectedCards.Count > 0)
        {
			// A usable Hide at the route's end (not disabled, not lit, not gloved, player alive)
			// tops stealth up to 10 and stores the bonus as its selectedValue, so stealth 3 gives
			// value 7. Under contract thiefID 2 the value is set but stealth is not raised, and
			// thiefID 10 also sets preview gold to 10.
			if(GC.currentStealth < 10 && GC.selectedCards[GC.selectedCards.Count -1].cardType == Card.CardType.Hide && !GC.selectedCards[GC.selectedCards.Count - 1].cardState.isDisabled && !GC.selectedCards[GC.selectedCards.Count - 1].cardState.isIlluminated && !GC.selectedCards[GC.selectedCards.Count - 1].cardState.hasClimbingGloves && !GC.isDead)
            {
				GC.selectedCards[GC.selectedCards.Count - 1].cardState.selectedValue = 10 - GC.currentStealth;
				if (ObscuredPrefs.GetString("gameMode") == "contract")
				{
					if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID != 2)
					{
						GC.currentStealth = 10;
						GC.cardPlayer.cardPlayerUI.ToggleStealthWarning(false);
						if (ObscuredPrefs.GetString("gameMode") == "contract")
						{
							if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
							{
								currentGold = 10;
							}
						}
					}
				}
				else
				{
					GC.currentStealth = 10;
					GC.cardPlayer.cardPlayerUI.ToggleStealthWarning(false);
					if (ObscuredPrefs.GetString("gameMode") == "contract")
					{
						if (ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 10)
						{
							currentGold = 10;
						}
					}
				}
			}
			else if (GC.selectedCards[GC.selectedCards.Count - 1].cardType == Card.CardType.Hide)
            {
				// Any other Hide at the route's end, such as one reached with stealth already 10
				// or more, gets value 0.
				GC.selectedCards[GC.selectedCards.Count - 1].cardState.selectedValue = 0;
			}
		}

		// The player UI receives the final gold, after the Hide rules.
		GC.cardPlayer.cardPlayerUI.UpdatePlayerUI(currentGold);
		if (pathOnly == false)
		{
			// Ending on an exit without gloves, or dying on a route longer than one card, clears
			// every preview highlight and every unselected shadow mark instead of previewing the
			// next step.
			if (GC.selectedCards.Count > 0 && GC.selectedCards[GC.selectedCards.Count - 1].cardType == Card.CardType.Exit && !GC.selectedCards[GC.selectedCards.Count - 1].cardState.hasClimbingGloves)
			{
				RemoveAllPreviewHighlights();
				RemovAllShadowSteps(true);
			}
			else if (GC.isDead && GC.selectedCards.Count > 1)
			{
				print("DEAD:" + GC.selectedCards.Count);
				RemoveAllPreviewHighlights();
				RemovAllShadowSteps(true);
			}
			else
			{
				// Otherwise every unselected, non-player card shows its preview multiplier, and
				// the reachable ones in currentSelectableCards get a colour from the stealth that
				// would remain after taking them.
				List<Card> tempCards = new List<Card>();
				List<Card> currentSelectableCards = new List<Card>(GetCardsToCheck());
				foreach (Card g in GC.cards)
				{
					if (g != null)
					{
						tempCards.Add(g);
					}
				}
				cardsAddedThisTurn.Clear();
				for (int i = 0; i < tempCards.Count; i++)
				{
					if (!tempCards[i].cardState.isSelected && tempCards[i] != GC.cardPlayer)
					{
						int value = 1;
						// Chests, traps and gloved cards show multiplier 1; all other cards show
						// GetPreviewMulitplier.
						if (tempCards[i].cardType != Card.CardType.Chest && !tempCards[i].cardState.isTrap && !tempCards[i].cardState.hasClimbingGloves )
						{
							if (GC.selectedCards.Count > 0)
							{
								value = GetPreviewMulitplier(GC.selectedCards[GC.selectedCards.Count - 1], tempCards[i], cardAdded);
							}
							else
							{
								value = GetPreviewMulitplier(GC.cardPlayer, tempCards[i], cardAdded);
							}
						}

						tempCards[i].cardUI.UpdateCardValueForPreview(value);
						if (GC.isDead && GC.selectedCards.Count > 1)
						{
							tempCards[i].TogglePreviewHighlight(false, "red");
							tempCards[i].cardState.isPreviewHighlighted = false;
						}
						else
						{
							// The Hide bonus is taken out of the forecast, so the forecast uses
							// stealth without the Hide's top-up. Example: stealth 10 after a Hide
							// worth 7, and a next card of value 2 with multiplier 1, give 10 - 7 -
							// 2 = 1, so an enemy there shows green.
							int tempHide = 0;
							if (GC.selectedCards.Count > 0 && GC.selectedCards[GC.selectedCards.Count - 1].cardType == Card.CardType.Hide)
							{
								tempHide = GC.selectedCards[GC.selectedCards.Count - 1].cardState.selectedValue;
							}
							int tempValue = 0;
							if (GC.selectedCards.Count > 0)
							{
								tempValue = GC.currentStealth - tempHide - tempCards[i].cardState.currentValue * value;
								
							}
							else
							{
								tempValue = GC.currentStealth - tempHide - tempCards[i].cardState.currentValue * value;
							}
							// Chests and traps are forecast without the multiplier.
							if (tempCards[i].cardType == Card.CardType.Chest || tempCards[i].cardState.isTrap)
							{
								tempValue = GC.currentStealth - tempHide - tempCards[i].cardState.currentValue;
							}
							// Reachable enemies are red if the player is dead and green if the
							// forecast stays at or above zero. A green enemy also gets the
							// free-sneak pickpocket marker when it can look, can be pickpocketed,
							// is unlit and passes CheckFreeSneakForCard.
							if (tempCards[i].cardState.isEnemy && currentSelectableCards.Contains(tempCards[i]))
							{
								
								if (GC.isDead)
								{
									tempCards[i].TogglePreviewHighlight(true,"red");
									tempCards[i].cardState.isPreviewHighlighted = true;
								}
								else if (tempValue >= 0)
								{
									tempCards[i].TogglePreviewHighlight(true, "green");
									tempCards[i].cardState.isPreviewHighlighted = true;
									if (tempCards[i].cardState.canLook && tempCards[i].cardState.canPickpocket && !tempCards[i].cardState.isIlluminated)
									{
										if (CheckFreeSneakForCard(tempCards[i]))
										{
											tempCards[i].cardUI.ToggleFreeSneakPickpocket(true);
										}
										else
										{
											tempCards[i].cardUI.ToggleFreeSneakPickpocket(false);
										}
									}
								}
								else if (tempCards[i].cardState.isDeadly)
								{
									if (tempValue == 0)
									{
										if (tempCards[i].cardState.currentValue == 0)
										{
											tempCards[i].TogglePreviewHighlight(true, "yellow");
											tempCards[i].cardState.isPreviewHighlighted = true;
										}
										else if (tempCards[i].cardState.currentValue > 0)
										{
											if (CheckFreeSneakForCard(tempCards[i]))
											{
												if (tempCards[i].cardState.canPickpocket && !tempCards[i].cardState.isIlluminated)
												{
													tempCards[i].cardUI.ToggleFreeSneakPickpocket(true);
												}
												else
												{
													tempCards[i].cardUI.ToggleFreeSneakPickpocket(false);
												}
												if (GC.currentStealth >= 0)
												{
													tempCards[i].TogglePreviewHighlight(true, "green");
													tempCards[i].cardState.isPreviewHighlighted = true;
													//green
												}
												else
												{
													tempCards[i].TogglePreviewHighlight(true, "yellow");
													tempCards[i].cardState.isPreviewHighlighted = true;
													//yellow
												}
											}
											else
											{
												if (tempCards[i].cardState.isFreeSneakPickpocketHighlighted)
												{
													tempCards[i].cardUI.ToggleFreeSneakPickpocket(false);
												}
												if (tempCards[i].cardState.isShadowStepped || tempCards[i].cardState.hasClimbingGloves)
												{
													tempCards[i].TogglePreviewHighlight(true, "green");
													tempCards[i].cardState.isPreviewHighlighted = true;
												}
												else
												{
													tempCards[i].TogglePreviewHighlight(false, "red");
													tempCards[i].cardState.isPreviewHighlighted = false;
												}
											}
										}
									}
									else
									{
										// A deadly enemy that would drop the forecast below zero
										// is green if it is a free sneak and stealth is not yet
										// negative, and yellow if it is a free sneak with negative
										// stealth. Otherwise it is green if shadow-stepped or
										// gloved, and has its highlight switched off if not.
										if (CheckFreeSneakForCard(tempCards[i]))
										{
											if (tempCards[i].cardState.canPickpocket && !tempCards[i].cardState.isIlluminated)
											{
												tempCards[i].cardUI.ToggleFreeSneakPickpocket(true);
											}
											else
											{
												tempCards[i].cardUI.ToggleFreeSneakPickpocket(false);
											}
											if (GC.currentStealth >= 0)
											{
												tempCards[i].TogglePreviewHighlight(true, "green");
												tempCards[i].cardState.isPreviewHighlighted = true;
											}
											else
											{
												tempCards[i].TogglePreviewHighlight(true, "yellow");
												tempCards[i].cardState.isPreviewHighlighted = true;
											}
										}
										else
										{
											if (tempCards[i].cardState.isFreeSneakPickpocketHighlighted)
											{
												tempCards[i].cardUI.ToggleFreeSneakPickpocket(false);
											}
											if (tempCards[i].cardState.isShadowStepped || tempCards[i].cardState.hasClimbingGloves)
											{
												tempCards[i].TogglePreviewHighlight(true, "green");
												tempCards[i].cardState.isPreviewHighlighted = true;
											}
											else
											{
												tempCards[i].TogglePreviewHighlight(false, "red");
												tempCards[i].cardState.isPreviewHighlighted = false;
											}
										}
										
									}
								}
								else
								{
									// A non-deadly enemy below zero is yellow, since only deadly
									// cards can set GC.isDead.
									tempCards[i].TogglePreviewHighlight(true, "yellow");
									tempCards[i].cardState.isPreviewHighlighted = true;
								}
							}
							else if (currentSelectableCards.Contains(tempCards[i]))
							{
								// Reachable non-enemies are green while stealth is above zero, red
								// if the player is dead, and yellow otherwise.
								if (GC.currentStealth > 0)
								{
									tempCards[i].TogglePreviewHighlight(true, "green");
									tempCards[i].cardState.isPreviewHighlighted = true;
								}
								else if (GC.isDead)
								{
									tempCards[i].TogglePreviewHighlight(true, "red");
									tempCards[i].cardState.isPreviewHighlighted = true;
								}
								else
								{
									tempCards[i].TogglePreviewHighlight(true, "yellow");
									tempCards[i].cardState.isPreviewHighlighted = true;
								}
							}
						}
						// Every unselected, non-player card is recorded here, reachable or not.
						cardsAddedThisTurn.Add(tempCards[i]);
					}
					
				}
				// Cards outside the reachable set then lose any highlight left from earlier
				// passes.
				UpdatePreviewHighlights(cardsAddedThisTurn, currentSelectableCards);
			}
		}

		// The path colour is judged from the route's last card. An enemy at exactly 0 stealth is
		// green, while any other card at 0 is yellow. A deadly enemy below zero is yellow through
		// a free sneak checked from the card before it, green if shadow-stepped or gloved, and red
		// otherwise.
		string pathColor = "green";
		if (GC.selectedCards.Count > 0)
		{
			Card currentCard = GC.selectedCards[GC.selectedCards.Count - 1];
			int currantStealth = GC.currentStealth;
			
			if(GC.isDead)
            {
				pathColor = "red";
			}
			else if (currentCard.cardState.isEnemy)
			{
				if(currantStealth >= 0)
                {
					pathColor = "green";
				}
				else
                {
					if (currentCard.cardState.isDeadly)
					{
						if (currantStealth == 0)
						{
							if (currentCard.cardState.selectedValue == 0)
							{
								pathColor = "yellow";
							}
							else if (CheckFreeSneakForPath(currentCard))
							{
								pathColor = "yellow";
							}
							else if (currentCard.cardState.isShadowStepped || currentCard.cardState.hasClimbingGloves)
							{
								pathColor = "green";
							}
							else
							{
								print("path RED");
								pathColor = "red";
							}

						}
						else
						{
							if (CheckFreeSneakForPath(currentCard))
							{
								pathColor = "yellow";
							}
							else if (currentCard.cardState.isShadowStepped || currentCard.cardState.hasClimbingGloves)
							{
								pathColor = "green";
							}
							else
							{
								pathColor = "red";
							}
						}
					}
					else
					{
						pathColor = "yellow";
					}
				}
				

			}
			else
			{
				if (currantStealth > 0)
				{
					pathColor = "green";
				}
				else
				{
					pathColor = "yellow";
				}
			}

			// The player's outline takes the same colour. The path highlight is created on the
			// first pass and updated on later passes.
			GC.cardPlayer.GetComponent<CardPlayerUI>().UpdatePlayerHighlightColor(pathColor);
			if (!pathUIController.pathCreated)
			{
				pathUIController.CreatePathHighlight(pathColor);
			}
			else
			{
				StartCoroutine(pathUIController.CoUpdatePathHighlight(pathColor, cardAdded));
			}
		}
		else if(!cardAdded)
        {
			// An empty route resets the drawn path only when the call did not come from an added
			// card.
			pathUIController.ResetPath();
		}
		// Positive stealth turns the player's visibility off through its visibilityController
		// while the player is visible.
		if (GC.currentStealth > 0 && GC.cardPlayer.cardState.isVisible )
        {
			GC.cardPlayer.visibilityController.ToggleVisibility(false);
		}
        // GC.canTap is set only after this half-second wait.
        yield return new WaitForSeconds(0.5f);
		
		// The first time any card is shadow-stepped, the mini tutorial opens once and the flag is
		// saved through ObscuredPrefs; in that case GC.canTap is not set here.
		if(!ObscuredPrefs.GetBool("hasShownMiniTutShadowStep"))
        {
			foreach (Card a in GC.cards)
			{
				if (a != null)
				{
					if(a.cardState.isShadowStepped)
                    {
						cardWasShadowStepped = true;
					}
				}
			}
            if (cardWasShadowStepped)
            {
				ObscuredPrefs.SetBool("hasShownMiniTutShadowStep", true);
				ObscuredPrefs.Save();
				GC.tutorialController.ShowMiniTut();
			}
            else
            {
                // Both branches set GC.canTap, and the first preview of a new round also clears
                // GC.newRoundStart.
                if (GC.newRoundStart)
                {
					GC.newRoundStart = false;
					GC.canTap = true;
				}
                else
                {
					GC.canTap = true;
				}
			}
        }
        else
        {
			if (GC.newRoundStart)
			{
				GC.newRoundStart = false;
				GC.canTap = true;
			}
			else
			{
				GC.canTap = true;
			}
		}
	}
}
