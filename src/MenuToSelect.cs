/*
 * Moves from the main menu to song select when clicked. OnMouseDown plays the button sound, sets t
 * to 0 and marks the select screen active. Update then eases the menu from y = 0 down to -15 and
 * the select screen from 15 down to 0 over 1/camSpeed seconds, while updating the particle offsets
 * and both effect centers. When GlobalData.startAtSelect is set, Start clears it and places both
 * screens directly in their final positions.
 */
using UnityEngine;

public class MenuToSelect : MonoBehaviour {
	private Transform menuTransform;
	private Transform selectTransform;
	public CustomMenuPaticles selectParticles;
	public CustomMenuPaticles[] menuParticles;
	private float t;
	public AudioSource menuAudio;
	private effects effect;
	private float screenWidth;
	private float screenHeight;
	// Use this for initialization
	void Start () {
		GameObject menu = GameObject.Find("Menu");
		menuTransform = menu.GetComponent<Transform>();
		
		GameObject select = GameObject.Find("Song Select");
		selectTransform = select.GetComponent<Transform>();
		// Takes the first CustomMenuPaticles under "Song Select"; the array index throws if there
		// are none.
		selectParticles = select.GetComponentsInChildren<CustomMenuPaticles>()[0];

		menuParticles = menu.GetComponentsInChildren<CustomMenuPaticles>();
		
		// t = 1 leaves the transition idle until a click resets it.
		t = 1;

        if (GlobalData.startAtSelect)
        {
            GlobalData.startAtSelect = false;
            GlobalData.isSelectScreenActive = true;
            menuTransform.position = new Vector3(0, -15, 0);
            selectTransform.position = new Vector3(0, 0, 0);
        }

        effect = Camera.main.GetComponent<effects>();
        screenHeight = Camera.main.orthographicSize * 2;
        screenWidth = Camera.main.aspect * screenHeight;
	}

	/// <summary>
	/// The same cubic ease-in-out as in MenuFromTutorial: 4t³ below 0.5 and mirrored above it.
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
		if(t < 1){
            t += Time.deltaTime * GlobalData.camSpeed;
            if(t > 1){
                t = 1;
            }
			float p = EaseInOutCubicParameter(t);
			menuTransform.position = new Vector3(0, -p * 15, 0);
			// Both screens move together; at p = 0.5, the menu is at y = -7.5 and the select
			// screen at y = 7.5.
			selectTransform.position = new Vector3(0, (1-p) * 15, 0);
            
			for(int i = 0; i < menuParticles.Length; i++){
				menuParticles[i].globalOffset = menuTransform.position;
			}
			selectParticles.globalOffset = selectTransform.position;

			// Effect centers are screen fractions: x/width + 0.5, and -y/height + 0.5.
			effect.center.x = menuTransform.position.x / screenWidth + 0.5f;
			effect.center.y = -menuTransform.position.y / screenHeight + 0.5f;
			
			effect.center2.x = selectTransform.position.x / screenWidth + 0.5f;
			effect.center2.y = -selectTransform.position.y / screenHeight + 0.5f;
		}
	}

    void OnMouseDown()
    {
        // Ignored while input is disabled. Otherwise, every click restarts t from 0, even in the
        // middle of a transition.
        if (GlobalData.inputDisabled) return;
        if (!GlobalData.isMuted)
        {
            GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
            GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
        }
        t = 0;
        GlobalData.isSelectScreenActive = true;
    }
}
