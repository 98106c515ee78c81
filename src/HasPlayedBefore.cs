using UnityEngine;

public class HasPlayedBefore : MonoBehaviour {

	void Start() {

		// Check if the player register is set to 0
		int hasPlayed = PlayerPrefs.GetInt ("HasPlayed01");
	
		// GetInt gives 0 for a missing key, so a first run or wiped prefs clears the save.
		if (hasPlayed == 0) {

			PlayerData.ClearData (); // Clear all the data from the player in the save file

			PlayerPrefs.SetInt ("HasPlayed01", 1); // Set the value to 1

			PlayerPrefs.Save (); // Save

		} else {

			// Player has played already, do nothing

		}
	}

	void Update () {

	}
}
