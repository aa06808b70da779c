using UnityEngine;

public class AutoCamSize : MonoBehaviour {
	void Awake(){
		 // Half-height divided by aspect keeps the visible width fixed at 2 × 4.2666 units.
		 GetComponent<Camera>().orthographicSize = (4.2666f) / Camera.main.aspect;
	}

	// Update is called once per frame
	void Update () {
	}
}
