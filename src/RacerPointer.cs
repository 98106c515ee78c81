using UnityEngine;

/// <summary>
/// A marker that floats above its racer.
/// </summary>
public class RacerPointer : MonoBehaviour {

	public Transform target;
	public Vector3 offset = new Vector3(0, 5, 0);

	void Update () {
		// The racer is gone, so is its pointer.
		if (!target) {
			Destroy(gameObject);
			return;
		}
		transform.position = target.position + offset;
	}
}
