using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records a car's path each fixed step, or plays a recorded path back.
/// </summary>
public class GhostVehicle : MonoBehaviour {

	public bool record;
	public bool play;
	// Public so Instantiate copies the recorded path to the ghost.
	public List<Vector3> positions = new List<Vector3>();
	public List<Quaternion> rotations = new List<Quaternion>();
	private int playIndex;

	void FixedUpdate () {
		if (record) {
			positions.Add(transform.position);
			rotations.Add(transform.rotation);
		}
		// One recorded step per fixed step; stops at the end of the recording.
		if (play && playIndex < positions.Count) {
			transform.position = positions[playIndex];
			transform.rotation = rotations[playIndex];
			playIndex++;
		}
	}
}
