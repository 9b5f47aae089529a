/*
 * Shows a short text popup at a world position. It sizes a background and a shadow around the text
 * and draws all three above the current highest sort layer. It waits until no other popup with the
 * same ID is showing, then pops in, holds for a second, fades while rising, and goes back to the
 * pool. FloaterManager's activeFloaters list is the shared state that makes popups with the same
 * ID appear one at a time.
 */
using System.Collections;
using Holoville.HOTween;
using PathologicalGames;
using UnityEngine;

public class Floater : MonoBehaviour
{
    public tk2dSlicedSprite bg;
    public tk2dSlicedSprite shadow;
    public tk2dTextMesh text;
    public int ID;

    public IEnumerator CoCreateFloater(string floaterText, Color32 floaterTextColor, Color32 floaterColor, Vector3 floaterPos, int floaterID)
    {
        ID = floaterID;
        bg.color = floaterColor;
        bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0f);
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0f);
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
        var textBox = text.GetEstimatedMeshBoundsForString(floaterText);
        text.color = new Color(((Color) floaterTextColor).r, ((Color) floaterTextColor).g, ((Color) floaterTextColor).b, 0f);
        text.text = floaterText;
        text.Commit();
        var offset = 200;
        // The 200 offset puts the popup above other sorted items. The text sits one step above the
        // background, and the shadow one step below it.
        var layer = GameController.Instance.layerManager.GetNextHighestSortLayer() + offset;
        text.SortingOrder = layer + 1;
        bg.SortingOrder = layer;
        shadow.SortingOrder = layer - 1;
        // Padding is 50 wide and 40 tall around the text, so extents of 100 by 20 give a size of
        // 250 by 80.
        bg.dimensions = new Vector2(textBox.extents.x * 2f + 50f, textBox.extents.y * 2f + 40f);
        shadow.dimensions = new Vector2(textBox.extents.x * 2f + 50f, textBox.extents.y * 2f + 40f);
        gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        gameObject.transform.position = floaterPos;
        // If a popup with the same ID is already showing, this one waits until that popup removes
        // its ID, so same-ID popups appear one after another.
        while (GameController.Instance.floaterManager.CheckIfLastFloaterIDIsActive(ID))
        {
            yield return new WaitForEndOfFrame();
        }
        GameController.Instance.floaterManager.activeFloaters.Add(ID);

        HOTween.To(transform, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBounce, 0f);
        HOTween.To(text, 0.3f, new TweenParms ().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 1f)));
        HOTween.To(bg, 0.3f, new TweenParms ().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 1f)));
        HOTween.To(shadow, 0.3f, new TweenParms ().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.5f)));
        yield return new WaitForSeconds(1f);

        //hide
        HOTween.To(text, 0.3f, new TweenParms ().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 0f)));
        HOTween.To(bg, 0.3f, new TweenParms ().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 0f)));
        HOTween.To(shadow, 0.3f, new TweenParms ().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0f)));
        HOTween.To(transform, 0.5f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 25f, transform.localPosition.z), false, EaseType.EaseOutBounce, 0f);
        // The ID is removed as the fade starts rather than when it ends, so the next waiting popup
        // with this ID can begin.
        GameController.Instance.floaterManager.activeFloaters.Remove(ID);
        ID = 0;
        // The 0.6 second wait outlasts the 0.5 second rise, so the move finishes before the object
        // is despawned or destroyed.
        yield return new WaitForSeconds(0.6f);
        if (PoolManager.Pools.ContainsKey("Pool"))
        {
            PoolManager.Pools["Pool"].Despawn(transform, PoolManager.Pools["Pool"].transform);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }
}
