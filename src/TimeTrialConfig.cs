using UnityEngine;

/// <summary>
/// Added to the time-trial car: records its path for the ghost (RaceManager.CreateGhostVehicle).
/// </summary>
public class TimeTrialConfig : MonoBehaviour {

	void Start () {
		if (RaceManager.instance.enableGhostVehicle)
			gameObject.AddComponent<GhostVehicle>().record = true;
	}
}
