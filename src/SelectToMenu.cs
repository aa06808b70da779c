/*
 * Handles the back button on the song-select screen. A click closes the bio or the badge when
 * either is showing. Otherwise it starts an eased 15-unit vertical slide that brings the menu back
 * and moves the select screen up. Each frame of the slide moves both particle systems and the two
 * camera effect centres with the screens.
 */
using UnityEngine;

public class SelectToMenu : MonoBehaviour
{
  Transform menuTransform;
  Transform selectTransform;
  public CustomMenuPaticles[] menuParticles;
  public CustomMenuPaticles selectParticles;
  float t;
  public AudioSource menuAudio;
  public BioControl bio;
  effects effect;
  float screenWidth;
  float screenHeight;
  bool bioMode = false;
  bool badgeMode = false;
  bool active = true;
  public BadgeShow badge;

  // Use this for initialization
  void Start()
  {
    bioMode = false;
    GameObject menu = GameObject.Find("Menu");
    this.menuTransform = menu.GetComponent<Transform>();
    this.menuParticles = menu.GetComponentsInChildren<CustomMenuPaticles>();
    GameObject select = GameObject.Find("Song Select");
    // Only the first particle system under Song Select follows the slide.
    this.selectParticles = select.GetComponentsInChildren<CustomMenuPaticles>()[0];
    this.selectTransform = select.GetComponent<Transform>();
    // t at 1 means no slide is running at startup.
    t = 1f;
    this.effect = Camera.main.GetComponent<effects>();
    this.screenHeight = Camera.main.orthographicSize * 2;
    this.screenWidth = Camera.main.aspect * screenHeight;
  }

  public void SetActive(bool active)
  {
    this.active = active;
  }

  public void SetBioMode(bool mode)
  {
    bioMode = mode;
  }
  public void SetBadgeMode(bool mode)
  {
    badgeMode = mode;
  }

  /// <summary>
  /// Cubic ease in-out on 0 to 1. Example: 0.25 gives 0.0625 and 0.75 gives 0.9375.
  /// </summary>
  private float EaseInOutCubicParameter(float t)
  {
    t = Mathf.Clamp(t, 0f, 1f);

    if (t < 0.5f)
    {
      return 4f * t * t * t;
    }

    t = Mathf.Abs(t - 1f);
    return 1f - 4f * t * t * t;
  }


  // Update is called once per frame
  void Update()
  {
    if (t < 1f)
    {
      t += Time.deltaTime * GlobalData.camSpeed;
      if (t > 1f)
      {
        t = 1f;
      }

      float p = EaseInOutCubicParameter(t);
      // p goes from 1 to 0, so the menu rises from y=-15 to 0 while select rises from 0 to 15.
      p = 1f - p;
      this.menuTransform.position = new Vector3(0f, -p * 15f, 0f);
      this.selectTransform.position = new Vector3(0f, (1f - p) * 15f, 0f);

      for (int i = 0; i < menuParticles.Length; ++i)
      {
        menuParticles[i].globalOffset = this.menuTransform.position;
      }
      selectParticles.globalOffset = this.selectTransform.position;
      // Converts world positions to 0 to 1 view coordinates with y flipped. Example: y=-15 with
      // height 10 gives 2.
      this.effect.center.x = this.menuTransform.position.x / screenWidth + 0.5f;
      this.effect.center.y = -(this.menuTransform.position.y) / screenHeight + 0.5f;
      this.effect.center2.x = this.selectTransform.position.x / screenWidth + 0.5f;
      this.effect.center2.y = -(this.selectTransform.position.y) / screenHeight + 0.5f;
    }
  }

  void OnMouseDown()
  {
    if (GlobalData.inputDisabled || !active)
      return;

    if (!GlobalData.isMuted)
    {
      GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
      GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
    }

    // Bio mode takes priority over badge mode, and only with neither set does the slide start.
    if (bioMode)
    {
      bio.RemoveBio();
    }
    else if(badgeMode)
    {
      badge.Hide();
    }
    else
    {
      t = 0f;
      GlobalData.isSelectScreenActive = false;
    }
  }
}
