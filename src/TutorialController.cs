/*
 * Runs a scripted, multi-lesson card tutorial. Each lesson is a numbered sequence of steps,
 * tracked by tutorialLesson and tutorialStep. CoNextTutorialStep acts out the current step: it
 * resets the board, deals cards, shows localized text bubbles and pointer arrows, and then sets
 * the tap flags. OnTap closes the loop: while canTap is set, a tap clears the bubbles, decides
 * whether the step hands control to normal board play, advances tutorialStep and usually runs
 * CoNextTutorialStep again. Start must run before any step that deals a card list, because it
 * fills tutorialList from the JSON asset. Setup begins at the lesson stored under "currentLesson",
 * and StartTutorialLesson either chains to the next lesson or leaves for the lessons scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Linq;

public class TutorialController : MonoBehaviour
{
	#region ENUMS
	/// <summary>
	/// The order of these values matters. Each ordinal is used in the "lesson.N" and "tutorial.N.M"
	/// text keys, and OnTap moves on with tutorialLesson++, so HowToMove (0) is followed by
	/// multiplier (1).
	/// </summary>
	public enum TutorialLesson
	{
		HowToMove,
		multiplier,
		Sneak,
		Hide,
		Light,
		Guards,
		Equipment,
		Gold,
		Chest,
		Final,
		all
	}
	#endregion

	#region VARIABLES
	/// <summary>
	/// JSON text that Start deserializes into tutorialList.
	/// </summary>
	public TextAsset json;
	/// <summary>
	/// Card lists per tutorial index, read by GetCardsForTutorial and filled in Start.
	/// </summary>
	public TutorialList tutorialList;

	/// <summary>
	/// Index of the current step within the current lesson. It is reset to 0 whenever a lesson
	/// starts and advanced by OnTap; one Light branch of CoNextTutorialStep also advances it
	/// itself.
	/// </summary>
	public int tutorialStep;
	public bool tapBlocked;
	/// <summary>
	/// When true, the next tap that is not on a pause button advances the tutorial. It is separate
	/// from GameController.Instance.canTap, which the steps toggle to let the player act on the
	/// board.
	/// </summary>
	public bool canTap;
	public bool canHide;
	/// <summary>
	/// Bubbles and arrows currently on screen, kept so they can be removed together. Both removal
	/// methods iterate a copy and clear the list afterwards.
	/// </summary>
	private List<TextBubble> activeTutorialBubbles = new List<TextBubble>();
	private List<tk2dSprite> activeTutorialArrows = new List<tk2dSprite>();
	private CardSelectionController cardSelectionController;
	public TutorialLesson tutorialLesson;
	/// <summary>
	/// Set by ShowMiniTut. While active, OnTap only pages through the mini tutorial's bubbles
	/// (lesson 10 text, pages 2 to 4) and skips the main step logic.
	/// </summary>
	private bool miniTutorialActive;
	private int miniTutorialLesson;
	/// <summary>
	/// Row of the column-1 slot where mini tutorial bubbles appear, chosen in ShowMiniTut.
	/// </summary>
	private int tutBoxY;
	#endregion

	#region HELPERS
	/// <summary>
	/// Builds one "amount/type" string for every card entry of tutorial ID, in list order; this is
	/// the format CoDealTutorialCards splits on '/'. Example: an entry with amount 2 and type Guard
	/// gives "2/Guard". The ID indexes the deserialized list directly, so an ID outside it throws.
	/// </summary>
	private List<string> GetCardsForTutorial(int ID)
	{
		List<string> cards = new List<string>();
		for (int i = 0; i < tutorialList.tutorial[ID].tutorialcards.Count; i++)
		{
			cards.Add(tutorialList.tutorial[ID].tutorialcards[i].amount + "/" + tutorialList.tutorial[ID].tutorialcards[i].type);
		}

		return cards;
	}
	#endregion

	#region TUTORIAL GENERAL
	/// <summary>
	/// Spawns a pooled bubble whose text key comes from the current lesson and step, and tracks it
	/// for RemoveTutorialBubbles. Example: lesson Sneak (2) at step 3 reads "tutorial.2.3".
	/// </summary>
	public void DisplayTutorialBubble(Vector3 bubblePos)
	{
		TextBubble textBubble = PathologicalGames.PoolManager.Pools["Pool"].Spawn("TextBubble").GetComponent<TextBubble>();

		textBubble.CreateTextBubble(LanguageManager.GetText("tutorial." + (int)tutorialLesson + "." + tutorialStep), CardUIUtility.GetColor("black"), bubblePos);

		activeTutorialBubbles.Add(textBubble);
	}

	/// <summary>
	/// Same as above, but lesson and step are passed in. The mini tutorial and the extra multiplier
	/// hint use this for text outside the current step. With removeAfterTime, a coroutine clears
	/// the bubbles two seconds later.
	/// </summary>
	public void DisplayTutorialBubble(Vector3 bubblePos, int lesson, int step, bool removeAfterTime = false)
	{
		TextBubble textBubble = PathologicalGames.PoolManager.Pools["Pool"].Spawn("TextBubble").GetComponent<TextBubble>();

		textBubble.CreateTextBubble(LanguageManager.GetText("tutorial." + lesson + "." + step), CardUIUtility.GetColor("black"), bubblePos);

		activeTutorialBubbles.Add(textBubble);

		if (removeAfterTime)
		{
			StartCoroutine(CoDelayedRemoveBubble());
		}
	}

	/// <summary>
	/// After two seconds this removes every tracked bubble, not only the one whose display started
	/// it.
	/// </summary>
	private IEnumerator CoDelayedRemoveBubble()
	{
		yield return new WaitForSeconds(2.0f);

		RemoveTutorialBubbles();
	}

	/// <summary>
	/// Starts each bubble's own removal coroutine on this component and clears the list at once.
	/// Bubbles added while the old ones animate out are therefore tracked on their own.
	/// </summary>
	public void RemoveTutorialBubbles()
	{
		foreach (TextBubble tb in activeTutorialBubbles.ToList())
		{
			StartCoroutine(tb.CoRemove());
		}

		activeTutorialBubbles.Clear();
	}

	/// <summary>
	/// Places the arrow in world space. It starts 50 units above pos, fully transparent and sorted
	/// above everything else, then fades in over 0.3 s and drops onto pos over 0.2 s.
	/// </summary>
	private void DisplayTutorialArrow(Vector3 pos)
	{
		tk2dSprite tutorialArrow = PathologicalGames.PoolManager.Pools["Pool"].Spawn("tutorialArrow").GetComponent<tk2dSprite>();

		tutorialArrow.transform.parent = GameController.Instance.GameAnchor;
		tutorialArrow.transform.position = new Vector3(pos.x, pos.y + 50, pos.z);

		tutorialArrow.color = new Color(tutorialArrow.color.r, tutorialArrow.color.g, tutorialArrow.color.b, 0);
		tutorialArrow.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer();
		HOTween.To(tutorialArrow, 0.3f, "color", new Color(tutorialArrow.color.r, tutorialArrow.color.g, tutorialArrow.color.b, 1), false, EaseType.EaseOutSine, 0);

		HOTween.To(tutorialArrow.transform, 0.2f, "position", pos, false, EaseType.EaseOutSine, 0);

		activeTutorialArrows.Add(tutorialArrow);
	}

	/// <summary>
	/// Places the arrow in GameAnchor local space. With hasOffset, the target y is shifted by
	/// screen height: +150 for 1920 or 960, +139 for 1024 or 2048, +24 for 2272. A further −100
	/// applies on the iphonex type, because the checks are separate ifs. Example: (181, −1349) at
	/// height 1920 becomes (181, −1199). z is always zeroed.
	/// </summary>
	private void DisplayTutorialArrow(Vector3 pos, bool hasOffset, Vector3 rotation = default(Vector3))
	{
		if (hasOffset)
		{
			if (UIUtility.GetScreenHeight() == 1920 || UIUtility.GetScreenHeight() == 960)
			{
				pos = new Vector3(pos.x, pos.y + 150, 0);
			}

			if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
			{
				pos = new Vector3(pos.x, pos.y + 139, 0);
			}

			if (UIUtility.GetScreenHeight() == 2272)
			{
				pos = new Vector3(pos.x, pos.y + 24, 0);
			}

			if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
			{
				pos = new Vector3(pos.x, pos.y - 100, 0);
			}
		}

		// The arrow starts 50 units left of the target with zero alpha, then slides right onto it
		// over 0.2 s while fading in over 0.3 s. Rotation is applied as Euler angles; the
		// Equipment steps use it for sideways arrows.
		tk2dSprite tutorialArrow = PathologicalGames.PoolManager.Pools["Pool"].Spawn("tutorialArrow").GetComponent<tk2dSprite>();

		tutorialArrow.transform.parent = GameController.Instance.GameAnchor;
		tutorialArrow.transform.localPosition = new Vector3(pos.x - 50, pos.y, 0);
		tutorialArrow.transform.localRotation = Quaternion.Euler(rotation);

		tutorialArrow.color = new Color(tutorialArrow.color.r, tutorialArrow.color.g, tutorialArrow.color.b, 0);
		tutorialArrow.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer();
		HOTween.To(tutorialArrow, 0.3f, "color", new Color(tutorialArrow.color.r, tutorialArrow.color.g, tutorialArrow.color.b, 1), false, EaseType.EaseOutSine, 0);

		HOTween.To(tutorialArrow.transform, 0.2f, "localPosition", pos, false, EaseType.EaseOutSine, 0);

		activeTutorialArrows.Add(tutorialArrow);
	}

	/// <summary>
	/// Removes arrows one after another. Each fades out and rises 50 units over 0.2 s, then after a
	/// 0.25 s pause is despawned if the pool still counts it as spawned. Three arrows take about
	/// 0.75 s, and callers start this without waiting for it.
	/// </summary>
	public IEnumerator CoRemoveAllTutorialArrows()
	{
		foreach (tk2dSprite s in activeTutorialArrows.ToList())
		{
			HOTween.To(s, 0.2f, "color", new Color(s.color.r, s.color.g, s.color.b, 0), false, EaseType.EaseOutSine, 0);

			HOTween.To(s.transform, 0.2f, "localPosition", new Vector3(s.transform.localPosition.x, s.transform.localPosition.y + 50, 0), false, EaseType.EaseOutSine, 0);

			yield return new WaitForSeconds(0.25f);

			if (PathologicalGames.PoolManager.Pools["Pool"].IsSpawned(s.transform))
			{
				PathologicalGames.PoolManager.Pools["Pool"].Despawn(s.transform, PathologicalGames.PoolManager.Pools["Pool"].transform);
			}
		}


		activeTutorialArrows.Clear();
	}

	/// <summary>
	/// Creates an equipment card of the given type and value above the game anchor, then passes it
	/// to the inventory controller's coroutine that adds it to the inventory.
	/// </summary>
	private void DealEquipmentToSlot(string type, int value)
	{
		Card card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
		card.gameObject.transform.parent = GameController.Instance.CardsAnchor;
		// The local position uses the GameAnchor's world coordinates plus 500 in y, so the card
		// starts above the board.
		card.gameObject.transform.localPosition = new Vector3(GameController.Instance.GameAnchor.position.x, GameController.Instance.GameAnchor.transform.position.y + 500, 0);
		card.Create(type, value);
		StartCoroutine(GameController.Instance.inventoryController.CoAddCardToInventoryArm(card));
	}

	/// <summary>
	/// Deals one card straight into grid cell (x, y). The card is registered in
	/// GameController.Instance.cards immediately, then animated from 500 units above the anchor to
	/// its slot over 0.3 s while shrinking from 1.1 scale to 1. Nothing checks that the cell is
	/// free.
	/// </summary>
	private void DealCardAtPosition(string type, int value, int x, int y)
	{
		Card card = null;

		switch (type)
		{
			// The player card is stored both in GameController.Instance.cardPlayer and in the
			// grid. It is created with the fixed type "Player", and value is ignored.
			case "player":
				card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardPlayer").gameObject.GetComponent<Card>();
				card.gameObject.transform.parent = GameController.Instance.CardsAnchor;
				card.gameObject.transform.localPosition = new Vector3(GameController.Instance.CardsAnchor.position.x, GameController.Instance.CardsAnchor.transform.position.y + 500, 0);
				card.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				GameController.Instance.cardPlayer = card;
				GameController.Instance.cards[x, y] = GameController.Instance.cardPlayer;
				GameController.Instance.cardPlayer.x = x;
				GameController.Instance.cardPlayer.y = y;
				card.Create("Player");
				card.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
				AudioController.Play("cardSelection");
				HOTween.To(card.transform, 0.3f, "position", GameController.Instance.slots[x, y].position);
				HOTween.To(card.transform, 0.3f, "localScale", Vector3.one);

				// Random.Range with int arguments excludes the maximum, so the tilt is a whole
				// number from −3 to 2 degrees.
				HOTween.To(card.transform, 0.3f, "localRotation", new Vector3(0, 0, Random.Range(-3, 3)));
				StartCoroutine(CardUIUtility.CoDealCard(card, false));
				break;
			default:
				// Chest cards come from their own pool; every other type uses the generic
				// template.
				if (type == "Chest")
				{
					card = PathologicalGames.PoolManager.Pools["ChestPool"].Spawn("cardChest").gameObject.GetComponent<Card>();
				}
				else
				{
					card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
				}
				card.gameObject.transform.parent = GameController.Instance.CardsAnchor;
				card.gameObject.transform.localPosition = new Vector3(GameController.Instance.CardsAnchor.position.x, GameController.Instance.CardsAnchor.transform.position.y + 500, 0);
				card.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				GameController.Instance.cards[x, y] = card;
				card.x = x;
				card.y = y;
				card.Create(type, value);
				card.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
				AudioController.Play("cardSelection");
				HOTween.To(card.transform, 0.3f, "position", GameController.Instance.slots[x, y].position);
				HOTween.To(card.transform, 0.3f, "localScale", Vector3.one);

				HOTween.To(card.transform, 0.3f, "localRotation", new Vector3(0, 0, Random.Range(-3, 3)));
				StartCoroutine(CardUIUtility.CoDealCard(card, false));

				// A dealt card that can be lit and is currently lit turns on the table light for
				// its cell.
				if (card.cardState.canIlluminate && card.cardState.isIlluminated)
				{
					StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(card.x, card.y, true, 0));
				}

				break;
		}
	}

	/// <summary>
	/// Fills every empty grid cell from the list, consuming it from the front, so the caller's list
	/// ends up shortened. Cells are visited from the last row and column backward: on a 3×3 board
	/// the first string goes to (2,2), the next to (1,2). Cards are created in place first, then
	/// animated to their slots one by one. The pause button stays disabled until a second after the
	/// last card is sent.
	/// </summary>
	private IEnumerator CoDealTutorialCards(List<string> cardsToDeal)
	{
		GameController.Instance.uiController.pauseButton.GetComponent<BoxCollider>().enabled = false;
		List<Card> cardsToMove = new List<Card>();

		for (int y = (GameController.Instance.height - 1); y >= 0; y--)
		{
			for (int x = (GameController.Instance.width - 1); x >= 0; x--)
			{
				if (GameController.Instance.cards[x, y] == GameController.Instance.empty)
				{
					// If there are more empty cells than strings, the extra cells stay empty and
					// an error is logged with the current step. If there are more strings than
					// cells, the leftovers are not used.
					if (cardsToDeal.Count > 0)
					{
						string nextCard = cardsToDeal[0];
						cardsToDeal.RemoveAt(0);

						string[] newCardSplit = nextCard.Split('/');

						// int.Parse throws if the amount part is not an integer, and a string
						// without '/' fails when reading index 1.
						int value = int.Parse(newCardSplit[0]);
						string type = newCardSplit[1];
						Card card = null;
                         
						if (type == "Chest")
						{
							card = PathologicalGames.PoolManager.Pools["ChestPool"].Spawn("cardChest").gameObject.GetComponent<Card>();
						}
						else
						{
							card = PathologicalGames.PoolManager.Pools["Pool"].Spawn("cardTemplate").gameObject.GetComponent<Card>();
						}

						card.transform.parent = GameController.Instance.CardsAnchor;
						card.transform.localPosition = new Vector3(0, 500, 0);
						card.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

						card.x = x;
						card.y = y;
						GameController.Instance.cards[x, y] = card;
						card.Create(type, value);
						cardsToMove.Add(card);
					}
					else
					{
						Debug.LogError("cardsToDeal is empty: " + tutorialStep);
					}
				}
			}
		}

		// Short pause after all cards are created and before the dealing animation begins.
		yield return new WaitForSeconds(0.1f);

		// Uses the same backward order as the creation pass, so cards fly in in list order, 0.22 s
		// apart. The tilt chosen here is also stored in cardUI.currentRotation.
		for (int y = (GameController.Instance.height - 1); y >= 0; y--)
		{
			for (int x = (GameController.Instance.width - 1); x >= 0; x--)
			{
				// The Contains check skips cards that were already on the board before this deal.
				if (cardsToMove.Contains(GameController.Instance.cards[x, y]))
				{
					var nextCard = GameController.Instance.cards[x, y];
					nextCard.cardUI.MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
					HOTween.To(nextCard.transform, 0.35f, "position", GameController.Instance.slots[x, y].position, false, EaseType.EaseOutSine, 0);
					HOTween.To(nextCard.transform, 0.35f, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0);

					int rotation = Random.Range(-3, 3);

					AudioController.Play("cardSelection");
					HOTween.To(nextCard.transform, 0.3f, "localRotation", new Vector3(0, 0, rotation), false, EaseType.EaseOutSine, 0);
					nextCard.cardUI.currentRotation = rotation;

					StartCoroutine(CardUIUtility.CoDealCard(nextCard, false));

					if (nextCard.cardState.canIlluminate && nextCard.cardState.isIlluminated)
					{
						StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(nextCard.x, nextCard.y, true, 0));
					}
					yield return new WaitForSeconds(0.22f);
				}
			}
		}

		yield return new WaitForSeconds(1);

		GameController.Instance.uiController.pauseButton.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Puts an arrow on each shadow-stepped card. If there are several, the last one found by the
	/// grid enumeration decides the bubble row. The bubble goes to column 1, row 1 when that card
	/// is in row 0 or 2, and row 0 otherwise.
	/// </summary>
	public void ShowMiniTut()
	{
		Card miniTutCard = null;

		foreach (Card card in GameController.Instance.cards)
		{
			if (card.cardState.isShadowStepped)
			{
				DisplayTutorialArrow(card.transform.position);
				miniTutCard = card;
			}
		}

		tutBoxY = 0;

		if (miniTutCard.y == 0 || miniTutCard.y == 2)
		{
			tutBoxY = 1;
		}

		miniTutorialActive = true;
		miniTutorialLesson = 2;
		DisplayTutorialBubble(GameController.Instance.slots[1, tutBoxY].transform.position, 10, miniTutorialLesson, false);
	}
	#endregion

	#region START
	/// <summary>
	/// Caches the CardSelectionController on the same GameObject, which the Guards steps use, and
	/// loads the card lists from JSON.
	/// </summary>
	private void Start()
	{
		cardSelectionController = GetComponent<CardSelectionController>();
		tutorialList = JsonConvert.DeserializeObject<TutorialList>(json.ToString());
	}

	/// <summary>
	/// Entry point for a tutorial run. It blocks taps and starts the lesson saved under
	/// "currentLesson" at step 0. It also clears the multiplier list and shows the lesson title
	/// from "lesson.N" before playing that step.
	/// </summary>
	public void Setup()
	{
		tapBlocked = true;

		tutorialStep = 0;
		tutorialLesson = (TutorialLesson)ObscuredPrefs.GetInt("currentLesson");

		GameController.Instance.cardSelectionController.multiplierList.Clear();
		GameController.Instance.uiController.tutorialText.SetText(LanguageManager.GetText("lesson." + (int)tutorialLesson));

		StartCoroutine(CoNextTutorialStep());
	}
	#endregion

	#region TAPPING
	/// <summary>
	/// Taps on the pause button, or on the pause menu's close, sound and music buttons, set
	/// ignoreTap. That flag only guards the main branch; the mini tutorial branch pages regardless.
	/// </summary>
	private void OnTap(TapGesture gesture)
	{
		bool ignoreTap = false;

		if (gesture.Selection == GameController.Instance.uiController.pauseButton.gameObject)
		{
			ignoreTap = true;
		}
		if (GameController.Instance.uiController.pauseMenuController != null)
		{
			if (gesture.Selection == GameController.Instance.uiController.pauseMenuController.closeButton.gameObject)
			{
				ignoreTap = true;
			}

			if (gesture.Selection == GameController.Instance.uiController.pauseMenuController.soundButton.gameObject)
			{
				ignoreTap = true;
			}

			if (gesture.Selection == GameController.Instance.uiController.pauseMenuController.musicButton.gameObject)
			{
				ignoreTap = true;
			}
		}

		// Mini tutorial paging: ShowMiniTut starts the page at 2 and each tap adds one. Pages 3
		// and 4 show the next bubble. Reaching 5 removes the arrows, ends the mini tutorial and
		// gives taps back to the game.
		if (miniTutorialActive)
		{
			RemoveTutorialBubbles();

			miniTutorialLesson++;

			if (miniTutorialLesson < 5)
			{
				DisplayTutorialBubble(GameController.Instance.slots[1, tutBoxY].transform.position, 10, miniTutorialLesson, false);
			}
			else
			{
				StartCoroutine(CoRemoveAllTutorialArrows());
				miniTutorialActive = false;
				GameController.Instance.canTap = true;
			}
		}
		else if (canTap && !ignoreTap)
		{
			bool continueTutorial = true;
			bool switchTutorialNow = false;

			// canTap is cleared first, so further taps are ignored until the next step sets it
			// again.
			canTap = false;
			RemoveTutorialBubbles();

			continueTutorial = true;
			switchTutorialNow = false;

			// Default for every step: game taps off and the tutorial blocked. The switch below
			// overrides this where the player must act on the board, by setting tapBlocked false,
			// GameController canTap true and continueTutorial false.
			GameController.Instance.canTap = false;
			tapBlocked = true;
			// The steps tested here are the step being left, because tutorialStep has not been
			// incremented yet.
			switch (tutorialLesson)
			{
				case TutorialLesson.HowToMove:

					// After steps 4 and 5 the player plays on the board instead of reading. The
					// preview UI is refreshed when leaving step 4.
					if (tutorialStep == 4)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						StartCoroutine(GameController.Instance.previewUIController.CoUpdatePreviewUI(false, true));
					}
					if (tutorialStep == 5)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
					}
					// Tapping away step 6 ends HowToMove directly: the lesson is advanced by
					// ordinal and started without touching tutorialStep.
					if (tutorialStep == 6)
					{
						switchTutorialNow = true;
					}

					break;
				case TutorialLesson.multiplier:

					if (tutorialStep == 4 || tutorialStep == 5)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						StartCoroutine(GameController.Instance.previewUIController.CoUpdatePreviewUI(false, true));
						// Leaving step 5 also shows the extra text "tutorial.1.6" in the centre
						// slot.
						if (tutorialStep == 5)
						{
							DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position, 1, 6);
						}
					}
					break;

				case TutorialLesson.Sneak:

					if (tutorialStep == 1)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
					}

					break;
				case TutorialLesson.Light:

					// Light, Equipment, Gold and Chest also clear canTap at their listed step, so
					// only board play continues.
					if (tutorialStep == 4)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						canTap = false;
					}
					break;

				case TutorialLesson.Guards:
					break;

				case TutorialLesson.Equipment:

					if (tutorialStep == 6)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						canTap = false;
					}
					break;
				case TutorialLesson.Gold:

					if (tutorialStep == 4)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						canTap = false;
					}
					break;
				case TutorialLesson.Chest:

					if (tutorialStep == 7)
					{
						tapBlocked = false;
						GameController.Instance.canTap = true;
						continueTutorial = false;
						canTap = false;
					}
					break;
				case TutorialLesson.Final:

					// Leaving Final step 1 ends the tutorial. On a first run (firstGameDone not
					// set), it saves normal mode, equipment "0" and heist 0, then restarts into a
					// game. Otherwise it stops the theme and loads the lessons scene through the
					// loading scene.
					if (tutorialStep == 1)
					{
						tapBlocked = false;
						GameController.Instance.canTap = false;
						continueTutorial = false;
						canTap = false;

						if (!ObscuredPrefs.GetBool("firstGameDone"))
						{
							GameController.Instance.uiController.tutorialText.SetText(string.Empty);
							GameController.Instance.uiController.deckText.gameObject.SetActive(true);
							GameController.Instance.uiController.deckIcon.gameObject.SetActive(true);
							ObscuredPrefs.SetString("gameMode", "normal");
							ObscuredPrefs.SetString("selectedEquipmentCards", "0");
							ObscuredPrefs.Save();
							HeistDataManager.Instance.currentHeistID = 0;
							GameController.Instance.Restart(true);
						}
						else
						{
							if (AudioController.IsPlaying("gameTheme"))
							{
								AudioController.Stop("gameTheme");
							}

							ObscuredPrefs.SetString("sceneToLoad", "LessonsScene");
							LoadManager.Instance.LoadScene("LoadScene", 250);
						}
					}
					break;
			}

			// Unless the lesson switched, the step always advances, even when continueTutorial is
			// false. In that case no step runs now, and the next call of CoNextTutorialStep uses
			// the advanced step.
			if (!switchTutorialNow)
			{
				tutorialStep++;

				if (continueTutorial)
				{
					StartCoroutine(CoNextTutorialStep());
				}
			}
			else
			{
				tutorialLesson++;
				StartTutorialLesson(tutorialLesson);
			}
		}
	}

	/// <summary>
	/// When the "isLesson" preference is set, finishing a lesson leaves for the lessons scene
	/// instead of starting nextLesson. Otherwise it resets the step to 0, sets the lesson, clears
	/// the multiplier list, shows the lesson title and runs step 0.
	/// </summary>
	public void StartTutorialLesson(TutorialLesson nextLesson)
	{
		if (ObscuredPrefs.GetBool("isLesson"))
		{
			if (AudioController.IsPlaying("gameTheme"))
			{
				AudioController.Stop("gameTheme");
			}

			ObscuredPrefs.SetString("sceneToLoad", "LessonsScene");
			LoadManager.Instance.LoadScene("LoadScene", 250);
		}
		else
		{
			tutorialStep = 0;
			tutorialLesson = nextLesson;
			GameController.Instance.cardSelectionController.multiplierList.Clear();
			GameController.Instance.uiController.tutorialText.SetText(LanguageManager.GetText("lesson." + (int)nextLesson));

			StartCoroutine(CoNextTutorialStep());
		}
	}


	#endregion

	#region NEXT TUTORIAL STEP
	/// <summary>
	/// Acts out tutorialStep of tutorialLesson. A step without its own branch falls to the lesson's
	/// final else, which shows that step's bubble and enables canTap after 0.3 s. Branches that
	/// hand play to the board set GameController canTap true, tapBlocked false and canTap false
	/// instead of enabling canTap.
	/// </summary>
	public IEnumerator CoNextTutorialStep()
	{
		switch (tutorialLesson)
		{
			case TutorialLesson.HowToMove:

				// HowToMove has no step-0 branch, so step 0 only shows its bubble. Step 1 deals
				// the player at (2,2) and points two arrows.
				if (tutorialStep == 1)
				{
					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(1);
					DisplayTutorialArrow(new Vector3(181, -1349, 0), true);
					DisplayTutorialArrow(new Vector3(181, -1735, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 2)
				{
					StartCoroutine(CoRemoveAllTutorialArrows());
					DealCardAtPosition("Exit", 0, 0, 0);
					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;

				}
				else if (tutorialStep == 3)
				{
					// Tutorial list 0 fills every remaining empty cell, and the two-second wait
					// covers the start of dealing.
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(0)));

					yield return new WaitForSeconds(2);

					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 5)
				{
					// Step 5 shows its bubble but leaves canTap false, so a tap does not advance
					// from this bubble.
					GameController.Instance.canTap = false;
					tapBlocked = true;
					yield return new WaitForSeconds(0.3f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = false;
				}
				else if (tutorialStep == 6)
				{
					GameController.Instance.canTap = false;
					tapBlocked = true;
					yield return new WaitForSeconds(0.3f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;

				}
				break;
			case TutorialLesson.multiplier:

				// Step 0 of most lessons rebuilds the board. tutorialRestartDone is cleared first,
				// so the loop below, checked once per frame, ends only when the restart sets it
				// again.
				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(1)));

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 2)
				{
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
					yield return new WaitForSeconds(0.5f);
					// Four arrows with the screen offset, then a pause before the bubble.
					DisplayTutorialArrow(new Vector3(-476, -1394, 0), true);
					DisplayTutorialArrow(new Vector3(-476, -890, 0), true);
					DisplayTutorialArrow(new Vector3(-136, -399, 0), true);
					DisplayTutorialArrow(new Vector3(211, -399, 0), true);
					yield return new WaitForSeconds(1.5f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 3)
				{

					StartCoroutine(CoRemoveAllTutorialArrows());
					yield return new WaitForSeconds(1.2f);

					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);

					// Without an offset, the arrow's y depends on device type: −260 on iphonex,
					// −66 otherwise.
					if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
					{
						DisplayTutorialArrow(new Vector3(-57, -260, 0), false);
					}
					else
					{
						DisplayTutorialArrow(new Vector3(-57, -66, 0), false);
					}

					canTap = true;
				}
				else if (tutorialStep == 5)
				{
					// Step 5 enables game taps while keeping tapBlocked true, then shows its
					// bubble.
					GameController.Instance.canTap = true;
					tapBlocked = true;
					yield return new WaitForSeconds(0.3f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 6)
				{
					GameController.Instance.canTap = false;
					tapBlocked = true;
					yield return new WaitForSeconds(0.3f);
					// The multiplier lesson ends at step 6 by starting Sneak after a short pause.
					StartTutorialLesson(TutorialLesson.Sneak);
				}
				else
				{
					StartCoroutine(CoRemoveAllTutorialArrows());
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}

				break;
			case TutorialLesson.Sneak:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);

					yield return new WaitForSeconds(1);
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(2)));


					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(1);
					DisplayTutorialArrow(new Vector3(291, -533, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 3)
				{
					// Step 3 hands play to the board with no bubble; step 4 moves on to Hide.
					GameController.Instance.canTap = true;
					tapBlocked = false;
					canTap = false;
				}
				else if (tutorialStep == 4)
				{
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Hide);
				}
				else
				{
					// Arrows are removed only when some are showing, and before the step's bubble
					// appears.
					if (activeTutorialArrows.Count > 0)
					{
						StartCoroutine(CoRemoveAllTutorialArrows());
					}
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}
				break;
			case TutorialLesson.Hide:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(3)));

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(1);
					DisplayTutorialArrow(new Vector3(-416, -554, 0), true);

					// Sets both stealth values to 3 and refreshes the player card display. Guards
					// later uses 5 and Equipment uses 3.
					GameController.Instance.stealth = 3;
					GameController.Instance.currentStealth = 3;
					GameController.Instance.cardPlayer.GetComponent<CardPlayerUI>().UpdatePlayerUI(0);

					canTap = true;
				}
				else if (tutorialStep == 2 || tutorialStep == 3)
				{

					GameController.Instance.canTap = true;
					tapBlocked = false;
					canTap = false;
					// Step 2 refreshes card states for the board play; step 3 clears the preview
					// highlights instead.
					if (tutorialStep == 2)
					{
						StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
					}
					else
					{
						GameController.Instance.previewUIController.RemoveAllPreviewHighlights();
					}
				}
				else if (tutorialStep == 4)
				{
					yield return new WaitForSeconds(1);

					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Light);
				}
				else
				{
					if (activeTutorialArrows.Count > 0)
					{
						StartCoroutine(CoRemoveAllTutorialArrows());
					}
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}

				break;
			case TutorialLesson.Light:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(4)));

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 3)
				{
					yield return new WaitForSeconds(1);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 5)
				{
					GameController.Instance.canTap = true;
					tapBlocked = false;
					canTap = false;
					// The step is advanced here, so the coroutine's next run takes the step-6
					// branch that starts Guards.
					tutorialStep++;
				}
				else if (tutorialStep == 6)
				{
					yield return new WaitForSeconds(1);
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Guards);
				}
				else
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}

				break;
			case TutorialLesson.Guards:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					// Guards deals fixed cards one by one instead of using a list: a guard of
					// value 3 at (0,1) and hallways at (1,1) and (0,2). Most of this lesson's
					// bubbles sit in slot (1,0).
					yield return new WaitForSeconds(2);
					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(0.3f);
					DealCardAtPosition("Guard", 3, 0, 1);
					yield return new WaitForSeconds(0.3f);
					DealCardAtPosition("Hallway", 1, 1, 1);
					yield return new WaitForSeconds(0.3f);
					DealCardAtPosition("Hallway", 1, 0, 2);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 3)
				{

					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					yield return new WaitForSeconds(0.5f);
					DisplayTutorialArrow(new Vector3(-243, -1038, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 4)
				{

					StartCoroutine(CoRemoveAllTutorialArrows());
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					yield return new WaitForSeconds(0.5f);
					DisplayTutorialArrow(new Vector3(-443, -1038, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 5)
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					yield return new WaitForSeconds(0.5f);
					canTap = true;
				}
				else if (tutorialStep == 6)
				{
					StartCoroutine(CoRemoveAllTutorialArrows());
					yield return new WaitForSeconds(0.3f);
					// Deals a torch of value 1 at (1,2), then refreshes card states so its effect
					// shows before the bubble.
					DealCardAtPosition("Torch", 1, 1, 2);

					yield return new WaitForSeconds(0.9f);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));
					yield return new WaitForSeconds(1.0f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					yield return new WaitForSeconds(0.5f);
					DisplayTutorialArrow(new Vector3(-55, -1204, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 7)
				{
					StartCoroutine(CoRemoveAllTutorialArrows());
					yield return new WaitForSeconds(1f);

					// Runs the preview check for the hallway at (1,1). Step 8 does the same for
					// the hallway at (0,2), and step 9 for every guard.
					foreach (Card card in GameController.Instance.cards)
					{
						if (card != GameController.Instance.empty && card.cardType == Card.CardType.Hallway
							&& card.x == 1 && card.y == 1)
						{
							StartCoroutine(cardSelectionController.CoCheckPreviewForCard(card));
						}
					}

					yield return new WaitForSeconds(1f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 8)
				{
					yield return new WaitForSeconds(1f);

					foreach (Card card in GameController.Instance.cards)
					{
						if (card != GameController.Instance.empty && card.cardType == Card.CardType.Hallway
							&& card.x == 0 && card.y == 2)
						{
							StartCoroutine(cardSelectionController.CoCheckPreviewForCard(card));
						}
					}

					yield return new WaitForSeconds(1f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 9)
				{
					yield return new WaitForSeconds(1f);

					foreach (Card card in GameController.Instance.cards)
					{
						if (card != GameController.Instance.empty && card.cardType == Card.CardType.Guard)
						{
							StartCoroutine(cardSelectionController.CoCheckPreviewForCard(card));
						}
					}

					yield return new WaitForSeconds(1f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 10)
				{
					yield return new WaitForSeconds(1f);

					// Deselects the last entry of selectedCards three times, a second apart,
					// reading the list afresh each pass. It needs at least three entries, or the
					// index becomes negative and throws.
					for (int d = 0; d < 3; d++)
					{
						StartCoroutine(cardSelectionController.CoDeselectCard(GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1]));
						yield return new WaitForSeconds(1f);
					}

					yield return new WaitForSeconds(1f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 11)
				{
					yield return new WaitForSeconds(1f);

					// List 5 fills the empty cells, then stealth is raised to 5. The bubble moves
					// back to slot (1,1), and canTap is set while game taps stay off.
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(5)));


					yield return new WaitForSeconds(2f);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));

					GameController.Instance.stealth = 5;
					GameController.Instance.currentStealth = 5;
					GameController.Instance.cardPlayer.GetComponent<CardPlayerUI>().UpdatePlayerUI(0);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;

					tapBlocked = true;
					GameController.Instance.canTap = false;
				}
				else if (tutorialStep == 12)
				{
					// Steps 12 and 13 both hand play to the board; step 14 starts Equipment.
					canTap = false;
					tapBlocked = false;
					GameController.Instance.canTap = true;
				}
				else if (tutorialStep == 13)
				{
					canTap = false;
					tapBlocked = false;
					GameController.Instance.canTap = true;
				}
				else if (tutorialStep == 14)
				{
					yield return new WaitForSeconds(1);
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Equipment);
				}
				else
				{
					if (activeTutorialArrows.Count > 0)
					{
						StartCoroutine(CoRemoveAllTutorialArrows());
					}
					DisplayTutorialBubble(GameController.Instance.slots[1, 0].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}

				break;
			case TutorialLesson.Equipment:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					yield return new WaitForSeconds(2);
					DealCardAtPosition("player", 0, 2, 2);

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 1)
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					// Shows three arrows rotated −90 degrees about z, at x −337, −7 and 337. The y
					// is one of three values, checked in order: screen height, then iphonex, then
					// a default.
					if (UIUtility.GetScreenHeight() == 960 || UIUtility.GetScreenHeight() == 1920
						|| UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
					{
						DisplayTutorialArrow(new Vector3(-337, -1833, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(-7, -1833, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(337, -1833, 0), false, new Vector3(1, 1, -90));
					}
					else if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
					{
						DisplayTutorialArrow(new Vector3(-337, -2300, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(-7, -2300, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(337, -2300, 0), false, new Vector3(1, 1, -90));
					}
					else
					{
						DisplayTutorialArrow(new Vector3(-337, -2130, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(-7, -2130, 0), false, new Vector3(1, 1, -90));
						DisplayTutorialArrow(new Vector3(337, -2130, 0), false, new Vector3(1, 1, -90));
					}
					canTap = true;
				}
				else if (tutorialStep == 3)
				{
					yield return new WaitForSeconds(0.3f);
					// A RopeArrow of value 2 goes to the inventory. Then tutorial list 6 fills the
					// board and stealth is set to 3.
					DealEquipmentToSlot("RopeArrow", 2);
					yield return new WaitForSeconds(1.0f);
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(6)));
					yield return new WaitForSeconds(2f);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));

					GameController.Instance.stealth = 3;
					GameController.Instance.currentStealth = 3;
					GameController.Instance.cardPlayer.GetComponent<CardPlayerUI>().UpdatePlayerUI(0);
					yield return new WaitForSeconds(0.5f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 2].transform.position);
					yield return new WaitForSeconds(0.5f);
					// The arrow's y depends on screen height or iphonex, and the height checks are
					// tested first.
					if (UIUtility.GetScreenHeight() == 960 || UIUtility.GetScreenHeight() == 1920)
					{
						DisplayTutorialArrow(new Vector3(-337, -1697, 0), false, new Vector3(1, 1, -90));
					}
					else if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
					{
						DisplayTutorialArrow(new Vector3(-337, -1773, 0), false, new Vector3(1, 1, -90));
					}
					else if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
					{
						DisplayTutorialArrow(new Vector3(-337, -2030, 0), false, new Vector3(1, 1, -90));
					}
					else
					{
						DisplayTutorialArrow(new Vector3(-337, -1927, 0), false, new Vector3(1, 1, -90));
					}
					canTap = true;
				}
				else if (tutorialStep == 4)
				{
					StartCoroutine(CoRemoveAllTutorialArrows());
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					// The first arrow uses the screen-height offset; the second uses per-device y
					// values instead.
					DisplayTutorialArrow(new Vector3(-264, -1346, 0), true);
					if (UIUtility.GetScreenHeight() == 960 || UIUtility.GetScreenHeight() == 1920)
					{
						DisplayTutorialArrow(new Vector3(-260, -1701, 0), false);
					}
					else if (UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
					{
						DisplayTutorialArrow(new Vector3(-260, -1720, 0), false);
					}
					else if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex)
					{
						DisplayTutorialArrow(new Vector3(-260, -2090, 0), false);
					}
					else
					{
						DisplayTutorialArrow(new Vector3(-260, -1857, 0), false);
					}
					canTap = true;
				}
				else if (tutorialStep == 8)
				{
					// Step 8 hands play to the board; step 9 starts Gold.
					canTap = false;
					tapBlocked = false;
					GameController.Instance.canTap = true;
				}
				else if (tutorialStep == 9)
				{
					yield return new WaitForSeconds(1);
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Gold);
				}
				else
				{
					if (activeTutorialArrows.Count > 0)
					{
						StartCoroutine(CoRemoveAllTutorialArrows());
					}
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}
				break;
			case TutorialLesson.Gold:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 1)
				{
					yield return new WaitForSeconds(0.3f);
					// Deals two treasures of value 1 in opposite corners, (2,0) and (0,2).
					DealCardAtPosition("Treasure", 1, 2, 0);
					yield return new WaitForSeconds(0.3f);
					DealCardAtPosition("Treasure", 1, 0, 2);

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 2)
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					DisplayTutorialArrow(new Vector3(181, -1735, 0), true);
					canTap = true;
				}
				else if (tutorialStep == 4)
				{
					yield return new WaitForSeconds(0.3f);
					// Deals six fixed cards 0.2 s apart, ending with an exit of value 1 at (0,0),
					// then refreshes card states.
					float dealTime = 0.2f;
					DealCardAtPosition("Guard", 3, 1, 2);
					yield return new WaitForSeconds(dealTime);
					DealCardAtPosition("Torch", 2, 2, 1);
					yield return new WaitForSeconds(dealTime);
					DealCardAtPosition("Hallway", 1, 1, 1);
					yield return new WaitForSeconds(dealTime);
					DealCardAtPosition("Guard", 1, 0, 1);
					yield return new WaitForSeconds(dealTime);
					DealCardAtPosition("Sneak", 1, 1, 0);

					yield return new WaitForSeconds(dealTime);
					DealCardAtPosition("Exit", 1, 0, 0);

					yield return new WaitForSeconds(0.3f);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));

					yield return new WaitForSeconds(0.5f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 6)
				{
					// Step 6 hands play to the board; step 7 starts Chest.
					canTap = false;
					tapBlocked = false;
					GameController.Instance.canTap = true;
				}
				else if (tutorialStep == 7)
				{
					yield return new WaitForSeconds(1);
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Chest);
				}
				else
				{
					if (activeTutorialArrows.Count > 0)
					{
						StartCoroutine(CoRemoveAllTutorialArrows());
					}
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}

				break;
			case TutorialLesson.Chest:

				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DealCardAtPosition("player", 0, 2, 2);
					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 1)
				{
					yield return new WaitForSeconds(0.3f);
					// Deals a chest of value 0 at (1,0); DealCardAtPosition takes it from
					// ChestPool.
					DealCardAtPosition("Chest", 0, 1, 0);

					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 4)
				{
					yield return new WaitForSeconds(0.3f);

					// Each chest on the board gets a chest-type value update, a scale shake, a
					// "+1" floater and a shake of the game anchor. It also gets a level animation
					// spawned 150 units above it and sorted 10 above the next free layer.
					foreach (Card card in GameController.Instance.cards)
					{
						if (card != null && card.cardType == Card.CardType.Chest)
						{
							AudioController.Play("ChestValue");
							card.valueController.UpdateCardValue(CardValueController.ValueUpdateType.chest, true);
							HOTween.Shake(card.transform, 1.0f, "localScale", new Vector3(1.2f, 1.2f, 1.2f), 1, 0.22f);

							GameController.Instance.floaterManager.AddFloater("+1", "purple", "black", card.transform.position, card.cardState.ID);

							StartCoroutine(UIUtility.CoShake(10, 0.2f, GameController.Instance.GameAnchor.gameObject));

							int newSortLayer = GameController.Instance.layerManager.GetNextHighestSortLayer();
							tk2dSpriteAnimator oas = PathologicalGames.PoolManager.Pools["Pool"].Spawn("chestLevelAnim").GetComponent<tk2dSpriteAnimator>();
							oas.transform.parent = card.transform;
							oas.transform.localPosition = new Vector3(0, 150, 0);
							oas.transform.localRotation = Quaternion.Euler(Vector3.zero);
							oas.transform.localScale = Vector3.one;
							oas.GetComponent<tk2dSprite>().SortingOrder = newSortLayer + 10;
							oas.PlayFromFrame(1);
						}
					}
					yield return new WaitForSeconds(1);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 7)
				{
					yield return new WaitForSeconds(0.3f);

					// Tutorial list 8 fills the empty cells, then card states are refreshed.
					StartCoroutine(CoDealTutorialCards(GetCardsForTutorial(8)));

					yield return new WaitForSeconds(2);
					StartCoroutine(GameController.Instance.CoUpdateCardStates(false));

					yield return new WaitForSeconds(0.3f);
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else if (tutorialStep == 9)
				{
					// Step 9 hands play to the board; step 10 starts Final.
					canTap = false;
					tapBlocked = false;
					GameController.Instance.canTap = true;
				}
				else if (tutorialStep == 10)
				{
					yield return new WaitForSeconds(1);
					GameController.Instance.canTap = false;
					tapBlocked = true;
					StartTutorialLesson(TutorialLesson.Final);
				}
				else
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}


				break;
			case TutorialLesson.Final:

				// Final step 0 restarts the board without dealing a player. The tap on step 1 is
				// handled in OnTap, which ends the tutorial.
				if (tutorialStep == 0)
				{
					GameController.Instance.tutorialRestartDone = false;
					StartCoroutine(GameController.Instance.CoRestart(true));

					while (!GameController.Instance.tutorialRestartDone)
					{
						yield return null;
					}

					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					canTap = true;
				}
				else
				{
					DisplayTutorialBubble(GameController.Instance.slots[1, 1].transform.position);
					yield return new WaitForSeconds(0.3f);
					canTap = true;
				}
				break;
		}
	}
	#endregion
}
