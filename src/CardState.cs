/*
 * Keeps the gameplay flags, values and card-ID relation lists for one grid card, and runs that
 * card's per-turn updates. OnSpawned puts every field back to its default, and Setup then gives
 * the card a new ID, sets its flags from its card type and calls Setup on the matching behaviour
 * components. UpdateCardState calls the illumination, looking, visibility, alert, door, chest and
 * path-icon updates in a fixed order. ClearCardState empties the per-turn relation lists and trap
 * marks, and the two CheckFreeSneak overloads work out isFreeSneak and isPickpocketable from where
 * the card sits next to a reference card and which way it looks.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class CardState : MonoBehaviour
{
	public int ID;
	public bool isPickpocketable = true;

	public bool isSelected;
	public bool isDisabled;
	public bool isHighlighted;
	public bool isIlluminated;
	public bool isVisible;

	public int value;
	public int currentValue;
	public int selectedValue;
	public int previewValue;
	public int currentCardMultiplier;

	public bool canLook;
	public int amountOfLookingDirs = 1;
	public bool canIlluminate;
	public bool isDeadly;
	public bool canPickpocket;
	public bool isEnemy;
	public bool isFreeSneak;

	public bool isPreviewHighlighted;
	public bool isSelectionHighlighted;

	public bool isHumanoid;
	public bool isAnimal;
	public bool isDoor;

	public bool canSeeInDark;

	public bool hasLock;

	public bool isFlipping;

	public bool canPickup;

	public bool isBuffedByDog;
	public bool isTrap;
	public bool isLightTrapped;
	public bool isAlarmTrapped;
	public bool isNoiseTrapped;

	public bool hasAlarmedFromFrontApproach;

	public bool isAlerted;

	/// <summary>
	/// ClearCardState empties this list and then adds idle for every card type except Cultist, so
	/// it ends with one entry or none.
	/// </summary>
	public List<CardAnimationController.CardAnimationType> cardAnimationState = new List<CardAnimationController.CardAnimationType>();

	public int ragePoisonValue;

	public bool canFollow;
	public bool shouldFollow;

	/// <summary>
	/// These four lists hold card IDs, not Card references. Both OnSpawned and ClearCardState empty
	/// them.
	/// </summary>
	public List<int> illuminatedByCards = new List<int>();
	public List<int> illuminatingCards = new List<int>();

	public List<int> lookedAtByCards = new List<int>();
	public List<int> lookingAtCards = new List<int>();

	public Card card;

	public bool isShadowStepped;
	public bool wasShadowStepped;

	public bool isFreeSneakPickpocketHighlighted;

	public bool isDealedAfterExit;

	public bool isCardThatCaughtThePlayer;

	public bool isPicklocked;

	public bool hasDoubleGoldValue;

	public int amountOfSilentSteps;
	public int currentSilentSteps;
	public bool silentBootsActive;

	public bool exstinctByWaterArrow;
	public bool turnedByNoiseArrow;

	public bool hasClimbingGloves;

	/// <summary>
	/// Sets each field back to its initializer value, so a reused object starts clean;
	/// isPickpocketable goes back to true and amountOfLookingDirs to 1, not to zero. The card
	/// reference must already be assigned, because ResetHighlight is called on it.
	/// </summary>
	void OnSpawned()
	{
		illuminatedByCards.Clear();
		illuminatingCards.Clear();

		lookedAtByCards.Clear();
		lookingAtCards.Clear();

		cardAnimationState.Clear();

		isSelected = false;
		isDisabled = false;
		isHighlighted = false;
		isIlluminated = false;
		isVisible = false;

		value = 0;
		currentValue = 0;
		selectedValue = 0;
		previewValue = 0;
		currentCardMultiplier = 0;

		canLook = false;
		amountOfLookingDirs = 1;
		canSeeInDark = false;
		canIlluminate = false;
		isDeadly = false;
		canPickpocket = false;
		isPickpocketable = true;
		isEnemy = false;
		isFreeSneak = false;
		hasLock = false;
		isDoor = false;
		
		isPreviewHighlighted = false;
		isSelectionHighlighted = false;

		isFlipping = false;

		isBuffedByDog = false;
		isTrap = false;
		isLightTrapped = false;
		isAlarmTrapped = false;
		isNoiseTrapped = false;

		canFollow = false;
		shouldFollow = false;

		isHumanoid = false;
		isAnimal = false;

		canPickup = false;

		exstinctByWaterArrow = false;
		turnedByNoiseArrow = false;

		amountOfSilentSteps = 0;
		currentSilentSteps = 0;
		silentBootsActive = false;

		ragePoisonValue = 0;

		isShadowStepped = false;
		wasShadowStepped = false;

		isFreeSneakPickpocketHighlighted = false;
		hasAlarmedFromFrontApproach = false;

		isAlerted = false;

		card.ResetHighlight();

		hasClimbingGloves = false;

		isDealedAfterExit = false;
		isCardThatCaughtThePlayer = false;

		isPicklocked = false;

		hasDoubleGoldValue = false;

		// ID goes to 0 here and only gets a real value when Setup runs.
		ID = 0;
	}

	/// <summary>
	/// Expects the fields to be at their OnSpawned defaults, since it only sets flags to true and
	/// never clears the others. Card types the switch does not list, such as Cultist, keep every
	/// default.
	/// </summary>
	public void Setup()
	{
		ID = GameController.Instance.cardIDManager.GetNewCardID();

		// The ID is fetched first so that the object name, for example "Guard / 12", contains it.
		gameObject.name = card.cardType + " / " + ID;

		// currentValue starts as a copy of the base value.
		currentValue = value;

		switch (card.cardType)
		{
			case Card.CardType.Guard:
				canLook = true;
				isDeadly = true;
				canPickpocket = true;
				// In contract mode the pref currentContractID picks the contract. If that
				// contract's thiefID is 3, the three humanoid guard types lose canPickpocket,
				// while Dog and Owl below gain it.
				if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 3)
				{
					canPickpocket = false;
				}
				isEnemy = true;
				isHumanoid = true;
				canFollow = true;
				break;
			case Card.CardType.Overseer:
				canLook = true;
				isDeadly = true;
				canPickpocket = true;
				if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 3)
				{
					canPickpocket = false;
				}
				isEnemy = true;
				isHumanoid = true;
				canFollow = true;
				break;
			case Card.CardType.Warden:
				canLook = true;
				isDeadly = true;
				canPickpocket = true;
				if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 3)
				{
					canPickpocket = false;
				}
				isEnemy = true;
				isHumanoid = true;
				// Warden is the only enemy here that both illuminates and starts illuminated, the
				// same pair of flags a Torch gets.
				canIlluminate = true;
				isIlluminated = true;
				canFollow = true;
				break;
			case Card.CardType.Dog:
				canLook = true;
				isDeadly = true;
				isEnemy = true;
				isAnimal = true;
				canFollow = true;
				if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 3)
				{
					canPickpocket = true;
				}
				break;
			case Card.CardType.Owl:
				canLook = true;
				canSeeInDark = true;
				isDeadly = true;
				isEnemy = true;
				isAnimal = true;
				canFollow = true;
				if (ObscuredPrefs.GetString("gameMode") == "contract" && ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")].thiefID == 3)
				{
					canPickpocket = true;
				}
				break;
			case Card.CardType.Door:
			case Card.CardType.Exit:
				isDoor = true;
				isEnemy = true;
				hasLock = true;
				break;
			case Card.CardType.Hallway:
			case Card.CardType.Chest:
				isEnemy = true;
				break;
			case Card.CardType.Torch:
				canIlluminate = true;
				isIlluminated = true;
				isEnemy = true;
				break;
			case Card.CardType.AlarmTrap:
			case Card.CardType.LightTrap:
			case Card.CardType.NoiseTrap:
				isEnemy = true;
				isTrap = true;
				break;
		}

		// A card set up while the deck creator reports an empty deck is marked isDealedAfterExit.
		if (GameController.Instance.deckCreator.CheckIfDeckIsEmpty())
		{
			isDealedAfterExit = true;
		}

		card.SetupCardUI();

		if (canLook)
		{
			// Overseer is the only type given two looking directions. It is set before
			// LookingBehavior.Setup runs, so that call already sees the value.
			if (card.cardType == Card.CardType.Overseer)
			{
				amountOfLookingDirs = 2;
			}

			// Each of these Setup calls needs its component on the card object; a card with
			// canLook, isDoor, Chest type or isTrap but no such component fails on a null
			// GetComponent result.
			GetComponent<LookingBehavior>().Setup();
		}

		if (isDoor)
		{
			GetComponent<DoorBehavior>().Setup();
		}

		if (card.cardType == Card.CardType.Chest)
		{
			GetComponent<ChestBehavior>().Setup();
		}

		if (isTrap)
		{
			GetComponent<TrapBehavior>().Setup();
		}
	}

	/// <summary>
	/// Runs the steps in a fixed order. A Dog buffs guards before illumination and looking are
	/// recomputed, and it refreshes its buffed-guard list only after the illumination and
	/// visibility controllers have run. Alert lists follow looking, and the path icon is handled
	/// last except for Cultist and Exit cards.
	/// </summary>
	public void UpdateCardState()
	{
		if (card.cardType == Card.CardType.Cultist)
		{
			// A Cultist's four card lights are switched off each update.
			card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.top, false);
			card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.right, false);
			card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.left, false);
			card.cardPlayerUI.DisplayCardLight(CardPlayerUI.LightDirections.bottom, false);
		}

		if (card.cardType == Card.CardType.Dog)
		{
			GetComponent<DogBehavior>().BuffGuards();
		}

		UpdateIllumination();

		if (canLook)
		{
			GetComponent<LookingBehavior>().UpdateLooking();
			card.cardUI.UpdateCardLookingUI();
		}

		card.illuminationController.UpdateIllumination();
		card.visibilityController.UpdateVisibility();

		if (card.cardType == Card.CardType.Dog)
		{
			GetComponent<DogBehavior>().UpdateBuffedGuardList();
		}

		if (canLook)
		{
			GetComponent<AlertBehavior>().UpdateAlertList();
		}

		if (isDoor)
		{
			GetComponent<DoorBehavior>().UpdateDoorState();
		}

		if (card.cardType == Card.CardType.Chest)
		{
			GetComponent<ChestBehavior>().UpdateChestState();
		}

		if (card.cardType != Card.CardType.Cultist && card.cardType != Card.CardType.Exit)
		{
			CheckIfCardIncreasesPathValue();
		}
	}

	/// <summary>
	/// Only cards flagged canIlluminate call their IlluminationBehavior; after Setup that is Torch
	/// and Warden.
	/// </summary>
	public void UpdateIllumination()
	{
		if (canIlluminate)
		{
			GetComponent<IlluminationBehavior>().UpdateIllumination();
		}
	}

	/// <summary>
	/// Resets only per-turn links and transient marks. value, currentValue, type flags such as
	/// canLook, and isIlluminated are left as they are.
	/// </summary>
	public void ClearCardState()
	{
		illuminatedByCards.Clear();
		illuminatingCards.Clear();

		lookedAtByCards.Clear();
		lookingAtCards.Clear();

		cardAnimationState.Clear();

		isSelected = false;
		isDisabled = false;
		isPreviewHighlighted = false;
		isSelectionHighlighted = false;

		isShadowStepped = false;
		wasShadowStepped = false;

		// A Torch gets the idle entry but no idle animation coroutine; a Cultist gets neither.
		if (card.cardType != Card.CardType.Cultist)
		{
			cardAnimationState.Add(CardAnimationController.CardAnimationType.idle);
			if (card.cardType != Card.CardType.Torch)
			{
				StartCoroutine(card.cardUI.cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated, false));
			}
		}

		// Cards that can look must also have TurningBehavior and AlertBehavior, whose per-turn
		// lists are emptied here along with the alert flags.
		if (canLook)
		{
			TurningBehavior turningBehavior = GetComponent<TurningBehavior>();
			turningBehavior.LookingDirChangedByCards.Clear();
			turningBehavior.previousLookingDirs.Clear();

			AlertBehavior alertBehavior = GetComponent<AlertBehavior>();
			alertBehavior.alertValueRaisedByCard.Clear();

			hasAlarmedFromFrontApproach = false;
			isAlerted = false;
		}

		if (isTrap)
		{
			GetComponent<TrapBehavior>().cardsAlarmedByThisTrap.Clear();
		}

		if (canFollow)
		{
			shouldFollow = false;
			GetComponent<FollowBehavior>().cardToFollowIDs.Clear();

			card.cardUI.UpdateCardLookingUI();
		}

		// Each trap mark is cleared with its state icon, and the icon is only removed when the
		// mark was set.
		if (isAlarmTrapped)
		{
			card.cardState.isAlarmTrapped = false;
			card.cardUI.RemoveStateIcon(CardUI.StateIcons.alarmTrap);
		}

		if (isLightTrapped)
		{
			card.cardState.isLightTrapped = false;
			card.cardUI.RemoveStateIcon(CardUI.StateIcons.lightTrap);
		}

		if (isNoiseTrapped)
		{
			card.cardState.isNoiseTrapped = false;
			card.cardUI.RemoveStateIcon(CardUI.StateIcons.noiseTrap);
		}
	}

	/// <summary>
	/// The player counts as next to the card when the card is one of the eight cells around the
	/// player, diagonals included. For example, a player at (2,3) and a card at (3,4) match the x +
	/// 1, y + 1 test. A neighbouring card's path icon fades to alpha 0 and any other card's fades
	/// to alpha 1, over 0.3 seconds with EaseOutSine. In contract mode with thiefID 6 the two
	/// alphas are swapped; every other contract behaves like the normal mode.
	/// </summary>
	public void CheckIfCardIncreasesPathValue()
	{

		// The tweens below keep the RGB of this type-based color and change only the alpha.
		Color baseColor = (Color)CardUIUtility.GetColorForCardIconByType (card.cardUI.pathIcon.color, card.cardClass, card.cardType, card.cardState.isIlluminated);

		if (GameController.Instance.cardPlayer.x + 1 == card.x && GameController.Instance.cardPlayer.y == card.y
		    || GameController.Instance.cardPlayer.x - 1 == card.x && GameController.Instance.cardPlayer.y == card.y
		    || GameController.Instance.cardPlayer.x == card.x && GameController.Instance.cardPlayer.y + 1 == card.y
		    || GameController.Instance.cardPlayer.x == card.x && GameController.Instance.cardPlayer.y - 1 == card.y
		    || GameController.Instance.cardPlayer.x + 1 == card.x && GameController.Instance.cardPlayer.y - 1 == card.y
		    || GameController.Instance.cardPlayer.x - 1 == card.x && GameController.Instance.cardPlayer.y - 1 == card.y
		    || GameController.Instance.cardPlayer.x + 1 == card.x && GameController.Instance.cardPlayer.y + 1 == card.y
		    || GameController.Instance.cardPlayer.x - 1 == card.x && GameController.Instance.cardPlayer.y + 1 == card.y)
		{
			if (ObscuredPrefs.GetString ("gameMode") != "contract") {
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 0f), false, EaseType.EaseOutSine, 0.0f);
			}
			else if (ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID == 6) {
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 1f), false, EaseType.EaseOutSine, 0.0f);
			} else {
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 0f), false, EaseType.EaseOutSine, 0.0f);
			}
		}
		else
		{
			if(ObscuredPrefs.GetString("gameMode") != "contract"){
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 1f), false, EaseType.EaseOutSine, 0.0f);
			}
			else if(ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID == 6){
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 0f), false, EaseType.EaseOutSine, 0.0f);
			}else{
				HOTween.To (card.cardUI.pathIcon, 0.3f, "color", new Color (baseColor.r, baseColor.g, baseColor.b, 1f), false, EaseType.EaseOutSine, 0.0f);
			}
		}

	}

	/// <summary>
	/// Works against a given reference card instead of picking one, and does not check canLook, so
	/// the card must have a LookingBehavior. isPickpocketable is only ever cleared when the card is
	/// illuminated; otherwise it keeps its earlier value unless a match below sets it to true.
	/// </summary>
	public void CheckFreeSneak(Card lastSelectedCard)
	{
		isFreeSneak = false;

		if (isPickpocketable && isIlluminated)
		{
			isPickpocketable = false;
		}

		LookingBehavior lookingBehavior = card.GetComponent<LookingBehavior>();
		// Each of the four tests matches when this card sits in one orthogonal cell next to
		// lastSelectedCard and its looking directions include the direction leading from
		// lastSelectedCard to it. For example, a card one column to the right needs
		// LookingDir.right. A match makes the card pickpocketable, and a free sneak as well if it
		// is not illuminated.
		if (lastSelectedCard.x + 1 < GameController.Instance.width && lastSelectedCard.x + 1 == card.x && card.y == lastSelectedCard.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
		{
			isPickpocketable = true;
			if (!card.cardState.isIlluminated)
			{
				isFreeSneak = true;
			}
		}
		if (lastSelectedCard.x - 1 >= 0 && lastSelectedCard.x - 1 == card.x && card.y == lastSelectedCard.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
		{
			isPickpocketable = true;
			if (!card.cardState.isIlluminated)
			{
				isFreeSneak = true;
			}
		}
		if (lastSelectedCard.y + 1 < GameController.Instance.height && card.x == lastSelectedCard.x && lastSelectedCard.y + 1 == card.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
		{
			isPickpocketable = true;
			if (!card.cardState.isIlluminated)
			{
				isFreeSneak = true;
			}
		}
		if (lastSelectedCard.y - 1 >= 0 && card.x == lastSelectedCard.x && lastSelectedCard.y - 1 == card.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
		{
			isPickpocketable = true;
			if (!card.cardState.isIlluminated)
			{
				isFreeSneak = true;
			}
		}

		// A card with more than one looking direction, such as an Overseer, is never a free sneak.
		if (lookingBehavior.currentLookingDirs.Count > 1)
		{
			isFreeSneak = false;
		}
	}

	/// <summary>
	/// Only looking cards are checked; any other card just ends with isFreeSneak false.
	/// </summary>
	public void CheckFreeSneak()
	{
		isFreeSneak = false;

		if (isPickpocketable && isIlluminated)
		{
			isPickpocketable = false;
		}

		if (canLook)
		{
			LookingBehavior lookingBehavior = GetComponent<LookingBehavior>();

			Card lastSelectedCard = null;

			// The reference card is the second-to-last selected card: with selections [A, B] it is
			// A. With one selection or none, the player card is used.
			if (GameController.Instance.selectedCards.Count > 1)
			{
				lastSelectedCard = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 2];
			}
			else
			{
				lastSelectedCard = GameController.Instance.cardPlayer;
			}

			if (lastSelectedCard.x + 1 < GameController.Instance.width && lastSelectedCard.x + 1 == card.x && card.y == lastSelectedCard.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.right))
			{
				isPickpocketable = true;
				if (!card.cardState.isIlluminated)
				{
					isFreeSneak = true;
				}
			}

			if (lastSelectedCard.x - 1 >= 0 && lastSelectedCard.x - 1 == card.x && card.y == lastSelectedCard.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.left))
			{
				isPickpocketable = true;
				if (!card.cardState.isIlluminated)
				{
					isFreeSneak = true;
				}
			}

			if (lastSelectedCard.y + 1 < GameController.Instance.height && card.x == lastSelectedCard.x && lastSelectedCard.y + 1 == card.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.down))
			{
				isPickpocketable = true;
				if (!card.cardState.isIlluminated)
				{
					isFreeSneak = true;
				}
			}

			if (lastSelectedCard.y - 1 >= 0 && card.x == lastSelectedCard.x && lastSelectedCard.y - 1 == card.y && lookingBehavior.currentLookingDirs.Contains(LookingBehavior.LookingDir.up))
			{
				isPickpocketable = true;
				if (!card.cardState.isIlluminated)
				{
					isFreeSneak = true;
				}
			}

			if (lookingBehavior.currentLookingDirs.Count > 1)
			{
				isFreeSneak = false;
			}
			else if (lookingBehavior.currentLookingDirs.Count == 0)
			{
				isFreeSneak = true;
			}


		}
	}
}
