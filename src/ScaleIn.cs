/*
 * Scales the object down from 1 + magnitude toward 1 each time it is enabled. If effect is set, it
 * also shakes the camera once and drives a shatter effect as the object settles.
 */
using UnityEngine;

public class ScaleIn : MonoBehaviour
{
  public float magnitude = 0.4f;
  public float speed = 6f;
  public float accel = 3f;
  public bool effect = false;
  private bool rgb = false;
  private float time;
  private Shake shake;
  private effects cameraEffects;
  private Transform cTransform;

  void Awake()
  {
    this.time = 0f;
    this.cTransform = GetComponent<Transform>();
  }

  void Start()
  {
    shake = Camera.main.GetComponent<Shake>();
    cameraEffects = Camera.main.GetComponent<effects>();
  }

  void OnEnable()
  {
    this.time = 0f;

    // rgb is only ever set here, and it stays on once set.
    if (effect)
      rgb = true;
  }

  // Update is called once per frame
  void Update()
  {
      time += Time.deltaTime;
      // With the defaults the exponent is -18 times time, so scale drops below 1.1 after about
      // 0.11 s.
      float scale = 1f + magnitude * Mathf.Pow(2, -speed * (time * accel));
      cTransform.localScale = new Vector3(scale, scale, scale);

      if (scale < 1.1f)
      {
        if (effect)
        {
          // Clearing effect limits the camera shake to a single time.
          effect = false;
          shake.ShakeCamera(0.3f, 60f, 40f);
        }

        if (rgb)
        {
          // Shatter strength is 0.5 at time 0 and reaches 0 at 0.48 s; it is only applied after
          // the scale drops below 1.1.
          float t = time / 0.48f;
          t *= t;
          t = Mathf.Clamp(t, 0f, 1f);
          t = 1 - t;
          cameraEffects.Shatter(t * 0.5f);
        }
      }
  }
}
