/*
 * Pauses or resumes the "Audio Manager" audio source on click, fading the objects tagged PausedUI
 * in or out over one second. After a resume, unpauseInputBlock stays set for two Update frames,
 * counted down by unpauseCount. Start caches the PausedUI objects and their renderers and hides
 * the objects. Each click also fades or unfades the FadeOutUnmuted component on the same object.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
    /// <summary>
    /// Public so that the ManualPause subclass can set it directly.
    /// </summary>
    public bool paused;
    public int unpauseCount;
    public bool unpauseInputBlock;
    private FadeOutUnmuted fade;
    private SpriteRenderer sR;
    private float t;

    private GameObject[] pausedUI;
    private SpriteRenderer[] pausedUIR;
    
    private GameObject[] ingameDisabled;

    private AudioSource timeSource;

	// Use this for initialization
	void Start () {

        sR = GetComponent<SpriteRenderer>();
        fade = GetComponent<FadeOutUnmuted>();
        t = 1;
        paused = false;

        pausedUI = GameObject.FindGameObjectsWithTag("PausedUI");
        pausedUIR = new SpriteRenderer[pausedUI.Length];
        for (int i = 0; i < pausedUI.Length; i++)
        {
            pausedUIR[i] = pausedUI[i].GetComponent<SpriteRenderer>();
            pausedUI[i].SetActive(false);
        }

        unpauseInputBlock = false;
        timeSource = GameObject.Find("Audio Manager").GetComponent<AudioSource>();

	}
	
	// Update is called once per frame
	void Update () {
        if (t < 1)
        {
            t += Time.deltaTime;
            if (t > 1)
            {
                t = 1;
            }
            // On resume, the paused UI is deactivated only once its fade-out has finished at t ==
            // 1.
            if (!paused && t == 1)
            {
                for (int i = 0; i < pausedUI.Length; i++)
                {
                    pausedUI[i].SetActive(false);
                }
            }
            for (int i = 0; i < pausedUI.Length; i++)
            {
                Color c = pausedUIR[i].color;
                if (paused)
                {
                    c.a = t;
                }
                else
                {
                    c.a = 1 - t;
                }
                pausedUIR[i].color = c;
            }
        }
        if (unpauseInputBlock)
        {
            // Counts down once per frame; starting from 2, the block clears after two Update
            // calls.
            unpauseCount--;
            if (unpauseCount == 0)
            {
                unpauseInputBlock = false;
            }
        }
	}

    void OnMouseDown()
    {
        // These fade calls happen before the inputDisabled check, so they run even while input is
        // blocked.
        if (paused)
        {
            fade.enabled = true;
            fade.Fade();
        }else{
            fade.Unfade();
        }

        if (GlobalData.inputDisabled) return;

        // Whether to pause or resume depends on whether the audio is playing, not on the paused
        // field.
        if (timeSource.isPlaying)
        {
            timeSource.Pause();
            paused = true;
            t = 0;
            for (int i = 0; i < pausedUI.Length; i++)
            {
                pausedUI[i].SetActive(true);
            }

        }
        else
        {
            timeSource.Play();
            unpauseInputBlock = true;
            unpauseCount = 2;
            paused = false;
            t = 0;
        }


    }
}
