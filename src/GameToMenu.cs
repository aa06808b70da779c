/*
 * Slides the game screen up and away when this button is tapped, then loads the credits scene. t
 * is the animation parameter: 1 is idle, a tap sets it to 0, and Update advances it at
 * GlobalData.camSpeed per second, eases it and drives the screen position, particle offset and
 * fade, and the effect centers. Once t passes 0.5 the scene loads synchronously. StartLoading and
 * ActivateScene form a separate path that preloads the same scene and activates it on demand.
 */
using UnityEngine;
using System.Collections;

public class GameToMenu : MonoBehaviour
{
    Transform screenTransform;
    public GameObject screen;
    public CustomMenuPaticles particles;
    private float t;

    effects effect;
    float screenWidth;
    float screenHeight;

    AsyncOperation async;
    /// <summary>
    /// Lets only the first accepted tap start the transition.
    /// </summary>
    bool ready = true;

    public void StartLoading()
    {
        StartCoroutine("load");
    }

    IEnumerator load()
    {
        async = Application.LoadLevelAsync("CreditsScreen");
        async.allowSceneActivation = false;
        yield return async;
    }

    public void ActivateScene()
    {
        async.allowSceneActivation = true;
    }

	// Use this for initialization
	void Start ()
    {
        screenTransform = screen.GetComponent<Transform>();

        t = 1;

        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < srs.Length; i++)
        {
            srs[i].color = GlobalData.mainColor;
        }

        particles = screen.GetComponentInChildren<CustomMenuPaticles>();

        effect = Camera.main.GetComponent<effects>();

        screenHeight = Camera.main.orthographicSize * 2;
        screenWidth = Camera.main.aspect * screenHeight;
    }
	
	/// <summary>
	/// Cubic ease-in-out on a clamped input: 0.25 gives 0.0625 and 0.75 gives 0.9375.
	/// </summary>
	float EaseInOutCubicParameter(float t)
	{
		t = Mathf.Clamp(t, 0, 1);
		if (t < 0.5f)
		{
			return 4 * t * t * t;
		}
		else
		{
			t = Mathf.Abs(t - 1);
			return 1 - 4 * t * t * t;
		}
	}

    void OnMouseDown()
    {
        if (GlobalData.GOButtonsReady && ready)
        {
            ready = false;
            if (t == 1) t = 0;
            if (!GlobalData.isMuted)
            {
                GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
                GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
            }
        }
    }

	void Update () 
	{
		if (t < 1)
		{
			t += Time.deltaTime * GlobalData.camSpeed;

			if (t>0.5) 
			{
				GlobalData.tutorialToMenu = true;
                GlobalData.toSelectScreen = true;
                Application.LoadLevel("CreditsScreen");
			}

			float a = EaseInOutCubicParameter(t);

			screenTransform.position = new Vector3(0, a*15, 0);
			particles.globalOffset = screenTransform.position;
			particles.fade = Mathf.Clamp(1-a*2, 0, 1);

            // Maps world position to a 0-to-1 screen coordinate with y flipped: y 3 with height 10
            // gives 0.5 - 0.3 = 0.2.
            effect.center.x = screenTransform.position.x / (screenWidth) + .5f;
            effect.center.y = -screenTransform.position.y / (screenHeight) + .5f;

            // Parks the second center far outside the 0-to-1 range.
            effect.center2.x = -100;
            effect.center2.y = -100;
		}
	}
}
