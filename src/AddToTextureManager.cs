using UnityEngine;

/// <summary>
/// Registers this GAF clip's asset so that LoadController can clean it before a scene change.
/// </summary>
public class AddToTextureManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		TextureManager.Instance.clips.Add(GetComponent<GAF.Core.GAFMovieClip>().asset);
	}
}
