/*
 * Fades child sprites out after a delay but can hold them fully opaque: Unfade pauses the timer
 * and forces alpha 1, as does a global mute when muteSensitive is set. Fade resumes it, rewinding
 * to the start of the fade window if the delay had passed. The object is never destroyed; the
 * timer stops advancing once it reaches delay plus timeToFade.
 */
using UnityEngine;

public class FadeOutUnmuted : MonoBehaviour
{
    public float timeToFade;
    public float delay;
    float time = -1;
    SpriteRenderer[] rend;
    public bool activeOnAwake;
    public bool muteSensitive;
    bool initialized;
    /// <summary>
    /// Suppresses the timer restart on the next enable only, since OnEnable clears it.
    /// </summary>
    public bool stopped;
    bool notFade;

    public void Unfade()
    {
        notFade = true;
    }

    public bool Faded()
    {
        return time >= delay;
    }

    void Awake()
    {
        if (activeOnAwake)
        {
            time = 0;
        }

        if (initialized)
        {
            for (int i = 0; i < rend.Length; i++)
            {
                Color cl = rend[i].color;
                cl.a = 1;
                rend[i].color = cl;
            }
        }
    }

    void OnEnable()
    {
        if (activeOnAwake && !stopped)
        {
            time = 0;
        }
        stopped = false;

        if (initialized)
        {
            for (int i = 0; i < rend.Length; i++)
            {
                Color cl = rend[i].color;
                cl.a = 1;
                rend[i].color = cl;
            }
        }
    }

    void Start ()
    {
        initialized = true;
        rend = GetComponentsInChildren<SpriteRenderer>();
	}

    public void Fade()
    {
        // Rewinding to delay restarts the fade from full alpha, e.g. time 3 with delay 1 becomes
        // 1.
        if (time > delay)
            time = delay;

        notFade = false;
    }

    void Update()
    {
        if (time >= 0 && !notFade && time < delay+timeToFade)
        {
            time += Time.deltaTime;
            if (time >= delay)
            {
                for (int i = 0; i < rend.Length; i++)
                {
                    Color cl = rend[i].color;
                    cl.a = 1 - (time - delay) / timeToFade;
                    rend[i].color = cl;
                }
            }
        }

        if (GlobalData.isMuted && muteSensitive || notFade)
        {
            for (int i = 0; i < rend.Length; i++)
            {
                Color cl = rend[i].color;
                cl.a = 1;
                rend[i].color = cl;
            }
        }
    }
}
