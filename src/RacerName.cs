using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A name tag that floats above its racer and shows the racer's name.
/// </summary>
public class RacerName : MonoBehaviour {

	public Transform target;
	private Vector3 offset = new Vector3(0, 2.5f, 0);
	private Text label;

	void Start () {
		label = GetComponent<Text>();
	}

	void Update () {
		transform.position = target.position + offset;
		// Read every frame, so a name changed later (such as "(K.O)") shows.
		label.text = target.name;
	}
}
