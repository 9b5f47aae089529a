/*
 * Drives the look of the player's card: its sprites, text, directional lights, highlight frame and
 * a GAF animation clip, all faded, layered and moved with HOTween tweens. The pool callbacks
 * OnSpawned and OnDespawned reset colors and text when an instance is reused, and hand the SWF
 * back to its pool on release. MoveCardToLayer stacks every part at fixed offsets from one base
 * sorting order. The highlight, removal and stealth-warning paths first ask the layer manager for
 * the next highest layer, so the card draws above the rest. Game values come from
 * GameController.Instance and the card's cardState flags, and fadeOutSwf limits the SWF fade
 * coroutine to one run per spawn.
 */
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class CardPlayerUI : MonoBehaviour, ICardUI {
	/// <summary>
	/// Each member's int value indexes both lightSprites and lightBorderSprites in
	/// DisplayCardLight, so both lists need four entries in top, bottom, left, right order; for
	/// example, left (2) reads element 2 of each list.
	/// </summary>
	public enum LightDirections {
		top, bottom, left, right
	};

	public tk2dSprite cardBase;
	public tk2dSprite cardShadow;
	public tk2dSlicedSprite cardHighlight;
	public tk2dSprite goldIcon;
	public tk2dSprite stealthIcon;
	public tk2dTextMesh playerGoldText;
	public tk2dTextMesh playerStealthText;
	public GAF.Core.GAFMovieClip SWF;

	/// <summary>
	/// Kept parallel with lightBorderSprites: the same index in both lists is the same side of the
	/// card.
	/// </summary>
	public List<tk2dSprite> lightSprites = new List<tk2dSprite>();
	public List<tk2dSprite> lightBorderSprites = new List<tk2dSprite>();

	public CardAnimationController cardAnimationController;
	public Card card;
	
	/// <summary>
	/// Set back to true on each spawn and cleared by the first FadeCardTo, so the FadeSWFTo
	/// coroutine starts at most once between spawns.
	/// </summary>
	public bool fadeOutSwf = true;

	/// <summary>
	/// Puts a reused card back to its resting look: gold text without a change suffix, lights and
	/// highlight invisible, the body and its text opaque, and the SWF untinted.
	/// </summary>
	void OnSpawned() {
		fadeOutSwf = true;
		
		//update UI
		UpdatePlayerUI(0);

		//set lights to transparent
		foreach(tk2dSprite light in lightSprites) {
			// Only alpha is rewritten; red, green and blue are copied back so any tint set
			// elsewhere survives.
			light.color = new Color(light.color.r, light.color.g, light.color.b, 0);
		}
		foreach(tk2dSprite light in lightBorderSprites) {
			light.color = new Color(light.color.r, light.color.g, light.color.b, 0);
		}

        //set highlights to transparent
        cardHighlight.color = new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0);

		//set rest to visible
        tk2dSprite[] cardSprites = new tk2dSprite[]{cardBase, cardShadow, 
													goldIcon, stealthIcon};
		// The highlight is not in this array, so it stays at the zero alpha set just above.
		foreach(tk2dSprite sprite in cardSprites) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		}
		
		tk2dTextMesh[] textSprites = new tk2dTextMesh[]{playerGoldText, playerStealthText};
		foreach(tk2dTextMesh text in textSprites) {
			text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
		}

		//reset SWF colors
		if (SWF != null) {
			// The child search also returns the SWF's own clip, so the root and every nested clip
			// get white with a zero offset, which undoes the transparent white that HideCard
			// applies.
			foreach(GAF.Core.GAFMovieClip clip in SWF.GetComponentsInChildren<GAF.Core.GAFMovieClip>()) {
				clip.setColorAndOffset(Color.white, Vector4.zero);	
			}
        }
	}

	/// <summary>
	/// Runs the stealth warning's off branch, which recolors the stealth icon and text from the
	/// card's own class and type and queues the idle animation, before the SWF is despawned under
	/// the AnimationPool transform.
	/// </summary>
	void OnDespawned() {
		ToggleStealthWarning(false);

		if (SWF != null) {
			PathologicalGames.PoolManager.Pools ["AnimationPool"].Despawn (SWF.transform, PathologicalGames.PoolManager.Pools ["AnimationPool"].transform);
		}
	}

	/// <summary>
	/// Every part is placed at a fixed offset from layer so the stack keeps its order. For example,
	/// layer 10 gives shadow 9, base 10, SWF renderers 12, highlight and lights 13, icons and text
	/// 15. SWF is used without a null check here.
	/// </summary>
	public void MoveCardToLayer(int layer) {
		cardBase.SortingOrder = layer;
		
		//move SWF layer
		foreach(Renderer render in SWF.GetComponentsInChildren<Renderer>()) {
			render.sortingOrder = layer + 2;
		}
		
		cardShadow.SortingOrder = layer - 1;
		cardHighlight.SortingOrder = layer + 3;
		
		goldIcon.SortingOrder = layer + 5;
		stealthIcon.SortingOrder = layer + 5;
		
		playerGoldText.SortingOrder = layer + 5;
		playerStealthText.SortingOrder = layer + 5;

		foreach(tk2dSprite lightSprite in lightSprites) {
			lightSprite.SortingOrder = layer + 3;
		}
		
		foreach(tk2dSprite lightSprite in lightBorderSprites) {
			lightSprite.SortingOrder = layer + 3;
		}
	}

	/// <summary>
	/// Turning a light on only starts its flicker. Turning it off stops the flicker on both the
	/// light and its border, then fades both to alpha 0 over 0.3 s.
	/// </summary>
	public void DisplayCardLight (LightDirections position, bool active) {
		if (active == true) {
			lightSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(true);
			lightBorderSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(true);
		} else {
			lightSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(false);
			lightBorderSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(false);
			
			HOTween.To(lightSprites[(int)position], 0.3f, "color", new Color(lightSprites[(int)position].color.r, lightSprites[(int)position].color.g, lightSprites[(int)position].color.b, 0), false, EaseType.EaseInSine, 0);
			HOTween.To(lightBorderSprites[(int)position], 0.3f, "color", new Color(lightBorderSprites[(int)position].color.r, lightBorderSprites[(int)position].color.g, lightBorderSprites[(int)position].color.b, 0), false, EaseType.EaseInSine, 0);
		}
	}

	/// <summary>
	/// Fades every light and border to alpha 0 over 0.3 s but leaves their CardLightFlicker
	/// components as they are, unlike DisplayCardLight(false).
	/// </summary>
	public void DisableCardLights() {
		foreach(tk2dSprite lightSprite in lightSprites) {
			HOTween.To(lightSprite, 0.3f, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0), false, EaseType.EaseInSine, 0);
		}
		
		foreach(tk2dSprite lightSprite in lightBorderSprites) {
			HOTween.To(lightSprite, 0.3f, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0), false, EaseType.EaseInSine, 0);
		}
	}

	/// <summary>
	/// Removal sequence: a sound plays, all four lights go off and the card is raised to the top
	/// layer. It then slides up 35 units and tilts to a random angle while fading, and is despawned
	/// once the tweens have had time to finish. With time 0.5 the fade takes 0.4 s and the wait is
	/// 0.8 s.
	/// </summary>
	public System.Collections.IEnumerator CoRemoveCard(float time) {
		AudioController.Play("cardSelection");
		DisplayCardLight(LightDirections.top, false);
		DisplayCardLight(LightDirections.right, false);
		DisplayCardLight(LightDirections.left, false);
		DisplayCardLight(LightDirections.bottom, false);
		int layer = GameController.Instance.layerManager.GetNextHighestSortLayer();
		MoveCardToLayer(layer);
		HOTween.To(gameObject.transform, time, "localPosition", new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 35, gameObject.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
		// The int overload of Random.Range excludes its upper bound, so the tilt is a whole number
		// of degrees from -7 to 6.
		HOTween.To(gameObject.transform, time, "localRotation", Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-7,7))), false, EaseType.EaseInOutSine, 0);
		// The fade is 0.1 s shorter than the move so the card is invisible before it stops. A time
		// of 0.1 or less gives a zero or negative fade duration.
		FadeCardTo(0, time - 0.1f);
		yield return new WaitForSeconds(time + .3f);
		// The IsSpawned check stops the coroutine from despawning a card that was already returned
		// to the pool during the wait.
		if (PathologicalGames.PoolManager.Pools["Pool"].IsSpawned(transform)) {
			PathologicalGames.PoolManager.Pools ["Pool"].Despawn (transform, PathologicalGames.PoolManager.Pools ["Pool"].transform);
		}
	}

	/// <summary>
	/// Tweens the body sprites and both texts to alpha over time, and also the lights when lights
	/// is true; cardHighlight is never touched here. The SWF fade is started only on the first call
	/// after a spawn, and its target does not depend on alpha.
	/// </summary>
	public void FadeCardTo(float alpha, float time, bool lights = false) {
		tk2dSprite[] cardSprites = new tk2dSprite[]{cardBase, cardShadow, 
													goldIcon, stealthIcon};
		foreach(tk2dSprite sprite in cardSprites) {
			HOTween.To(sprite, time, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha), false, EaseType.EaseInSine, 0);
		}
		
		// DisplayCardLight(false) starts its own 0.3 s fade to zero, and the loops below then
		// start a second tween toward alpha on the same sprites.
		if (lights) {
			DisplayCardLight(LightDirections.top, false);
			DisplayCardLight(LightDirections.right, false);
			DisplayCardLight(LightDirections.left, false);
			DisplayCardLight(LightDirections.bottom, false);
			
			foreach(tk2dSprite lightSprite in lightSprites) {
				HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, alpha), false, EaseType.EaseInSine, 0);
			}
			
			foreach(tk2dSprite lightSprite in lightBorderSprites) {
				HOTween.To(lightSprite, time, "color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, alpha), false, EaseType.EaseInSine, 0);
			}
		}
		
		tk2dTextMesh[] textSprites = new tk2dTextMesh[]{playerGoldText, playerStealthText};
		foreach(tk2dTextMesh text in textSprites) {
			HOTween.To(text, time, "color", new Color(text.color.r, text.color.g, text.color.b, alpha), false, EaseType.EaseInSine, 0);
		}

		if (fadeOutSwf) {
			fadeOutSwf = false;
			// The FadeSWFTo component must sit on this same GameObject; its coroutine runs on this
			// MonoBehaviour.
			StartCoroutine(GetComponent<FadeSWFTo>().CoFadeTo());
		}
	}
	
	/// <summary>
	/// Sets alpha to 0 at once, with no tween, on every part the card draws except cardHighlight.
	/// The SWF clips get transparent white, which OnSpawned later turns back to opaque white.
	/// </summary>
	public void HideCard() {
		tk2dSprite[] cardSprites = new tk2dSprite[]{cardBase, cardShadow, 
													goldIcon, stealthIcon};
		foreach(tk2dSprite sprite in cardSprites) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		}
		
		foreach(tk2dSprite lightSprite in lightSprites) {
			lightSprite.color = new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0);
		}
		
		foreach(tk2dSprite lightSprite in lightBorderSprites) {
			lightSprite.color = new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0);
		}
		
		tk2dTextMesh[] textSprites = new tk2dTextMesh[]{playerGoldText, playerStealthText};
		foreach(tk2dTextMesh text in textSprites) {
			text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		}
		
		if (SWF != null) {
			foreach(GAF.Core.GAFMovieClip clip in SWF.GetComponentsInChildren<GAF.Core.GAFMovieClip>()) {
				clip.setColorAndOffset(new Color(1, 1, 1, 0), Vector4.zero);	
			}
		}
	}

	/// <summary>
	/// Picking the card up scales it to 1.05 and moves the shadow by (+50, -50) from where it is
	/// now, so two calls with true and none with false in between leave it offset by 100. Dropping
	/// the card scales it back to 1 and puts the shadow back at the local origin.
	/// </summary>
	public void ToggleDrag(bool active) {
		int offset = 50;
		if (active == true) {
			HOTween.To(gameObject.transform, 0.2f, "localScale", new Vector3(1.05f, 1.05f, 1.05f), false, EaseType.EaseOutBack, 0);
			HOTween.To(cardShadow.transform, 0.2f, "localPosition", new Vector3(cardShadow.transform.localPosition.x + offset, cardShadow.transform.localPosition.y - offset, cardShadow.transform.localPosition.z), false, EaseType.EaseOutBack, 0);
		} else {
			HOTween.To(gameObject.transform, 0.2f, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseInSine, 0);
			HOTween.To(cardShadow.transform, 0.2f, "localPosition", Vector3.zero, false, EaseType.EaseInSine, 0);
		}
	}

	public void Setup() {
		UpdateCardVisuals();
	}

	/// <summary>
	/// The shared sprite collection is loaded and instantiated once and kept on GameController for
	/// later cards. isIlluminated selects the torch-light or torch-shadow base sprite and also goes
	/// into the icon tint and the idle animation.
	/// </summary>
	public void UpdateCardVisuals() {
		if (GameController.Instance.cardCollection == null) {
			GameController.Instance.cardCollection = (tk2dSpriteCollectionData)Instantiate(Resources.Load("collectionCard", typeof(tk2dSpriteCollectionData)));
		}
		if (card.cardState.isIlluminated) {
			cardBase.SetSprite(GameController.Instance.cardCollection, "cardTorchLight");
		} else {
			cardBase.SetSprite(GameController.Instance.cardCollection, "cardTorchShadow");
		}
		goldIcon.color = CardUIUtility.GetColorForCardIconByType(goldIcon.color, Card.CardClass.Treasure, Card.CardType.Treasure, card.cardState.isIlluminated);
		playerGoldText.color = CardUIUtility.GetColorForCardIconByType(playerGoldText.color, Card.CardClass.Treasure, Card.CardType.Treasure, card.cardState.isIlluminated);

		StartCoroutine(cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated));
	}

	/// <summary>
	/// When active, a sound plays, the stealth icon and text take the enemy guard tint, and a
	/// warning part is spawned under the card at local (-70, 195). That part is ordered 50 above
	/// the next highest layer, and the warning animation is queued. When inactive, the tint goes
	/// back to the card's own class and type and the idle animation is queued.
	/// </summary>
	public void ToggleStealthWarning(bool active) {
		if (active == true) {
			AudioController.Play("playerNoSneakPoints");
			
			stealthIcon.color = CardUIUtility.GetColorForCardIconByType(stealthIcon.color, Card.CardClass.Enemy, Card.CardType.Guard, card.cardState.isIlluminated);
			playerStealthText.color = CardUIUtility.GetColorForCardIconByType(playerStealthText.color, Card.CardClass.Enemy, Card.CardType.Guard, card.cardState.isIlluminated);

			SortingLayerExposed playerStealthWarningExposed = PathologicalGames.PoolManager.Pools["Pool"].Spawn("PlayerStealthWarningPart").GetComponent<SortingLayerExposed>();
			playerStealthWarningExposed.transform.parent = transform;
			playerStealthWarningExposed.transform.localPosition = new Vector3(-70, 195, 0);
			playerStealthWarningExposed.transform.localScale = new Vector3(1,1,1);
			playerStealthWarningExposed.UpdateOrder(GameController.Instance.layerManager.GetNextHighestSortLayer() + 50);

			// The coroutine is started on the controller, so it belongs to the controller's
			// GameObject rather than this one.
			cardAnimationController.StartCoroutine(cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.warning, card.cardState.isIlluminated));
		} else {
			stealthIcon.color = CardUIUtility.GetColorForCardIconByType(stealthIcon.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
			playerStealthText.color = CardUIUtility.GetColorForCardIconByType(playerStealthText.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
			
			cardAnimationController.StartCoroutine(cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated));
		}
	}

	/// <summary>
	/// Both branches move the card by 25 units from its current position, so on and off calls must
	/// alternate to return it to its start. Going off, the card waits 0.3 s for the slide down to
	/// finish before it drops to the fixed layer 5.
	/// </summary>
	public System.Collections.IEnumerator CoToggleHighlight(bool active) {
		if (active == true) {
			MoveCardToLayer(GameController.Instance.layerManager.GetNextHighestSortLayer());
			card.cardState.isHighlighted = true;
			HOTween.To(gameObject.transform, 0.3f, "localPosition", new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 25, gameObject.transform.localPosition.z), false, EaseType.EaseOutSine, 0);

			HOTween.To(cardHighlight, 1f, "color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 1), false, EaseType.EaseOutSine, 0);
		} else {
			card.cardState.isHighlighted = false;
			HOTween.To(gameObject.transform, 0.3f, "localPosition", new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 25, gameObject.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
			HOTween.To(cardHighlight, 1f, "color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0), false, EaseType.EaseOutSine, 0);
			
			yield return new WaitForSeconds(0.3f);
			MoveCardToLayer(5);
		}
	}

	/// <summary>
	/// Clears the tilt and the shadow offset only. The 25-unit highlight lift and the highlight
	/// alpha stay as they are.
	/// </summary>
	public void ResetHighlight() {
		gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		cardShadow.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// "red" selects a blue of (140, 157, 248); "green", "yellow" and any other string give white.
	/// The current highlight alpha copied into both colors is then replaced: the tween goes to
	/// alpha 1 when more than one card is selected and to 0 otherwise. For example, "red" with two
	/// cards selected fades to opaque blue over 1 s.
	/// </summary>
	public void UpdatePlayerHighlightColor(string colorType) {
		Color32 colorBlue = new Color32((byte)140, (byte)157, (byte)248, (byte)255);
		Color colorBlueTransform = colorBlue;
		
		Color32 colorWhite = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
		Color colorWhiteTransform = colorWhite;

		colorBlueTransform = new Color(colorBlueTransform.r, colorBlueTransform.g, colorBlueTransform.b, cardHighlight.color.a);
		colorWhiteTransform = new Color(colorWhiteTransform.r, colorWhiteTransform.g, colorWhiteTransform.b, cardHighlight.color.a);

		Color selectedColor = colorWhiteTransform;
		
		switch(colorType) {
		case("green"):
			selectedColor = colorWhiteTransform;
			break;
		case("yellow"):
			selectedColor = colorWhiteTransform;
			break;
		case("red"):
			selectedColor = colorBlueTransform;
			break;
		}

		if (GameController.Instance.selectedCards.Count > 1) {
			HOTween.To(cardHighlight, 1f, "color", new Color(selectedColor.r, selectedColor.g, selectedColor.b, 1), false, EaseType.EaseOutSine, 0);
		} else {
			HOTween.To(cardHighlight, 1f, "color", new Color(selectedColor.r, selectedColor.g, selectedColor.b, 0), false, EaseType.EaseOutSine, 0);
		}
	}

	/// <summary>
	/// With gold 10: currentGold 5 shows "10+5", -3 shows "10-3" because the negative number
	/// carries its own sign, and 0 shows "10". Commit must follow each text change so the tk2d mesh
	/// is rebuilt.
	/// </summary>
	public void UpdatePlayerUI(int currentGold = 0) {
		if (currentGold > 0) {
			playerGoldText.text = GameController.Instance.gold + "+" + currentGold;
		} else if (currentGold < 0) {
			playerGoldText.text = GameController.Instance.gold + string.Empty + currentGold;
		} else if (currentGold == 0) {
			playerGoldText.text = GameController.Instance.gold.ToString();
		} 
		playerGoldText.Commit();
		
		playerStealthText.text = GameController.Instance.currentStealth.ToString();
		playerStealthText.Commit();
	}

	/// <summary>
	/// The three named color strings all set the highlight to white at once; any other string keeps
	/// its current color. The tween then takes the alpha to 0.5 when active or to 0 when not, over
	/// 1 s.
	/// </summary>
	public void TogglePreviewHighlight(bool active, string colorType) {
		int alpha = 100;
		if (card.cardState.isPreviewHighlighted == false) {
			alpha = 0;
		}
		
		// Byte alpha 100 becomes about 0.39 once converted to Color; it is 0 when the card is not
		// flagged for preview highlighting.
		Color32 colorWhite = new Color32((byte)255, (byte)255, (byte)255, (byte)alpha);
		Color colorWhiteTransform = colorWhite;
		
		Color32 colorTranquilTeal = new Color32((byte)33, (byte)255, (byte)153, (byte)alpha); //21FF99 
		Color colorTranquilTealTransform = colorTranquilTeal;

		Color32 colorPurple = new Color32((byte)146, (byte)130, (byte)208, (byte)alpha); //9282D0
		Color colorPurpleTransform = colorPurple;

		Color32 colorRed = new Color32((byte)255, (byte)24, (byte)89, (byte)alpha); //FF1859
		Color colorRedTransform = colorRed;

		Color32 colorYellow = new Color32((byte)243, (byte)237, (byte)70, (byte)alpha); //F3ED46
		Color colorYellowTransform = colorYellow;
		
		colorRedTransform = new Color(colorRedTransform.r, colorRedTransform.g, colorRedTransform.b, cardHighlight.color.a);
		colorTranquilTealTransform = new Color(colorTranquilTealTransform.r, colorTranquilTealTransform.g, colorTranquilTealTransform.b, cardHighlight.color.a);
		colorYellowTransform = new Color(colorYellowTransform.r, colorYellowTransform.g, colorYellowTransform.b, cardHighlight.color.a);
		colorPurpleTransform = new Color(colorPurpleTransform.r,colorPurpleTransform.g, colorPurpleTransform.b, cardHighlight.color.a);

		switch(colorType) {
		case("green"):
			cardHighlight.color = colorWhiteTransform;
			break;
		case("yellow"):
			cardHighlight.color = colorWhiteTransform;
			break;
		case("red"):
			cardHighlight.color = colorWhiteTransform;
			break;
		}

		if (active) {
			HOTween.To(cardHighlight, 1f, "color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0.5f), false, EaseType.EaseOutSine, 0);
		} else {
			HOTween.To(cardHighlight, 1f, "color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0), false, EaseType.EaseOutSine, 0);
		}
	}

	/// <summary>
	/// "Empty" spawns nothing. Any other dir spawns the pool prefab named "MoveParticle" plus dir,
	/// placed on the card, ordered 50 above the card base and played. The coroutine then yields one
	/// frame.
	/// </summary>
	public System.Collections.IEnumerator CoMoveParticle(string dir) {
		if (dir != "Empty") {
			SortingLayerExposed moveParticle = PathologicalGames.PoolManager.Pools["Pool"].Spawn("MoveParticle"+dir).GetComponent<SortingLayerExposed>();
			moveParticle.transform.parent = this.transform;
			moveParticle.transform.position = this.transform.position;
			moveParticle.UpdateOrder(cardBase.SortingOrder + 50);
			moveParticle.GetComponent<ParticleSystem>().Play();
		}
		yield return null;
	}

	/// <summary>
	/// The effect comes from the AnimationPool and is parented under CardsAnchor rather than under
	/// this card, at the position of GameController's cardPlayer. Its renderers are ordered 50
	/// above the next highest layer, and every clip restarts at frame 1.
	/// </summary>
	public void DisplayHideEffect() {
		AudioController.Play("playerBoardClear");

		GAF.Core.GAFMovieClip hideEffect = PathologicalGames.PoolManager.Pools ["AnimationPool"].Spawn("CardEffectHidden").GetComponent<GAF.Core.GAFMovieClip>();
		hideEffect.transform.parent = GameController.Instance.CardsAnchor;
		hideEffect.transform.position = GameController.Instance.cardPlayer.transform.position;
		hideEffect.transform.localScale = new Vector3(1,1,1);

		foreach(Renderer render in hideEffect.GetComponentsInChildren<Renderer>()) {
			render.sortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 50;
		}

		foreach(GAF.Core.GAFMovieClip clips in hideEffect.GetComponentsInChildren<GAF.Core.GAFMovieClip>()) {
			clips.gotoAndPlay(1);
		}
	}

}
