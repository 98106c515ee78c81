using UnityEngine;

/// <summary>
/// Keeps count of the racers still in the race.
/// </summary>
public class RankManager : MonoBehaviour {

	public static RankManager instance;
	public int racerCount;

	void Awake () {
		instance = this;
	}

	// Counts the racers that are not knocked out.
	public void RefreshRacerCount () {
		Statistics[] racers = FindObjectsOfType(typeof(Statistics)) as Statistics[];
		racerCount = 0;
		foreach (Statistics racer in racers) {
			if (!racer.knockedOut)
				racerCount++;
		}
	}
}
