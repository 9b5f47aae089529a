/*
 * Shows a banner for a finished card upgrade. It slides from y 500 down to −200 over 1 s, stays
 * until 4 s after the slide began, slides back up and destroys itself. CoDisplay runs once per
 * instance, since it ends by destroying the object.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
#pragma warning disable 

public class UpgradeCompleteMenuController : MonoBehaviour {
	/* attributes   */
	public tk2dSlicedSprite bg;
	public tk2dTextMesh text;
	/* components   */

	/* privates     */

	/*----------------------------------------------------------------------------------
    * UpgradeCompleteMenuController 2 CoDisplay(Card.CardType cardType, int upgradeID)
    *-------------------------------------------------------------------------------------*/
	public IEnumerator CoDisplay(Card.CardType cardType, int upgradeID) {
		transform.localPosition = new Vector3(0f, 500f, 0f);

		// The banner goes 25 above the layer manager's next highest sort order, and the text sits
		// one above that.
		bg.SortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 25;
		text.SortingOrder = bg.SortingOrder + 1;
		// The card-type text key is built from the enum name. upgradeID is zero-based and shown
		// plus one, so ID 0 reads "1".
		text.SetText(
			LanguageManager.GetText("cardType." + cardType) + "\n" +
			LanguageManager.GetText("upgrade.menu.upgrade") + " " + (upgradeID + 1) + " " + LanguageManager.GetText("upgrade.menu.complete")
		);

		HOTween.To(transform, 1f, "localPosition", new Vector3(0f, -200f, 0f), false, EaseType.EaseInOutSine);
		// The 4 s count from the start of the slide-in, so the banner rests about 3 s.
		yield return new WaitForSeconds(4f);
		HOTween.To(transform, 0.5f, "localPosition", new Vector3(0f, 500f, 0f), false, EaseType.EaseInSine);
		yield return new WaitForSeconds(0.6f);

		Destroy(gameObject);
	}
}
