/*
 * Responds to clicks on a locked item: when active, it restarts a warning object and, unless
 * muted, replays the locked sound from the start.
 */
using UnityEngine;

public class LockedEffect : MonoBehaviour {
    public AudioSource lockedEffect;
    public GameObject warning;
    private bool active = true;

    // Use this for initialization
    void Start()
    {
        warning.SetActive(false);
    }

    public void SetActive(bool active)
    {
        this.active = active;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        if (!active) return;
        // Turning the warning off and then on re-enables it on each click, even if it is already
        // showing.
        warning.SetActive(false);
        warning.SetActive(true);
        if (!GlobalData.isMuted)
        {
            lockedEffect.Stop();
            lockedEffect.Play();
        }
    }
}
