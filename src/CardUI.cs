/*
 * Drives the on-screen look of a single card. It stacks the card's sprites, texts, particles and
 * animation clip by sorting order, and fades them with HOTween tweens. It picks base and static
 * images from the card's type and lit state. It also runs the lights, the direction arrows, the
 * highlight and drag motion, and a centred row of pooled state icons. Setup fills the visuals from
 * the Card data and ends with UpdateCardVisuals, which refreshes the value text, base image, icon
 * colours and the current animation. Pooled pieces (state icons, flame and shadow-step particles,
 * the static image and the animation clip) are spawned from named pools, and OnDespawned hands
 * them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using GAF.Core;
using Holoville.HOTween;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Implements ICardUI. Nearly every method reads the card field, so it must be set before Setup or
/// any update runs.
/// </summary>
public class CardUI : MonoBehaviour, ICardUI {
    /// <summary>
    /// The numeric value of each direction is used as an index into lightSprites and
    /// lightBorderSprites, so both lists must be ordered top, bottom, left, right.
    /// </summary>
    public enum LightDirections
    {
        top,
        bottom,
        left,
        right
    }
    /// <summary>
    /// Each value maps to one sprite name in AddStateIcon. Only the identity of the value matters;
    /// its number is never used as an index.
    /// </summary>
    public enum StateIcons
    {
        illuminated,
        visible,
        buffedByDog,
        exstinct,
        turned,
        alarmTrap,
        lightTrap,
        noiseTrap,
        glove,
        blindingPowder,
		pickpocket
    }

    public StateIcons stateIcons;
	public tk2dSprite cardBase;
	public tk2dSprite cardShadow;
	public tk2dSlicedSprite cardHighlight;
    public tk2dSprite cardNumberBg;
    /// <summary>
    /// Parallel to stateIconList: entry j here is the pooled sprite showing icon j there. The two
    /// lists must always be added to and removed from at the same index.
    /// </summary>
    public List<tk2dSprite> stateIconSprites = new List<tk2dSprite>();
    public List<StateIcons> stateIconList = new List<StateIcons>();
    /// <summary>
    /// Parent of the state icon row. Icons sit 50 units apart, and the anchor is shifted left by 25
    /// units for each child beyond the first so the row stays centred.
    /// </summary>
    public Transform stateIconAnchor;
    public tk2dSprite staticCardImage;
	public tk2dTextMesh cardValueText;
	public tk2dTextMesh cardTypeText;
    public tk2dSprite cardIcon;
    public tk2dSprite pathIcon;
    public ParticleSystem shadowStepParticle;
    public ParticleSystem flameParticle;
    public ParticleSystem sparkParticle;
    /// <summary>
    /// Indexed by (int)LightDirections, in the same order as lightBorderSprites.
    /// </summary>
    public List<tk2dSprite> lightSprites = new List<tk2dSprite>();
    public List<tk2dSprite> lightBorderSprites = new List<tk2dSprite>();
    /// <summary>
    /// Indexed by (int)LookingBehavior.LookingDir and also by the lockpick direction of doors and
    /// chests, so those enums must share one index order with this array.
    /// </summary>
    public tk2dSprite[] lookingDirIcons;
    public Card card;
    public GAFMovieClip SWF;
    public CardAnimationController cardAnimationController;
    /// <summary>
    /// The z angle CoToggleHighlight tweens the card back to when a highlight ends.
    /// </summary>
    public float currentRotation;
    /// <summary>
    /// True while a CoDisplaySpark loop is running. Setup checks it so only one loop starts, and
    /// clearing it ends the loop at its next wake-up.
    /// </summary>
    private bool canDisplaySpark;

	/// <summary>
	/// Places every part relative to layer: shadow at layer-1, base at layer, animation and static
	/// image at +2, highlight and lights at +3, number background at +4, texts, icons, arrows,
	/// state icons and light borders at +5, particles at +6. For example, layer 10 gives shadow 9,
	/// base 10, text 15 and particles 16. AddStateIcon calls this again with the base's current
	/// order so a new icon joins the +5 band.
	/// </summary>
	public void MoveCardToLayer(int layer)
	{
		cardShadow.SortingOrder = layer - 1;
		cardBase.SortingOrder = layer;
        // The animation clip only exists when the card has an animation. Every child renderer of
        // the clip gets the same order.
        if(card.hasAnimation)
        {
            foreach (Renderer spriteRenderer in SWF.GetComponentsInChildren<Renderer>())
            {
                spriteRenderer.sortingOrder = layer+2;
            }
        }
        cardNumberBg.SortingOrder = layer + 4;
        cardHighlight.SortingOrder = layer + 3;
		cardValueText.SortingOrder = layer + 5;
		cardTypeText.SortingOrder = layer + 5;
        cardIcon.SortingOrder = layer + 5;
        pathIcon.SortingOrder = layer + 5;
        foreach(tk2dSprite lookingDirSprite in lookingDirIcons)
        {
            // Null entries in the arrow array are skipped here, so an arrow slot may be left empty
            // in the editor.
            if(lookingDirSprite != null)
            lookingDirSprite.SortingOrder = layer + 5;
        }
        foreach (tk2dSprite stateIconSprite in stateIconSprites)
        {
            stateIconSprite.SortingOrder = layer + 5;
        }
        foreach (tk2dSprite lightSprite in lightSprites)
        {
            lightSprite.SortingOrder = layer + 3;
        }
        foreach (tk2dSprite lightBorderSprite in lightBorderSprites)
        {
            lightBorderSprite.SortingOrder = layer + 5;
        }
        // Particles are optional and may be null after being despawned. Their order goes through
        // the SortingLayerExposed component rather than a sprite property.
        if (shadowStepParticle)
        {
            shadowStepParticle.GetComponent<SortingLayerExposed>().UpdateOrder(layer + 6);
        }
        if(flameParticle)
        {
            flameParticle.GetComponent<SortingLayerExposed>().UpdateOrder(layer + 6);
        }
        if (sparkParticle)
        {
            sparkParticle.GetComponent<SortingLayerExposed>().UpdateOrder(layer + 6);
        }
        if(staticCardImage)
        {
            staticCardImage.SortingOrder = layer + 2;
        }
    }

    /// <summary>
    /// Instant version of a fade to zero: alpha is set directly on every part, no tween runs, and
    /// the red, green and blue channels are kept. The highlight sprite is not touched.
    /// </summary>
    public void HideCard()
    {
        tk2dSprite[] colorComponents = {cardBase,cardIcon,pathIcon,cardShadow,cardNumberBg};
        tk2dTextMesh[] colorTextComponents = { cardValueText, cardTypeText };
        foreach (tk2dSprite lookingDirSprite in lookingDirIcons)
        {
            lookingDirSprite.color = new Color(lookingDirSprite.color.r, lookingDirSprite.color.g, lookingDirSprite.color.b, 0);
        }
        foreach (tk2dSprite stateIconSprite in stateIconSprites)
        {
            stateIconSprite.color = new Color(stateIconSprite.color.r, stateIconSprite.color.g, stateIconSprite.color.b, 0);
        }
        foreach (tk2dSprite colorComponent in colorComponents)
        {
            colorComponent.color = new Color(colorComponent.color.r, colorComponent.color.g, colorComponent.color.b, 0);
        }
        foreach (tk2dSprite lightSprite in lightSprites)
        {
            lightSprite.color = new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0);
        }
        foreach (tk2dSprite lightBorderSprite in lightBorderSprites)
        {
            lightBorderSprite.color = new Color(lightBorderSprite.color.r, lightBorderSprite.color.g, lightBorderSprite.color.b, 0);
        }
        foreach (tk2dTextMesh colorTextComponent in colorTextComponents)
        {
            colorTextComponent.color = new Color(colorTextComponent.color.r, colorTextComponent.color.g, colorTextComponent.color.b, 0);
        }

        // Animation clips are made white with alpha 0 through setColorAndOffset, because they are
        // not tk2d sprites.
        if (card.hasAnimation)
        {
            foreach (GAFMovieClip gafMovieClip in SWF.GetComponentsInChildren<GAFMovieClip>())
            {
                gafMovieClip.setColorAndOffset(new Color(1, 1, 1, 0), Vector4.zero);
            }
        }
        // The flame goes back to "Pool" and the field is cleared, so a later Setup on a Torch
        // spawns a new flame instead of reusing this one.
        if(flameParticle){
            PoolManager.Pools["Pool"].Despawn(flameParticle.transform, PoolManager.Pools["Pool"].transform);
            flameParticle = null;
        }

        if(staticCardImage)
        {
            staticCardImage.color = new Color(staticCardImage.color.r, staticCardImage.color.g, staticCardImage.color.b, 0);
        }
    }

    /// <summary>
    /// Tweened counterpart of HideCard. Each part goes to the given alpha over time seconds with
    /// EaseOutSine, keeping the colour it had when the call was made.
    /// </summary>
    public void FadeCardTo(float alpha, float time, bool lights = false)
    {
        tk2dSprite[] colorComponents = { cardBase, cardIcon, pathIcon, cardShadow, cardNumberBg };
        tk2dTextMesh[] colorTextComponents = { cardValueText, cardTypeText };
        foreach (tk2dSprite lookingDirSprite in lookingDirIcons)
        {
            HOTween.To(lookingDirSprite, time, new TweenParms().Prop("color", new Color(lookingDirSprite.color.r, lookingDirSprite.color.g, lookingDirSprite.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
        foreach (tk2dSprite stateIconSprite in stateIconSprites)
        {
            HOTween.To(stateIconSprite, time, new TweenParms().Prop("color", new Color(stateIconSprite.color.r, stateIconSprite.color.g, stateIconSprite.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
        foreach (tk2dSprite colorComponent in colorComponents)
        {
            HOTween.To(colorComponent, time, new TweenParms().Prop("color", new Color(colorComponent.color.r, colorComponent.color.g, colorComponent.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
        foreach (tk2dSprite lightSprite in lightSprites)
        {
            HOTween.To(lightSprite, time, new TweenParms().Prop("color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
        foreach (tk2dSprite lightBorderSprite in lightBorderSprites)
        {
            HOTween.To(lightBorderSprite, time, new TweenParms().Prop("color", new Color(lightBorderSprite.color.r, lightBorderSprite.color.g, lightBorderSprite.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
        foreach (tk2dTextMesh colorTextComponent in colorTextComponents)
        {
            HOTween.To(colorTextComponent, time, new TweenParms().Prop("color", new Color(colorTextComponent.color.r, colorTextComponent.color.g, colorTextComponent.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }

        // The animation clip fades through the FadeSWFTo component on this object, which is
        // started with no arguments, so its timing is not the alpha and time given here.
        if (card.hasAnimation)
        {
            StartCoroutine(GetComponent<FadeSWFTo>().CoFadeTo());
        }
        // The flame is returned at the start of the fade, not when the fade ends.
        if(flameParticle){
            PoolManager.Pools["Pool"].Despawn(flameParticle.transform, PoolManager.Pools["Pool"].transform);
            flameParticle = null;
        }

        // Guarded by the card's hasStaticCardImage flag rather than by a null check on the field.
        if(card.hasStaticCardImage)
        {
            HOTween.To(staticCardImage, time, new TweenParms().Prop("color", new Color(staticCardImage.color.r, staticCardImage.color.g, staticCardImage.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }
    }

    /// <summary>
    /// Fades a smaller set of parts than FadeCardTo: no path icon, arrows, state icons or lights.
    /// The animation clips are set to alpha 0 at once rather than tweened.
    /// </summary>
    public void FadeEquipmentCardTo(float alpha, float time)
    {
        tk2dSprite[] colorComponents = { cardBase, cardIcon, cardShadow, cardNumberBg };
        tk2dTextMesh[] colorTextComponents = { cardValueText, cardTypeText };

        foreach (tk2dSprite colorComponent in colorComponents)
        {
            HOTween.To(colorComponent, time, new TweenParms().Prop("color", new Color(colorComponent.color.r, colorComponent.color.g, colorComponent.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }

        foreach (tk2dTextMesh colorTextComponent in colorTextComponents)
        {
            HOTween.To(colorTextComponent, time, new TweenParms().Prop("color", new Color(colorTextComponent.color.r, colorTextComponent.color.g, colorTextComponent.color.b, alpha)).Ease(EaseType.EaseOutSine));
        }

        if (card.hasAnimation)
        {
            foreach (GAFMovieClip gafMovieClip in SWF.GetComponentsInChildren<GAFMovieClip>())
            {
                gafMovieClip.setColorAndOffset(new Color(1, 1, 1, 0), Vector4.zero);
            }
        }

    }

    /// <summary>
    /// Named as the spawn message PoolManager sends to a reused instance. It undoes what HideCard,
    /// FadeCardTo and earlier use left behind: base parts and texts become opaque, while the
    /// highlight, arrows, lights and path icon become transparent.
    /// </summary>
    private void OnSpawned()
    {
        tk2dSprite[] colorComponents = { cardBase, cardIcon, pathIcon, cardShadow, cardNumberBg};
        foreach (tk2dSprite colorComponent in colorComponents)
        {
            colorComponent.color = new Color(colorComponent.color.r, colorComponent.color.g, colorComponent.color.b, 1);
        }

        // Arrows are switched off here. Setup switches them back on only for cards that can look
        // or have a lock.
        foreach (tk2dSprite lookingDirSprite in lookingDirIcons)
        {
            lookingDirSprite.gameObject.SetActive(false);
        }

		cardHighlight.color = new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0);

        foreach (tk2dSprite lookingDirSprite in lookingDirIcons)
        {
            if(lookingDirSprite != null)
            lookingDirSprite.color = new Color(lookingDirSprite.color.r, lookingDirSprite.color.g, lookingDirSprite.color.b, 0);
        }
        foreach (tk2dSprite lightSprite in lightSprites)
        {
            lightSprite.color = new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0);
        }
        foreach (tk2dSprite lightBorderSprite in lightBorderSprites)
        {
            lightBorderSprite.color = new Color(lightBorderSprite.color.r, lightBorderSprite.color.g, lightBorderSprite.color.b, 0);
        }

        cardTypeText.color = new Color(cardTypeText.color.r, cardTypeText.color.g, cardTypeText.color.b, 1);
        cardValueText.color = new Color(cardValueText.color.r, cardValueText.color.g, cardValueText.color.b, 1);

        // Value text and number background are restored because Setup hides them for Hide and Exit
        // cards. Type text starts inactive.
        cardValueText.gameObject.SetActive(true);
        cardNumberBg.gameObject.SetActive(true);
        cardTypeText.gameObject.SetActive(false);
        pathIcon.color = new Color(pathIcon.color.r, pathIcon.color.g, pathIcon.color.b, 0);
    }


    /// <summary>
    /// Hands every pooled child back before the card itself is reused: the animation clip to
    /// "AnimationPool" and the particles, state icons and static image to "Pool". The fields and
    /// lists are then cleared so the next spawn starts empty.
    /// </summary>
    public void OnDespawned()
    {
        if (SWF != null)
        {
            PoolManager.Pools["AnimationPool"].Despawn(SWF.transform, PoolManager.Pools["AnimationPool"].transform);
        }
        SWF = null;
        if (shadowStepParticle)
        {
            PoolManager.Pools["Pool"].Despawn(shadowStepParticle.transform, PoolManager.Pools["Pool"].transform);
            shadowStepParticle = null;
        }
        if (flameParticle)
        {
            PoolManager.Pools["Pool"].Despawn(flameParticle.transform, PoolManager.Pools["Pool"].transform);
            flameParticle = null;
        }
        // Clearing the flag lets a running spark loop exit after its current wait, and lets Setup
        // start a fresh loop next time.
        if(canDisplaySpark)
        {
            canDisplaySpark = false;
        }
        // State icons are despawned one by one before both parallel lists are cleared together.
        foreach (tk2dSprite stateIconSprite in stateIconSprites)
        {
            PoolManager.Pools["Pool"].Despawn(stateIconSprite.transform, PoolManager.Pools["Pool"].transform);
        }
        stateIconSprites.Clear();
        stateIconList.Clear();
        // The static image is returned only when the card's flag says it has one. The flag is
        // reset as well, so the next use does not try to reparent a sprite that is gone.
        if(card.hasStaticCardImage)
        {
            PoolManager.Pools["Pool"].Despawn(staticCardImage.transform, PoolManager.Pools["Pool"].transform);
            staticCardImage = null;
            card.hasStaticCardImage = false;
        }
    }

	/// <summary>
	/// Removal animation. It plays a sound, turns off all four lights, lifts the card to the top
	/// sort layer, floats it up 35 units and tilts it to a random angle while fading it out, then
	/// returns it to its pool. With time 0.5, the fade lasts 0.4 s and the despawn happens after
	/// 0.8 s. The integer Random.Range gives an angle from -7 to 6 degrees.
	/// </summary>
	public IEnumerator CoRemoveCard(float time)
	{
        AudioController.Play("cardSelection");
        DisplayCardLight(LightDirections.top, false);
        DisplayCardLight(LightDirections.right, false);
        DisplayCardLight(LightDirections.left, false);
        DisplayCardLight(LightDirections.bottom, false);
        int layer = GameController.Instance.layerManager.GetNextHighestSortLayer();
        MoveCardToLayer(layer);
        HOTween.To(this.gameObject.transform, time, "localPosition", new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 35, this.gameObject.transform.localPosition.z),false, EaseType.EaseOutSine);
        HOTween.To(this.gameObject.transform, time, "localRotation", Quaternion.Euler(new Vector3(0,0,Random.Range(-7,7))), false, EaseType.EaseInOutSine);

        // The fade ends 0.1 s before the move, and the wait adds 0.3 s, so the card is fully
        // invisible well before it is despawned.
        FadeCardTo(0, time - 0.1f);
        yield return new WaitForSeconds(time + 0.3f);
        // Chests live in their own pool. The IsSpawned checks skip the despawn when the card is no
        // longer spawned in that pool.
        if (card.cardType == Card.CardType.Chest)
        {
            if (PoolManager.Pools["ChestPool"].IsSpawned(this.transform))
            {
                PoolManager.Pools["ChestPool"].Despawn(this.transform, PoolManager.Pools["ChestPool"].transform);
            }
        }
        else
        {
            if (PoolManager.Pools["Pool"].IsSpawned(this.transform))
            {
                PoolManager.Pools["Pool"].Despawn(this.transform, PoolManager.Pools["Pool"].transform);
            }
        }
	}

    /// <summary>
    /// Maps the card type to an icon sprite name. Types not listed keep the starting "sneakIcon",
    /// and any Ability-class card gets "sneakIcon" whatever its type.
    /// </summary>
    public string GetIconForCardType()
    {
        string sprite = "sneakIcon";
        switch (card.cardType)
        {
            case Card.CardType.Player:
            case Card.CardType.Magpie:
            case Card.CardType.Crow:
            case Card.CardType.Nightingale:
            case Card.CardType.Sparrow:
                sprite = "sneakIcon";
                break;
            case Card.CardType.Hallway:
            case Card.CardType.Guard:
            case Card.CardType.Traitor:
            case Card.CardType.Warden:
            case Card.CardType.Owl:
            case Card.CardType.Overseer:
            case Card.CardType.AlarmTrap:
            case Card.CardType.LightTrap:
            case Card.CardType.NoiseTrap:
                sprite = "enemyIcon";
                break;
            case Card.CardType.Dog:
                sprite = "dogIcon";
                break;
            case Card.CardType.Torch:
                sprite = "torchIcon";
                break;
            case Card.CardType.Sneak:
            case Card.CardType.Hide:
                sprite = "sneakIcon";
                break;
            case Card.CardType.Door:
                sprite = "doorIcon";
                break;
            case Card.CardType.Exit:
                sprite = "exitIcon";
                break;
            case Card.CardType.Chest:
                sprite = "chestIcon";
                break;
            case Card.CardType.Treasure:
                sprite = "goldIcon";
                break;
            default:
                break;
        }
        if(card.cardClass == Card.CardClass.Ability)
        {
            sprite = "sneakIcon";
        }
        return sprite;
    }

    /// <summary>
    /// Builds the card's look from its data. It sets the localised type text (key "cardType." plus
    /// the type name), the icon, value visibility, flame, spark loop, arrows, base sprite
    /// collection and static image, then calls UpdateCardVisuals for value, image, colours and
    /// animation.
    /// </summary>
    public void Setup()
	{
        // tk2dTextMesh only rebuilds its mesh after Commit, so every text change here is followed
        // by one.
        cardTypeText.text = LanguageManager.GetText("cardType." + card.cardType.ToString());
		cardTypeText.Commit();
        cardIcon.SetSprite(GetIconForCardType());
        if (card.cardType == Card.CardType.Hide || card.cardType == Card.CardType.Exit)
        {
            cardNumberBg.gameObject.SetActive(false);
            cardValueText.gameObject.SetActive(false);
        }
        // A flame is spawned only when none exists yet. It is placed 55 units below the card
        // centre and starts emitting at 5, a rate ToggleCardUIForIlluminatingCard later switches
        // between 0 and 5.
        if (card.cardType == Card.CardType.Torch && flameParticle == null)
        {
            flameParticle = PoolManager.Pools["Pool"].Spawn("flameParticle").GetComponent<ParticleSystem>();
            flameParticle.transform.parent = gameObject.transform;
            flameParticle.transform.localPosition = new Vector3(0, -55, 0);
            flameParticle.transform.localScale = Vector3.one;
            flameParticle.SetEmissionRate(5);
        }
        // Starts the spark loop only once per spawn; canDisplaySpark stays true until OnDespawned
        // clears it.
        if (!canDisplaySpark && card.cardType == Card.CardType.Treasure)
        {
            StartCoroutine(CoDisplaySpark());
        }
        if (card.cardState.canLook || card.cardState.hasLock)
        {
            foreach (tk2dSprite lookingDirSprite in lookingDirIcons)
            {
                lookingDirSprite.gameObject.SetActive(true);
            }
        }
        // A card that can look always shows sight arrows, even if it is a Door or Exit. Cards that
        // neither look nor are doors or exits keep whatever arrow sprite they had.
        foreach (tk2dSprite dirSprite in lookingDirIcons)
        {
            if(card.cardState.canLook)
            {
                dirSprite.SetSprite("sightDirIcon");
            }
            else if (card.cardType == Card.CardType.Door || card.cardType == Card.CardType.Exit)
            {
                dirSprite.SetSprite("lockpickIcon");
            }
        }

        // Ability cards use a base sprite named after their type, taken from the equipment
        // collection. Both collections are loaded from Resources once and cached on
        // GameController, so every card shares them.
        if(card.cardClass == Card.CardClass.Ability)
        {
            if (GameController.Instance.cardEquipmentCollection == null)
            {
                GameController.Instance.cardEquipmentCollection = (tk2dSpriteCollectionData)Instantiate(Resources.Load("collectionEquipmentCards", typeof(tk2dSpriteCollectionData)));
            }
            cardBase.SetSprite(GameController.Instance.cardEquipmentCollection, card.cardType.ToString());
        }
        else if (card.cardType != Card.CardType.Chest)
        {
            if (GameController.Instance.cardCollection == null)
            {
                GameController.Instance.cardCollection = (tk2dSpriteCollectionData)Instantiate(Resources.Load("collectionCard", typeof(tk2dSpriteCollectionData)));
            }
            cardBase.SetSprite(GameController.Instance.cardCollection, "cardTorchShadow");
        }

        // Expects staticCardImage to be assigned already when the flag is set. The image is
        // reparented to the card centre and made opaque white.
        if(card.hasStaticCardImage)
        {
            staticCardImage.transform.parent = this.transform;
            staticCardImage.transform.localPosition = Vector3.zero;
            staticCardImage.transform.localScale = Vector3.one;
            staticCardImage.color = new Color32(255, 255, 255, 255);
            // Sprite names are built from the type. A lit Guard gets "static_Guard_light" and an
            // unlit one "static_Guard_shadow". The three traps always start on their
            // "_idle_shadow" image whatever the lighting.
            if (card.cardType != Card.CardType.LightTrap && card.cardType != Card.CardType.NoiseTrap && card.cardType != Card.CardType.AlarmTrap)
            {
                if (card.cardState.canIlluminate)
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_light");
                }
                else
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_shadow");
                }
            }
            else
            {
                staticCardImage.SetSprite("static_" + card.cardType + "_idle_shadow");
            }
            
        }
        UpdateCardVisuals();
    }

    /// <summary>
    /// Each pass spawns a spark only while the card is lit, at one of four fixed offsets, sorted
    /// six above the base, and then waits a random 1.5 to 5.5 s. Unlit passes only wait. The local
    /// sparkParticle hides the field of the same name, so the field is untouched and these sparks
    /// are not tracked.
    /// </summary>
    private IEnumerator CoDisplaySpark()
    {
        canDisplaySpark = true;
        while (canDisplaySpark)
        {
            if(card.cardState.isIlluminated)
            {
                ParticleSystem sparkParticle = PoolManager.Pools["Pool"].Spawn("sparkParticle").GetComponent<ParticleSystem>();
                sparkParticle.transform.parent = this.gameObject.transform;
                sparkParticle.transform.localScale = Vector3.one;
                sparkParticle.GetComponent<SortingLayerExposed>().UpdateOrder(cardBase.SortingOrder + 6);
                Vector3[] posibleSparkLocations = { new Vector3(-63, -28, 0), new Vector3(-54, -94, 0), new Vector3(12, -106, 0), new Vector3(0, -57, 0) };
                sparkParticle.transform.localPosition = posibleSparkLocations[Random.Range(0, posibleSparkLocations.Length)];
            }
            yield return new WaitForSeconds(Random.Range(1.5f, 5.5f));
        }
    }

    /// <summary>
    /// Switches one light and its border, chosen by the enum value as list index. Turning on only
    /// starts the flicker on both. Turning off stops the flicker and fades both to alpha 0 over 0.3
    /// s.
    /// </summary>
    public void DisplayCardLight(LightDirections position, bool active)
    {
        if (active)
        {
            lightSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(true);
            lightBorderSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(true);
        }
        else
        {
            lightSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(false);
            lightBorderSprites[(int)position].GetComponent<CardLightFlicker>().ToggleFlicker(false);
            HOTween.To(lightSprites[(int)position], 0.3f, new TweenParms().Prop("color", new Color(lightSprites[(int)position].color.r, lightSprites[(int)position].color.g, lightSprites[(int)position].color.b, 0)).Ease(EaseType.EaseInSine));
            HOTween.To(lightBorderSprites[(int)position], 0.3f, new TweenParms().Prop("color", new Color(lightBorderSprites[(int)position].color.r, lightBorderSprites[(int)position].color.g, lightBorderSprites[(int)position].color.b, 0)).Ease(EaseType.EaseOutSine));
        }
    }

    /// <summary>
    /// Fades every light and border to zero over 0.3 s. Unlike DisplayCardLight with false, it does
    /// not call ToggleFlicker.
    /// </summary>
    public void DisableCardLights()
    {
        foreach (tk2dSprite lightSprite in lightSprites)
        {
            HOTween.To(lightSprite, 0.3f, new TweenParms().Prop("color", new Color(lightSprite.color.r, lightSprite.color.g, lightSprite.color.b, 0)).Ease(EaseType.EaseInSine));
        }
        foreach (tk2dSprite lightBorderSprite in lightBorderSprites)
        {
            HOTween.To(lightBorderSprite, 0.3f, new TweenParms().Prop("color", new Color(lightBorderSprite.color.r, lightBorderSprite.color.g, lightBorderSprite.color.b, 0)).Ease(EaseType.EaseInSine));
        }
    }

    /// <summary>
    /// Recolours the icons, value text, arrows and state icons as if the card were of Treasure
    /// class and type while the free-sneak pickpocket highlight is on. When turned off, a selected
    /// card keeps the treasure colours. An unselected one clears the flag and gets Enemy/Guard
    /// colours, not the colours of its own class.
    /// </summary>
    public void ToggleFreeSneakPickpocket(bool isFreeSneak)
    {
        var color = Card.CardClass.Enemy;
        var type = Card.CardType.Guard;
        if (isFreeSneak)
        {
            color = Card.CardClass.Treasure;
            type = Card.CardType.Treasure;
            card.cardState.isFreeSneakPickpocketHighlighted = true;
        }
        else
        {
            if (!card.cardState.isSelected)
            {
                card.cardState.isFreeSneakPickpocketHighlighted = false;
            }
            else
            {
                color = Card.CardClass.Treasure;
                type = Card.CardType.Treasure;
            }
        }

        cardIcon.color = CardUIUtility.GetColorForCardIconByType(cardIcon.color, color, type, card.cardState.isIlluminated);
        pathIcon.color = CardUIUtility.GetColorForCardIconByType(pathIcon.color, color, type, card.cardState.isIlluminated);
        cardValueText.color = CardUIUtility.GetColorForCardIconByType(cardValueText.color, color, type, card.cardState.isIlluminated);
        // HOTween.Kill stops any running colour tween on an arrow first, so a fade in progress
        // cannot overwrite the colour set here.
        if (card.cardState.canLook || card.cardState.hasLock)
        {
            foreach (tk2dSprite sprite in lookingDirIcons)
            {
                if (sprite != null)
                {
					HOTween.Kill(sprite);
                    sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, color, type, card.cardState.isIlluminated);
                }
            }
        }

        foreach(var sprite in stateIconSprites)
        {
            sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, color, type, card.cardState.isIlluminated);
        }
    }

    /// <summary>
    /// Chooses the base sprite from the card type and lighting, mostly as a "...Light" or
    /// "...Shadow" pair. Overseer, Torch, Guard, Dog, Traitor, Warden, Owl and the traps also
    /// refresh their static image. Unlisted types fall back to the torch pair.
    /// </summary>
    public void UpdateCardImage(bool illuminated)
    {
        switch (card.cardType)
        {
            case Card.CardType.Overseer:
                {
                    UpdateStaticCardImage(illuminated);
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardOverseerLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardOverseerShadow");
                    }
                    break;
                }
            case Card.CardType.Torch:
            case Card.CardType.Guard:
            case Card.CardType.Dog:
            case Card.CardType.Traitor:
            case Card.CardType.Warden:
            case Card.CardType.Owl:
                {
                    UpdateStaticCardImage(illuminated);
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardTorchLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardTorchShadow");
                    }
                    break;
                }
            case Card.CardType.Hallway:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardHallwayLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardHallwayShadow");
                    }
                    break;
                }
            case Card.CardType.Hide:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardHideLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardHideShadow");
                    }
                    break;
                }
            case Card.CardType.Sneak:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardSneakLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardSneakShadow");
                    }
                    break;
                }
            case Card.CardType.Chest:
                {
                    // Chest sprites carry the current heist ID as a suffix, so a separate chest
                    // skin must exist for each heist ID in the collection.
                    var chestIconSkin = HeistDataManager.Instance.currentHeistID;
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardChestLight" + chestIconSkin);
                    }
                    else
                    {
                        cardBase.SetSprite("cardChestShadow" + chestIconSkin);
                    }
                    break;
                }
            case Card.CardType.Exit:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardExitLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardExitShadow");
                    }
                    break;
                }
            case Card.CardType.Door:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardDoorLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardDoorShadow");
                    }
                    break;
                }
            case Card.CardType.Treasure:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardTreasureLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardTreasureShadow");
                    }
                    break;
                }
            // Equipment types leave the base untouched, keeping the sprite Setup took from the
            // equipment collection.
            case Card.CardType.WaterArrow:
            case Card.CardType.RopeArrow:
            case Card.CardType.NoiseArrow:
            case Card.CardType.Cloak:
            case Card.CardType.BlackJack:
            case Card.CardType.Boots:
            case Card.CardType.BlindingPowder:
            case Card.CardType.NumbingPoison:
            case Card.CardType.RagePoison:
            case Card.CardType.FocusPotion:
            case Card.CardType.ClimbingGloves:
            case Card.CardType.GuildSymbol:
            case Card.CardType.ShadowOil:
                break;
            case Card.CardType.AlarmTrap:
            case Card.CardType.LightTrap:
            case Card.CardType.NoiseTrap:
                {
                    UpdateStaticCardImage(illuminated);
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardTorchLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardTorchShadow");
                    }
                    break;
                }
            default:
                {
                    if (illuminated)
                    {
                        cardBase.SetSprite("cardTorchLight");
                    }
                    else
                    {
                        cardBase.SetSprite("cardTorchShadow");
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Swaps a trap's static image between its activated and idle frames. The light or shadow
    /// variant comes from the card's current isIlluminated state, for example
    /// "static_NoiseTrap_activated_light".
    /// </summary>
    public void ToggleStaticTrap(bool toActivated)
    {
        
        if(toActivated)
        {
            if (card.cardState.isIlluminated)
            {
                staticCardImage.SetSprite("static_" + card.cardType + "_activated_light");
            }
            else
            {
                staticCardImage.SetSprite("static_" + card.cardType + "_activated_shadow");
            }
        }
        else
        {
            if (card.cardState.isIlluminated)
            {
                staticCardImage.SetSprite("static_" + card.cardType + "_idle_light");
            }
            else
            {
                staticCardImage.SetSprite("static_" + card.cardType + "_idle_shadow");
            }
        }
    }

    /// <summary>
    /// Runs only when the "staticMode" preference is true. It uses the same names as Setup, except
    /// that traps here can also get their "_idle_light" frame when lit.
    /// </summary>
    private void UpdateStaticCardImage(bool illuminated)
    {
        if(ObscuredPrefs.GetBool("staticMode"))
        {
            if (card.cardType != Card.CardType.LightTrap && card.cardType != Card.CardType.NoiseTrap && card.cardType != Card.CardType.AlarmTrap)
            {
                if (illuminated)
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_light");
                }
                else
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_shadow");
                }
            }
            else
            {
                if (illuminated)
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_idle_light");
                }
                else
                {
                    staticCardImage.SetSprite("static_" + card.cardType + "_idle_shadow");
                }
            }
        }
    }

    /// <summary>
    /// Refreshes everything derived from card state: value text, base image, and the colours of
    /// icons, texts, state icons and arrows, using the card's own class and type.
    /// </summary>
    public void UpdateCardVisuals()
    {
        UpdateCardValue();
        UpdateCardImage(card.cardState.isIlluminated);
        cardIcon.color = CardUIUtility.GetColorForCardIconByType(cardIcon.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
        pathIcon.color = CardUIUtility.GetColorForCardIconByType(pathIcon.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
        cardValueText.color = CardUIUtility.GetColorForCardIconByType(cardValueText.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
        cardTypeText.color = CardUIUtility.GetColorForCardIconByType(cardTypeText.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
        foreach (tk2dSprite sprite in stateIconSprites)
        {
            sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
        }
        // Arrows are recoloured only for cards that can look or have a lock, the same condition
        // Setup uses to activate them.
        if (card.cardState.canLook || card.cardState.hasLock)
        {
            foreach (tk2dSprite sprite in lookingDirIcons)
            {
                if (sprite != null)
                {
					HOTween.Kill(sprite);
                    sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
                }
            }
        }
        // cardAnimationState works as a stack. When it is empty, idle is pushed and played.
        // Otherwise the last entry is replayed in the current lighting, so repeated calls keep
        // replaying the latest animation.
        if(card.cardState.cardAnimationState.Count == 0)
        {
            card.cardState.cardAnimationState.Add(CardAnimationController.CardAnimationType.idle);
            StartCoroutine(cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, card.cardState.isIlluminated));
        }
        else 
        {
            StartCoroutine(cardAnimationController.CoPlayAnimation(card.cardState.cardAnimationState[card.cardState.cardAnimationState.Count-1], card.cardState.isIlluminated));
        }
        
        
    }

    /// <summary>
    /// Applies a lighting change. It plays the matching torch sound, swaps the base image, toggles
    /// the table light at the card's grid cell and recolours the parts. It uses the passed
    /// illuminated value rather than cardState, so it can run before the state is updated.
    /// </summary>
    public void ToggleCardUIForIlluminatingCard(bool illuminated)
{
        if(!illuminated)
        {
            AudioController.Play("TorchExtinguish");
        }
        else
        {
            AudioController.Play("Torch");
        }
        UpdateCardImage(illuminated);
        StartCoroutine(GameController.Instance.tableLightController.CoToggleLight(card.x, card.y, illuminated));
        cardIcon.color = CardUIUtility.GetColorForCardIconByType(cardIcon.color, card.cardClass, card.cardType, illuminated);
        pathIcon.color = CardUIUtility.GetColorForCardIconByType(pathIcon.color, card.cardClass, card.cardType, illuminated);
        cardValueText.color = CardUIUtility.GetColorForCardIconByType(cardValueText.color, card.cardClass, card.cardType, illuminated);
        cardTypeText.color = CardUIUtility.GetColorForCardIconByType(cardTypeText.color, card.cardClass, card.cardType, illuminated);
        if (card.cardState.canLook || card.cardState.hasLock)
        {
            foreach (tk2dSprite sprite in lookingDirIcons)
            {
                if (sprite != null)
                {
					HOTween.Kill(sprite);
                    sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, card.cardClass, card.cardType, illuminated);
                }
            }
        }
        // Most cards return to idle in the new lighting. The Warden instead replays its current
        // animation, and Ability cards keep theirs.
        if (card.cardClass != Card.CardClass.Ability && card.cardType != Card.CardType.Warden)
        {
            StartCoroutine(cardAnimationController.CoPlayAnimation(CardAnimationController.CardAnimationType.idle, illuminated));
        }
        if(card.cardType == Card.CardType.Warden)
        {
            StartCoroutine(cardAnimationController.CoPlayAnimation(cardAnimationController.currentAnimationType, illuminated));
        }
        // A torch's flame emits at 5 while lit and stops emitting when dark.
        if (flameParticle && card.cardType == Card.CardType.Torch)
        {
            if (illuminated)
            {
                flameParticle.SetEmissionRate(5);
            }
            else
            {
                flameParticle.SetEmissionRate(0);
            }
        }
    }

    /// <summary>
    /// Value shown, by priority: the selected value if selected, else the preview value while
    /// selection-highlighted, else the current value.
    /// </summary>
    public void UpdateCardValue()
    {
        if (card.cardState.isSelected)
        {
            cardValueText.text = card.cardState.selectedValue.ToString();
        }
        else if (card.cardState.isSelectionHighlighted)
        {
            cardValueText.text = card.cardState.previewValue.ToString();
        }
        else
        {
            cardValueText.text = card.cardState.currentValue.ToString();
        }
        cardValueText.Commit();
    }

    /// <summary>
    /// The preview value is the current value times the multiplier, so 3 with multiplier 2 shows 6.
    /// The flag makes UpdateCardValue show it unless the card is already selected.
    /// </summary>
    public void UpdateCardValueForPreview(int multiplier)
    {
        card.cardState.previewValue = card.cardState.currentValue * multiplier;
        card.cardState.isSelectionHighlighted = true;
        UpdateCardValue();
    }

	/// <summary>
	/// Marks the arrow pointing at the followed card with "moveDirIcon". The card followed is the
	/// last ID in cardToFollowIDs, so that list needs at least one entry. Positive y counts as up.
	/// A card at (2,3) following one at (3,3) marks the right arrow; a followed card that is not
	/// orthogonally adjacent marks none.
	/// </summary>
	private void SetFollowIcon()
    {
        FollowBehavior follow = card.GetComponent<FollowBehavior>();
        Card cardToFollow = GameController.Instance.cardIDManager.GetCardByID(follow.cardToFollowIDs[(follow.cardToFollowIDs.Count) - 1]);
        if (card.x + 1 == cardToFollow.x && card.y == cardToFollow.y)//right
        {
            lookingDirIcons[(int)LookingBehavior.LookingDir.right].SetSprite("moveDirIcon");
        }
        if (card.x - 1 == cardToFollow.x && card.y == cardToFollow.y)//left
        {
            lookingDirIcons[(int)LookingBehavior.LookingDir.left].SetSprite("moveDirIcon");
        }
        if (card.x == cardToFollow.x && card.y + 1 == cardToFollow.y)//up
        {
            lookingDirIcons[(int)LookingBehavior.LookingDir.up].SetSprite("moveDirIcon");
        }
        if (card.x == cardToFollow.x && card.y - 1 == cardToFollow.y)//down
        {
            lookingDirIcons[(int)LookingBehavior.LookingDir.down].SetSprite("moveDirIcon");
        }
    }

    /// <summary>
    /// Rebuilds the sight arrows. It reapplies each arrow's rotation, resets all to the sight
    /// sprite, shows arrows for the current looking directions at alpha 1 and hides the rest at
    /// alpha 0, then updates the eyes and the follow marker.
    /// </summary>
    public void UpdateCardLookingUI()
    {
        List<tk2dSprite> litIndices = new List<tk2dSprite>();

        LookingBehavior lookComponent = GetComponent<LookingBehavior>();

        // Arrows 1 to 3 are rotated to -180, -90 and 90 degrees while arrow 0 keeps its rotation.
        // This is needed because UpdateCardLockpickUI zeroes every arrow's rotation.
        for (int i = 0; i < lookingDirIcons.Length; i++)
        {
            switch (i)
            {
                case 1:
                    lookingDirIcons[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -180));
                    break;
                case 2:
                    lookingDirIcons[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    break;
                case 3:
                    lookingDirIcons[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
                default:
                    break;
            }
        }
        for (int i = 0; i < lookingDirIcons.Length; i++)
        {
            lookingDirIcons[i].SetSprite("sightDirIcon");
        }
        // Collects the arrow sprites that match the card's current looking directions.
        foreach (LookingBehavior.LookingDir currentLookingDir in lookComponent.currentLookingDirs)
        {
            
            litIndices.Add (lookingDirIcons[((int)currentLookingDir)]);
        }
        foreach (tk2dSprite lookingDirIcon in lookingDirIcons)
        {
            if (!litIndices.Contains(lookingDirIcon))
            {
                lookingDirIcon.color = new Color(lookingDirIcon.color.r, lookingDirIcon.color.g, lookingDirIcon.color.b, 0);
            }
            else
            {
                lookingDirIcon.color = new Color(lookingDirIcon.color.r, lookingDirIcon.color.g, lookingDirIcon.color.b, 1);
            }
        }
        if(card.cardClass != Card.CardClass.Ability)
        {
            cardAnimationController.UpdateEyes();
        }
        // The follow marker is set after the reset to "sightDirIcon" above, otherwise the reset
        // would overwrite it.
        if (card.cardState.shouldFollow)
        {
            SetFollowIcon();
        }
    }

    /// <summary>
    /// Shows only the arrow at the door's current lockpick direction, with every arrow unrotated;
    /// the others fade to zero over 0.2 s.
    /// </summary>
    public void UpdateCardLockpickUI()
    {
        int iconIndex = (int)GetComponent<DoorBehavior>().currentLockpickDir;
        tk2dSprite lockpickDirIcon = lookingDirIcons[iconIndex];
        foreach (tk2dSprite lpDir in lookingDirIcons)
        {
            lpDir.transform.localRotation = Quaternion.Euler(Vector3.zero);

            if (lpDir != lockpickDirIcon)
            {
				HOTween.To(lpDir, 0.2f, new TweenParms().Prop("color", new Color(lpDir.color.r, lpDir.color.g, lpDir.color.b, 0)).Ease(EaseType.EaseOutSine));
            }
        }
        // The chosen arrow is shown when exactly one of isIlluminated and isVisible is true. Lit
        // and not visible shows it; lit and visible hides it, as does unlit and not visible.
        if ((card.cardState.isIlluminated && !card.cardState.isVisible) || (!card.cardState.isIlluminated && card.cardState.isVisible))
        {
            HOTween.To(lockpickDirIcon, 0.2f, new TweenParms().Prop("color", new Color(lockpickDirIcon.color.r, lockpickDirIcon.color.g, lockpickDirIcon.color.b, 1)).Ease(EaseType.EaseOutSine));
        }else{
            HOTween.To(lockpickDirIcon, 0.2f, new TweenParms().Prop("color", new Color(lockpickDirIcon.color.r, lockpickDirIcon.color.g, lockpickDirIcon.color.b, 0)).Ease(EaseType.EaseOutSine));
        }
    }

    /// <summary>
    /// Chest version of the lockpick arrows. It does not reset rotations, and it always shows the
    /// chosen arrow.
    /// </summary>
    public void UpdateChestLockpickUI()
    {
        int iconIndex = (int)GetComponent<ChestBehavior>().currentLockpickDir;
        tk2dSprite lockpickDirIcon = lookingDirIcons[iconIndex];
        foreach (tk2dSprite lpDir in lookingDirIcons)
        {
            if (lpDir != lockpickDirIcon)
            {
				HOTween.To(lpDir, 0.2f, new TweenParms().Prop("color", new Color(lpDir.color.r, lpDir.color.g, lpDir.color.b, 0)).Ease(EaseType.EaseOutSine));
            }
        }
        
        HOTween.To(lockpickDirIcon, 0.2f, new TweenParms().Prop("color", new Color(lockpickDirIcon.color.r, lockpickDirIcon.color.g, lockpickDirIcon.color.b, 1)).Ease(EaseType.EaseOutSine));
    }

    /// <summary>
    /// The starting alpha depends on the previous highlight state: 100 of 255 if the card was
    /// already preview-highlighted, otherwise 0. Red is always built with alpha 0. colorType picks
    /// the highlight colour; any other string keeps the current colour.
    /// </summary>
    public void TogglePreviewHighlight(bool active, string colorType)
    {
        int alpha = 100;
        if(!card.cardState.isPreviewHighlighted)
        {
            alpha = 0;
        }
        Color greenColor = new Color32(255, 255, 255, (byte)alpha);
        Color yellowColor = new Color32(33, 255, 153, (byte)alpha);
        Color purpleColor = new Color32(146, 130, 208, (byte)alpha);
        Color redColor = new Color32(140, 157, 248, (byte)0);
        Color goldColor = new Color32(243, 237, 70, (byte)alpha);
        yellowColor = new Color(yellowColor.r, yellowColor.g, yellowColor.b, cardHighlight.color.a);
        goldColor = new Color(goldColor.r, goldColor.g, goldColor.b, cardHighlight.color.a);
        purpleColor = new Color(purpleColor.r, purpleColor.g, purpleColor.b, cardHighlight.color.a);
        switch (colorType)
        {
            case "green":
                cardHighlight.color = greenColor;
                break;
            case "yellow":
                cardHighlight.color = greenColor;
                break;
            case "red":
                cardHighlight.color = redColor;
                break;
        }
        // On activation the highlight fades to alpha 0.5, unless its colour equals the red value,
        // which fades to 0.
        if (active)
        {
            card.cardState.isPreviewHighlighted = true;
            if (cardHighlight.color == redColor)
            {
                HOTween.To(cardHighlight, 0.2f, new TweenParms().Prop("color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0)).Ease(EaseType.EaseOutSine));
            }
            else
            {
                HOTween.To(cardHighlight, 0.2f, new TweenParms().Prop("color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0.5f)).Ease(EaseType.EaseOutSine));
            }
        }
        else
        {
            // On deactivation, an unselected card also drops its free-sneak pickpocket colours
            // before the highlight fades out over 0.2 s.
            if(card.cardState.isFreeSneakPickpocketHighlighted && !card.cardState.isSelected)
            {
                ToggleFreeSneakPickpocket(false);
            }
            card.cardState.isPreviewHighlighted = false;
            HOTween.To(cardHighlight, 0.2f, new TweenParms().Prop("color", new Color(cardHighlight.color.r, cardHighlight.color.g, cardHighlight.color.b, 0)).Ease(EaseType.EaseOutSine));
        }
    }

    /// <summary>
    /// Lifting a card: it moves to the top sort layer with the path drawn 10 layers above, rises 25
    /// units, straightens, and pushes its shadow 15 units right and down, all over 0.35 s. Lowering
    /// reverses the moves, waits the same 0.35 s, then puts the card back on layer 5.
    /// </summary>
    public IEnumerator CoToggleHighlight(bool active)
    {
        int shadowDist = 15;
        float time = 0.35f;
		if (active)
		{
            int layer = GameController.Instance.layerManager.GetNextHighestSortLayer();
            GameController.Instance.previewUIController.pathUIController.UpdatePathOrder(layer+10);
			MoveCardToLayer (layer);
			card.cardState.isHighlighted = true;
            // Both moves are relative to the current position, so the card only returns to its
            // place when raise and lower calls alternate.
            HOTween.To(this.gameObject.transform, time, new TweenParms().Prop("localPosition", new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 25, this.gameObject.transform.localPosition.z)).Ease(EaseType.EaseOutBack));
            HOTween.To(this.gameObject.transform, time, new TweenParms().Prop("localRotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseOutBack));
            HOTween.To(cardShadow.transform, time, new TweenParms().Prop("localPosition", new Vector3(cardShadow.transform.localPosition.x + shadowDist, cardShadow.transform.localPosition.y - shadowDist, cardShadow.transform.localPosition.z)).Ease(EaseType.EaseOutBack));
		}
		else
		{
            card.cardState.isHighlighted = false;
            HOTween.To(this.gameObject.transform, time, new TweenParms().Prop("localPosition", new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y - 25, this.gameObject.transform.localPosition.z)).Ease(EaseType.EaseOutSine));
            HOTween.To(this.gameObject.transform, time, "localRotation", new Vector3(0, 0, currentRotation));
            HOTween.To(cardShadow.transform, time, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInSine));
            yield return new WaitForSeconds(time);
            // The path's order goes back to 12 only when no cards are selected.
            if (GameController.Instance.selectedCards.Count == 0)
            {
                GameController.Instance.previewUIController.pathUIController.UpdatePathOrder(12);
            }
            MoveCardToLayer(5);
		}
    }

    /// <summary>
    /// Snaps rotation and shadow back without tweens. Position is not reset.
    /// </summary>
    public void ResetHighlight()
    {
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        cardShadow.transform.localPosition = Vector3.zero;
    }

    public void ToggleCancleButton(bool active)
    {
    }

    /// <summary>
    /// Dragging scales the card to 1.05 and pushes its shadow 50 units right and down. Release
    /// tweens both back over 0.2 s. The push is relative, so a card already highlighted with its
    /// shadow at (15,-15) sends it to (65,-65).
    /// </summary>
    public void ToggleDrag(bool active)
    {
        int offset = 50;
        if (active)
        {
            HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.05f, 1.05f, 1.05f)).Ease(EaseType.EaseOutBack));
            HOTween.To(cardShadow.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(cardShadow.transform.localPosition.x + offset, cardShadow.transform.localPosition.y - offset, cardShadow.transform.localPosition.z)).Ease(EaseType.EaseOutBack));
        }
        else
        {
            HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInSine));
            HOTween.To(cardShadow.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInSine));
        }

    }

    /// <summary>
    /// Adds one icon per StateIcons value; a value already in the list is ignored. The new sprite
    /// is appended to both parallel lists at the same index, and all icons are re-laid at x = 0,
    /// 50, 100 and so on.
    /// </summary>
    public void AddStateIcon(StateIcons newStateIcon)
    {
        if(!stateIconList.Contains(newStateIcon))
        {
            stateIconList.Add(newStateIcon);
            tk2dSprite stateIcon = PoolManager.Pools["Pool"].Spawn("stateIcon").GetComponent<tk2dSprite>();
            stateIcon.transform.parent = stateIconAnchor.transform;
            stateIcon.transform.localRotation = Quaternion.Euler(Vector3.zero);
            stateIcon.transform.localScale = Vector3.one;
            stateIconSprites.Add(stateIcon);
            int i = 0;
            for (int j = 0; j < stateIconSprites.Count; j++)
            {
                stateIconSprites[j].transform.localPosition = new Vector3(i, 0, 0);
                i += 50;
            }
            // The anchor x is reset to 0 and then moved left by 25 for each child beyond the
            // first. With three icons the anchor sits at -50, so the icons at 0, 50 and 100 are
            // centred on the card.
            if (stateIconSprites.Count > 0)
            {
                stateIconAnchor.localPosition = new Vector3(0, stateIconAnchor.localPosition.y, stateIconAnchor.localPosition.z);
                stateIconAnchor.localPosition = new Vector3(stateIconAnchor.localPosition.x - (stateIconAnchor.transform.childCount-1) * 25, stateIconAnchor.localPosition.y, stateIconAnchor.localPosition.z);
            }
            switch (newStateIcon)
            {
                case StateIcons.illuminated:
                    stateIcon.SetSprite("torchIcon");
                    break;
                case StateIcons.visible:
                    stateIcon.SetSprite("visibleStateIcon");
                    break;
                case StateIcons.buffedByDog:
                    stateIcon.SetSprite("dogIcon");
                    break;
                case StateIcons.exstinct:
                    stateIcon.SetSprite("exstinctIcon");
                    break;
                case StateIcons.turned:
                    stateIcon.SetSprite("turnIcon");
                    break;
                case StateIcons.alarmTrap:
                    stateIcon.SetSprite("alarmTrapIcon");
                    break;
                case StateIcons.lightTrap:
                    stateIcon.SetSprite("fireTrapIcon");
                    break;
                case StateIcons.noiseTrap:
                    stateIcon.SetSprite("noiseTrapIcon");
                    break;
                case StateIcons.glove:
                    stateIcon.SetSprite("gloveIcon");
                    break;
                case StateIcons.blindingPowder:
                    stateIcon.SetSprite("hideIcon");
                    break;
                case StateIcons.pickpocket:
                    stateIcon.SetSprite("goldIcon");
                    break;
                default:
                    break;
            }
            // Every icon is recoloured for the card's class, type and lighting and forced opaque.
            // The pickpocket icon uses the Treasure class colour instead.
            foreach (tk2dSprite sprite in stateIconSprites)
            {
                sprite.color = CardUIUtility.GetColorForCardIconByType(sprite.color, card.cardClass, card.cardType, card.cardState.isIlluminated);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                for(int j = 0; j < stateIconList.Count; j++)
                {
                    if(stateIconList[j] == StateIcons.pickpocket)
                    {
                        stateIconSprites[j].color = CardUIUtility.GetColorForCardIconByType(sprite.color, Card.CardClass.Treasure, card.cardType, card.cardState.isIlluminated);
                        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                    }
                    
                }
            }
            // Re-sorts the whole card so the new icon joins the +5 band above the base.
            MoveCardToLayer(cardBase.SortingOrder);
        }
    }

    /// <summary>
    /// Removes an icon by finding its index in stateIconList. It despawns the sprite at the same
    /// index in stateIconSprites, removes that index from both lists, then re-lays, recolours and
    /// recentres the remaining icons. If the icon is not present, only the anchor x is reset to 0.
    /// </summary>
    public void RemoveStateIcon(StateIcons iconToRemove)
    {
        
        if (stateIconList.Contains(iconToRemove))
        {
            int index = stateIconList.IndexOf(iconToRemove);
            PoolManager.Pools["Pool"].Despawn(stateIconSprites[index].transform, PoolManager.Pools["Pool"].transform);
            stateIconList.RemoveAt(index);
            stateIconSprites.RemoveAt(index);
            int i = 0;
            for (int j = 0; j < stateIconSprites.Count; j++)
            {
                stateIconSprites[j].transform.localPosition = new Vector3(i, 0, 0);
                i += 50;
                stateIconSprites[j].color = CardUIUtility.GetColorForCardIconByType(stateIconSprites[j].color, card.cardClass, card.cardType, card.cardState.isIlluminated);
            }
            stateIconAnchor.localPosition = new Vector3(0, stateIconAnchor.localPosition.y, stateIconAnchor.localPosition.z); 
            stateIconAnchor.localPosition = new Vector3(stateIconAnchor.localPosition.x - (stateIconAnchor.transform.childCount - 1) * 25, stateIconAnchor.localPosition.y, stateIconAnchor.localPosition.z);
        }
        else
        {
            stateIconAnchor.localPosition = new Vector3(0, stateIconAnchor.localPosition.y, stateIconAnchor.localPosition.z);
        } 
            
    }

    /// <summary>
    /// Despawns every icon and clears both lists, using stateIconList's count for both, which
    /// relies on the lists having equal length. The anchor position is left as it was.
    /// </summary>
    public void RemoveAllStateIcons()
    {
        for (int i = 0; i < stateIconList.Count;i++ )
        {
            PoolManager.Pools["Pool"].Despawn(stateIconSprites[i].transform, PoolManager.Pools["Pool"].transform);
        }
        stateIconSprites.Clear();
        stateIconList.Clear();
    }
}    
