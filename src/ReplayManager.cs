/*
 * AddRacers makes one empty RacerReplay per racer, and each FixedUpdate with record on then
 * appends that racer's current position and rotation, so both lists grow together by one entry per
 * fixed step and share indexes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records every racer's path while record is on.
/// </summary>
public class ReplayManager : MonoBehaviour {

	[System.Serializable]
	public class RacerReplay {
		public Transform racer;
		public List<Vector3> positions = new List<Vector3>();
		public List<Quaternion> rotations = new List<Quaternion>();
	}

	public bool record;
	public List<RacerReplay> replays = new List<RacerReplay>();

	public void AddRacers (Statistics[] racers) {
		// A second call starts over and drops any earlier recording.
		replays.Clear();
		foreach (Statistics racer in racers) {
			RacerReplay replay = new RacerReplay();
			replay.racer = racer.transform;
			replays.Add(replay);
		}
	}

	void FixedUpdate () {
		if (!record)
			return;
		foreach (RacerReplay replay in replays) {
			// A destroyed racer keeps what was recorded.
			if (!replay.racer)
				continue;
			replay.positions.Add(replay.racer.position);
			replay.rotations.Add(replay.racer.rotation);
		}
	}
}
