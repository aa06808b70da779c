/*
 * Pops the object from 2.5 times its starting scale back down toward that scale over one second.
 * It is then destroyed or, with destroy off, deactivated with its timer rewound so it can replay
 * when re-enabled.
 */
using UnityEngine;

public class Scale : MonoBehaviour
{
  Vector3 scale;
  float time;
  Transform cT;
  public bool destroy = true;
  // Use this for initialization
  void Start()
  {
    cT = GetComponent<Transform>();
    scale = cT.localScale;
    time = 0f;
  }

  // Update is called once per frame
  void Update()
  {
    time += Time.deltaTime;
    float t = time;
    // At t=0 this is 2.5, and by t=1 it is about 1.02.
    float scaleAmount = 1.5f * Mathf.Pow(2, -6f * t) + 1f;
    cT.localScale = new Vector3(scaleAmount * scale.x, scaleAmount * scale.y, scaleAmount);

    if (t >= 1f)
    {
      if (destroy)
        Destroy(this.gameObject);
      else
      {
        this.gameObject.SetActive(false);
        this.time = 0f;
      }
    }
  }
}
