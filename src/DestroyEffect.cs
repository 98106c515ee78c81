/*
 * Destroys its own game object on the frame Z, X or C is first pressed.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	void Update () {		
		if (Input.GetKeyDown (KeyCode.Z) || Input.GetKeyDown (KeyCode.X) || Input.GetKeyDown (KeyCode.C)) {
			Destroy (transform.gameObject);	
		}
	}
}
