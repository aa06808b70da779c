/*
 * Places the object at an offset from a chosen screen corner or the top centre, in world units
 * taken from the main orthographic camera. The position is computed once, on Start or on the first
 * GetPos call, and cached. When sticky, it follows the camera every frame.
 */
using UnityEngine;

public class PositionToScreen : MonoBehaviour
{
  Vector3 pos;
  bool calc = false;
  public Vector2 position;
  public bool rightBottom = false;
  public bool leftBottom = false;
  public bool rightTop = false;
  public bool topCenter = false;
  public bool sticky = false;
  void CalcPos()
  {
    // Half-height and half-width of the view. Example: size 5 and aspect 1.6 give screenW 8, so
    // rightBottom with position (1,1) lands at (7,-4).
    float height = Camera.main.orthographicSize;
    float screenW = height * Camera.main.aspect;
    if (rightBottom)
      pos = new Vector3(screenW - position.x, -height + position.y);
    else if (leftBottom)
      pos = new Vector3(-screenW + position.x, -height + position.y);
    else if (rightTop)
      pos = new Vector3(screenW - position.x, height - position.y);
    else if (topCenter)
      pos = new Vector3(0f + position.x, height - position.y);
    else
      pos = new Vector3(-screenW + position.x, height - position.y);

    transform.localPosition = pos;
    calc = true;
  }

  public Vector3 GetPos()
  {
    if (!calc)
    {
      CalcPos();
    }

    return pos;
  }

  void Start()
  {

    if (!calc)
    {
      CalcPos();
    }
  }

  void Update()
  {
    if (sticky)
    {
      // The cached pos is relative to the view, so the camera's x and y are added each frame.
      transform.localPosition = pos + new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0f);
    }
  }
}
