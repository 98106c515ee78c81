using UnityEngine;

/// <summary>
/// Added to the time-trial car: records its path for the ghost (RaceManager.CreateGhostVehicle).
/// </summary>
public class TimeTrialConfig : MonoBehaviour {

	void Start () {
		// A car that already has a GhostVehicle (a ghost copy) gets no second one.
		if (RaceManager.instance && RaceManager.instance.enableGhostVehicle && !GetComponent<GhostVehicle>())
			gameObject.AddComponent<GhostVehicle>().record = true;
	}
}
