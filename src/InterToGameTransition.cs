/*
 * Loads the "GameScreen" scene in the background during an interstitial and switches to it as the
 * interstitial audio ends. Update waits 2 s and then calls StartLoading, whose coroutine starts
 * the load with allowSceneActivation false, so the scene stays pending. Once the audio has been
 * seen playing, activation is allowed when playback passes 0.15 s before the clip length read in
 * Start.
 */
using UnityEngine;
using System.Collections;

public class InterToGameTransition : MonoBehaviour
{

    public AudioSource audio;
    private bool played;
    private bool loaded;
    private float time;
    private float audiolength;
    public string levelName;
    private AsyncOperation async;

    // Use this for initialization
    void Start()
    {
        audiolength = audio.clip.length;
        played = false;
    }

    public void StartLoading()
    {
        StartCoroutine("load");
    }


    IEnumerator load()
    {
        async = Application.LoadLevelAsync("GameScreen");
        async.allowSceneActivation = false;
        yield return async;
    }

    public void ActivateScene()
    {
        async.allowSceneActivation = true;
    }
    // Update is called once per frame
    void Update()
{
        if (!played)
        {
            if (audio.isPlaying)
            {
                played = true;
            }
        }
        else
        {
            // The threshold is relative to the clip length cached in Start.
            if (audio.time > audiolength - 0.15f)
            {
                ActivateScene();
            }
        }


        //delay load by 2 seconds
        if (time < 2)
        {
            time += Time.deltaTime;
            // loaded makes the background load start only once, on the first frame where the timer
            // reaches 2 s.
            if (time >= 2 && !loaded)
            {
                StartLoading();
                loaded = true;
            }
        }
	}
}
