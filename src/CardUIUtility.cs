using UnityEngine;
using System;
using Holoville.HOTween;
using System.Collections;
/// <summary>
/// This class contains an assortment of graphics methods used by the CardUI class
/// </summary>
public class CardUIUtility : MonoBehaviour {

	
	/// <summary>
	/// Returns the selected color based on the arg given
	/// </summary>
	/// <param name="colorType">String containing the color tyep being targeted</param>
	/// <returns>Color32 structure containg the RBGA values for the requested color</returns>
	public static Color32 GetColor(String colorType){
		
		// Colour table for GetColor; any unknown or misspelled key falls through to the black
		// entry.
		Color32 black = new Color32(33,33,33,255);
		Color32 white = new Color32(255,255,255,255);
		Color32 darkcyan = new Color32(69,186,218,255);
		Color32 orange = new Color32(255,204,0,255);
		Color32 rosypurple = new Color32(140,157,248,255);
		
		Color32 tempColor = black;
		
		// Keys are matched case-sensitively, so "Blue" returns black rather than the cyan entry.
		switch(colorType){
				case "black":
					tempColor = black;
				break;
				case "white":
					tempColor = white;
				break;
				case "blue":
					tempColor = darkcyan;
				break;
				case "yellow":
					tempColor = orange;
				break;
				case "purple":
					tempColor = rosypurple;
				break;
				default:
					tempColor = black;
				break;
		}
		return tempColor;
		
	}
	
	
	/// <summary>
	/// Deals the card into the board with a small movement
	/// </summary>
	/// <param name="card"> The card that is being dealt</param>
	/// <param name="isPlayer"> Unused flag</param>
	/// <returns></returns>
	public static IEnumerator CoDealCard(Card card, bool isPlayer = false)
	{
		// Waits 0.35 s before moving, so cards dealt in the same frame still finish their setup
		// first.
		yield return new WaitForSeconds(0.35f);
		var cardTransform = card.gameObject.transform;
		//Bring Up Card
		HOTween.To(cardTransform, 0.1f, "localScale", new Vector3(1.01f, 0.99f, 1f), false,EaseType.EaseOutQuad, 0);
		// The target position is read from the current position, so if another tween is still
		// moving the card the dip and rise land off its resting spot.
		HOTween.To(cardTransform, 0.1f, "localPosition", new Vector3(cardTransform.localPosition.x, cardTransform.localPosition.y - 25, cardTransform.localPosition.z), 
		           false,EaseType.EaseOutQuad, 0);
		// The 0.1 s wait matches the dip tween, so the rise starts from the lowered position, e.g.
		// y 100 to 75 and back to 100.
		yield return new WaitForSeconds(0.1f);
		//Bring Down Card
		HOTween.To(cardTransform, 0.05f, "localScale", new Vector3(1f, 1f, 1f), false,EaseType.EaseInSine, 0);
		// The rise reads the position after the dip, so the +25 only returns to the start if the
		// dip has fully finished.
		HOTween.To(cardTransform, 0.1f, "localPosition", new Vector3(cardTransform.localPosition.x, cardTransform.localPosition.y + 25, 
		                                                             cardTransform.localPosition.z), false,EaseType.EaseInSine, 0);
		
		
	}

	/// <summary>
	/// Flips the card with a lift and scale animation
	/// </summary>
	/// <param name="card"> The card that is being flipped</param>
	/// <returns></returns>
	public static IEnumerator CoFlipCard(Card card)
	{
		AudioController.Play ("cardFlip");
		// isFlipping stays true for about 0.5 s (two 0.2 s tweens plus 0.05 s padding each), and
		// other code can check it to hold off input.
		card.cardState.isFlipping = true;
		var speed = .2f;

		var cardTransform = card.gameObject.transform;
		// z is forced to 0 while lifting by 50, so a card placed at any other depth ends up at z
		// 0.
		HOTween.To(cardTransform, speed, "localPosition", new Vector3(cardTransform.localPosition.x, cardTransform.localPosition.y + 50, 0), false,EaseType.EaseInQuad, 0);
		// Scaling x to 0 makes the card edge-on at the midpoint of the flip, so the face can swap
		// while it is unseen.
		HOTween.To(cardTransform, speed, "localScale", new Vector3(0,1.05f,1.05f), false,EaseType.EaseInQuad, 0);
		// The extra 0.05 s lets the first tween finish before the return tween reads the lifted
		// position.
		yield return new WaitForSeconds(speed + .05f);
		
		HOTween.To(cardTransform, speed, "localPosition", new Vector3(cardTransform.localPosition.x, cardTransform.localPosition.y - 50, 0), false,EaseType.EaseOutQuad, 0);
		HOTween.To(cardTransform, speed, "localScale", new Vector3(1f,1f,1f), false,EaseType.EaseOutQuad, 0);

		yield return new WaitForSeconds(speed + .05f);
		card.cardState.isFlipping = false;
	}

	public static Color32 GetColorForCardByType(Color color,  Card.CardClass cClass, bool light)
	{
		Color32 colorBase = color;

		// Always returns opaque-to-source black; class and light are not used, only the alpha of
		// the input colour is kept.
		Color32 backColor =new Color32(0,0,0, colorBase.a);

		return backColor;
	}

	public static Color32 GetColorForCardIconByType(Color color, Card.CardClass cClass, Card.CardType cType, bool light)
	{

		Color32 colorBase = color;
		// Every icon colour copies the alpha of the input colour, so fades carry through to the
		// icon.
		Color32 whiteColor = new Color32(255,255,255, colorBase.a);
		Color32 specialOrange = new Color32(253,201,22, colorBase.a);
		Color32 rosypurple = new Color32(140,157,248, colorBase.a);
		if(cClass ==Card.CardClass.Character|| cClass ==Card.CardClass.Skill|| cClass ==Card.CardClass.Hide)
		{
			
			// Character icons stay white whether lit or not; Skill and Hide switch to purple in
			// light.
			if(cClass ==Card.CardClass.Character)
				return whiteColor;

			if(light)
			{
				return rosypurple;
			}
			else
			{
				return whiteColor;
			}
		}
		else if(cClass ==Card.CardClass.Enemy|| cClass ==Card.CardClass.Lightsource|| cClass ==Card.CardClass.Trap)
		{
			// Exit is the only type in these classes whose icon changes with light.
			if(cType ==Card.CardType.Exit)
			{
				if(light)
				{
					return rosypurple;
				}
				else
				{
					return whiteColor;
				}
			}
			if(cType ==Card.CardType.Traitor)
			{			
				return whiteColor;
			}
			// All other Enemy, Lightsource and Trap icons are purple in both light and shadow.
			return rosypurple;
		}
		else if(cClass ==Card.CardClass.Treasure)//Treasure
		{
			return specialOrange;
		}
		else if(cClass ==Card.CardClass.Ability)
		{
			return whiteColor;
		}
		else
		{
			return whiteColor;
		}
	}
}
