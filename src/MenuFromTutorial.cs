/*
 * Slides the main menu, or the song select screen first, into view when the menu scene opens. Each
 * frame it eases positions and keeps the camera effect centers, the particle offsets and the music
 * volume in step. Start reads and clears GlobalData.tutorialToMenu and toSelectScreen to choose
 * the starting t and which screen leads. Update advances t by frame time scaled by
 * GlobalData.camSpeed until it reaches 1. Awake silences the music early when the scene opens on
 * the select screen.
 */
using UnityEngine;

public class MenuFromTutorial : MonoBehaviour
{
    private Transform menuTransform;
    private Transform selectTransform;
    public AudioSource mainSound;
    private bool selectFirst;
    public CustomMenuPaticles[] menuParticles;
    public CustomMenuPaticles selectParticles;
    private float t;
    private effects effect;
    private float screenWidth;
    private float screenHeight;
    private bool firstUpdate;
    private bool fromTut;

	// Use this for initialization
	void Awake () {
        if (GlobalData.toSelectScreen)
        {
            mainSound.volume = 0;
        }
	}

	void Start () {
		GameObject menu = GameObject.Find("Menu");
		menuTransform = menu.GetComponent<Transform>();
		menuParticles = menu.GetComponentsInChildren<CustomMenuPaticles>();
		
		GameObject select = GameObject.Find("Song Select");
		selectTransform = select.GetComponent<Transform>();
		selectParticles = select.GetComponentInChildren<CustomMenuPaticles>();

        fromTut = false;

        mainSound.Play();
		if(GlobalData.tutorialToMenu)
        {
            fromTut = true;
            // Coming from the tutorial, the animation starts halfway: eased p is 0.5, so the menu
            // starts at y = -7.5 and the volume at 0.
            t = 0.5f;
            mainSound.volume = 0;
            GlobalData.tutorialToMenu = false;
        }
        else
        {
		    // t = 1 means no animation runs unless firstUpdate forces one frame.
		    t = 1;
        }

        selectFirst = false;
        if (GlobalData.toSelectScreen)
        {
            GlobalData.toSelectScreen = false;
            selectFirst = true;
            mainSound.volume = 0;
            // With t already 1 here, firstUpdate forces a single Update pass so the select-first
            // layout is applied. From the tutorial, t = 0.5 already drives the animation.
            if (!fromTut)
            {
                firstUpdate = true;
            }
            fromTut = false;
        }

        effect = Camera.main.GetComponent<effects>();
        screenHeight = Camera.main.orthographicSize * 2;
        screenWidth = Camera.main.aspect * screenHeight;
	}

    /// <summary>
    /// A cubic ease-in-out on t clamped to 0..1: 4t³ below 0.5 and mirrored above it. Example: t =
    /// 0.25 gives 0.0625, and t = 0.75 gives 1 - 4·0.25³ = 0.9375.
    /// </summary>
    float EaseInOutCubicParameter(float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        if(t < 0.5f) return 4 * t * t *t;
        t = Mathf.Abs(t-1);
        return 1 - 4*t*t*t;
    }
	
	// Update is called once per frame
	void Update () {
		if(t < 1 || firstUpdate){
            firstUpdate = false;
			
            t+= Time.deltaTime * GlobalData.camSpeed;
			if(t > 1){
				t = 1;
			}
            float p = EaseInOutCubicParameter(t);
            p = 1 - p;
            if (selectFirst)
            {
                // Select sits at -p·15 and the menu 15 units below it; at the end (p = 0), select
                // is at the origin and the menu at y = -15.
                selectTransform.position = new Vector3(0, -p * 15, 0);
                menuTransform.position = new Vector3(0, -p * 15,0) + new Vector3(0, -15, 0);

                // World position becomes a 0..1 screen fraction by dividing by the screen size and
                // adding 0.5, with y negated. center2 is parked at -100, off screen.
                effect.center.x = selectTransform.position.x / screenWidth + 0.5f;
                effect.center.y = -selectTransform.position.y / screenHeight + 0.5f;

                effect.center2.x = -100;
                effect.center2.y = -100; 
            }
            else
            {
                menuTransform.position = new Vector3(0, -p * 15,0);
                
                effect.center.x = menuTransform.position.x / screenWidth + 0.5f;
                effect.center.y = -menuTransform.position.y / screenHeight + 0.5f;

                effect.center2.x = -100;
                effect.center2.y = -100;
            }
            // Volume is zero until t passes 0.5, then rises to 1 at t=1; values below zero are set
            // when t < 0.5. It ramps while muted too, so unmuting later plays at full volume.
            mainSound.volume = (t - 0.5f) / (0.5f);
            
			for(int i = 0; i < menuParticles.Length; i++){
				menuParticles[i].globalOffset = menuTransform.position;
                // Particle fade rises from 0 to 1 as the slide completes.
                menuParticles[i].fade = 1 - p;
            }
            if (selectFirst)
            {
                selectParticles.globalOffset = selectTransform.position;
                selectParticles.fade = 1 - p;
            }
		}
	}
}
