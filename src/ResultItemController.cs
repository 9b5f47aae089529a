/*
 * Shows one row of the daily result list: four texts and three equipment icons, whose sorting
 * order MoveToLayer sets, and a replay button whose click starts this row's replay through the
 * result menu.
 */
using UnityEngine;

public class ResultItemController : MonoBehaviour
{
    public tk2dTextMesh rankText;
    public tk2dTextMesh playerText;
    public tk2dTextMesh scoreText;
    public tk2dTextMesh chestText;
    public tk2dSprite[] equipmentIcons = new tk2dSprite[3];
    public tk2dUIItem replayButton;
    public DailyResultMenuController dailyResultMenuController;

    // A row's texts and icons lie above the result menu's background, whose order is given.
    public void MoveToLayer(int layer)
    {
        rankText.SortingOrder = layer + 2;
        playerText.SortingOrder = layer + 2;
        scoreText.SortingOrder = layer + 2;
        chestText.SortingOrder = layer + 2;
        foreach (tk2dSprite icon in equipmentIcons)
        {
            icon.SortingOrder = layer + 2;
        }
    }

    public void SetupReplayButton(string replayID)
    {
        // Each call adds one more handler, and the lambda keeps this replayID for every later
        // click.
        replayButton.OnClick += () => dailyResultMenuController.StartCoroutine(dailyResultMenuController.CoStartReplay(replayID));
    }
}
