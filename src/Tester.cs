/*
 * Checks mouse clicks against the beat of the playing clip. The first click starts the audio, and
 * each later click within wiggleSpace of a beat spawns a copy of text.
 */
using UnityEngine;

public class Tester : MonoBehaviour {
	
	private AudioSource audio;
	public GlobalData.Gods god;
	private float beat;
	private float wiggleSpace;
	public GameObject text;
	private bool playing;
	private float freq;
	private float time;
	private bool onbeat;
	
	
	void Start(){
		playing = false;
		GlobalData.SelectGod(god, true);
		audio = GetComponent<AudioSource>();
		beat = GlobalData.beat;
		freq = 1f/audio.clip.frequency;
		wiggleSpace = GlobalData.wiggleSpace;
		time = 0f;
	}
	
	/// <summary>
	/// A time is on the beat when its remainder is near either end of the beat. With beat 0.5 and
	/// wiggleSpace 0.1, time 1.45 gives r 0.45 and beat minus r 0.05, so it counts.
	/// </summary>
	private bool IsOnBeat(float time, float beat, float wiggleSpace){
		float r = time%beat;
		return r<wiggleSpace || beat-r<wiggleSpace;
	}
	
	
	// Update is called once per frame
	void Update () {

		// Clip position in seconds from the sample counter, shifted 0.1 seconds earlier.
		time = audio.timeSamples*freq - 0.1f;

		if(!playing){
			if(Input.GetMouseButtonDown(0)){
				playing = true;
				audio.Play();
			}
			return;
		}
		bool newOnBeat = IsOnBeat(time, beat, wiggleSpace);

		if(Input.GetMouseButtonDown(0)){
			if(IsOnBeat(time, beat, wiggleSpace)){
					GameObject t = Instantiate(text) as GameObject;
					t.transform.position = new Vector3(2f,0f,0f);
			}
		}
	}
	

}
