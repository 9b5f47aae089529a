using UnityEngine;

/// <summary>
/// Empty placeholder with no behaviour.
/// </summary>
public class TrophyMenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
