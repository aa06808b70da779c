/*
 * Fades all child sprites from full alpha to transparent over timeToFade seconds after a delay,
 * then destroys or deactivates the object. The timer starts when Fade is called or, with
 * activeOnAwake, on wake and on enable. Start collects the renderers, so alpha is restored to 1 on
 * re-enable only once Start has run.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    public float timeToFade;
    public float delay;
    /// <summary>
    /// -1 means idle; any value from 0 is seconds elapsed since the fade was triggered.
    /// </summary>
    float time = -1;
    SpriteRenderer[] rend;
    public bool activeOnAwake;
    bool initialized;

    public bool destroy = true;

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

    void Start ()
    {
        initialized = true;
        rend = GetComponentsInChildren<SpriteRenderer>();
	}

    public void Fade()
    {
        time = 0;
    }

    void Update()
    {
        if (time >= 0)
        {
            time += Time.deltaTime;
            if (time >= delay)
            {
                for (int i = 0; i < rend.Length; i++)
                {
                    Color cl = rend[i].color;
                    // Alpha falls linearly: with delay 1 and timeToFade 2, time 2 gives 1 - 1/2 =
                    // 0.5.
                    cl.a = 1 - (time - delay) / timeToFade;
                    rend[i].color = cl;
                }

                if (time >= timeToFade + delay)
                {
                    if (destroy)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        // Idle again, so the object stays until its next Fade once enabled again.
                        time = -1;
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
