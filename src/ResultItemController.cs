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

    public void MoveToLayer(int layer)
    {
    }

    public void SetupReplayButton(string replayID)
    {
        replayButton.OnClick += () => dailyResultMenuController.StartCoroutine(dailyResultMenuController.CoStartReplay(replayID));
    }
}
