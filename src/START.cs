/*
 * Runs the nine-second intro: headphones notice, then title, then the menu slides into place.
 * During the intro it averages the frame rate over 30-frame windows and lowers screen scale and
 * particle counts while performance is poor. Only the first launch plays the intro. Later loads
 * place the menu at once and disable this component.
 */
using UnityEngine;

public class START : MonoBehaviour
{

  // Use this for initialization
  void Start()
  {
    Application.targetFrameRate = 60;
    effect = Camera.main.GetComponent<effects>();
    title.SetActive(false);
    FPSMeasureInit(30);
    balance = Camera.main.GetComponent<BalanceCamera>();
    effect.center2 = new Vector2(0.5f, 0.5f);
    menuPartsControl = menuParts.GetComponent<CustomMenuPaticles>();
    if (GlobalData.firstTime)
    {
      GlobalData.firstTime = false;
      balance.enabled = false;
      // On first launch the menu is held far off screen and the camera balancing is paused until
      // the intro ends.
      menu.transform.position = new Vector3(-10f, 100f, 10f);
      menuPartsControl.globalOffset = new Vector2(-100f, 0f);
    }
    else
    {
      balance.enabled = true;
      headphones.SetActive(false);
      menu.transform.position = new Vector3(0f, 0f, 0f);
      menuPartsControl.globalOffset = new Vector2(0f, 0f);
      // On later visits the intro is skipped, so Update never runs.
      this.enabled = false;
    }
  }

  struct FPSMeter
  {
    public float fpsAverage;
    public float fpsSum;
    public uint count;
    public uint refCount;
  }

  private void FPSMeasureInit(uint refCount)
  {
    meter.fpsAverage = 0f;
    meter.fpsSum = 0f;
    meter.count = 0;
    meter.refCount = refCount;
  }

  private bool FPSMeasureUpdate(float dt)
  {
    bool isUpdated = false;
    if (meter.count < meter.refCount)
    {
      meter.fpsSum += dt;
      ++meter.count;

      if (meter.refCount == meter.count)
      {
        // Frames divided by the summed frame times gives the average rate. Example: 30 frames
        // totalling 0.6 s give 50 fps.
        meter.fpsAverage = meter.refCount / meter.fpsSum;
        meter.fpsSum = 0f;
        meter.count = 0;
        isUpdated = true;
      }
    }

    return isUpdated;
  }

  private float FPSMeasureGetAvgFPS()
  {
    return meter.fpsAverage;
  }

  public GameObject headphones;
  public GameObject title;
  public GameObject menu;
  public GameObject menuParts;
  private CustomMenuPaticles menuPartsControl;
  public SpriteRenderer[] rends;
  float timer;
  bool intro = true;
  BalanceCamera balance;
  public effects effect;
  bool swap = false;
  FPSMeter meter;

  float particleQuality = 1f;

  // Update is called once per frame
  void Update()
  {
    if (!intro)
      return;

    bool fpsUpdated = FPSMeasureUpdate(Time.deltaTime);

    // Checked only once per completed window after 4 s, so quality drops at most once every 30
    // frames.
    if (fpsUpdated && timer > 4f && FPSMeasureGetAvgFPS() < 55f)
    {
      GlobalData.screenScale *= 0.9f;
      particleQuality -= 0.015f;
      // Example: the first drop gives particleQuality 0.985, so 5 particles and 9 orbs.
      GlobalData.particleFXCount = (int) (particleQuality*6f);
      GlobalData.particleFXOrbCount = (int)(particleQuality * 10f);
      GlobalData.inputDelay = 0.1f;
    }

    this.timer += Time.deltaTime;

    if (this.timer > 9f)
    {
      this.intro = false;
      this.title.SetActive(false);
      this.balance.enabled = true;
      this.menuPartsControl.globalOffset = new Vector2(0f, 0f);
      menu.transform.position = new Vector3(0f, 0f, 0f);
      this.menuPartsControl.time = 0f;
      this.enabled = false;
      return;
    }

    if (this.timer > 4f)
    {
      // Alpha stays 1 until 8 s, then falls to 0 at 9 s; squaring makes the fade ease in, e.g. 8.5
      // s gives 0.25.
      float fade = Mathf.Clamp(9 - this.timer, 0f, 1f);
      fade *= fade;
      for (int i = 0; i < this.rends.Length; ++i)
      {
        Color c = this.rends[i].color;
        c.a = fade;
        this.rends[i].color = c;
      }

      // The swap flag makes the title appear and the headphones hide only once.
      if (!swap)
      {
        this.swap = true;
        this.title.SetActive(true);
        this.headphones.SetActive(false);
      }
    }
  }
}
