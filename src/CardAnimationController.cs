/*
 * Drives a card's GAF animation. CoPlayAnimation picks or spawns the clip for an animation type
 * and lighting, StartAnimation starts the matching named sub-clips, and UpdateEyes turns the eye
 * clips toward the card's looking directions. Non-Empty cards swap their SWF instance through the
 * "AnimationPool" pool on every play, while Empty cards switch sequences on clips already held in
 * the public fields. CoRestoreAnimation pops the top entry of cardState.cardAnimationState and
 * replays the one beneath it. The eyes and eyesR fields are found by name in CoPlayAnimation,
 * which must run before UpdateEyes can move them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GAF.Core;
using PathologicalGames;


public class CardAnimationController : MonoBehaviour {

	public Card card;
	
	/// <summary>
	/// Root clip of the current animation; CoPlayAnimation replaces it with each pooled spawn and
	/// hands it to FadeSWFTo and cardUI, and StartAnimation and the eye lookup search its children.
	/// </summary>
	public GAFMovieClip SWF;
	public GAFMovieClip idleClip;
	public GAFMovieClip idleClipLightEyes;
	public GAFMovieClip idleClipShadowEyes;
	public GAFMovieClip idleClipLightEyesR;
	public GAFMovieClip idleClipShadowEyesR;
	public GAFMovieClip distractClip;
	public GAFMovieClip distractClipLight;
	public GAFMovieClip distractClipShadow;
	
	public GAFMovieClip distractClipLightEyes;
	public GAFMovieClip distractClipShadowEyes;
	public GAFMovieClip distractClipLightEyesR;
	public GAFMovieClip distractClipShadowEyesR;

	public GAFMovieClip alertClip;
	public GAFMovieClip alertClipLightEyes;
	public GAFMovieClip alertClipShadowEyes;
	public GAFMovieClip alertClipLightEyesR;
	public GAFMovieClip alertClipShadowEyesR;

	public GAFMovieClip caughtClip;
	public GAFMovieClip warningClip;

	public GAFMovieClip warningCaughtClip;

	public GAFMovieClip animationState;
	public GAFMovieClip idleState;
	public GAFMovieClip activatedState;
	public GAFMovieClip backgroundType;
	public GAFMovieClip backgroundIllumination;
	/// <summary>
	/// Eye clips found by name under SWF in CoPlayAnimation; eyesR is only filled for the Overseer.
	/// Either may stay null when no child matches, and UpdateEyes then skips it.
	/// </summary>
	public GAFMovieClip eyes;
	public GAFMovieClip eyesR;


	public enum SWFType{guardIdleLight, guardIdleShadow, guardDistractLight, guardDistractShadow,guardAlertLight,guardAlertShadow};
	/// <summary>
	/// Member names are used as text: StartAnimation and the eye lookup build clip names from
	/// ToString(), so renaming a member breaks the name matching.
	/// </summary>
	public enum CardAnimationType{idle, distract, alert, caught, activated,warning};
	/// <summary>
	/// Set at the end of each CoPlayAnimation run, even when the Empty branch has no case for the
	/// type.
	/// </summary>
	public CardAnimationType currentAnimationType;

	/// <summary>
	/// Searches every clip under SWF (GetComponentsInChildren includes SWF itself) for the one
	/// named after anim and the lighting, and starts it. Trap cards prefix the card type: a
	/// LightTrap idle in light looks for "LightTrap_idle_light_clip", while other cards look for
	/// "idle_light_clip".
	/// </summary>
	public void StartAnimation(string anim, bool isIlluminated)
	{
		foreach(GAFMovieClip movie in SWF.GetComponentsInChildren<GAFMovieClip>())
		{
			if(isIlluminated)
			{
				if(card.cardType == Card.CardType.LightTrap || card.cardType == Card.CardType.AlarmTrap|| card.cardType ==Card.CardType.NoiseTrap)
				{
					if(card.cardType +"_"+anim+"_light_clip" == movie.name){
						if(anim == "idle"){
							// Random.Range with int arguments excludes the upper bound, so a
							// 40-frame clip starts on a frame from 1 to 39 and cards begin at
							// different points of the loop; a 1-frame clip gives Range(1,1), which
							// returns 1.
							movie.gotoAndPlay((uint)UnityEngine.Random.Range(1,(int)movie.getFramesCount()));
						}
						else{
							// For traps, a non-idle match restarts every clip under SWF at frame
							// 1, not just the matched one.
							foreach(GAFMovieClip movieSub in SWF.GetComponentsInChildren<GAFMovieClip>())
							{
								movieSub.gotoAndPlay(1);		
							}
						}
					}
				}
				else
				{
					if(anim+"_light_clip" == movie.name){
						if(anim == "idle"){
							movie.gotoAndPlay((uint)UnityEngine.Random.Range(1,(int)movie.getFramesCount()));
						}
						else{
							movie.gotoAndPlay(1);
						}
					}	
				}
			}
			else
			{
				if(card.cardType == Card.CardType.LightTrap || card.cardType == Card.CardType.AlarmTrap || card.cardType ==Card.CardType.NoiseTrap)
				{
					if(card.cardType +"_"+anim+"_shadow_clip" == movie.name){
						if(anim == "idle"){
							movie.gotoAndPlay((uint)UnityEngine.Random.Range(1,(int)movie.getFramesCount()));
						}
						else{
							foreach(GAFMovieClip movieSub in SWF.GetComponentsInChildren<GAFMovieClip>())
							{
								movieSub.gotoAndPlay(1);		
							}
						}
					}
				}
				else
				{
					if(anim+"_shadow_clip" == movie.name){
                        switch(card.cardType)
                        {
                            case Card.CardType.Torch:
                                // A Torch restarts every clip under the matched one at frame 1,
                                // and continue skips the idle random start below.
                                foreach (GAFMovieClip movieSub in movie.GetComponentsInChildren<GAFMovieClip>())
                                {
                                    movieSub.gotoAndPlay(1);
                                }
                                continue;
                        }
						if(anim == "idle")
                        {
							movie.gotoAndPlay((uint)UnityEngine.Random.Range(1,(int)movie.getFramesCount()));
						}
						else
                        {
							movie.gotoAndPlay(1);
						}	

					}	
				}
			}
		}
	}

	public void UpdateEyes()
	{
		if(card.hasAnimation && card.cardState.canLook)
        {
			// GetComponent returns null when the card lacks LookingBehavior, so that component is
			// needed whenever canLook is set.
			List<LookingBehavior.LookingDir> lookingDirs = card.GetComponent<LookingBehavior>().currentLookingDirs;
			// default if look behavior has empty list
			if (lookingDirs.Count == 0) { if (eyes != null) eyes.setSequence(LookingBehavior.LookingDir.up.ToString(), true); } 
            // specific cases for overseer since it has it's own idle function
            else if (card.cardType == Card.CardType.Overseer)
            {
                // With two or more directions the Overseer's left eye takes the first and the
                // right eye the second, and further entries are ignored; with exactly one, both
                // eyes take it.
                if (lookingDirs.Count > 1)
                {
                    if (eyes != null) eyes.setSequence(lookingDirs[0].ToString(), true);
                    if (eyesR != null) eyesR.setSequence(lookingDirs[1].ToString(), true);
                }
                else
                {
                    foreach (LookingBehavior.LookingDir dir in lookingDirs)
                    {
                        if (eyes != null) eyes.setSequence(
                            dir.ToString(), true
                        );
                        if (eyesR != null) eyesR.setSequence(
                            dir.ToString(), true
                        );
                    }

                }
            }
            //normal and also final case for other cards using a single eye
            else { foreach (LookingBehavior.LookingDir dir in lookingDirs) { if (eyes != null) eyes.setSequence(dir.ToString(), true); } }
		}

	}

	/// <summary>
	/// Pops the newest entry unless it is the only one, then plays the entry now on top; e.g.
	/// [idle, alert] becomes [idle] and plays idle, while [idle] just replays idle. The list must
	/// hold at least one entry. isDelayed is passed on, so a delayed restore waits 0.2 s here and
	/// another 0.2 s in CoPlayAnimation.
	/// </summary>
	public IEnumerator CoRestoreAnimation(bool isIlluminated, bool isDelayed=false)
	{
		if(isDelayed){ yield return new WaitForSeconds(0.2f);}
		if(card.cardState.cardAnimationState.Count>1)
			card.cardState.cardAnimationState.RemoveAt(card.cardState.cardAnimationState.Count-1);
		StartCoroutine(CoPlayAnimation(card.cardState.cardAnimationState[card.cardState.cardAnimationState.Count-1], isIlluminated, isDelayed));
	}

	/// <summary>
	/// Empty cards switch sequences on the existing SWF; other cards despawn SWF and spawn a prefab
	/// named from card type, animation and lighting, place it on the card and then find its eye
	/// clips.
	/// </summary>
	public IEnumerator CoPlayAnimation(CardAnimationType cardAnimationType, bool isIlluminated, bool isDelayed=false){
        if(isDelayed){ yield return new WaitForSeconds(0.2f);}
		if(card.hasAnimation)
		{
			if(card.cardType == Card.CardType.Empty)
			{
				switch(cardAnimationType)
				{
				case CardAnimationType.idle:
					SWF.setSequence("idle",true);
					// This branch reads cardState.isIlluminated, not the isIlluminated argument
					// used by the pooled branch.
					if(card.cardState.isIlluminated)
					{
						idleClip.setSequence("light",true);
						foreach(GAFMovieClip movie in idleClip.GetComponentsInChildren<GAFMovieClip>())
						{
							movie.gotoAndPlay(1);		
						}
					}
					else
					{
						idleClip.setSequence("shadow",true);
						foreach(GAFMovieClip movie in idleClip.GetComponentsInChildren<GAFMovieClip>())
						{
							movie.gotoAndPlay(1);		
						}
					}
					break;
				case CardAnimationType.warning:
					// Cards without a warning clip keep their current sequence for warning.
					if(warningClip != null){
						SWF.setSequence("warning",true);
						if(card.cardState.isIlluminated)
						{
							warningClip.setSequence("light",true);
							foreach(GAFMovieClip movie in warningClip.GetComponentsInChildren<GAFMovieClip>())
							{
								movie.gotoAndPlay(1);		
							}
						}
						else
						{
							warningClip.setSequence("shadow",true);
							foreach(GAFMovieClip movie in warningClip.GetComponentsInChildren<GAFMovieClip>())
							{
								movie.gotoAndPlay(1);		
							}
						}
					}
					break;
				case CardAnimationType.caught:
					SWF.setSequence("caught",true);
					foreach(GAFMovieClip movie in caughtClip.GetComponentsInChildren<GAFMovieClip>())
					{
						movie.gotoAndPlay(1);		
					}
					if(warningCaughtClip != null){
						if(card.cardState.isIlluminated)
						{
							print("set light");
							warningCaughtClip.setSequence("light",true);
							foreach(GAFMovieClip movie in warningCaughtClip.GetComponentsInChildren<GAFMovieClip>())
							{
								movie.gotoAndPlay(1);		
							}
						}
						else
						{
							print("set dark");
							warningCaughtClip.setSequence("shadow",true);
							foreach(GAFMovieClip movie in warningCaughtClip.GetComponentsInChildren<GAFMovieClip>())
							{
								movie.gotoAndPlay(1);		
							}
						}
					}
					// The screen shake starts 0.2 s after the caught clips restart.
					yield return new WaitForSeconds(0.2f);
					// shake screen
					StartCoroutine(UIUtility.CoShake(10,0.3f,GameController.Instance.GameAnchor.gameObject));
					break;
				}
			}
			else
			{
				// Returns the old instance to the pool before the switch picks a new one; only
				// idle, distract, alert and activated spawn a replacement.
				PoolManager.Pools["AnimationPool"].Despawn(SWF.transform,PoolManager.Pools["AnimationPool"].transform);

				switch(cardAnimationType)
				{
				case CardAnimationType.idle:
					if(isIlluminated){
						// Prefab names join the card type with the animation and lighting, e.g. a
						// Torch idling in shadow spawns "TorchIdleShadow".
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"IdleLight").GetComponent<GAFMovieClip>();
					}
					else{
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"IdleShadow").GetComponent<GAFMovieClip>();	
					}
					StartAnimation(cardAnimationType.ToString(),isIlluminated);
					break;
				case CardAnimationType.distract:
					if(isIlluminated){
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"DistractLight").GetComponent<GAFMovieClip>();
					}
					else{
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"DistractShadow").GetComponent<GAFMovieClip>();	
					}
					StartAnimation(cardAnimationType.ToString(),isIlluminated);
					break;
				case CardAnimationType.alert:
					if(isIlluminated){
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"AlertLight").GetComponent<GAFMovieClip>();
					}
					else{
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"AlertShadow").GetComponent<GAFMovieClip>();	
					}
					StartAnimation(cardAnimationType.ToString(),isIlluminated);
					break;
				case CardAnimationType.activated:
					if(isIlluminated){
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"ActivatedLight").GetComponent<GAFMovieClip>();
					}
					else{
						SWF = PoolManager.Pools["AnimationPool"].Spawn(card.cardType.ToString()+"ActivatedShadow").GetComponent<GAFMovieClip>();	
					}
					StartAnimation(cardAnimationType.ToString(),isIlluminated);
					break;
				}
				

				// Parents the spawn to the card at a fixed local offset with identity rotation and
				// unit scale, so placement does not depend on where the pool left it.
				SWF.transform.parent = card.transform;
				SWF.transform.localPosition = new Vector3(-155,235,0);
				SWF.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
				SWF.transform.localScale = Vector3.one;
				// FadeSWFTo and cardUI keep their own references, so both must be pointed at the
				// new instance or they would act on the despawned one.
				this.GetComponent<FadeSWFTo>().clip = SWF;
				card.cardUI.SWF= SWF;
				foreach(Renderer render in SWF.GetComponentsInChildren<Renderer>())
				{
					// Two sorting orders above the card base, so the animation renders over it.
					render.sortingOrder = card.cardUI.cardBase.SortingOrder +2;	
				}
				foreach(GAFMovieClip movie in SWF.GetComponentsInChildren<GAFMovieClip>())
				{
					// Resets every clip to opaque white with zero offset, so a reused pooled
					// instance carries no tint from its earlier use.
					movie.setColorAndOffset(new Color(1f,1f,1f,1f),new Vector4(0,0,0,0));	
				}
			}
			currentAnimationType = cardAnimationType;

			if(card.cardState.canLook)
			{
				// Cleared first so an eye clip from the previous animation is not kept when the
				// new one has no matching child.
				eyes = null;
				eyesR = null;
				foreach(GAFMovieClip bg in SWF.GetComponentsInChildren<GAFMovieClip>())
				{
					if(isIlluminated)
					{
                        if (card.cardType == Card.CardType.Overseer)
                        {
                            // Eye clips are matched by name, e.g. an Overseer on alert in light
                            // uses "alert_light_eyesL_clip" and "alert_light_eyesR_clip", while
                            // other cards use a single "alert_light_eyes_clip".
                            if (currentAnimationType.ToString() +"_light_eyesL_clip" == bg.name)
                            {
                                eyes = bg;
                            }

                            if (currentAnimationType.ToString() + "_light_eyesR_clip" == bg.name)
                            {
                                eyesR = bg;
                            }
                        }
                        else if (currentAnimationType.ToString() +"_light_eyes_clip" == bg.name)
                        {
                            eyes = bg;
                        }

					}
					else
					{
                        if (card.cardType == Card.CardType.Overseer)
                        {
                            if (currentAnimationType.ToString() + "_shadow_eyesL_clip" == bg.name)
                            {
                                eyes = bg;
                            }

                            if (currentAnimationType.ToString() + "_shadow_eyesR_clip" == bg.name)
                            {
                                eyesR = bg;
                            }
                        }
                        else if (currentAnimationType.ToString() + "_shadow_eyes_clip" == bg.name)
                        {
                            eyes = bg;
                        }
					}
				}
			}
			// Runs even when canLook is false; UpdateEyes checks canLook itself and then does
			// nothing.
			UpdateEyes();
		}
	}


}
