/*
 * Gives a clickable object press feedback. On mouse down it plays the button sound, sinks 10 units
 * and shrinks to 0.98. When the left button is released it springs back to its start height and
 * full scale.
 */
using UnityEngine;

public class buttonPress : MonoBehaviour {

	bool mouseDown;
	/// <summary>
	/// Read once in Start, so the release always returns to this height even after several presses
	/// have each lowered the button by 10.
	/// </summary>
	float orgY;
	public bool pressAnim = true;

	// Use this for initialization
	void Start () {
		orgY = this.transform.localPosition.y;
	}
	
	void OnMouseDown () {

		mouseDown = true;

		if (pressAnim) {

			Holoville.HOTween.HOTween.To (transform, .2f, "localPosition", new Vector3 (transform.localPosition.x, transform.localPosition.y - 10f, transform.localPosition.z), false, Holoville.HOTween.EaseType.EaseOutSine, 0f);
			Holoville.HOTween.HOTween.To (transform, .2f, "localScale", new Vector3 (.98f,.98f,.98f), false, Holoville.HOTween.EaseType.EaseOutSine, 0f);

		}

		AudioController.Play("button");
		
	}

	void Update () {
		
		// The release is read from input every frame, so letting go anywhere on screen restores
		// the button.
		if (mouseDown && Input.GetMouseButtonUp (0)) {

			mouseDown = false;

			if (pressAnim) {
				Holoville.HOTween.HOTween.To (transform, .3f, "localPosition", new Vector3 (transform.localPosition.x, orgY, transform.localPosition.z), false, Holoville.HOTween.EaseType.EaseOutBack, 0f);
				Holoville.HOTween.HOTween.To (transform, .3f, "localScale", new Vector3 (1,1,1), false, Holoville.HOTween.EaseType.EaseOutBack, 0f);
			}
		}
	}

}
