/*
 * Turns the object into a splash on impact: its own collisions and those forwarded from child
 * objects hide the mesh, stop the trail, play the splash and destroy the object two seconds later.
 */
using UnityEngine;

public class FxSplash : MonoBehaviour, DigitalRuby.PyroParticles.ICollisionHandler {

	private Rigidbody rb;
	public ParticleSystem Ps_Splash;
	public ParticleSystem Ps_Trail;
	private MeshRenderer mh;
	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
		mh = GetComponent<MeshRenderer>();
		// Collisions forwarded from below are handled like its own.
		foreach (DigitalRuby.PyroParticles.FireCollisionForwardScript forward in GetComponentsInChildren<DigitalRuby.PyroParticles.FireCollisionForwardScript>())
			forward.CollisionHandler = this;
		
	}

	void OnCollisionEnter(Collision collision){
		mh.enabled = false;
		Ps_Trail.Stop ();
		Ps_Splash.Play();
		// The two-second delay gives the splash time to play before Destroy runs.
		Invoke ("DestroyFx", 2);
	}

	public void HandleCollision(GameObject obj, Collision collision){
		OnCollisionEnter(collision);
	}

	void DestroyFx(){
		Destroy(gameObject);
	}
}
