/*
 * Shrinks the object from 2.5 times its starting scale while fading all child sprites out
 * linearly, then destroys it after one second.
 */
using UnityEngine;

public class ScaleFade : MonoBehaviour
{
  Vector3 scale;
  float time;
  Transform cT;
  SpriteRenderer[] rends;
  // Use this for initialization
  void Start()
  {
    cT = GetComponent<Transform>();
    scale = cT.localScale;
    // Child renderers are gathered once, so sprites added later are not faded.
    rends = GetComponentsInChildren<SpriteRenderer>();
    time = 0f;
  }

  // Update is called once per frame
  void Update()
  {
    time += Time.deltaTime;
    float t = time;
    float scaleAmount = 1.5f * Mathf.Pow(2, -6f * t) + 1f;
    cT.localScale = new Vector3(scaleAmount * scale.x, scaleAmount * scale.y, scaleAmount * scale.z);

    for (int i = 0; i < rends.Length; ++i)
    {
      Color c = rends[i].color;
      // Alpha falls from 1 to 0 over the one-second life.
      c.a = 1-t;
      rends[i].color = c;
    }

    if (t >= 1f)
    {
      Destroy(this.gameObject);
    }
  }
}
