/*
 * Tints the sprite at start with the global main or secondary colour. With specialColor set, it
 * uses a fixed colour for the selected god instead; any other god keeps the global colour.
 */
using UnityEngine;

public class SetColor : MonoBehaviour
{
  public bool secondaryColor = false;
  public bool specialColor = false;
  // Use this for initialization
  void Start()
  {
    SpriteRenderer rend = GetComponent<SpriteRenderer>();

    if (secondaryColor)
    {
      rend.color = GlobalData.secondaryColor;
    }
    else
    {
      rend.color = GlobalData.mainColor;
    }

    // The special colour overrides the global colour picked above.
    if (specialColor)
    {
      switch (GlobalData.selectedGod)
      {
        case GlobalData.Gods.RHINO:
          rend.color = new Color(0f, 142f / 255f, 196f / 255f, 1f);
          break;
        case GlobalData.Gods.BEAR:
          rend.color = new Color(255f / 255f, 78f / 255f, 0f / 255f, 1f);
          break;
        case GlobalData.Gods.BULL:
          rend.color = new Color(192f / 255f, 0f / 255, 49f / 255f, 1f);
          break;
      }
    }
  }

  // Update is called once per frame
  void Update()
  {
  }
}
