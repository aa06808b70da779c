using UnityEngine;

/// <summary>
/// Caps the frame rate at 60 so frame-based effects run at a steady speed.
/// </summary>
public class Init : MonoBehaviour {
	void Awake()
	{
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
