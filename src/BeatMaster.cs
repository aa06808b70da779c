using UnityEngine;

public class BeatMaster : MonoBehaviour {

	//returns true if the given time is within the given wiggleRoom proportion of a beat
	public static bool IsOnBeat(float time, float beat, float wiggleSpace){
		float timeInBeat = time % beat;
		if (timeInBeat < wiggleSpace || beat - timeInBeat < wiggleSpace) {
			return true;
		}
		return false;
	}

}
