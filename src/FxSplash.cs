using UnityEngine;

public class FxSplash : MonoBehaviour {

	private Rigidbody rb;
	public ParticleSystem Ps_Splash;
	public ParticleSystem Ps_Trail;
	private MeshRenderer mh;
	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
		mh = GetComponent<MeshRenderer>();
		
	}

	void OnCollisionEnter(Collision collision){
		mh.enabled = false;
		Ps_Trail.Stop ();
		Ps_Splash.Play();
		// Waits two seconds so the splash can play before the object is destroyed.
		Invoke ("DestroyFx", 2);
	}

	void DestroyFx(){
		Destroy(gameObject);
	}
}
