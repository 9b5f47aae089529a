/*
 * On start, if TextureManager holds any clips, cleans it, waits 0.1 s, unloads unused assets and
 * waits again, then loads the scene stored under sceneToLoad without the overlay.
 */
using UnityEngine;
using System.Collections;

public class LoadController : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(CoLoad());
	}
	
	private IEnumerator CoLoad()
	{
		bool cleaned = false;
		if (TextureManager.Instance.clips.Count > 0)
		{
			TextureManager.Instance.Clean();
			cleaned = true;
		}
		
		if (cleaned)
		{
			yield return new WaitForSeconds(0.1f);
			
			Resources.UnloadUnusedAssets();
			
			yield return new WaitForSeconds(0.1f);
		}
	
		LoadManager.Instance.LoadSceneWithoutOverlay(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("sceneToLoad"));
	}
}
