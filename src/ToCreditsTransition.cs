/*
 * Slides the menu out and the credits in when this object is clicked. A click sets t to 0 and
 * recolours the menu rectangle, the play button and this object's renderers. Update then advances
 * t to 1 and eases it. It moves the Menu object toward (-10, 10) and the Credits object to the
 * origin, and keeps the camera effect centres and particle offsets following both.
 */
using UnityEngine;

public class ToCreditsTransition : MonoBehaviour {

	private Transform menuTransform;
	private Transform creditsTransform;
	
	public GameObject menuRect;
	private SpriteRenderer menuRectRend;
	
	public GameObject playButton;
	private SpriteRenderer[] playRends;
	
	private SpriteRenderer[] creditRends;
	
	
	public Color creditsColor;
	
	public CustomMenuPaticles[] particles;
	public CustomMenuPaticles creditsParticles;
	
	/// <summary>
	/// Starts at 1, which keeps Update idle until a click.
	/// </summary>
	private float t;
	private effects effect;
	private float screenWidth;
	private float screenHeight;
	
	// Use this for initialization
	void Start () {
		
		GameObject menu = GameObject.Find("Menu");
		menuTransform = menu.GetComponent<Transform>();
		// Replaces whatever was assigned to the public particles field with the particles found
		// under Menu.
		particles = menu.GetComponentsInChildren<CustomMenuPaticles>();
		
		GameObject credits = GameObject.Find("Credits");
		creditsParticles = credits.GetComponentsInChildren<CustomMenuPaticles>()[0];
		creditsTransform = credits.GetComponent<Transform>();
		
		t = 1f;
		menuRectRend = menuRect.GetComponent<SpriteRenderer>();
		playRends = playButton.GetComponentsInChildren<SpriteRenderer>();
		creditRends = GetComponentsInChildren<SpriteRenderer>();
		

		effect = Camera.main.GetComponent<effects>();
		screenHeight = Camera.main.orthographicSize*2;
		screenWidth = Camera.main.aspect*screenHeight;
	}
	
	
	/// <summary>
	/// Cubic ease in and out over 0 to 1: t 0.25 gives 0.0625 and t 0.75 gives 0.9375, so motion is
	/// slow at both ends and fast in the middle.
	/// </summary>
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
			if(t>1f) t = 1f;
			
			float x = EaseInOutCubicParameter(t);

			menuTransform.position = new Vector3(-x*10f, x*10f, 0f);
			creditsTransform.position = new Vector3((1f-x)*10f, (1-x)*-10f, 0f);
			// Converts world positions into fractions of the view, with y flipped. For an
			// orthographic size of 5 and aspect 1.6, the menu at (-10, 10) gives (-0.125, -0.5),
			// which lies outside the 0 to 1 range.
			effect.center.x = menuTransform.position.x/screenWidth + 0.5f;
			effect.center.y = -menuTransform.position.y/screenHeight + 0.5f;
			
			effect.center2.x = creditsTransform.position.x/screenWidth + 0.5f;
			effect.center2.y = -creditsTransform.position.y/screenHeight + 0.5f;
			
			for(int i=0; i<particles.Length; ++i){
				particles[i].globalOffset = menuTransform.position;

			}
			
			creditsParticles.globalOffset = creditsTransform.position;
			

		} 
	}
	
	/// <summary>
	/// Ignored while input is disabled. Unless muted, the button sound is stopped and played again
	/// so it restarts from its beginning.
	/// </summary>
	void OnMouseDown(){
		if(GlobalData.inputDisabled) return;
		if(!GlobalData.isMuted){
		GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
		GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
		}
		t = 0f;
		menuRectRend.color = creditsColor;
		for(int i=0; i<playRends.Length; ++i){
			playRends[i].color = Color.white;
		}
		
		for(int i=0; i<creditRends.Length; ++i){
			creditRends[i].color = creditsColor;
		}
	}
}
