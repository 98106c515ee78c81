using UnityEngine;

/// <summary>
/// Added to the time-trial car: records its path for the ghost (RaceManager.CreateGhostVehicle),
/// and starts the race, which has no countdown.
/// </summary>
public class TimeTrialConfig : MonoBehaviour {

	void Start () {
		if (RaceManager.instance.enableGhostVehicle)
			gameObject.AddComponent<GhostVehicle>().record = true;
		RaceManager.instance.StartRace();
	}
}
