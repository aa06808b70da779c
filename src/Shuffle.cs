using UnityEngine;

public class Shuffle : MonoBehaviour
{
  // Use this for initialization
  void Start()
  {
    SpriteRenderer[] rends = GetComponentsInChildren<SpriteRenderer>();
    for (int i = 0; i < rends.Length; ++i)
      rends[i].color = GlobalData.mainColor;
  }

  void OnMouseDown()
  {
    if (GlobalData.GOButtonsReady)
    {
      // Selects the same god again and reloads InterScreen to replay.
      GlobalData.SelectGod(GlobalData.selectedGod, true);
      Application.LoadLevel("InterScreen");
    }
  }
  // Update is called once per frame
  void Update()
  {
  }
}
