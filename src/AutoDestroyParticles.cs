using UnityEngine;

public class AutoDestroyParticles : MonoBehaviour {
	ParticleSystem ps;
	public bool destroyParent;

	// Use this for initialization
	public void Start () {
		ps = GetComponent<ParticleSystem>();

	}
	
	// Update is called once per frame
	public void Update () {
		// Without a ParticleSystem, ps is null and the object is never destroyed.
		if (ps && !ps.IsAlive()) {
			Destroy(gameObject);
			if (destroyParent) {
				// Requires a parent transform whenever destroyParent is set.
				Destroy(transform.parent.gameObject);
			}
		}
	}
}
