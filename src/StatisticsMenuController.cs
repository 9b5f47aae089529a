/*
 * Builds and animates the statistics panel. Start stacks one heist row for each entry in
 * StatisticsManager's heistData, then two single-value rows for chests opened and treasures
 * stolen, each row lower inside the scroll content. It then recalculates the scroll length and
 * slides the panel down into view. Close slides the panel up and destroys it once the 0.5-second
 * tween has finished.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StatisticsMenuController : MonoBehaviour {

    public MenuRopeAnimationController menuRopeAnimationController;
    public tk2dTextMesh descText;
    public tk2dUIScrollableArea scrollUI;
    public Transform content;
    public GameObject statisticsSingleItemPrefab;
    public GameObject statisticsHeistItemPrefab;
    public tk2dUIItem closeButton;

    void Start () {
        closeButton.sendMessageTarget = gameObject;
        closeButton.SendMessageOnClickMethodName = "Close";
        // The panel starts 2000 units above its final spot so that the show tween slides it down
        // to zero.
        transform.localPosition = new Vector3 (0, 2000, 0);
        descText.SetText (LanguageManager.GetText ("statistics.desc"));
        int xPos = 0;
        int yPos = 0;
        foreach (StatisticHeistData data in StatisticsManager.Instance.statistics.heistData) {
            GameObject newBar = Instantiate (statisticsHeistItemPrefab);
            StatisticHeistItemController control = newBar.GetComponent<StatisticHeistItemController> ();
            control.transform.parent = content;
            control.transform.localPosition = new Vector3 (xPos, yPos, 12f);

            // The heistID -1 is labelled as the daily and -2 as a contract; any other value uses
            // the heist's own name key.
            if (data.heistID == -1) {
                control.heistNameText.SetText (LanguageManager.GetText ("button.daily"));
            } else if (data.heistID == -2) {
                control.heistNameText.SetText (LanguageManager.GetText ("contract.heist"));
            } else {
                control.heistNameText.SetText (LanguageManager.GetText ("heist." + data.heistID + ".name"));
            }

            string displayText = string.Empty;
            displayText += LanguageManager.GetText ("statistics.totalHeists") + " " + data.totalGames + " / ";
            displayText += LanguageManager.GetText ("statistics.won") + " " + data.win + " / ";
            displayText += LanguageManager.GetText ("statistics.lost") + " " + data.loss;
            control.heistDataText.SetText (displayText);

            // The win share is a float percentage rounded to a whole number, e.g. 7 wins of 9
            // games gives 77.78, shown as 78%.
            displayText = LanguageManager.GetText ("statistics.ratio") + " " + Mathf.Round ((float)data.win / (float)data.totalGames * 100) + "%";
            control.heistRatioText.SetText (displayText);
            // Heist rows are 330 units apart and single rows 158, all starting from y 0 and moving
            // downward.
            yPos -= 330;
        }
        // Each pass overwrites this reference, so after the loop it holds only the last row's
        // divider, which is then hidden.
        GameObject divider = null;
        for (int i = 0; i < 2; i++) {
            GameObject newBar = Instantiate (statisticsSingleItemPrefab);
            StatisticSingleItemController control = newBar.GetComponent<StatisticSingleItemController> ();
            control.transform.parent = content;
            control.transform.localPosition = new Vector3 (xPos, yPos, 12f);
            divider = control.divider.gameObject;
            switch (i) {
                case 0:
                    control.text.SetText (LanguageManager.GetText ("statistics.chestsOpened") + " " + StatisticsManager.Instance.statistics.chestsOpened);
                    break;
                case 1:
                    control.text.SetText (LanguageManager.GetText ("statistics.treasuresStolen") + " " + StatisticsManager.Instance.statistics.treasuresStolen);
                    break;
            }
            yPos -= 158;
        }
        divider.SetActive(false);
        // The scroll length is recalculated only after all rows have been added, so it covers
        // every row.
        scrollUI.CalculateContentLength (20);
        StartCoroutine (CoToggleMenu (true));
    }

    public IEnumerator CoToggleMenu (bool display) {
        if (display) {
            // While the panel is shown, the "button" controls are turned off; closing turns them
            // back on before the panel leaves.
            UIUtility.ToggleButtons (false, "button");
            menuRopeAnimationController.StartCoroutine (menuRopeAnimationController.CoSwingMenu ());
            HOTween.To (transform, 1f, "localPosition", new Vector3 (0, 0, 0), false, EaseType.EaseOutBack, 0);
        } else {
            UIUtility.ToggleButtons (true, "button");
            // The rows are hidden at once so they don't show during the exit slide.
            content.gameObject.SetActive (false);
            HOTween.To (transform, 0.5f, "localPosition", new Vector3 (0, 3100, 0), false, EaseType.EaseInBack, 0);
            // The wait matches the 0.5-second exit tween, so the object is destroyed only after it
            // has moved out of view.
            yield return new WaitForSeconds (0.5f);
            Destroy (this.gameObject);
        }
    }

    private void Close () {
        StartCoroutine (CoToggleMenu (false));
    }
}
