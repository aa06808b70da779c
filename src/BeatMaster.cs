using UnityEngine;

public class BeatMaster : MonoBehaviour {

	//returns true if the given time is within the given wiggleRoom proportion of a beat
	public static bool IsOnBeat(float time, float beat, float wiggleSpace){
		float _beat = time % beat;
		if (_beat < wiggleSpace || beat - _beat < wiggleSpace) {
			return true;
		}
		return false;
	}

}
