using UnityEngine;

/// <summary>
/// Applies the choices the menu saved (LoadTrack) to the race.
/// </summary>
public class DataLoader : MonoBehaviour {

	public void LoadRacePreferences () {
		RaceManager race = RaceManager.instance;
		// The car prefab is loaded from Resources by its resource name.
		if (PlayerPrefs.HasKey("PlayerVehicle"))
			race.playerCar = Resources.Load(PlayerPrefs.GetString("PlayerVehicle")) as GameObject;
		if (PlayerPrefs.HasKey("RaceType"))
			race._raceType = (RaceManager.RaceType)System.Enum.Parse(typeof(RaceManager.RaceType), PlayerPrefs.GetString("RaceType"));
		// The opponents plus the player.
		if (PlayerPrefs.HasKey("Opponents"))
			race.totalRacers = PlayerPrefs.GetInt("Opponents") + 1;
		if (PlayerPrefs.HasKey("Laps"))
			race.totalLaps = PlayerPrefs.GetInt("Laps");
	}
}
