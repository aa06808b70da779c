/*
 * Reverses the credits slide when this object is clicked. A click sets t to 1 and restores the
 * menu colours, and Update then lowers t to 0. That brings the Menu object back to the origin and
 * moves the Credits object out to (10, -10). It uses the same position formulas as the credits
 * transition, so with t running backwards the motion retraces that slide.
 */
using UnityEngine;

public class ToMenuTransition : MonoBehaviour {

	private Transform menuTransform;
	private Transform creditsTransform;
	/// <summary>
	/// Starts at 0, so Update does nothing until a click.
	/// </summary>
	private float t;
	
	public GameObject menuRect;
	private SpriteRenderer menuRectRend;
	
	public GameObject playButton;
	private SpriteRenderer[] playRends;
	
	public GameObject creditsButton;
	private SpriteRenderer[] creditRends;
	
	public CustomMenuPaticles[] menuParticles;
	public CustomMenuPaticles creditsParticles;
	
	public Color playColor;
	
	private effects effect;
	private float screenWidth;
	private float screenHeight;
	
	// Use this for initialization
	void Start () {

		GameObject menu = GameObject.Find("Menu");
		menuTransform = menu.GetComponent<Transform>();
		menuParticles = menu.GetComponentsInChildren<CustomMenuPaticles>();
		
		GameObject credits = GameObject.Find("Credits");
		creditsParticles = credits.GetComponentsInChildren<CustomMenuPaticles>()[0];
		creditsTransform = credits.GetComponent<Transform>();
		t = 0f;
		menuRectRend = menuRect.GetComponent<SpriteRenderer>();
		playRends = playButton.GetComponentsInChildren<SpriteRenderer>();
		creditRends = creditsButton.GetComponentsInChildren<SpriteRenderer>();
		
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
		if(t>0f){
			t-=Time.deltaTime*GlobalData.camSpeed;
			// The clamp makes the last frame land exactly on 0, placing the menu back at the
			// origin.
			if(t<0f) t = 0f;
			float x = EaseInOutCubicParameter(t);

			menuTransform.position = new Vector3(-x*10f, x*10f, 0f);
			creditsTransform.position = new Vector3((1f-x)*10f, (1-x)*-10f, 0f);
			
			for(int i=0; i<menuParticles.Length; ++i){
				menuParticles[i].globalOffset = menuTransform.position;
			}
			creditsParticles.globalOffset = creditsTransform.position;
			
			// Effect centres are computed after the move, so they match this frame's positions.
			// center follows the menu and center2 the credits, both as view fractions with y
			// flipped.
			effect.center.x = menuTransform.position.x/screenWidth + 0.5f;
			effect.center.y = -menuTransform.position.y/screenHeight + 0.5f;
			
			effect.center2.x = creditsTransform.position.x/screenWidth + 0.5f;
			effect.center2.y = -creditsTransform.position.y/screenHeight + 0.5f;
		} 
	}
	
	void OnMouseDown(){
		if(GlobalData.inputDisabled) return;
		if(!GlobalData.isMuted){
			GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
			GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
		}
		// Setting t to 1 starts the slide from the credits side. Colours swap so the play button
		// and rectangle take playColor and the credits button returns to white.
		t = 1f;
		menuRectRend.color = playColor;
		for(int i=0; i<creditRends.Length; ++i){
			creditRends[i].color = Color.white;
		}
		
		for(int i=0; i<playRends.Length; ++i){
			playRends[i].color = playColor;
		}
	}
}
