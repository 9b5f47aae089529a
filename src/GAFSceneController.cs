/*
 * Demo scene helper that loads scenes by name and unloads unused assets on request. When Space is
 * released in any scene other than "Main", it loads "Main".
 */
using UnityEngine;
using GAF.Core;
using GAF;
using GAF.Assets;

public class GAFSceneController : MonoBehaviour {

    public GAFMovieClip clip;

    public GAFAnimationAsset[] assets;

    public void RunDemoScene(string _SceneName)
    {
        Application.LoadLevel(_SceneName);
    }

    public void UnloadAssets(string _SceneName)
    {
        Resources.UnloadUnusedAssets();

    }

    // Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.Space) && ((Application.loadedLevelName != "Main")))
        {
            Application.LoadLevel("Main");
        }
	}
}
