/*
 * Brings the screen object down into view at scene start while raising the audio volume, using the
 * second half of the cubic ease. When tutorialFromSelect is set, t starts at 1 and nothing moves.
 */
using UnityEngine;

public class TransitionFromMenu : MonoBehaviour {
	
	private Transform screenTransform;
	private float t;
	public GameObject screen;
	private effects effect;
	private float screenWidth;
	private float screenHeight; 
	public AudioSource audio;

	// Use this for initialization
	void Start () { 
		screenTransform = screen.GetComponent<Transform>();
		// Starting at 0.5 skips the first half of the ease: x begins at 0.5, placing the screen 5
		// units up, and reaches 0 at t 1. Over the same span the volume rises from 0 to 1.
		t = 0.5f;
		if(GlobalData.tutorialFromSelect) t = 1f;
		effect = Camera.main.GetComponent<effects>(); 
		screenHeight = Camera.main.orthographicSize*2;
		screenWidth = Camera.main.aspect*screenHeight;
	} 
	
	
	private float EaseInOutCubicParameter(float t){
		t = Mathf.Clamp(t, 0f, 1f);
		if(t<0.5f) return 4f*t*t*t;
		t = Mathf.Abs(t-1f);
		return 1f - 4f*t*t*t;
	}
	
	// Update is called once per frame
	void Update () {
		if(t<1f){
			t+=Time.deltaTime*GlobalData.camSpeed;
			if(t>1f){
				t = 1f;
			} 
			float x = EaseInOutCubicParameter(t);
			x=1f-x;
			if(!audio.mute)audio.volume = (t - 0.5f)/0.5f;
			screenTransform.position = new Vector3(0, x*10f, 0f);
			effect.center.x = screenTransform.position.x/screenWidth + 0.5f;
			effect.center.y = -screenTransform.position.y/screenHeight + 0.5f;
			effect.center2.x = -100f;
			effect.center2.y = -100f;
		} 
	}

}
