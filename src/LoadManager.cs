/*
 * Keeps one persistent scene loader. LoadScene fades a black overlay in over 0.3 seconds and then
 * starts an async load; canLoad drops further LoadScene calls until that load has been issued.
 * LoadSceneWithoutOverlay loads at once. CoHideLoadOverlay must be run as a coroutine by the
 * caller, and it fades the overlay out and deactivates it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour
{
    public static LoadManager Instance { get; private set; }

	public LoadOverlayController overlay;
	public GameObject overlayPrefab;
	
	/// <summary>
	/// Cleared while a fade-in runs and set again right after LoadSceneAsync is issued, not when
	/// the new scene has finished loading.
	/// </summary>
	private bool canLoad = true;

	private void Start()
	{
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
	}
	
	private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

	public void LoadScene(string scene, int layer = 250)
	{
		if (canLoad)
		{
			canLoad = false;
			StartCoroutine(CoDisplayLoadOverlay(scene, layer));
		}
	}
	
	public void LoadSceneWithoutOverlay(string scene)
	{
		SceneManager.LoadSceneAsync(scene);
	}
	
	public string GetCurrentScene()
	{
		return SceneManager.GetActiveScene().name;
	}
	
	private IEnumerator CoDisplayLoadOverlay(string scene, int layer = 250)
	{
		overlay.gameObject.SetActive(true);
		overlay.gameObject.transform.position = new Vector3(0, 0, -3);
		// Parenting the overlay to this DontDestroyOnLoad object carries it across the scene
		// change, so it can be hidden afterwards.
		overlay.gameObject.transform.parent = transform;
		overlay.overlay.SortingOrder = layer;
		overlay.text.SortingOrder = layer + 1;
		overlay.anim.SortingOrder = layer + 1;
		overlay.text.SetText(LanguageManager.GetText("trophy.error.loading"));
		
		overlay.overlay.color = new Color(0, 0, 0, 0);
		overlay.text.color = new Color(1, 1, 1, 0);
		overlay.anim.color = new Color(1, 1, 1, 0);

		HOTween.To(overlay.overlay, 0.3f, "color", new Color(0, 0, 0, 1), false, EaseType.EaseOutSine, 0);
		HOTween.To(overlay.anim, 0.3f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);

		yield return new WaitForSeconds(0.3f);
		
		SceneManager.LoadSceneAsync(scene);
		
		canLoad = true;
	}
	
	public IEnumerator CoHideLoadOverlay(int layer = 250)
	{
		// Skips the fade when no overlay is assigned; the final yield just ends the coroutine
		// either way.
		if (overlay != null)
		{
			overlay.overlay.SortingOrder = layer;
			overlay.text.SortingOrder = layer + 1;
			overlay.anim.SortingOrder = layer + 1;
			
			HOTween.To(overlay.overlay, 0.3f, "color", new Color(0, 0, 0, 0), false, EaseType.EaseOutSine, 0);
			HOTween.To(overlay.anim, 0.3f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseOutSine, 0);
			
			yield return new WaitForSeconds(0.3f);
			
			overlay.gameObject.SetActive(false);
		}

		yield return null;
	}
}
