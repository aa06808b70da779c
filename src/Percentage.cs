/*
 * Shows a time-based percentage as two digit sprites, a ones digit and a tens digit. The
 * percentage runs from the first recorded kill time up to realDuration, so it reads zero until
 * SetFirstKillTime has stored a positive time. Awake caches the digit renderers and can tint them
 * with the global secondary colour. SetPercentage can also move the parent left when only one
 * digit shows.
 */
using UnityEngine;

public class Percentage : MonoBehaviour
{
  public Sprite[] numbers;
  public GameObject ones;
  public GameObject tenths;
  SpriteRenderer onesR;
  SpriteRenderer tenthsR;
  public bool colored = false;
  public GameObject parent;
  private Transform parentT;
  public float realDuration;
  public AudioSource audio;
  public bool autoReposition;
  public float firstKillTime = -1f;

  void Awake()
  {
    onesR = ones.GetComponent<SpriteRenderer>();
    tenthsR = tenths.GetComponent<SpriteRenderer>();
    parentT = parent.GetComponent<Transform>();
    if (colored)
    {
      onesR.color = GlobalData.secondaryColor;
      tenthsR.color = GlobalData.secondaryColor;
      GetComponent<SpriteRenderer>().color = GlobalData.secondaryColor;
      
    }
  }

  public void SetFirstKillTime(float killTime)
  {
    // Only the first positive kill time is kept; later calls are ignored while a positive value is
    // stored.
    if (firstKillTime <= 0f)
    {
      firstKillTime = killTime;
    }
  }

  private uint GetPercentageFromTime(float gameTime, float totalTime, float startTime)
  {
    float fraction = 0f;
    if (startTime > 0f)
    {
      // Example: startTime 10, totalTime 110, gameTime 60 gives 50/100 = 0.5, which becomes 50.
      fraction = ((gameTime - startTime) / (totalTime - startTime));
    }

    return (uint)Mathf.FloorToInt((100f * fraction));
  }

  public void SetPercentageValue(uint percentage)
  {
    // The numbers array is indexed by digit value 0 to 9, and the tens digit is blanked below 10.
    onesR.sprite = numbers[percentage % 10];
    if ((percentage / 10) > 0)
    {
      tenthsR.sprite = (numbers[(percentage / 10) % 10]);
    }
    else
    {
      tenthsR.sprite = null;
    }
  }

  public int GetPercentage(float time)
  {
    return (int)GetPercentageFromTime(time, realDuration, firstKillTime);
  }

  public void SetPercentage(float time)
  {
    uint percentage = GetPercentageFromTime(time, realDuration, firstKillTime);

    onesR.sprite = numbers[percentage % 10];
    if ((percentage / 10) > 0)
    {
      tenthsR.sprite = (numbers[(percentage / 10) % 10]);
      if (autoReposition)
        parentT.position = new Vector3(0f, 0f, 0f);
    }
    else
    {
      // With a single digit the parent moves left by 0.6 so the lone digit sits where the pair
      // would be centred.
      if (autoReposition)
        parentT.position = new Vector3(-0.6f, 0f, 0f);      
      tenthsR.sprite = null;
    }
  }
}
