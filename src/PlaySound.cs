using UnityEngine;

/// <summary>
/// RequireComponent adds an AudioSource, so the lookup in Start finds one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlaySound : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<AudioSource>().Play ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
