/*
 * Builds and tears down a pooled game card. Create turns a type name into a CardType and a
 * CardClass. SetupCard then attaches that type's behaviour components, plus either a pooled GAF
 * idle animation or a static card image, chosen by the saved static-mode setting. The card state
 * is set up last. OnDespawned removes the per-type components again, so the same GameObject can
 * later be created as a different type. The remaining public methods hand highlighting, layering
 * and visual refreshes on to whichever component implements ICardUI, or to the state, illumination
 * and UI components.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GAF.Core;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Component on a card GameObject. cardType and cardClass are written by Create. The controller and
/// UI fields are never assigned in this class; SetupCard reads cardUI and cardPlayerUI and expects
/// them to be set already.
/// </summary>
public class Card : MonoBehaviour {


	/// <summary>
	/// The names use the same spelling as the strings GetCardTypeFromString accepts, except Empty,
	/// Cultist and Start, which that method has no case for.
	/// </summary>
	public enum CardType {
		Player, 
		Magpie, 
		Crow, 
		Nightingale, 
		Sparrow, 
		Hallway, 
		Torch, 
		Guard, 
		Dog, 
		Sneak, 
		Hide,
		Treasure, 
		Traitor,
		Door,
		Warden,
		Owl,
		Overseer,
		Chest,
		Exit,
		AlarmTrap,
		LightTrap,
		NoiseTrap,
		WaterArrow,
		RopeArrow,
		NoiseArrow,
		Cloak,
		BlackJack,
		Boots,
		BlindingPowder,
		NumbingPoison,
		RagePoison,
		FocusPotion,
		ClimbingGloves,
		GuildSymbol,
		ShadowOil,
		Empty,
		Cultist,
		Start,
	};

	/// <summary>
	/// GetCardClassFromType only ever produces Player, Enemy, Treasure, Skill or Ability; no other
	/// value is assigned in this class.
	/// </summary>
	public enum CardClass {
		Player, 
		Lightsource, 
		Enemy,
		Skill,
		Treasure,
		Informant,
		Ability,
		Hide,
		Trap,
		Character
	};

	public CardType cardType; 
	public CardClass cardClass;

	public int x;
	public int y;
	public CardState cardState;
	public CardIlluminationController illuminationController;
	public CardVisibilityController visibilityController;
	public CardValueController valueController;
	public CardUI cardUI;
	public CardPlayerUI cardPlayerUI;

	/// <summary>
	/// Cleared in OnDespawned; this class never sets it to true.
	/// </summary>
	public bool cardSetupIsDone = false;
	/// <summary>
	/// Set to true by SetupCard once an animation has been parented to the card. OnDespawned does
	/// not clear it.
	/// </summary>
	public bool cardAnimationAdded = false;

	/// <summary>
	/// Written by SetupCard on this instance and cleared again on despawn. The attach-and-wire
	/// block at the end of SetupCard runs only when it is true.
	/// </summary>
	public bool hasAnimation = false;
	/// <summary>
	/// Set to true only in static mode, for the card types that get a spawned StaticCardImage
	/// sprite in place of an animation.
	/// </summary>
	public bool hasStaticCardImage = false;

	/// <summary>
	/// Undoes SetupCard's component work so the pooled object can be created again. Only the setup
	/// flag and the animation flag are reset here.
	/// </summary>
	public void OnDespawned() {
		cardSetupIsDone = false;
		hasAnimation = false;

		// SetupCard adds a FadeSWFTo to every animated card, so it must be removed here or a
		// reused card would carry one from its previous life.
		if (GetComponent<FadeSWFTo>()) {
			Destroy(GetComponent<FadeSWFTo>());
		}
			

		// Each case destroys exactly the behaviours that SetupCard added for that type. Types that
		// received nothing, or that are not listed, do nothing. Unity's Destroy takes effect at
		// the end of the frame, so the components still exist until then.
		switch(cardType) {
		case CardType.Player:
			break;
		case CardType.Magpie:
			break;
		case CardType.Crow:
			break;
		case CardType.Nightingale:
			break;
		case CardType.Sparrow:
			break;
		case CardType.Hallway:
			break;
		case CardType.Torch:
			Destroy(GetComponent<IlluminationBehavior>());
			break;
		case CardType.Door:
			Destroy(GetComponent<DoorBehavior>());
			break;
		case CardType.Guard:
			Destroy(GetComponent<LookingBehavior>());
			Destroy(GetComponent<AlertBehavior>());
			Destroy(GetComponent<TurningBehavior>());
			Destroy(GetComponent<FollowBehavior>());
			break;
		case CardType.Overseer:
			Destroy(GetComponent<LookingBehavior>());
			Destroy(GetComponent<AlertBehavior>());
			Destroy(GetComponent<TurningBehavior>());
			Destroy(GetComponent<FollowBehavior>());
			break;
		// Warden is the only enemy that also carries an IlluminationBehavior, matching its extra
		// component in SetupCard.
		case CardType.Warden:
			Destroy(GetComponent<LookingBehavior>());
			Destroy(GetComponent<AlertBehavior>());
			Destroy(GetComponent<TurningBehavior>());
			Destroy(GetComponent<IlluminationBehavior>());
			Destroy(GetComponent<FollowBehavior>());
			break;
		// Dog differs from the other watchers only by its extra DogBehavior.
		case CardType.Dog:
			Destroy(GetComponent<LookingBehavior>());
			Destroy(GetComponent<AlertBehavior>());

			Destroy(GetComponent<TurningBehavior>());
			Destroy(GetComponent<DogBehavior>());
			Destroy(GetComponent<FollowBehavior>());
			break;
		case CardType.Owl:
			Destroy(GetComponent<LookingBehavior>());
			Destroy(GetComponent<AlertBehavior>());
			Destroy(GetComponent<TurningBehavior>());
			Destroy(GetComponent<FollowBehavior>());
			break;
		case CardType.Chest:
			Destroy(GetComponent<ChestBehavior>());
			break;
		case CardType.Exit:
			Destroy(GetComponent<DoorBehavior>());
			break;
		case CardType.AlarmTrap:
			Destroy(GetComponent<TrapBehavior>());
			break;
		case CardType.LightTrap:
			Destroy(GetComponent<TrapBehavior>());
			break;
		case CardType.NoiseTrap:
			Destroy(GetComponent<TrapBehavior>());
			break;
		case CardType.Sneak:
			break;
		case CardType.Hide:
			break;
		case CardType.Treasure:
			break;
		case CardType.WaterArrow:
			break;
		case CardType.RopeArrow:
			break;
		case CardType.NoiseArrow:
			break;
		case CardType.Cloak:
			break;
		}
	}

	/// <summary>
	/// Maps a type name onto CardType by exact, case-sensitive match. Any other string, for example
	/// "guard", "Cultist" or "Empty", falls back to Player.
	/// </summary>
	private CardType GetCardTypeFromString(string type) {
		// Fallback used for every string that matches no case below.
		CardType cardType = CardType.Player;

		switch(type) {
		case "Player":
			cardType = CardType.Player;
			break;
		case "Magpie":
			cardType = CardType.Magpie;
			break;
		case "Crow":
			cardType = CardType.Crow;
			break;
		case "Nightingale":
			cardType = CardType.Nightingale;
			break;
		case "Sparrow":
			cardType = CardType.Sparrow;
			break;
		case "Hallway":
			cardType = CardType.Hallway;
			break;
		case "Torch":
			cardType = CardType.Torch;
			break;
		case "Guard":
			cardType = CardType.Guard;
			break;
		case "Warden":
			cardType = CardType.Warden;
			break;
		case "Dog":
			cardType = CardType.Dog;
			break;
		case "Owl":
			cardType = CardType.Owl;
			break;
		case "Overseer":
			cardType = CardType.Overseer;
			break;
		case "Chest":
			cardType = CardType.Chest;
			break;
		case "Door":
			cardType = CardType.Door;
			break;
		case "Exit":
			cardType = CardType.Exit;
			break;
		case "AlarmTrap":
			cardType = CardType.AlarmTrap;
			break;
		case "LightTrap":
			cardType = CardType.LightTrap;
			break;
		case "NoiseTrap":
			cardType = CardType.NoiseTrap;
			break;
		case "Sneak":
			cardType = CardType.Sneak;
			break;
		case "Hide":
			cardType = CardType.Hide;
			break;
		case "Treasure":
			cardType = CardType.Treasure;
			break;
		case "Traitor":
			cardType = CardType.Traitor;
			break;
		case "WaterArrow":
			cardType = CardType.WaterArrow;
			break;
		case "RopeArrow":
			cardType = CardType.RopeArrow;
			break;
		case "NoiseArrow":
			cardType = CardType.NoiseArrow;
			break;
		case "Cloak":
			cardType = CardType.Cloak;
			break;
		case "BlackJack":
			cardType = CardType.BlackJack;
			break;
		case "Boots":
			cardType = CardType.Boots;
			break;
		case "BlindingPowder":
			cardType = CardType.BlindingPowder;
			break;
		case "NumbingPoison":
			cardType = CardType.NumbingPoison;
			break;
		case "RagePoison":
			cardType = CardType.RagePoison;
			break;
		case "FocusPotion":
			cardType = CardType.FocusPotion;
			break;
		case "ClimbingGloves":
			cardType = CardType.ClimbingGloves;
			break;
		case "GuildSymbol":
			cardType = CardType.GuildSymbol;
			break;
		case "ShadowOil":
			cardType = CardType.ShadowOil;
			break;
		}

		return cardType;
	}
	/// <summary>
	/// Derives the broad class from the type. Bird player types map to Player. Hallway, Torch, the
	/// watchers, Door, Exit, Chest and the three traps all count as Enemy. Treasure maps to
	/// Treasure, Sneak and Hide to Skill, and the item types to Ability.
	/// </summary>
	private CardClass GetCardClassFromType(CardType type) {
		// Empty, Cultist and Start have no case and keep this Player default.
		CardClass cardClass = CardClass.Player;

		switch(type) {
		case CardType.Player:
			cardClass = CardClass.Player;
			break;
		case CardType.Magpie:
			cardClass = CardClass.Player;
			break;
		case CardType.Crow:
			cardClass = CardClass.Player;
			break;
		case CardType.Nightingale:
			cardClass = CardClass.Player;
			break;
		case CardType.Sparrow:
			cardClass = CardClass.Player;
			break;
		case CardType.Hallway:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Torch:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Guard:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Dog:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Treasure:
			cardClass = CardClass.Treasure;
			break;
		case CardType.Traitor:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Door:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Warden:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Owl:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Overseer:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Chest:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Exit:
			cardClass = CardClass.Enemy;
			break;
		case CardType.AlarmTrap:
			cardClass = CardClass.Enemy;
			break;
		case CardType.LightTrap:
			cardClass = CardClass.Enemy;
			break;
		case CardType.NoiseTrap:
			cardClass = CardClass.Enemy;
			break;
		case CardType.Sneak:
			cardClass = CardClass.Skill;
			break;
		case CardType.Hide:
			cardClass = CardClass.Skill;
			break;
		// All equipment and consumable types share the Ability class through this fall-through
		// group.
		case CardType.Cloak:
		case CardType.WaterArrow:
		case CardType.RopeArrow:
		case CardType.NoiseArrow:
		case CardType.BlackJack:
		case CardType.Boots:
		case CardType.BlindingPowder:
		case CardType.NumbingPoison:
		case CardType.RagePoison:
		case CardType.FocusPotion:
		case CardType.ClimbingGloves:
		case CardType.GuildSymbol:
		case CardType.ShadowOil:
			cardClass = CardClass.Ability;
			break;
		}

		return cardClass;
	}

	/// <summary>
	/// Like the methods below it, this looks up the component implementing ICardUI on every call
	/// rather than caching it, so replacing that component takes effect at once. If none is
	/// attached, the call fails with a null reference.
	/// </summary>
	public void MoveCardToLayer(int layer){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		cardUI.MoveCardToLayer (layer);
	}

	public void ToggleHighlight(bool active){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		// The coroutine is started on this Card, so it stops if this component is disabled or its
		// GameObject is deactivated.
		StartCoroutine (cardUI.CoToggleHighlight (active));
	}

	public void ResetHighlight(){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		cardUI.ResetHighlight ();
	}

	public void TogglePreviewHighlight(bool active, string colorType){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		cardUI.TogglePreviewHighlight (active, colorType);
	}

	public void UpdateCardUI(){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		cardUI.UpdateCardVisuals ();
	}

	public void SetupCardUI(){
		ICardUI cardUI = (ICardUI)GetComponent(typeof(ICardUI));
		cardUI.Setup ();
	}

	/// <summary>
	/// Only cards that SetupCard gave an IlluminationBehavior, that is Torch and Warden, do
	/// anything here; on all other cards this is a no-op.
	/// </summary>
	public void UpdateIllumination(){
		if (GetComponent<IlluminationBehavior>()) {
			GetComponent<IlluminationBehavior>().Illuminate ();
		}
	}

	public void UpdateCardState() {
		cardState.UpdateCardState ();
	}

	/// <summary>
	/// Fetches CardUI from the GameObject instead of using the cardUI field.
	/// </summary>
	public void UpdateCardLookingUI() {
		GetComponent<CardUI>().UpdateCardLookingUI ();
	}

	/// <summary>
	/// The order is needed: cardType and cardClass are set before SetupCard, and cardState.Setup
	/// runs last, after the components exist.
	/// </summary>
	public void Create(string cardTypeString) {
		cardType = GetCardTypeFromString(cardTypeString);
		cardClass = GetCardClassFromType(cardType);

		SetupCard (this, cardTypeString);
	
		cardState.Setup();
	}

	/// <summary>
	/// Same as Create(string), but with a starting value that is handed to the GuildMasterCard
	/// component or to cardState.
	/// </summary>
	public void Create(string cardTypeString, int startValue) {

		cardType = GetCardTypeFromString(cardTypeString);
		cardClass = GetCardClassFromType(cardType);
		SetupCard (this, cardTypeString);

		// A card carrying GuildMasterCard hands the value to that component and returns. In that
		// case cardState.value is not written and cardState.Setup is not called.
		if (GetComponent<GuildMasterCard> ()) {
				GetComponent<GuildMasterCard> ().Setup (startValue);
				return;
		}
			
		// The value is stored before Setup so that Setup already sees it.
		cardState.value = startValue;
		cardState.Setup();
	}

	/// <summary>
	/// Attaches the per-type behaviours and then the idle animation. Matching uses the raw string,
	/// which is the same spelling as the enum names. Each added behaviour is kept in a local and
	/// configured through it, because a component of that type may still be pending destruction.
	/// </summary>
	public void SetupCard (Card cardToSetup, string cardType){
		// The parenthesised assignments below both keep the new component in these locals and set
		// its card field in a single statement.
		LookingBehavior lookingBehavior;
		TurningBehavior turningBehavior;
		AlertBehavior alertBehavior;
		// This switch only adds behaviours. Strings without a case here, such as Player, Magpie,
		// Traitor and most item names, get no behaviour components.
		switch(cardType) {
		case "Crow":
			break;
		case "Nightingale":
			break;
		case "Sparrow":
			break;
		case "Hallway":
			break;
		case "Torch":
			// The IlluminationBehavior gets a back-reference to the card; UpdateIllumination calls
			// Illuminate on it.
			cardToSetup.gameObject.AddComponent<IlluminationBehavior>().card = cardToSetup;
			break;
		case "Door":
			cardToSetup.gameObject.AddComponent<DoorBehavior>();
			break;
		// Guard, Overseer and Warden receive the same Guard-typed looking, turning and alert
		// behaviours. Only the card field is set on FollowBehavior's siblings; FollowBehavior
		// itself is added without configuration.
		case "Guard":
			(lookingBehavior = cardToSetup.gameObject.AddComponent<LookingBehavior>()).card = cardToSetup;
			lookingBehavior.lookingType = LookingBehavior.LookingType.Guard;
			(turningBehavior = cardToSetup.gameObject.AddComponent<TurningBehavior>()).card = cardToSetup;
			turningBehavior.turningType = TurningBehavior.TurningType.Guard;
			(alertBehavior = cardToSetup.gameObject.AddComponent<AlertBehavior>()).card = cardToSetup;
			alertBehavior.alertBehaviorType = AlertBehavior.AlertBehaviorType.Guard;
			cardToSetup.gameObject.AddComponent<FollowBehavior>();
			break;
		case "Overseer":
			(lookingBehavior = cardToSetup.gameObject.AddComponent<LookingBehavior>()).card = cardToSetup;
			lookingBehavior.lookingType = LookingBehavior.LookingType.Guard;
			(turningBehavior = cardToSetup.gameObject.AddComponent<TurningBehavior>()).card = cardToSetup;
			turningBehavior.turningType = TurningBehavior.TurningType.Guard;
			(alertBehavior = cardToSetup.gameObject.AddComponent<AlertBehavior>()).card = cardToSetup;
			alertBehavior.alertBehaviorType = AlertBehavior.AlertBehaviorType.Guard;
			cardToSetup.gameObject.AddComponent<FollowBehavior>();
			break;
		case "Warden":
			(lookingBehavior = cardToSetup.gameObject.AddComponent<LookingBehavior>()).card = cardToSetup;
			lookingBehavior.lookingType = LookingBehavior.LookingType.Guard;
			(turningBehavior = cardToSetup.gameObject.AddComponent<TurningBehavior>()).card = cardToSetup;
			turningBehavior.turningType = TurningBehavior.TurningType.Guard;
			(alertBehavior = cardToSetup.gameObject.AddComponent<AlertBehavior>()).card = cardToSetup;
			alertBehavior.alertBehaviorType = AlertBehavior.AlertBehaviorType.Guard;
			cardToSetup.gameObject.AddComponent<IlluminationBehavior>().card = cardToSetup;
			cardToSetup.gameObject.AddComponent<FollowBehavior>();
			break;
		// Dog looks like a Guard, but its turning and alert behaviours use the Dog variants, and
		// it also gets a DogBehavior.
		case "Dog":
			(lookingBehavior = cardToSetup.gameObject.AddComponent<LookingBehavior>()).card = cardToSetup;
			lookingBehavior.lookingType = LookingBehavior.LookingType.Guard;
			(turningBehavior = cardToSetup.gameObject.AddComponent<TurningBehavior>()).card = cardToSetup;
			turningBehavior.turningType = TurningBehavior.TurningType.Dog;
			(alertBehavior = cardToSetup.gameObject.AddComponent<AlertBehavior>()).card = cardToSetup;
			alertBehavior.alertBehaviorType = AlertBehavior.AlertBehaviorType.Dog;
			cardToSetup.gameObject.AddComponent<DogBehavior>();
			cardToSetup.gameObject.AddComponent<FollowBehavior>();
			break;
		// Owl uses the Owl variant for all three behaviours.
		case "Owl":
			(lookingBehavior = cardToSetup.gameObject.AddComponent<LookingBehavior>()).card = cardToSetup;
			lookingBehavior.lookingType = LookingBehavior.LookingType.Owl;
			(turningBehavior = cardToSetup.gameObject.AddComponent<TurningBehavior>()).card = cardToSetup;
			turningBehavior.turningType = TurningBehavior.TurningType.Owl;
			(alertBehavior = cardToSetup.gameObject.AddComponent<AlertBehavior>()).card = cardToSetup;
			alertBehavior.alertBehaviorType = AlertBehavior.AlertBehaviorType.Owl;
			cardToSetup.gameObject.AddComponent<FollowBehavior>();
			break;
		case "Chest":
			cardToSetup.gameObject.AddComponent<ChestBehavior>();
			break;
		case "Exit":
			cardToSetup.gameObject.AddComponent<DoorBehavior>();
			break;
		// Each trap type shares TrapBehavior and differs only in trapType. The trap behaviour gets
		// no card reference here.
		case "AlarmTrap":
			cardToSetup.gameObject.AddComponent<TrapBehavior>().trapType = TrapBehavior.TrapType.Alarm;
			break;
		case "LightTrap":
			cardToSetup.gameObject.AddComponent<TrapBehavior>().trapType = TrapBehavior.TrapType.Light;
			break;
		case "NoiseTrap":
			cardToSetup.gameObject.AddComponent<TrapBehavior>().trapType = TrapBehavior.TrapType.Noise;
			break;
		case "Sneak":
			break;
		case "Hide":
			break;
		case "Treasure":
			break;
		case "WaterArrow":
			break;
		case "RopeArrow":
			break;
		case "NoiseArrow":
			break;
		case "Cloak":
			break;
		}

		// animation stays null whenever hasAnimation ends up false, so the block at the end must
		// be guarded by that flag.
		GAFMovieClip animation = null;
		bool staticImage = false;

		// In static mode the watchers, Torch, Traitor and the traps show a pooled static sprite
		// instead of an idle animation. The player card still animates in both modes.
		if (ObscuredPrefs.GetBool ("staticMode")) {
			switch(cardType) {
			case "Guard":
			case "Warden":
			case "Overseer":
			case "Owl":
			case "Torch":
			case "Dog":
			case "Traitor":
			case "LightTrap":
			case "NoiseTrap":
			case "AlarmTrap":
				hasAnimation = false;
				hasStaticCardImage = true;
				// The sprite is spawned from the "Pool" pool and stored on this instance's cardUI,
				// not on cardToSetup's.
				cardUI.staticCardImage = PoolManager.Pools["Pool"].Spawn ("StaticCardImage").GetComponent<tk2dSprite> ();
				break;
			case "Player":
				// In contract mode the player animation depends on the thief of the current
				// contract. Otherwise the Magpie animation is used.
				if (ObscuredPrefs.GetString ("gameMode") == "contract") {
					// The saved contract ID indexes the current contracts list. For example, a
					// thiefID of 3 spawns the prefab named "cardAnimationThief3".
					int id = ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID;

					animation = PoolManager.Pools["AnimationPool"].Spawn("cardAnimationThief"+id).GetComponent<GAFMovieClip>();
					hasAnimation = true;

				} else {
					animation = PoolManager.Pools["AnimationPool"].Spawn("cardAnimationMagpie").GetComponent<GAFMovieClip>();
					hasAnimation = true;
				}
				break;
			case "Exit":
			case "Chest":
			case "Sneak":
			case "Hide":
			case "Door":
			case "Treasure":
			case "RopeArrow":
			case "Cloak":
			case "FocusPotion":
			case "BlindingPowder":
			case "BlackJack":
			case "Hallway":
			case "Magpie":
			case "NumbingPoison":
			case "ClimbingGloves":
			case "RagePoison":
			case "WaterArrow":
			case "NoiseArrow":
			case "GuildSymbol":
			case "Boots":
			case "ShadowOil":
				hasAnimation = false;
				break;
			// Any name not covered above, for example "Empty", "Cultist" or "Start", gets no art
			// and shows its cardTypeText instead.
			default:
				hasAnimation = false;
				cardToSetup.cardUI.cardTypeText.gameObject.SetActive (true);
				break;
			}
		} else {
			// Non-static mode: each animated type spawns its own idle prefab from the
			// "AnimationPool" pool.
			switch(cardType) {
			case "Guard":
				animation = PoolManager.Pools["AnimationPool"].Spawn("GuardIdleShadow").GetComponent<GAFMovieClip>();	
				hasAnimation = true;
				// staticImage marks the types whose eye clips are looked up and wired after the
				// animation is attached.
				staticImage = true;
				break;
			case "Warden":
				animation = PoolManager.Pools["AnimationPool"].Spawn("WardenIdleLight").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				staticImage = true;
				break;
			case "Overseer":
				animation = PoolManager.Pools["AnimationPool"].Spawn("OverseerIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				staticImage = true;
				break;
			case "Owl":
				animation = PoolManager.Pools["AnimationPool"].Spawn("OwlIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				staticImage = true;
				break;
			// Torch, Traitor and the traps animate but leave staticImage false, so no eye clips
			// are looked up for them.
			case "Torch":
				animation = PoolManager.Pools["AnimationPool"].Spawn("TorchIdleLight").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				break;
			case "Dog":
				animation = PoolManager.Pools["AnimationPool"].Spawn("DogIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				staticImage = true;
				break;
			case "Player":
				if (ObscuredPrefs.GetString ("gameMode") == "contract") {
					int id = ContractsManager.Instance.currentContracts.contracts [ObscuredPrefs.GetInt ("currentContractID")].thiefID;

					animation = PoolManager.Pools["AnimationPool"].Spawn("cardAnimationThief"+id).GetComponent<GAFMovieClip>();
					hasAnimation = true;

				} else {
					animation = PoolManager.Pools["AnimationPool"].Spawn("cardAnimationMagpie").GetComponent<GAFMovieClip>();
					hasAnimation = true;
				}
				break;
			case "Traitor":
				animation = PoolManager.Pools["AnimationPool"].Spawn("TraitorIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				break;
			case "LightTrap":
				animation = PoolManager.Pools["AnimationPool"].Spawn("LightTrapIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				break;
			case "NoiseTrap":
				animation = PoolManager.Pools["AnimationPool"].Spawn("NoiseTrapIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				break;
			case "AlarmTrap":
				animation = PoolManager.Pools["AnimationPool"].Spawn("AlarmTrapIdleShadow").GetComponent<GAFMovieClip>();
				hasAnimation = true;
				break;
			case "Exit":
			case "Chest":
			case "Sneak":
			case "Hide":
			case "Door":
			case "Treasure":
			case "RopeArrow":
			case "Cloak":
			case "FocusPotion":
			case "BlindingPowder":
			case "BlackJack":
			case "Hallway":
			case "Magpie":
			case "NumbingPoison":
			case "ClimbingGloves":
			case "RagePoison":
			case "WaterArrow":
			case "NoiseArrow":
			case "GuildSymbol":
			case "Boots":
			case "ShadowOil":
				hasAnimation = false;
				break;
			// Same fallback as in static mode: the type text is shown and no animation is
			// attached.
			default:
				hasAnimation = false;
				cardToSetup.cardUI.cardTypeText.gameObject.SetActive (true);
				break;
			}
		}
		// hasAnimation is read from this instance, while the components it controls go on
		// cardToSetup. Create passes this card, so the two are the same object.
		if (hasAnimation) {
			animation.transform.parent = cardToSetup.transform;
			// Fixed local offset of the animation inside the card, with scale reset to one so the
			// pooled instance doesn't keep an earlier scale.
			animation.transform.localPosition = new Vector3 (-155,235,0);
			animation.transform.localScale = Vector3.one;
			// The player card keeps its animation on cardPlayerUI; every other card registers it
			// with both cardUI and its animation controller.
			if (cardType == "Player") {
				cardToSetup.cardPlayerUI.SWF = animation;
			}else {
				cardToSetup.cardUI.cardAnimationController.SWF = animation;
				cardToSetup.cardUI.SWF = animation;
			}

			// The fade helper that OnDespawned removes again.
			cardToSetup.gameObject.AddComponent<FadeSWFTo>().clip = animation;

			// Sets every nested clip to opaque white with zero colour offset, so a tint left on a
			// reused pooled instance is cleared.
			foreach (GAFMovieClip clip in animation.GetComponentsInChildren<GAFMovieClip>()) {
				clip.setColorAndOffset (new Color(1f,1f,1f,1f),new Vector4(0,0,0,0));
			}
			// Wires the player's named sub-clips (card, idle, door, warning, caught) into the
			// animation controller by exact clip name. Names that are not found leave the matching
			// field unchanged.
			if (cardType == "Player") {
				foreach (GAFMovieClip clip in animation.GetComponentsInChildren<GAFMovieClip>()) {
					if (clip.name == "_CARD_ANIMATION_clip" && cardType == "Player") {
						cardToSetup.cardPlayerUI.cardAnimationController.SWF = clip;
					}
					if (clip.name == "state_idle_clip" && cardType == "Player") {
						cardToSetup.cardPlayerUI.cardAnimationController.idleClip = clip;
					}
					// The clip named "door_clip" becomes the caughtClip, while "state_caught_clip"
					// fills warningCaughtClip.
					if (clip.name == "door_clip") {
						cardToSetup.cardPlayerUI.cardAnimationController.caughtClip = clip;
					}
					if (clip.name == "state_warning_clip" && cardType == "Player") {
						cardToSetup.cardPlayerUI.cardAnimationController.warningClip = clip;
					}
					if (clip.name == "state_caught_clip" && cardType == "Player") {
						cardToSetup.cardPlayerUI.cardAnimationController.warningCaughtClip = clip;
					}
				}
			} else if (staticImage){
				// Only Warden's animation uses the light eye clips. All other types search for the
				// shadow eye clips.
				bool useLightSprites = false;
				string prefixString = "idle";
				switch(cardType) {
				case "Warden":
					useLightSprites = true;
					break;
				}

				// Clip names are built from the prefix. For example, Warden looks for
				// "idle_light_eyes_clip", Guard looks for "idle_shadow_eyes_clip", and Overseer
				// fills both eyes and eyesR from "idle_shadow_eyesL_clip" and
				// "idle_shadow_eyesR_clip".
				foreach (GAFMovieClip clip in animation.GetComponentsInChildren<GAFMovieClip>()) {
					if(useLightSprites) {
						if (cardType == "Overseer") {
							if (prefixString+"_light_eyesL_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyes = clip;
							}
							if (prefixString+"_light_eyesR_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyesR = clip;
							}
						}else{
							if (prefixString+"_light_eyes_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyes = clip;
							}
						}
					}else{
						if (cardType == "Overseer") {
							if (prefixString+"_shadow_eyesL_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyes = clip;
							}
							if (prefixString+"_shadow_eyesR_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyesR = clip;
							}
						}else{
							if (prefixString+"_shadow_eyes_clip" == clip.name) {
								cardToSetup.cardUI.cardAnimationController.eyes = clip;
							}
						}

					}
				}
			}

			// Set on cardToSetup, and only when an animation was actually attached.
			cardToSetup.cardAnimationAdded = true;
		}
	}

}
