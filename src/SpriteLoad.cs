using UnityEngine;

/// <summary>
/// Runs in the editor too, so the sprite shows without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class SpriteLoad : MonoBehaviour
{
  public string spriteName;
  // Use this for initialization
  void Start()
  {
    // The name must be a key in the sprite manager's table.
    this.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites[spriteName];
  }

  // Update is called once per frame
  void Update()
  {
  }
}
