using UnityEngine;

/// <summary>
/// A marker that floats above its racer.
/// </summary>
public class RacerPointer : MonoBehaviour {

	public Transform target;
	private Vector3 offset = new Vector3(0, 5, 0);

	void Update () {
		transform.position = target.position + offset;
	}
}
