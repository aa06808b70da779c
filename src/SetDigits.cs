/*
 * Shows a number with up to three digit sprites and shifts the group so shorter numbers stay
 * centred. The shift is an offset from the local position recorded at Start or at the first
 * SetNumber call, whichever comes first.
 */
using UnityEngine;

public class SetDigits : MonoBehaviour
{
  public GameObject num1;
  public GameObject num2;
  public GameObject num3;
  public Sprite[] digits;
  SpriteRenderer d1;
  SpriteRenderer d2;
  SpriteRenderer d3;
  Vector3 position;
  bool loaded = false;

  // Use this for initialization
  void Start()
  {
    this.d1 = num1.GetComponent<SpriteRenderer>();
    this.d2 = num2.GetComponent<SpriteRenderer>();
    this.d3 = num3.GetComponent<SpriteRenderer>();
    position = transform.localPosition;
    loaded = true;
  }

  public void SetNumber(int number)
  {
    // Covers SetNumber being called before Start.
    if (!loaded)
    {
      position = transform.localPosition;
      loaded = true;
    }

    // Renderers are fetched again because Start may not have run yet.
    this.d1 = num1.GetComponent<SpriteRenderer>();
    this.d2 = num2.GetComponent<SpriteRenderer>();
    this.d3 = num3.GetComponent<SpriteRenderer>();

    // d1 is the ones digit, d2 the tens, and d3 the hundreds.
    if (number < 10)
    {
      this.d3.enabled = false;
      this.d2.enabled = false;
      this.d1.enabled = true;
      d1.sprite = digits[number];

      // A single digit shifts 0.16 left of the three-digit position.
      transform.localPosition = position + new Vector3(-0.16f, 0f, 0f);
    }
    else if (number < 100)
    {
      this.d3.enabled = false;
      this.d2.enabled = true;
      this.d1.enabled = true;
      // Example: 42 sets d2 to 4 and d1 to 2 and shifts by -0.06.
      d2.sprite = this.digits[number/10];
      d1.sprite = this.digits[number%10];

      transform.localPosition = position + new Vector3(-0.06f, 0f, 0f);
    }
    else
    {
      // Every value of 100 or more is shown as 100.
      this.d3.enabled = true;
      this.d2.enabled = true;
      this.d1.enabled = true;
      this.d3.sprite = digits[1];
      this.d2.sprite = digits[0];
      this.d1.sprite = digits[0];
      transform.localPosition = position;
    }
  }

  // Update is called once per frame
  void Update()
  {
  }
}
