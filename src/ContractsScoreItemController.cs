/*
 * Shows a single leaderboard row, whose texts, sprites and replay ID are filled in by
 * ContractsScoreUIController. Clicking its replay button fetches the replay data for that ID and
 * passes it to ReplayManager. It then switches to the game scene in replay mode. When the request
 * fails, the contract buttons are turned back on and the row stays as it was.
 */
using System.Collections;
using UnityEngine;

public class ContractsScoreItemController : MonoBehaviour {

    public tk2dTextMesh rankText;
    public tk2dTextMesh treasureText;
    public tk2dTextMesh chestText;
    public tk2dTextMesh playerText;
    public tk2dSprite chestIcon;
    public tk2dSprite treasureIcon;
    public tk2dUIItem replayButton;
    public string replayString;
    public tk2dSprite[] equipmentIcons;

    void Start () {
        replayButton.sendMessageTarget = gameObject;
        replayButton.SendMessageOnClickMethodName = "Replay";
    }

    /// <summary>
    /// Gives every text and sprite of the row the same sorting order, so the row draws as one layer
    /// above or below other content.
    /// </summary>
    public void MoveToLayer(int layer) {
        rankText.SortingOrder = layer;
        treasureText.SortingOrder = layer;
        chestText.SortingOrder = layer;
        playerText.SortingOrder = layer;
        foreach(tk2dSprite sprite in equipmentIcons) {
            sprite.SortingOrder = layer;
        }
        chestIcon.SortingOrder = layer;
        treasureIcon.SortingOrder = layer;
    }

    private void Replay() {
        StartCoroutine(CoStartReplay(replayString));
    }

    public IEnumerator CoStartReplay(string replayID) {
        // The contract buttons stay disabled until the request fails or the scene changes.
        UIUtility.ToggleButtons(false, "contractUIButton");
        string url = "http://www.game-server.example/CardThief/replay/getReplay.php?replayID=" + replayID;
        WWW www = new WWW(url);
        yield return www;
        print(url);
        print(www.text);
        if (www.error == null) {
            ReplayManager.Instance.NextReplay(www.text);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("gameMode", "replay");
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("sceneToLoad", "GameScene");
            LoadManager.Instance.LoadScene("LoadScene", 250);
        }
        else {
            print(www.error);
            UIUtility.ToggleButtons(true, "contractUIButton");
        }

        yield return null;
    }
}
