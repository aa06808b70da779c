/*
 * Pulses the scale on a fixed beat using its own clock, keeping any negative x flip.
 */
using UnityEngine;

public class BeatScaleFree : MonoBehaviour {
	public float beat;
	public float baseScale = 1;
	public float magnitude;
	Transform cT;
	float time;

	// Use this for initialization
	void Start () {
		time = 0;
		cT = transform;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;

		float t = time % beat;
		// Each beat starts at baseScale plus magnitude, and the excess halves every 1/13 s.
		float scale = baseScale + magnitude * Mathf.Pow(2, (-13*t));
		Transform _cT = cT;
		if (_cT.localScale.x > 0) {
			_cT.localScale = new Vector3(scale, scale, scale);
		}
		else {
			_cT.localScale = new Vector3(-scale, scale, scale);
		}
	}
}
