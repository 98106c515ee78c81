using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On every racer: knock-out state, whether it drives against the path, and its lap logic. It
/// follows the racer along the path nodes in order (node 0 is the start/finish line), counts the
/// nodes passed and the laps completed, and times each lap.
/// </summary>
public class Statistics : MonoBehaviour {

	public bool knockedOut;
	public bool goingWrongway;
	public int lap; // laps completed
	public int nodesPassed;
	public int rank; // set by RankManager
	public float lapTime;
	private List<Transform> nodes = new List<Transform>();
	private int nextNode;
	private int lapNodes; // nodes passed since the last lap, or the start
	private float wrongwayTime;
	private const float WrongwayRespawnDelay = 3f; // seconds the wrong way before a respawn
	private Rigidbody rigid;

	// Set up as the racer is spawned, so RankManager never ranks a racer without its nodes.
	void Awake () {
		rigid = GetComponent<Rigidbody>();
		Transform container = RaceManager.instance.pathContainer;
		foreach (Transform node in container.GetComponentsInChildren<Transform>()) {
			if (node != container)
				nodes.Add(node);
		}
		// The first node to pass is the nearest one; a racer that starts past it has passed it.
		nextNode = nodes.IndexOf(NearestNode());
		if (Passed(nodes[nextNode]))
			PassNode();
	}

	void Update () {
		RaceManager race = RaceManager.instance;
		// Wrong way: moving faster than 1 m/s against the nearest node's direction (each node
		// faces the next one, see RaceManager.ConfigureNodes).
		Transform node = NearestNode();
		goingWrongway = rigid.velocity.magnitude > 1f && Vector3.Dot(rigid.velocity, node.forward) < 0f;
		if (!race.raceStarted)
			return;

		lapTime += Time.deltaTime;
		if (node == nodes[nextNode] && Passed(node))
			PassNode();

		// Going the wrong way for a few seconds puts the racer back on the last node it passed.
		wrongwayTime = goingWrongway ? wrongwayTime + Time.deltaTime : 0f;
		if (race.forceWrongwayRespawn && wrongwayTime > WrongwayRespawnDelay) {
			wrongwayTime = 0f;
			race.RespawnRacer(transform, nodes[(nextNode + nodes.Count - 1) % nodes.Count], 2f);
		}
	}

	// A node is passed once the racer is past the line through it, across the way it faces. Update
	// asks only while the node is the racer's nearest, so a node counts only once the racer reaches it.
	bool Passed (Transform node) {
		return Vector3.Dot(transform.position - node.position, node.forward) > 0f;
	}

	void PassNode () {
		nodesPassed++;
		// The next node is set first, so a lap completed here ranks by the distance to it.
		bool finishLine = nextNode == 0;
		nextNode = (nextNode + 1) % nodes.Count;
		// Node 0 completes a lap when every other node was passed since the last lap or the start.
		if (finishLine) {
			if (lapNodes == nodes.Count - 1)
				CompleteLap();
			lapNodes = 0;
		} else {
			lapNodes++;
		}
	}

	void CompleteLap () {
		RaceManager race = RaceManager.instance;
		bool player = gameObject.tag == "Player";
		lap++;
		if (player) {
			// FormatTime's fixed-width "mm:ss:ff" sorts as the times do.
			string key = "BestTime" + Application.loadedLevelName;
			string time = race.FormatTime(lapTime);
			if (!PlayerPrefs.HasKey(key) || string.CompareOrdinal(time, PlayerPrefs.GetString(key)) < 0) {
				PlayerPrefs.SetString(key, time);
				PlayerPrefs.Save();
			}
		}
		lapTime = 0f;

		// LapKnockout: once every racer still in but one has completed this lap, that one is out.
		if (race._raceType == RaceManager.RaceType.LapKnockout && !knockedOut) {
			Statistics last = null;
			int behind = 0;
			foreach (Statistics racer in FindObjectsOfType(typeof(Statistics)) as Statistics[]) {
				if (!racer.knockedOut && racer.lap < lap) {
					last = racer;
					behind++;
				}
			}
			if (behind == 1)
				race.KnockoutRacer(last.gameObject);
		}
		if (player && lap >= race.totalLaps && !knockedOut && !race.raceCompleted) {
			RankManager.instance.RefreshRanks();
			race.EndRace(rank);
		}
		// A time trial's ghost replays the lap just driven while the car records the next one.
		if (player && race._raceType == RaceManager.RaceType.TimeTrial && race.enableGhostVehicle) {
			race.CreateGhostVehicle(gameObject);
			GetComponent<GhostVehicle>().positions.Clear();
			GetComponent<GhostVehicle>().rotations.Clear();
		}
	}

	// Distance to the next node to pass, which ranks racers on the same node.
	public float NextNodeDistance () {
		return Vector3.Distance(transform.position, nodes[nextNode].position);
	}

	Transform NearestNode () {
		Transform nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (Transform node in nodes) {
			float distance = Vector3.Distance(transform.position, node.position);
			if (distance < nearestDistance) {
				nearestDistance = distance;
				nearest = node;
			}
		}
		return nearest;
	}

	// Hands the car from the player's input to the AI driver.
	public void AIMode () {
		PlayerControl player = GetComponent<PlayerControl>();
		if (player)
			player.enabled = false;
		OpponentControl opponent = GetComponent<OpponentControl>();
		if (opponent)
			opponent.enabled = true;
	}
}
