/*
 * On click, and only after SetActive(true), records the chosen god. It then hides the select
 * screen, shows the selection object and stops the main music.
 */
using UnityEngine;

public class SelectToInter : MonoBehaviour
{
  /// <summary>
  /// Defaults to false, so clicks are ignored until enabled.
  /// </summary>
  bool active;

  public  GameObject selectObject;
  public  AudioSource mainAudio;
  public GameObject selectScreen; 
  public GlobalData.Gods god;
  public  BioControl bio;
  
  public void SetActive(bool a)
  {
    active = a;
  }

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
  }


  void OnMouseDown()
  {
    if (active)
    {
      GlobalData.SelectGod(god, true);
      selectScreen.SetActive(false);
      selectObject.SetActive(true);
      mainAudio.Stop();
    }
  }
}
