using UnityEngine;

public class BeatScale : MonoBehaviour {
	public AudioSource timer;
	public float beat;
	GodDeath god;
	public float magnitude;
	float time;
	Transform cT;
	Vector3 cScale;
	float freq;
	bool started;

	// Use this for initialization
	void Start () {
		if (GameObject.Find("God")) {
			god = GameObject.Find("God").GetComponent<GodDeath>();
		}
		time = 0;
		cScale = GetComponent<Transform>().localScale;
		// The size without the flip: Update takes the sign of x from the current scale.
		cScale.x = Mathf.Abs(cScale.x);
		if (beat == 0) {
			beat = GlobalData.beat;
		}
		cT = transform;
		// Seconds per sample, so timeSamples × freq is the playback position in seconds.
		freq = 1f/timer.clip.frequency;
	}
	
	// Update is called once per frame
	void Update () {
		// After the god dies, time advances by frame time instead of following the audio.
		if (god && god.timeOfDeath > 0) {
			time += Time.deltaTime;
		}
		else if (started) {
			time += Time.deltaTime;
		}
		else {
			// Follows the audio clock, shifted by the input delay, until it passes zero.
			time = timer.timeSamples * freq - GlobalData.inputDelay;
			if (time > 0)
				started = true;
		}

		float t = time % beat;
		// Pulse peaks at 1 + magnitude on the beat and decays fast: at t = 0.1 the extra is 2^-1.3
		// ≈ 0.41 × magnitude.
		float scale = 1 + magnitude * Mathf.Pow(2, (-13*t));
		Transform _cT = cT;
		// Keeps the sign of x so horizontally flipped objects stay flipped.
		if (_cT.localScale.x > 0) {
			_cT.localScale = new Vector3(cScale.x * scale, cScale.y * scale, cScale.z * scale);
		}
		else {
			_cT.localScale = new Vector3(-cScale.x * scale, cScale.y * scale, cScale.z * scale);
		}
	}
}
