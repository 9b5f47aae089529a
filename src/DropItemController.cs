/*
 * Sets the draw order of a dropped item's card parts and fades them together. MoveToLayer stacks
 * every part at a fixed offset above one base sorting order. Fade tweens only the alpha of the
 * visible parts and keeps their current colours.
 */
using UnityEngine;
using HeistDataModules;
using Holoville.HOTween;

public class DropItemController : MonoBehaviour
{
    public tk2dTextMesh text;
    public tk2dSprite itemSprite;
    public tk2dSprite insigniaSprite;
    public tk2dSprite card;
    public tk2dSprite icon;
    public tk2dSprite packSprite;
    public tk2dSprite numberBg;
    public ParticleSystem sparkPart;
    public SortingLayerExposed sparkSortingOrder;
    public tk2dTextMesh descText;
    public tk2dTextMesh stolenGoodsText;

    public bool isInsignia = false;
    /// <summary>
    /// The card sits at layer, item, insignia and icon at +1, number background, description and
    /// stolen-goods text at +2, the main text at +3, the sparks at +4 and the pack at +5. For
    /// example, layer 10 puts the card at 10, the text at 13 and the pack at 15.
    /// </summary>
    public void MoveToLayer(int layer){
        text.SortingOrder = layer+3;
        card.SortingOrder = layer;
        itemSprite.SortingOrder = layer+1;
        insigniaSprite.SortingOrder = layer+1;
        numberBg.SortingOrder = layer + 2;
        icon.SortingOrder = layer+1;
        sparkSortingOrder.UpdateOrder(layer+4);
        descText.SortingOrder = layer+2;
        packSprite.SortingOrder = layer+5;
        stolenGoodsText.SortingOrder = layer + 2;
    }

    public void Fade(float alpha, float time){
        // An alpha of exactly zero hides the spark particles at once instead of fading them. Any
        // other alpha leaves them as they are and does not turn them back on.
        if(alpha == 0){
            sparkPart.gameObject.SetActive(false);
        }

        // Each tween reads the part's RGB when Fade is called and animates only alpha to an
        // absolute target over time seconds with no delay. packSprite and stolenGoodsText are not
        // tweened.
        HOTween.To(card,time,"color",new Color(card.color.r,card.color.g,card.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(itemSprite,time,"color",new Color(itemSprite.color.r,itemSprite.color.g,itemSprite.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(insigniaSprite,time,"color",new Color(insigniaSprite.color.r,insigniaSprite.color.g,insigniaSprite.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(icon,time,"color",new Color(icon.color.r,icon.color.g,icon.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(text,time,"color",new Color(text.color.r,text.color.g,text.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(numberBg,time,"color",new Color(numberBg.color.r,numberBg.color.g,numberBg.color.b,alpha),false,EaseType.EaseOutSine,0);
        HOTween.To(descText,time,"color",new Color(descText.color.r,descText.color.g,descText.color.b,alpha),false,EaseType.EaseOutSine,0);
    }
}
