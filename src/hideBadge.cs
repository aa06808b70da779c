using UnityEngine;

public class hideBadge : MonoBehaviour {

    public BadgeShow badge;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        if (!GlobalData.isMuted)
        {
            // Stop then Play restarts the click sound from the start. The badge hides even when
            // muted.
            GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
            GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
        }
        badge.Hide();
    }
}
