using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one four-wheeled car from motorInput, brakeInput and steerInput. Speeds are in mph (m/s ×
/// 2.237) and forces are added to the Rigidbody on top of the WheelCollider torques.
/// </summary>
public class Car_Controller : MonoBehaviour 
{
    // STRUCTURES & ENUM
    public enum Propulsion
    {
        RWD,
        FWD
    };

    public Propulsion  _propulsion;

    public Transform FL_Wheel;
    public Transform FR_Wheel;
    public Transform RL_Wheel;
    public Transform RR_Wheel;

    public WheelCollider FL_WheelCollider;
    public WheelCollider FR_WheelCollider;
    public WheelCollider RL_WheelCollider;
    public WheelCollider RR_WheelCollider;

    // Core Variables
    public float currentSpeed;

    private Slider DamageSlider;

    // All the floats
    private float currentSteerAngle;
    private float jumpTimer;

    // Gearing System
    public int      currentGear;
    private float[] gearRatio;

    // Rigidbody
    private Rigidbody rigid;
    public Vector3    centerOfMass;

	// Audio System
	public AudioSource engineAudioSource;
	public AudioSource nitroAudioSource;
    public AudioClip   engineSound;
    public AudioClip   nitroSound;
    private List<Transform>        wheeltransformList  = new List<Transform>();
    private List<WheelCollider>    wheelcolliderList   = new List<WheelCollider>();
    // Crash/Collision 
    public List<AudioClip>      crashSounds         = new List<AudioClip>();

    // Other Settings
    public bool   controllable;
    public bool   reversing;
    public bool   canSlipstream;
    public bool   nitro;
    public bool   usingNitro;
    public GameObject brakelightGroup;
    public GameObject steeringWheel;
    public GameObject nitroGroup;


    // TORQUE & BOOST
    public float engineTorque       = 800.0f;
    public float brakeTorque        = 20000.0f;
    public float maxSteerAngle      = 30.0f;
    public float topSpeed           = 150.0f;
    public float boost              = 100.0f;
    public int   numberOfGears      = 6;
    public float antiRollAmount     = 8000.0f;
    public float downforce          = 50.0f;
    [Range(0.0f, 1.0f)]
    public float steerHelper        = 0.50f; // 0 is raw physics , 1 the car will grip in the direction it is facing
    [Range(0.0f, 1.0f)]
    public float traction           = 0.50f; // 0 is no traction, 1 is full traction
	public float slipstreamRayHeight = 0.5f;
	public float slipstreamRayLength = 20.0f;
    public float slipstreamBoost    = 500.0f;
    public float brakeForce         = 2500.0f;
    public float nitroBoostAmount   = 5000.0f;
    public float nitroRegenerationRate   = 0.100f;
    public float nitroDepletionRate      = 0.250f;
    public float nitroCapacity      = 1.0f;
    private float impactForce       = 5.0f;
    private float speedLimit;
    private Vector3 velocityDir;
    private float currentRotation;
    private float drag;
    public Slider nitroSwitcher;
    public float motorInput;
    public float brakeInput;
    public float steerInput;
    private int damagenotice;

    void Start()
    {
        Initialize();
        // The scene must contain objects named "Damage" and "NitroSwitch" with Slider components,
        // or Start throws.
        DamageSlider = GameObject.Find ("Damage").GetComponent<Slider> ();
        nitroSwitcher = GameObject.Find("NitroSwitch").GetComponent<Slider>();
    }

    void Initialize()
	{
        rigid = GetComponent<Rigidbody>();

        // centerOfMass is in the Rigidbody's local space and replaces the value Unity derives from
        // the colliders.
        rigid.centerOfMass = centerOfMass;
		
		// Set the wheel transforms
		wheeltransformList.Add( FL_Wheel );
		// Transform and collider lists must stay in the same FL, FR, RL, RR order, because
		// WheelAllignment pairs them by index and SteerHelper reads exactly four.
		wheelcolliderList.Add( FL_WheelCollider );
        wheeltransformList.Add (FR_Wheel);
		wheelcolliderList.Add (FR_WheelCollider);
        wheeltransformList.Add (RL_Wheel);
		wheelcolliderList.Add (RL_WheelCollider);
        wheeltransformList.Add (RR_Wheel);
		wheelcolliderList.Add (RR_WheelCollider);

        // Setup Transmission
		gearRatio = new float[numberOfGears];
		for( int i = 0 ; i < numberOfGears ; i++ )
            gearRatio[i] = Mathf.Lerp(0, topSpeed, (float)i / numberOfGears);
        // The top gear sits 50 mph above topSpeed so that a clamped speed stays below the last
        // threshold and ShiftGears finds an upper gear. With topSpeed 150 and 6 gears the
        // thresholds are 0, 25, 50, 75, 100, 200. numberOfGears must be at least 1 or this index
        // is -1.
        gearRatio[numberOfGears -1] = topSpeed + 50; // Setting top gear

		// If there is an engine audiosource, initiate engine sound
		if ( engineAudioSource )
		{
			engineAudioSource.clip     = engineSound;
			engineAudioSource.loop     = true;
            engineAudioSource.spatialBlend     = 1;
            engineAudioSource.minDistance      = 5;
			engineAudioSource.Play();
		}

		// If there is a nos audiosource, initiate nos sound
		if ( nitroAudioSource )
		{
			nitroAudioSource.clip     = nitroSound;
			nitroAudioSource.loop     = true;
            nitroAudioSource.spatialBlend     = 1;
            nitroAudioSource.minDistance      = 5;
		}

		// If there is a nos group, set it to false
		if ( nitroGroup )
		{
			// While a RaceManager exists the car starts uncontrollable, so FixedUpdate holds it
			// with Stop() until controllable is set again.
			nitroGroup.SetActive( false );
		}

        // If the car is controllable and there is a race manager, then set it to false
        if( controllable && RaceManager.instance )
            controllable = false;
    }
	void Update()
    {
        ShiftGears();

        if (gameObject.tag == "Player") {
            // Only the front-left wheel is checked. The timer builds only while it is airborne
            // above 50 mph.
            if (!FL_WheelCollider.isGrounded && currentSpeed > 50.0f) 
                jumpTimer += Time.deltaTime;
            else {
                jumpTimer = 0.0f;
            }
        
            // One call plays after 1.5 s of continuous air. The reset means a longer jump can
            // trigger it again.
            if (jumpTimer >= 1.5f) {
                // Integer Random.Range excludes the upper bound, so this picks 1 or 2.
                int jump_EffectRand = Random.Range (1, 3);

                if (jump_EffectRand == 1)
                    SoundManager.instance.PlaySound ("whatajump1", true);
                else if (jump_EffectRand == 2)
                    SoundManager.instance.PlaySound ("whatajump2", true);

                jumpTimer = 0.0f;
            }
        }
	}

	void FixedUpdate()
    {
		if (controllable) 
		{
            Drive();
            Brake();
		}
		else
		{
            Stop();
        }

        // Wheel meshes, downforce and anti-roll run every step, even while stopped.
        WheelAllignment();
        ApplyDownforce();
        StabilizerBars();
    }

    void Drive()
    {
        switch( _propulsion ) 
        {
            case Propulsion.RWD:
            {
                // Check to see if the car is in reverse, if it isn't apply drive torque to rear wheels.
                if( currentSpeed <= speedLimit ) 
                {
                    if( !reversing ) 
                    {
                        RL_WheelCollider.motorTorque = engineTorque * motorInput;
                        RR_WheelCollider.motorTorque = engineTorque * motorInput;
                    }  
                    else // If the car is reversing, apply reversing torque to the rear wheels
                    {
                        RL_WheelCollider.motorTorque = engineTorque * -brakeInput;
                        RR_WheelCollider.motorTorque = engineTorque * -brakeInput;
                    }
                }
                else // Lock the speed to the max current limit 
                {
					// speedLimit is in mph, so dividing by 2.237 turns it back into m/s before the
					// velocity is scaled to it.
					rigid.velocity = speedLimit/2.237f * rigid.velocity.normalized;
					RL_WheelCollider.motorTorque = 0.0f;
					RR_WheelCollider.motorTorque = 0.0f;
                }
            }
            break;

            case Propulsion.FWD:
            {
                // Check to see if the car is in reverse, if it isn't apply drive torque to front wheels
                if( currentSpeed <= speedLimit ) 
                {
                    if( !reversing ) 
                    {
                        FL_WheelCollider.motorTorque = engineTorque * motorInput;
                        FR_WheelCollider.motorTorque = engineTorque * motorInput;
                    }  
                    else // If the car is reversing, apply reversing torque to the front wheels
                    {
                        FL_WheelCollider.motorTorque = engineTorque * -brakeInput;
                        FR_WheelCollider.motorTorque = engineTorque * -brakeInput;
                    }
                }
                else // Lock the speed to the max current limit 
                {
					rigid.velocity = speedLimit/2.237f * rigid.velocity.normalized;
					FL_WheelCollider.motorTorque = 0.0f;
					FR_WheelCollider.motorTorque = 0.0f;
                }
            }
            break;
        }
       
		// If the car is below its speed limit and car is accelerating, then give the car's rb a boost
		if (currentSpeed < speedLimit && motorInput > 0.0f)
			rigid.AddForce( transform.forward * boost );
      
        // Calculate steering angle depending on current speed
        currentSteerAngle = Mathf.Lerp(maxSteerAngle, maxSteerAngle / 2.0f, currentSpeed / (topSpeed * 2.0f));

        // Wheel colliders receiving steering inputs
        FL_WheelCollider.steerAngle = Mathf.Clamp(currentSteerAngle * steerInput, -maxSteerAngle, maxSteerAngle);
		// The steer angle goes from maxSteerAngle at 0 mph down to half of it at twice topSpeed.
		// With 30° and 150 mph it is 22.5° at 150 mph. The clamp bounds steerInput values beyond
		// ±1.
		FR_WheelCollider.steerAngle = Mathf.Clamp(currentSteerAngle * steerInput, -maxSteerAngle, maxSteerAngle);

        SteerHelper();
        Traction();

        // Speed is refreshed only after torque and steering, so both of those used the previous
        // step's speed.
        currentSpeed = CalculateSpeed();

		rigid.drag = CalculateDrag();
		velocityDir = transform.InverseTransformDirection( rigid.velocity );

        // If the car is braking and not moving forward, let it reverse

        if( brakeInput > 0.0f && velocityDir.z <= 0.01f ) {
            // Braking while not moving forward switches to reverse with a 25 mph limit. Drive
            // already applied torque above, so the new speedLimit and reversing only take effect
            // on the next step. Brake(), which runs right after this, does read the new reversing
            // flag.
            reversing = true;
			speedLimit = 25f;	// If the car is reversing then the reverse speed is 25mph
        } else {
            reversing = false;
			speedLimit = topSpeed;
        }

		// Set the steering wheel rotation to follow/mimic wheel collider steer angle
		if( steeringWheel )
	        steeringWheel.transform.rotation = transform.rotation * Quaternion.Euler( 0.0f, 0.0f, FR_WheelCollider.steerAngle * -2.0f );

		// If the car can slipstream then check to see if there is a slipstream
		if( canSlipstream )
			Slipstream();

		// If the car has the nitro option then turn on nitro option
		if( nitro )
			Nitro();
    }

    void Brake()
    {
        // Check to see if the car is in reverse and see if brakeInput is greater than 0.0f, if it is then apply negative brake force on the car
        if( !reversing && brakeInput > 0.0f ) {
			// While reversing, this branch is skipped and all brake torque is released, so holding
			// brake drives the car backwards. Brake() runs after Drive(), so zeroing motorTorque
			// here overrides the drive torque for this step.
			rigid.AddForce( -transform.forward * brakeForce );

			if ( _propulsion == Propulsion.RWD ) {
				RL_WheelCollider.brakeTorque = brakeTorque * brakeInput;
				RR_WheelCollider.brakeTorque = brakeTorque * brakeInput;
				RL_WheelCollider.motorTorque = 0.0f;
				RR_WheelCollider.motorTorque = 0.0f;
			} else {
				FL_WheelCollider.brakeTorque = brakeTorque * brakeInput;
				FR_WheelCollider.brakeTorque = brakeTorque * brakeInput;
				FL_WheelCollider.motorTorque = 0.0f;
				FR_WheelCollider.motorTorque = 0.0f;
			}
		} else {
			RL_WheelCollider.brakeTorque = 0.0f;
			RR_WheelCollider.brakeTorque = 0.0f;
			FL_WheelCollider.brakeTorque = 0.0f;
			FR_WheelCollider.brakeTorque = 0.0f;
		}

        // If the car has no throttle and brake input, then apply deceleration to the car
        if (motorInput == 0.0f && brakeInput == 0.0f) 
        {
            // Coasting above 1 m/s applies a 250 N force against the local forward direction of
            // travel. velocityDir is the value Drive() computed this step.
            if (rigid.velocity.magnitude > 1.0f) 
            {
				// Check if the velocity is forward or backward
                if(velocityDir.z >= 0.01f)
                {
             	    // Apply deceleration
					rigid.AddForce(-transform.forward * 250.0f);
                }
                else
                {
					// Apply deceleration 
					rigid.AddForce(transform.forward * 250.0f);
             	}
            }
        }

		// If there is brake lights and the car is braking, then enable it 
		if ( brakelightGroup )
			brakelightGroup.SetActive( brakeInput > 0.0f );
	}

    /// <summary>
    /// Rounds to whole mph: 10 m/s × 2.237 = 22.37, which becomes 22.
    /// </summary>
    private float CalculateSpeed()
    {
		// Get the speed in m/s and convert it to MPH by multiplying it with 2.237
		currentSpeed = ( ( rigid.velocity.magnitude * 2.237f ) );

		// Round it to a whole number, if we didn't do that then we would get a number that would be in decimals
        currentSpeed = Mathf.Round(currentSpeed);

        // Return float as absolute output value
        return Mathf.Abs(currentSpeed);
    }

	/// <summary>
	/// Drag is 0.1 at topSpeed and 0.05 at half of it, and is capped at 0.1 above topSpeed.
	/// </summary>
	private float CalculateDrag()
	{
		// Set the drag to the current speed relevant to top speed all amplified by 1/10
		drag = currentSpeed / topSpeed / 10.0f;

		// Return the float as the clamp output, making sure it's between 0.0f - 0.1f
		return Mathf.Clamp( drag, 0.0f, 0.1f );
	}

	private void ShiftGears() {
		int i;
		// Depending on the gear ratio and the current speed, set the correct gear
		for (i = 0; i < gearRatio.Length; i++) {
			// currentGear becomes the count of thresholds at or below the speed. At 60 mph the
			// bounds are 0, 25 and 50, so currentGear is 3.
			if (currentSpeed < gearRatio [i])
				break;
			currentGear = i + 1;
		}

		// Get the values from the gear ratio
		float lowerGear = 0.0f;
		float upperGear = 0.0f;

		// gearRatio[0] is 0 and currentSpeed is never negative, so the loop always passes index 0.
		// At 0 mph it stops at i = 1 with bounds 0 and 25, which gives pitch 1.
		if( i == 0 )
			lowerGear = 0;
		else
			lowerGear = gearRatio[i - 1];

		// Pitch is (speed + lower) / (upper + lower) + 1. For example, at 60 mph the bounds are 50
		// and 75, giving 110 / 125 + 1 = 1.88. Volume then eases toward |motorInput| clamped to
		// 0.2–0.3.
		upperGear = gearRatio[i];

		// A car without an engine audio source has no pitch or volume to change
		if ( !engineAudioSource )
			return;

		// Change the pitch on the engine depending on the gears
		engineAudioSource.pitch = ( ( currentSpeed + lowerGear ) / ( upperGear + lowerGear ) ) + 1;

		// Change the volume on the engine depending on the torque given by the user
		engineAudioSource.volume = Mathf.Lerp( engineAudioSource.volume, Mathf.Clamp( Mathf.Abs( motorInput ), 0.2f, 0.3f ), Time.deltaTime * 5.0f );
	}

    private void WheelAllignment() 
    {
		// Loop through the wheel colliders and allign the wheel mesh to the transform position of the wheel collider
        for (int i = 0; i < wheelcolliderList.Count; i++) 
        {
			Quaternion quat;
        	Vector3 position;

			// Get the current position and rotation of the wheel collider
			wheelcolliderList[i].GetWorldPose(out position, out quat);

			// Set the transform values
			wheeltransformList[i].rotation = quat;
			wheeltransformList[i].position = position;
        }
    }

    /// <summary>
    /// Travel is 0 for a fully compressed spring and 1 for fully extended, and an airborne wheel
    /// counts as 1. For example, with left 0.3 and right 0.7 the force is -3200, which pushes the
    /// left (compressed) side up by 3200 and the right side down. Extra yaw torque of 5000 ×
    /// steerInput is added when both rear wheels are grounded above 5 mph.
    /// </summary>
    public void StabilizerBars() 
    {
        // Front Wheels
    	WheelHit hit;
		float travelL = 1.0f;
		float travelR = 1.0f;

		// Check to see if the front left wheel is grounded
		bool groundedL= FL_WheelCollider.GetGroundHit(out hit);
		if (groundedL)
		    travelL = (-FL_WheelCollider.transform.InverseTransformPoint(hit.point).y - FL_WheelCollider.radius)/FL_WheelCollider.suspensionDistance;

		// Check to see if the front right wheel is grounded
		bool groundedR = FR_WheelCollider.GetGroundHit(out hit);
        if (groundedR)            
		    travelR = (-FR_WheelCollider.transform.InverseTransformPoint(hit.point).y - FR_WheelCollider.radius)/FR_WheelCollider.suspensionDistance;

		// Get the difference of left and right hits and multiply it with the anti roll amount
        float antiRollForceFront = (travelL - travelR) * antiRollAmount;

		//  Apply the anti roll force if the front left wheel is on the ground
        if (groundedL)
            rigid.AddForceAtPosition(FL_WheelCollider.transform.up * -antiRollForceFront, FL_WheelCollider.transform.position);
        
		// Apply the anti roll force if the front right wheel is on the ground
        if (groundedR)
            rigid.AddForceAtPosition(FR_WheelCollider.transform.up * antiRollForceFront, FR_WheelCollider.transform.position);


        // Rear Wheels
    	WheelHit back;
		float rl_travel = 1.0f;
		float rr_travel = 1.0f;

		// Check to see if the rear left wheel is grounded
		bool rl_grounded = RL_WheelCollider.GetGroundHit(out back);
		if (rl_grounded)
		    rl_travel = (-RL_WheelCollider.transform.InverseTransformPoint(back.point).y - RL_WheelCollider.radius)/RL_WheelCollider.suspensionDistance;

		// Check to see if the rear right wheel is grounded
		bool rr_grounded = RR_WheelCollider.GetGroundHit(out back);
        if (rr_grounded)            
		    rr_travel = (-RR_WheelCollider.transform.InverseTransformPoint(back.point).y - RR_WheelCollider.radius)/RR_WheelCollider.suspensionDistance;

		// Get the difference of left and right hits and multiply it with the anti roll amount
        float antiRollForceRear = (rl_travel - rr_travel) * antiRollAmount;

		//  Apply the anti roll force if the rear left wheel is on the ground
        if (rl_grounded)
            rigid.AddForceAtPosition(RL_WheelCollider.transform.up * -antiRollForceRear, RL_WheelCollider.transform.position);

		// Apply the anti roll force if the rear right wheel is on the ground
        if (rr_grounded)
            rigid.AddForceAtPosition(RR_WheelCollider.transform.up * antiRollForceRear, RR_WheelCollider.transform.position);

        // If the rear wheels are grounded and the speed is above 5 mph then apply extra turning torque
        if( rr_grounded && rl_grounded && currentSpeed > 5.0f )
            rigid.AddRelativeTorque( Vector3.up * steerInput * 5000f );
    }

    private void ApplyDownforce()
    {
        // Scales with speed in m/s: 50 × 30 m/s = 1500 N.
        rigid.AddForce(-transform.up * downforce * rigid.velocity.magnitude);
    }

    private void Traction()
    {
        switch( _propulsion )
        {
            case Propulsion.RWD:
            	// WheelFrictionCurve is a struct, so it has to be copied, edited and assigned
            	// back. Only the driven axle changes, with stiffness 1–2, and both sides take the
            	// left wheel's curve.
            	WheelFrictionCurve rear = RL_WheelCollider.sidewaysFriction;
				rear.stiffness = traction + 1.0f;
				RL_WheelCollider.sidewaysFriction = rear;
				RR_WheelCollider.sidewaysFriction = rear;        
            break;

            case Propulsion.FWD:
            	WheelFrictionCurve front = FL_WheelCollider.sidewaysFriction;
				front.stiffness = traction + 1.0f;
				FL_WheelCollider.sidewaysFriction = front;
				FR_WheelCollider.sidewaysFriction = front;       
            break;

            default:
            break;
        }
    }

    private void SteerHelper()
    {
        // Realign the rigidbody velocity with the car's rotation, but only when all wheels are on the ground.
        for (int i = 0; i < 4; i++) 
        {
			WheelHit hit;
			// Any wheel without ground contact returns early. currentRotation is then left
			// unchanged until all four wheels touch down again.
			wheelcolliderList[i].GetGroundHit(out hit);

			// normal is the surface’s normal at the point of contact. Meaning if the normal is Vector3.zero that means there is no collision present.
            if (hit.normal == new Vector3(0.0f, 0.0f, 0.0f)) { return; } // Wheels arn't on the ground so don't realign the rigidbody velocity
        }

        // If the car's rotation changed by less than 10 degrees, then apply helper calculations
        if (Mathf.Abs (currentRotation - transform.eulerAngles.y) < 10.0f) 
        {
            // The velocity is rotated by part of the yaw change. A 4° turn with steerHelper 0.5
            // turns the velocity by 1°. The 10° check also skips the step where eulerAngles.y
            // wraps between 359 and 0.
            var turnadjust = (transform.eulerAngles.y - currentRotation) * (steerHelper / 2);
            Quaternion velRotation = Quaternion.AngleAxis (turnadjust, Vector3.up);
            rigid.velocity = velRotation * rigid.velocity;
        }

		// Finally store the transform's current rotation
		currentRotation = transform.eulerAngles.y;
    }

	void OnCollisionEnter( Collision collision ) 
	{
        // If there isn't a collision communicating between the car and environment then ignore this step
        if ( collision.contacts.Length > 0 ) 
		{
            // If there is a collision check and the relative velocity is above a certain threshold 
			if ( collision.relativeVelocity.magnitude > impactForce ) 
			{
                // If the sound list is bigger than 0 and the collided object is not the same as the parent then play sound 
				if ( crashSounds.Count > 0 && collision.contacts[0].thisCollider.gameObject.transform != transform.parent && SoundManager.instance )
                {
					// Play a random collision sound
    				SoundManager.instance.PlayClip( crashSounds[Random.Range( 0, crashSounds.Count )], transform.position, 0.75f );
                        
                    // Damage Slider
                    if (gameObject.tag == "Player") {
                        // Each counted hit adds 3, 4 or 5 damage.
                        DamageSlider.value += Random.Range(3, 6);

                        // The range 1–84 contains 16 multiples of 5 from 5 to 80, so a line plays
                        // on about 19% of counted crashes.
                        int crash_EffectRand = Random.Range (1, 85);

                        // The bands leave out 45–55, 95–105 and 165 or more, so random chatter
                        // stays clear of the damage warnings at 50, 100 and 170.
                        if (DamageSlider.value > 0 && DamageSlider.value < 45 
                            || DamageSlider.value > 55 && DamageSlider.value < 95
                            || DamageSlider.value > 105 && DamageSlider.value < 165)
                        {
                            // Small chance to play the effect
                            if (crash_EffectRand == 5)
                                SoundManager.instance.PlaySound("yeah1", true);
                            else if (crash_EffectRand == 10)
                                SoundManager.instance.PlaySound("awesome1", true);
                            else if (crash_EffectRand == 15)
                                SoundManager.instance.PlaySound("hahaha1", true);
                            else if (crash_EffectRand == 20)
                                SoundManager.instance.PlaySound("sparksflying1", true);
                            else if (crash_EffectRand == 25)
                                SoundManager.instance.PlaySound("whoa1", true);
                            else if (crash_EffectRand == 30)
                                SoundManager.instance.PlaySound("wow", true);
                            else if (crash_EffectRand == 35)
                                SoundManager.instance.PlaySound("yeah2", true);
                            else if (crash_EffectRand == 40)
                                SoundManager.instance.PlaySound("awesome2", true);
                            else if (crash_EffectRand == 45)
                                SoundManager.instance.PlaySound("hahaha2", true);
                            else if (crash_EffectRand == 50)
                                SoundManager.instance.PlaySound("sparksflying2", true);
                            else if (crash_EffectRand == 55)
                                SoundManager.instance.PlaySound("whoa2", true);
                            else if (crash_EffectRand == 60)
                                SoundManager.instance.PlaySound("wow", true);
                            else if (crash_EffectRand == 65)
                                SoundManager.instance.PlaySound("ohh1", true);
                            else if (crash_EffectRand == 70)
                                SoundManager.instance.PlaySound("ohh2", true);
                            else if (crash_EffectRand == 75)
                                SoundManager.instance.PlaySound("wow2", true);
                            else if (crash_EffectRand == 80)
                                SoundManager.instance.PlaySound("ha", true);
                        }

                        // damagenotice only moves forward (0 → 1 → 2 → 3 → 4), so each warning plays
                        // once per car.
                        if (DamageSlider.value > 50 && damagenotice == 0)
                        {
                            SoundManager.instance.PlaySound("dumbass", true);
                            damagenotice = 1;
                        }
                        if (DamageSlider.value > 100 && damagenotice == 1)
                        {
                            SoundManager.instance.PlaySound("watchyourdamage", true);
                            damagenotice = 2;
                            RaceUI.instance.ShowRaceInfo("Tap F key (or Y button) to repair some damage!",5);
                        }
                        if (DamageSlider.value > 170 && damagenotice == 2)
                        {
                            SoundManager.instance.PlaySound("wreckyourcar", true);
                            damagenotice = 3;
                        }
                        if (DamageSlider.value > 180 && damagenotice == 3)
                        {
                            SoundManager.instance.PlaySound("abouttoexplode", true);
                            damagenotice = 4;
                            RaceUI.instance.ShowRaceInfo("Tap F key (or Y button) to repair some damage!",5);
                        }
                    }
                }
			}
		}
	}

    void Slipstream()
    {
		Vector3 forward = transform.TransformDirection(new Vector3( 0.0f, 0.0f,  1.0f));

		// Casts three rays, at -15°, 0° and +15°. Each ray that hits a car with Statistics adds
		// slipstreamBoost, so up to three boosts can apply in one step.
		for( float i = -15.0f ; i < 30.0f ; i += 15.0f )
		{
			RaycastHit slipstreamHit;
			Ray slipstreamRayLeft = new Ray(new Vector3( transform.position.x, transform.position.y + slipstreamRayHeight, transform.position.z ), Quaternion.AngleAxis(i, transform.up) * forward );
        		
			if( Physics.Raycast( slipstreamRayLeft, out slipstreamHit, slipstreamRayLength ) )
			{
				// The boost needs more than 25 mph and throttle held.
				if( slipstreamHit.collider.transform.root.GetComponent<Statistics>() && currentSpeed > 25.0f && motorInput > 0.0f )
				{
					rigid.AddForce( transform.forward * slipstreamBoost );
				}
			}
		}
    }

    /// <summary>
    /// Runs from Drive() in FixedUpdate, so Time.deltaTime here is the fixed step. Regeneration in
    /// automatic mode scales as 1 / speed: at 20 mph with a 0.02 s step it gains 0.1 × 0.02 / 20 ×
    /// 8 = 0.0008 per step. Switcher value 1 refills straight to 1. The listed races skip
    /// regeneration.
    /// </summary>
    private void Nitro()
    { 
        // Check to see if the player is using nitro, has nitro left
        // and is accelerating
        if ( usingNitro && nitroCapacity > 0.0f && motorInput > 0.0f ) 
        {	// Deplete the nitro 
            // At 0.25 per second, a full tank of 1.0 lasts 4 seconds of boosting. MoveTowards
            // stops at 0.
            nitroCapacity = Mathf.MoveTowards(nitroCapacity, 0.0f, nitroDepletionRate * Time.deltaTime);

            // Deduct from the currency in PlayerData
            PlayerData.DeductCurrency(1);

            // Boost the car
            rigid.AddForce( transform.forward * nitroBoostAmount );

            // If the nitro audio exists and is not playing then play it, and fade the volume towards 1
            if ( nitroAudioSource ) 
            {
				if ( nitroAudioSource.isPlaying == false )
					nitroAudioSource.Play();

                nitroAudioSource.volume = Mathf.Lerp(nitroAudioSource.volume, 1.0f, Time.deltaTime * 10.0f);
            }

            // If there is a nitro group, enable it and raise the emission rate of its particle systems
            if (nitroGroup ) 
            {
                foreach (Transform child in nitroGroup.transform) 
                {
                    nitroGroup.SetActive(true);

                    if ( child.GetComponent<ParticleSystem>() ) 
                    {
                        ParticleSystem.EmissionModule em = child.GetComponent<ParticleSystem>().emission;
                        ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve();
                        // A fresh MinMaxCurve starts with constantMax 0, so this sets 50 ×
                        // Time.deltaTime × 10, for example 10 at a 0.02 s step.
                        rate.constantMax = Mathf.Lerp( rate.constantMax, 50.0f, Time.deltaTime * 10.0f);
                        em.rate = rate;
                    }
                }
            }
        }
        else // If the player isn't using nitro, turn the nitro effects off and regenerate it
        {
            // If the nitro audio exists then fade the volume towards 0
            if ( nitroAudioSource ) 
                nitroAudioSource.volume = Mathf.Lerp(nitroAudioSource.volume, 0.0f, Time.deltaTime * 10.0f);

            // If the nitro emitter exists, then find the particle system and set it to off
            if ( nitroGroup ) 
            {
                foreach (Transform child in nitroGroup.transform) 
                {
                    if ( child.GetComponent<ParticleSystem>() ) 
                    {
                        ParticleSystem.EmissionModule em = child.GetComponent<ParticleSystem>().emission;
                        ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve();
                        rate.constantMax = Mathf.Lerp( rate.constantMax, 0.0f, Time.deltaTime * 10.0f);
                        em.rate = rate;
                    }
                }
            }

            // In these races the nitro doesn't regenerate
            if (Application.loadedLevelName == "Race5" ||
                Application.loadedLevelName == "Race10" ||
                Application.loadedLevelName == "Race15" ||
                Application.loadedLevelName == "Race20" ||
                Application.loadedLevelName == "Race30" || 
                Application.loadedLevelName == "Race31" || 
                Application.loadedLevelName == "Race32"
               ) { return; }
            
            // If the user isn't using nitro and the nitro switcher is on automatic
            if( !usingNitro && nitroSwitcher.value == 0.0f )
                // Regenerate it relative to the current speed, taken as at least 1 mph, amplified by * 8.
                nitroCapacity = Mathf.MoveTowards(nitroCapacity, 1.0f, nitroRegenerationRate * Time.deltaTime / Mathf.Max(currentSpeed, 1) * 8);
            else if ( !usingNitro && nitroSwitcher.value == 1.0f )
                nitroCapacity = Mathf.MoveTowards(nitroCapacity, 1.0f, 100);
        }
    }

		// Stop the car, used when race is counting down or it has finished
		void Stop()
		{
			// Set all the inputs to default
			motorInput = 0.0f;
			steerInput = 0.0f;
			// Speed keeps updating while stopped so that ShiftGears still follows the car.
			// brakeInput is left as it was.
			currentSpeed = CalculateSpeed();

			// Make sure the car has no torque, then apply brake torque to all wheel colliders
			FL_WheelCollider.motorTorque = 0.0f;
			FR_WheelCollider.motorTorque = 0.0f;
			RL_WheelCollider.motorTorque = 0.0f;
			RR_WheelCollider.motorTorque = 0.0f;

			// Full brakeTorque goes on all four wheels here, whereas Brake() acts only on the
			// driven axle.
			RL_WheelCollider.brakeTorque = brakeTorque;
			RR_WheelCollider.brakeTorque = brakeTorque;
			FL_WheelCollider.brakeTorque = brakeTorque;
			FR_WheelCollider.brakeTorque = brakeTorque;
		}
}
