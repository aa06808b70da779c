using UnityEngine;

public class TextAlphaSin : MonoBehaviour {
	
	private SpriteRenderer[] rends;
	public float beat;
	public AudioSource timeSource;

	// Use this for initialization
	void Start () {
		rends=GetComponentsInChildren<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		float t = timeSource.time;
		// Alpha rises from 0 to 0.5 and falls back to 0 over each beat; beat must not be 0.
		float fac = 0.5f*Mathf.Sin((t%beat/beat)*3.1415927f);
		for(int i=0; i<rends.Length; ++i){
			Color c = rends[i].color;
			c.a = fac;
			rends[i].color = c;
		}
	}
}
