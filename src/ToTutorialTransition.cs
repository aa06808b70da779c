/*
 * Slides the menu downward and fades the main sound when this object is clicked, then loads the
 * Tutorial scene with the rhino selected. A click sets t to 0 and recolours the buttons. Update
 * advances t, and once t passes 0.5 it calls LoadLevel, so only the first half of the ease is
 * shown. StartLoading offers a separate background load of the same scene.
 */
using UnityEngine;
using System.Collections;

public class ToTutorialTransition : MonoBehaviour {

	private Transform menuTransform;
	
	private AsyncOperation async;
	
	public GameObject menuRect;
	private SpriteRenderer menuRectRend;
	
	public GameObject playButton;
	private SpriteRenderer[] playRends;
	
	private SpriteRenderer[] helpRends;
	
	public CustomMenuPaticles[] menuParticles;
	
	public Color helpColor;
	
	public AudioSource mainSound;
	
	private effects effect;
	private float screenWidth;
	private float screenHeight;
	private float t = 1f;
	bool ready = true;
	// Use this for initialization
	void Start () {

		GameObject menu = GameObject.Find("Menu");
		menuTransform = menu.GetComponent<Transform>();
		menuParticles = menu.GetComponentsInChildren<CustomMenuPaticles>();
		
		t = 1f;
		menuRectRend = menuRect.GetComponent<SpriteRenderer>();
		playRends 	 = playButton.GetComponentsInChildren<SpriteRenderer>();
		helpRends = GetComponentsInChildren<SpriteRenderer>();
		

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
			// The scene switch happens at the ease midpoint, where the menu has moved down 7.5
			// units.
			if(t>0.5f){
				GlobalData.SelectGod(GlobalData.Gods.RHINO, false);
				Application.LoadLevel("Tutorial");
			}
			float x = EaseInOutCubicParameter(t);
			menuTransform.position = new Vector3(0, -x*15f, 0f);
			// Volume falls from 1 at t 0 to 0 at t 0.5, the point where the scene loads. A muted
			// source keeps its volume.
			if(!mainSound.mute)mainSound.volume = (0.5f - t)/0.5f;
			for(int i=0; i<menuParticles.Length; ++i){
				menuParticles[i].globalOffset = menuTransform.position;
				menuParticles[i].fade = 1f-x;
			} 
			effect.center.x = menuTransform.position.x/screenWidth + 0.5f;
			effect.center.y = -menuTransform.position.y/screenHeight + 0.5f;
			// Places the second effect centre far outside the 0 to 1 view fractions used for the
			// first.
			effect.center2.x = -100f;
			effect.center2.y = -100f;
		} 
	}
	
	public void StartLoading(){
		// StartCoroutine runs load up to its first yield before returning, so async is already set
		// and a second call returns early.
		if(async!=null) return;
		StartCoroutine("load");
	}
	
	private IEnumerator load(){
		async = Application.LoadLevelAsync("Tutorial");
		yield return async;
	}
	
	void OnMouseDown(){
		if(GlobalData.inputDisabled) return;
		if(!GlobalData.isMuted){
			GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
			GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
		}
		
		t = 0f;
		menuRectRend.color = helpColor;
		for(int i=0; i<playRends.Length; ++i){
			playRends[i].color = Color.white;
		}
		
		for(int i=0; i<helpRends.Length; ++i){
			helpRends[i].color = helpColor;
		}
	}
}
