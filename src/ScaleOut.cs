/*
 * Grows the object from zero scale up to about full size after a delay. It then keeps growing
 * slowly, and the timer restarts whenever the object is enabled.
 */
using UnityEngine;

public class ScaleOut : MonoBehaviour
{
  public float magnitude = 1.5f;
  public float speed = 6f;
  public float accel = 6f;
  public float delay;
  private float time;
  private Transform cTransform;

  void Awake()
  {
    this.time = 0f;
    this.cTransform = GetComponent<Transform>();
    // Starts invisible until the delay has passed.
    cTransform.localScale = new Vector3(0f,0f,0f);
  }

  void OnEnable()
  {
    this.time = 0f;
  }

  // Update is called once per frame
  void Update()
  {
    this.time += Time.deltaTime;

    if (time > delay)
    {
      float t = time - delay;
      // With the defaults the curve begins at -0.5, clamped to 0, approaches 1, and then adds 0.05
      // per second.
      float scale = Mathf.Clamp(1f - magnitude * Mathf.Pow(2, -speed * t * accel), 0f, 1f) + t * 0.05f;
      cTransform.localScale = new Vector3(scale, scale, scale);
    }
  }
}
