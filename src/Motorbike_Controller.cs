using UnityEngine;

/// <summary>
/// The game has no motorbike; RaceManager.StartRace only sets controllable on one.
/// </summary>
public class Motorbike_Controller : MonoBehaviour {

	public bool controllable;
}
