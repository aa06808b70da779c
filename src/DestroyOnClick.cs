using UnityEngine;

public class DestroyOnClick : MonoBehaviour {
	float time;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// Clicks in the first second are ignored. A later click removes this object and re-enables
		// input.
		if (Input.GetMouseButtonDown (0) && time > 1){
			Destroy (gameObject);
			GlobalData.inputDisabled = false;
		}
	}
}
