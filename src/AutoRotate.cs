using UnityEngine;

/// <summary>
/// Turns its transform about y while enabled.
/// </summary>
public class AutoRotate : MonoBehaviour {
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float speed = 30f;

	void FixedUpdate() {
		transform.Rotate(new Vector3(0, speed * Time.fixedDeltaTime, 0), Space.Self);
	}
}
