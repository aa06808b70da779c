/*
 * Keeps the object at zero scale until delay seconds pass, then shrinks it from five times its
 * starting scale back to that scale over 0.2 seconds.
 */
using UnityEngine;

public class StarScale : MonoBehaviour {
	public AudioSource audio;
	public float delay;
	private float duration = 0.2f;
	private float time = 0f;
	private Vector3 scale;
	private Transform cTransform;
	private Shake camShake;
	private bool hit = false;
	
	// Use this for initialization
	void Start () { 
		cTransform = GetComponent<Transform>();
		scale = cTransform.localScale;
		camShake = Camera.main.GetComponent<Shake>();
	}
	
	// Update is called once per frame
	void Update () {
		time+=Time.deltaTime;
		float s = 0.0f;
		if(time >= delay){
			float t = Mathf.Clamp((time-delay)/duration, 0.0f, 1.0f);
			t*= t*4;
			
			s = 4f-t+1.0f;
			// t equals 4 only once the clamp pins progress at 1, so the sound and camera shake
			// fire once, when the scale lands. At half progress, t is 1 and s is 4.
			if(!hit && t == 4f){ 
				audio.Stop();
				audio.Play();
				hit = true;
				camShake.ShakeCamera(0.6f, 30f, 40f,false);
			}
		} 
		
		cTransform.localScale = scale*s;
	}
}
