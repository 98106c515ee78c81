using UnityEngine;

public class csLightControl : MonoBehaviour {
	
	public Light _lihgt; //Make new variable of type Light
	private float _time; //New varieble for stop time
	
	public float Delay = 0.5f; //Delay of switch light off in seconds
	public float Down = 1.0f; //Speed of switch off light(not recommend change)
	
	void Update()
	{		
		_time += Time.deltaTime; //Add time passed since this script start
		
		// After Delay, intensity falls by Down per second, so with Down 1 a light of 2 goes dark
		// two seconds later.
		if (_time > Delay) {
			if (_lihgt.intensity > 0)
					_lihgt.intensity -= Time.deltaTime * Down; //Switch off light
				
			if (_lihgt.intensity <= 0)
				_lihgt.intensity = 0; //If intensity dropped to 0 or below, keep it at 0
		}

	}
}
