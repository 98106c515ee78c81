using UnityEngine;

public class KeysForCamera : MonoBehaviour {

	public float minX = -360f; //mouse movement orizontal min
	public float maxX = 360f; //mouse movement orizontal max

	public float minY = -45f; //mouse movement vertical min
	public float maxY = 45f; //mouse movement vertival max

	public float sensX = 100.0f; //horizontal move
	public float sensY = 100.0f; //vertical move

	private float rotationY = 0f;
	private float rotationX = 0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// The view only turns while the left mouse button is held.
		if (Input.GetMouseButton(0)) {
			
			rotationX += Input.GetAxis ("Mouse X") * sensX * Time.deltaTime;
			rotationY += Input.GetAxis ("Mouse Y") * sensY * Time.deltaTime;

			rotationY = Mathf.Clamp (rotationY, minY, maxY);

			// Pitch is negated so moving the mouse up tilts the view up, since positive X rotation
			// points down.
			transform.localEulerAngles = new Vector3 (-rotationY, rotationX, 0);
		
	}
}

}
