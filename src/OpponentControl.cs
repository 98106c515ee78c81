using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI driver: steers its Car_Controller along RaceManager's path nodes, in order and looping.
/// </summary>
public class OpponentControl : MonoBehaviour {

	public float cautionSpeed = 40f; // mph it keeps to in sharp turns
	private float nodeReachDistance = 10f;
	private Car_Controller car;
	private List<Transform> nodes = new List<Transform>();
	private int currentNode;

	void Start () {
		car = GetComponent<Car_Controller>();
	}

	void Update () {
		// The nodes are taken on the first driving frame, so a car handed to the AI later
		// (a knocked-out player) starts from where it is.
		if (nodes.Count == 0)
			FindNodes(RaceManager.instance.pathContainer);

		if (Vector3.Distance(transform.position, nodes[currentNode].position) < nodeReachDistance)
			currentNode = (currentNode + 1) % nodes.Count;

		// Steer toward the node: its sideways offset over its distance.
		Vector3 target = transform.InverseTransformPoint(nodes[currentNode].position);
		float distance = target.magnitude;
		car.steerInput = distance > 0f ? Mathf.Clamp(target.x / distance, -1f, 1f) : 0f;

		// Sharp turn ahead and too fast: lift and brake, else full throttle.
		float turnAngle = Vector3.Angle(Vector3.forward, new Vector3(target.x, 0f, target.z));
		if (turnAngle > 30f && car.currentSpeed > cautionSpeed) {
			car.motorInput = 0f;
			car.brakeInput = 1f;
		} else {
			car.motorInput = 1f;
			car.brakeInput = 0f;
		}
	}

	// Collects the path nodes and starts at the nearest one.
	void FindNodes (Transform container) {
		foreach (Transform node in container.GetComponentsInChildren<Transform>()) {
			if (node != container)
				nodes.Add(node);
		}
		float nearestDistance = float.MaxValue;
		for (int i = 0; i < nodes.Count; i++) {
			float nodeDistance = Vector3.Distance(transform.position, nodes[i].position);
			if (nodeDistance < nearestDistance) {
				nearestDistance = nodeDistance;
				currentNode = i;
			}
		}
		// A nearest node already behind the car would turn it round: take the next one.
		if (transform.InverseTransformPoint(nodes[currentNode].position).z < 0f)
			currentNode = (currentNode + 1) % nodes.Count;
	}
}
