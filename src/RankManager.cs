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
		racers.Sort(CompareRacers);
		for (int i = 0; i < racers.Count; i++)
			racers[i].rank = i + 1;
	}

	// The racer ahead sorts first.
	int CompareRacers (Statistics a, Statistics b) {
		if (a.lap != b.lap)
			return b.lap.CompareTo(a.lap);
		if (a.nodesPassed != b.nodesPassed)
			return b.nodesPassed.CompareTo(a.nodesPassed);
		return a.NextNodeDistance().CompareTo(b.NextNodeDistance());
	}
}
