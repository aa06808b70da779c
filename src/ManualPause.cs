using UnityEngine;

/// <summary>
/// A pause whose flag is set only through calls, with no click handling of its own.
/// </summary>
public class ManualPause : Pause {

	// Use this for initialization
	void Start () {
	
	}

    public void Pause()
    {
        paused = true;
    }

    public void UnPause()
    {
        paused = false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
