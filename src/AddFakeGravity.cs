using UnityEngine;

/// <summary>
/// Adds a steady downward force every frame, so the pull depends on frame rate.
/// </summary>
public class AddFakeGravity : MonoBehaviour {

	Vector2 force = new Vector2(0, -9250f);
	
	// Update is called once per frame
	void Update()
	{

		GetComponent<Rigidbody2D>().AddForce(force);

	}

}
