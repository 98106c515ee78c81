using UnityEngine;

/// <summary>
/// Added to the time-trial car: records its path for the ghost (RaceManager.CreateGhostVehicle).
/// </summary>
public class TimeTrialConfig : MonoBehaviour {

	void Start () {
		// A ghost copy of the car (CreateGhostVehicle) already has its GhostVehicle.
		if (RaceManager.instance.enableGhostVehicle && !GetComponent<GhostVehicle>())
			gameObject.AddComponent<GhostVehicle>().record = true;
	}
}
