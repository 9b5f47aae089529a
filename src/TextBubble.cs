/*
 * Shows a pooled text bubble. CreateTextBubble tints, layers and sizes a background, shadow and
 * text around the string, places the bubble, then slides it up while fading it in. CoRemove must
 * be run as a coroutine; it fades the bubble out, drifts it upward and despawns it to the shared
 * pool. The three sprite fields must be set before either method runs.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TextBubble : MonoBehaviour {
    [HideInInspector] public tk2dSlicedSprite bg;
    [HideInInspector] public tk2dSlicedSprite shadow;
    [HideInInspector] public tk2dTextMesh text;

    public void CreateTextBubble(string bubbleText, Color32 bubbleColor, Vector3 bubblePos) {

        bg.color = bubbleColor;
        // Keeps only the RGB of bubbleColor and starts fully transparent, because the fade-in
        // below targets alpha 1 and so bubbleColor's own alpha is ignored.
        bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0);

        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);

        Bounds textBounds = text.GetEstimatedMeshBoundsForString(bubbleText);

        text.text = bubbleText;
        text.Commit();

        // Stacks the shadow, background and text in that order above existing layers; a next
        // highest layer of 10 gives shadow 39, background 40 and text 41.
        int sortinglayer = GameController.Instance.layerManager.GetNextHighestSortLayer() + 30;
        text.SortingOrder = sortinglayer + 1;
        bg.SortingOrder = sortinglayer;
        shadow.SortingOrder = sortinglayer - 1;

        // Pads the full text size by 60 units, so text extents of 50 by 15 give a 160 by 90 panel.
        bg.dimensions = new Vector2((textBounds.extents.x * 2) + 60, (textBounds.extents.y * 2) + 60);
        shadow.dimensions = new Vector2((textBounds.extents.x * 2) + 60, (textBounds.extents.y * 2) + 60);

        text.transform.localPosition = new Vector3(20 - textBounds.extents.x, text.transform.localPosition.y, text.transform.localPosition.z);

        gameObject.transform.localScale = Vector3.one;

        gameObject.transform.position = bubblePos;

        // Lowers the bubble by 45 units so the tween below, which targets this lowered position
        // plus 45, brings it back to where bubblePos placed it.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 45.0f, transform.localPosition.z);
        Holoville.HOTween.HOTween.To(transform, 0.8f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 45.0f, transform.localPosition.z), false, Holoville.HOTween.EaseType.EaseOutBack, 0f);

        Holoville.HOTween.HOTween.To(text, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 1)));
        Holoville.HOTween.HOTween.To(bg, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 1)));
        Holoville.HOTween.HOTween.To(shadow, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.5f)));
    }

    public IEnumerator CoRemove() {
        Holoville.HOTween.HOTween.To(text, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 0)));
        Holoville.HOTween.HOTween.To(bg, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 0)));
        Holoville.HOTween.HOTween.To(shadow, 0.3f, new Holoville.HOTween.TweenParms().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0)));

        Holoville.HOTween.HOTween.To(transform, 0.5f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 25, transform.localPosition.z), false, Holoville.HOTween.EaseType.EaseOutBounce, 0f);

        // Waits past the longest tween (0.5 s) so the object is despawned only after it has
        // finished moving and fading.
        yield return new WaitForSeconds(0.6f);
        PoolManager.Pools["Pool"].Despawn(transform, PoolManager.Pools["Pool"].transform);
    }

}
