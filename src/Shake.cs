/*
 * Shakes the main camera along a smooth random path. The path is made of cubic Bezier segments
 * between small random points, with random perpendicular handles. The offset decays quadratically
 * to zero over the duration. BalanceCamera is disabled while shaking and re-enabled afterwards
 * only when balanceNext was requested.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
  public float duration;
  public float amplitude;
  public float hz;
  float time;
  bool shaking = false;
  public bool auto = false;
  Vector2[] shakeData;
  Vector2[] shakeControlPoints;
  BalanceCamera balance;
  bool balanceNext = true;

  void Start()
  {
    this.balance = GetComponent<BalanceCamera>();
    this.duration = GlobalData.beat;
    this.shakeData = new Vector2[100];
    this.shakeControlPoints = new Vector2[100];
    time = 0f;

    // 99 points lie within radius 0.01. Each handle is perpendicular to its point, is the same
    // length, and is on a randomly chosen side.
    for (int i = 0; i < 99; ++i)
    {
      Vector2 prev = i > 0 ? shakeData[i - 1] : new Vector2(0, 0);
      shakeData[i] = Random.insideUnitCircle;
      shakeData[i] = Random.insideUnitCircle;
      shakeData[i] /= 100f;
      Vector2 controlData = new Vector2(-shakeData[i].y, shakeData[i].x);//normal to shakedata[i]
      if (Random.Range(0, 2) < 1)
      {
        controlData = new Vector2(shakeData[i].y, -shakeData[i].x);
      }
      shakeControlPoints[i] = controlData;
    }

    // The last point repeats the first, and its handle is left at zero.
    shakeData[99] = shakeData[0];
    if (auto)
    {
      shaking = true;
    }
  }

  private Vector2 Bezier(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
  {
    float t2 = t * t;
    float t3 = t2 * t;
    float u = 1f - t;
    float u2 = u * u;
    float u3 = u2 * u;
    return p0 * u3 + p1 * 3f * u2 * t + p2 * 3f * u * t2 + p3 * t3;
  }

  public void ShakeCamera(float duration, float hz, float amplitude, bool balanceNext = false)
  {
    this.duration = duration;
    this.hz = hz;
    this.amplitude = amplitude;
    time = 0f;
    shaking = true;
    this.balanceNext = balanceNext;

    if (balance)
    {
      balance.enabled = false;
    }
  }

  void Update()
  {    
    Vector3 pos = new Vector3(0f, 0f, -10f);
    if (shaking && time < duration)
    {
      time += Time.deltaTime;
      float timecalc = Mathf.Clamp(time / duration, 0f, 1f);

      // hz is the number of segments over the whole shake. Example: duration 0.3 and hz 60 give
      // 0.005 s segments, so time 0.0125 is index 2 at t 0.5.
      float frame = duration / hz;
      // Capping at 98 keeps index+1 within the 100-entry arrays.
      uint index = (uint)Mathf.Min(Mathf.Floor(time / frame), 98);
      float t = ((time % frame) / frame);
      Vector2 p0 = shakeData[index]*amplitude;
      Vector2 p1 = shakeControlPoints[index] * amplitude;
      Vector2 p2 = shakeControlPoints[index + 1] * amplitude;
      Vector2 p3 = shakeData[index + 1] * amplitude;
      pos = Bezier(p0, p0+p1, p3-p2, p3, t);
      // Quadratic falloff brings the offset to zero at the end.
      pos *= (1f - timecalc)*(1f-timecalc);
      pos.z = -10f;

      if (time >= duration)
      {
        shaking = false;
        if (balance && balanceNext)
        {
          balance.enabled = true;
        }
      }
    }

    // Without BalanceCamera this component sets the camera every frame, resting at (0,0,-10). With
    // it, the camera is set only while shaking.
    if (!balance || shaking)
    {
      Camera.main.transform.position = pos;
    }
  }
}
