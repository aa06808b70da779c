/*
 * Plays the character-select confirmation. It sets the chosen character's sprite, shakes the
 * camera, and pulses the scale down from 1.6. On the first frame it starts loading the next scene
 * in the background. Activation of that scene is held back and released once 2.5 seconds have
 * passed. The shatter effect fades out during the first 0.48 s.
 */
using UnityEngine;
using System.Collections;

public class SelectEffect : MonoBehaviour
{
  Transform cTransform;
  SpriteRenderer rend;
  float time;
  public AudioSource audio1;
  public AudioSource audio2;
  public effects effect;
  AsyncOperation async; // the variable for the level that will be loading
  bool loaded = false;

  public void StartLoading()
  {
    // The coroutine is started by name, so the method name must stay load.
    StartCoroutine("load");
  }

  IEnumerator load()
  {
      PlayerPrefs.SetInt("tutorialPlayed", 1);
      if (PlayerPrefs.HasKey("tutorialPlayed"))
      {
        async = Application.LoadLevelAsync("InterScreen");       
      }
      else
      {
        async = Application.LoadLevelAsync("Tutorial");
        GlobalData.tutorialFromSelect = true;
      }
      
      // The loaded scene waits here until ActivateScene allows it.
      async.allowSceneActivation = false;
      yield return async;
  }

  public void ActivateScene()
  {
    // Relies on load having already assigned async, which Update does on its first frame.
    async.allowSceneActivation = true;
  }

  void Awake()
  {
    effect = Camera.main.GetComponent<effects>();
    AudioSource[] aSources = Camera.main.GetComponents<AudioSource>();
    // Applies the global mute flag to every audio source on the main camera.
    if (GlobalData.isMuted)
    {
      for (int i = 0; i < aSources.Length; ++i)
      {
        aSources[i].mute = true;
      }
    }
    else
    {
      for (int i = 0; i < aSources.Length; ++i)
      {
        aSources[i].mute = false;
      }
    }    
  }

  // Use this for initialization
  void Start()
  {   
    Application.targetFrameRate = 60;
    audio1.Play();
    audio2.Play();
    this.cTransform = GetComponent<Transform>();
    time = 0f;
    this.rend = GetComponent<SpriteRenderer>();
    // Other god values leave the renderer's sprite unchanged.
    switch (GlobalData.selectedGod)
    {
      case GlobalData.Gods.RHINO:
        rend.sprite = SpriteManager.GetInstance().sprites["rhino_select"];
        break;
      case GlobalData.Gods.BEAR:
        rend.sprite = SpriteManager.GetInstance().sprites["bear_select"];
        break;
      case GlobalData.Gods.BULL:
        rend.sprite = SpriteManager.GetInstance().sprites["bull_select"];
        break;
    }

    Camera.main.GetComponent<Shake>().ShakeCamera(0.6f, 60f, 60f);
  }

  // Update is called once per frame
  void Update()
  {
    this.time += Time.deltaTime;

    // Starts the scene load once, on the first frame.
    if (!loaded)
    {
      StartLoading();
      loaded = true;
    }

    float scale = 1f + Mathf.Pow(2, -5f * time) * 0.6f;
    cTransform.localScale = new Vector3(scale, scale, scale);
    // Activation is requested every frame from 2.5 s onward.
    if (time >= 2.5f)
    {
        ActivateScene();
    }

    {
      float t = time / 0.48f;
      t *= t;
      t = Mathf.Clamp(t, 0f, 1f);
      t = 1 - t;
      effect.Shatter(t * 0.5f);
    }
  }
}
