/*
 * Hides the first five stars on Awake, and SetStarsActive later shows the first count of them.
 */
using UnityEngine;

public class SetStars : MonoBehaviour
{
  public GameObject[] stars;

  void Awake()
  {
    for (int i = 0; i < 5; ++i)
    {
      stars[i].SetActive(false);
    }
  }

  public void SetStarsActive(int count)
  {
   
      // Stars are only switched on here, so a later smaller count does not hide any.
      for (int i = 0; i < count; ++i)
      {
        stars[i].SetActive(true);
      }

  }
    // Update is called once per frame
  void Update()
  {
  }
}
