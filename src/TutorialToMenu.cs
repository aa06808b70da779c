/*
 * Slides a screen object upward on an eased curve and fades the audio, driven by a progress value
 * t that sits at 1 while idle. Transition resets t to 0, and Update then advances it by
 * GlobalData.camSpeed per second. Once t passes 0.5, it sets GlobalData.tutorialToMenu and loads
 * the credits scene.
 */
using UnityEngine;

public class TutorialToMenu : MonoBehaviour {

    Transform screenTransform;

    public GameObject screen;
    public AudioSource audio;

    float t;

    effects effect;
    float screenWidth, screenHeight;
    
	void Start () {
	    screenTransform = screen.GetComponent<Transform>();
        t = 1.0f;
        effect = Camera.main.GetComponent<effects>();
        screenHeight = Camera.main.orthographicSize * 2.0f;
        screenWidth = Camera.main.aspect * screenHeight;
	}

    /// <summary>
    /// Cubic ease in and out: 0.25 gives 4 x 0.015625 = 0.0625, and 0.75 gives 1 - 0.0625 = 0.9375,
    /// so the curve is symmetric about 0.5.
    /// </summary>
    float EaseInOutCubicParameter(float t)
    {
        t = Mathf.Clamp(t, 0, 1);

        if (t < 0.5)
        {
            return 4 * t * t * t;
        }

        t = Mathf.Abs(t - 1);

        return 1 - 4 * t * t * t;
    }

    public void Transition()
    {
        // Starts only from idle, so calling it again mid-transition leaves progress alone.
        if (t == 1.0f)
        {
            t = 0f;
        }
    }

	void Update () {
        if (t < 1)
        {

            t += Time.deltaTime * GlobalData.camSpeed;

            if (t > 0.5)
            {
                GlobalData.tutorialToMenu = true;
                Application.LoadLevel("CreditsScreen");
            }

            float param = EaseInOutCubicParameter(t);

            if (!audio.mute)
            {
                // Volume falls linearly to 0 at t = 0.5, for example 0.5 at t = 0.25, and the
                // scene load triggers at that same point.
                audio.volume = (0.5f - t) / 0.5f;
            }

            screenTransform.position = new Vector3(0, param * 15f, 0);

            // Turns the world position into a screen fraction centred at 0.5, with y flipped;
            // center2 is pushed far off screen.
            effect.center.x = (screenTransform.position.x / screenWidth) + 0.5f;
            effect.center.y = -(screenTransform.position.y / screenHeight) + 0.5f;

            effect.center2.x = -100.0f;
            effect.center2.y = -100.0f;
        }
	}
}
