using UnityEngine;

public class RetryClick : MonoBehaviour
{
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
    // Reloads the current scene only once the buttons are marked ready.
    if (GlobalData.GOButtonsReady)
      Application.LoadLevel(Application.loadedLevel);
  }
}
