using UnityEngine;

/// <summary>
/// On the player's car: feeds the keyboard or pad into its Car_Controller.
/// </summary>
public class PlayerControl : MonoBehaviour {

	private Car_Controller car;

	void Start () {
		car = GetComponent<Car_Controller>();
	}

	void Update () {
		// Forward on the axis is throttle, back is brake (and reverse at a standstill).
		car.motorInput = Mathf.Clamp01(Input.GetAxis("Vertical"));
		car.brakeInput = Mathf.Clamp01(-Input.GetAxis("Vertical"));
		car.steerInput = Input.GetAxis("Horizontal");
		car.usingNitro = Input.GetKey(KeyCode.LeftShift);
	}
}
