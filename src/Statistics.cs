using UnityEngine;

/// <summary>
/// On every racer: knock-out state and whether it drives against the path.
/// </summary>
public class Statistics : MonoBehaviour {

	public bool knockedOut;
	public bool goingWrongway;
	private Rigidbody rigid;

	void Start () {
		rigid = GetComponent<Rigidbody>();
	}

	void Update () {
		// Wrong way: moving faster than 1 m/s against the nearest node's direction (each node
		// faces the next one, see RaceManager.ConfigureNodes).
		Transform node = NearestNode(RaceManager.instance.pathContainer);
		goingWrongway = rigid.velocity.magnitude > 1f && Vector3.Dot(rigid.velocity, node.forward) < 0f;
	}

	Transform NearestNode (Transform container) {
		Transform nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (Transform node in container.GetComponentsInChildren<Transform>()) {
			if (node == container)
				continue;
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
