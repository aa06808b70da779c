/*
 * Shows the bio for its god when clicked and plays the shared button sound. It turns off the
 * SelectToInter on the same object, so clicking here does not start the game.
 */
using UnityEngine;

public class SelectToBio : MonoBehaviour
{
  public GlobalData.Gods god;
  private SelectToInter select;
  private SelectToInter select2;
  public  BioControl bio;
  bool active = true;
  bool ready = true;

  // Use this for initialization
  void Start()
  {
    select = GetComponent<SelectToInter>();
    // Turns off the sibling selector so its click handler does nothing.
    select.SetActive(false);
    this.select2 = GameObject.Find("Play").GetComponent<SelectToInter>();
  }

  // Update is called once per frame
  void Update()
  {
  }

  public void SetActive(bool active)
  {
    this.active = active;
  }

  void OnMouseDown()
  {
    if (!active)
      return;

    bio.SetBio(god);

    if (!GlobalData.isMuted)
    {
      // Stopping first makes rapid clicks restart the sound.
      GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Stop();
      GameObject.Find("ButtonAudio").GetComponent<AudioSource>().Play();
    }
  }
}
