using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps count of the racers still in the race, and ranks them.
/// </summary>
public class RankManager : MonoBehaviour {

	public static RankManager instance;
	public int racerCount;

	void Awake () {
		instance = this;
	}

	void Update () {
		RefreshRanks();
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

	// Ranks the racers still in: more laps, then more nodes passed, then nearer to the next node.
	public void RefreshRanks () {
		List<Statistics> racers = new List<Statistics>();
		foreach (Statistics racer in FindObjectsOfType(typeof(Statistics)) as Statistics[]) {
			if (!racer.knockedOut)
				racers.Add(racer);
		}
		racers.Sort((a, b) => a.lap != b.lap ? b.lap.CompareTo(a.lap)
			: a.nodesPassed != b.nodesPassed ? b.nodesPassed.CompareTo(a.nodesPassed)
			: a.NextNodeDistance().CompareTo(b.NextNodeDistance()));
		for (int i = 0; i < racers.Count; i++)
			racers[i].rank = i + 1;
	}
}
