/*
 * Shows a badge's details when the badge is clicked, and animates them in and out. OnMouseDown
 * disables the bio and locked elements and the back button, then turns on the text, button and
 * background. Hide turns those elements back on. Update then uses the shared timer t over 0.3 s to
 * fade the background alpha and ease the text and button scale, forward after a click and backward
 * after Hide.
 */
using UnityEngine;

//Responsible for animating the badges and presentation of badgeinfo when the GO is pressed
//assigned to the bio GO in badgeinfo prefab
public class BadgeShow : MonoBehaviour {
	public SpriteRenderer bg;
	public GameObject badgeText;
	public GameObject badgeButton;
	Transform badgeButtonT;
	
	bool shown = false;
	float t = 0;
	Color bgCol;
	
	Transform badgeT;
	Vector3 badgeP;
	
	Transform textT;

	public SelectToMenu backButton;

	public GameObject[] turnOffsBio;
	public GameObject[] turnOffsLocked;
	public AudioSource bioSound;

	// Use this for initialization
	void Start () {
		bgCol = bg.color;
		bg.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a);

		badgeT = transform;
		badgeP = GetComponent<PositionToScreen>().GetPos();

		textT = badgeText.transform;
		badgeButtonT = badgeButton.transform;
	}

	/// <summary>
	/// Cubic ease-in-out over 0..1, e.g. 0.25 gives 0.0625 and 0.75 gives 0.9375.
	/// </summary>
	float EaseInOutCubicParameter(float t){
		t = Mathf.Clamp(t, 0, 1);
		if (t < 0.5f) {
			return 4 * t * t * t;
		}
		else {
			t = Mathf.Abs(t - 1);
			return 1 - 4 * t * t * t;
		}
	}

	// Update is called once per frame
	void Update () {
		if (shown && t < 0.3f) {
			t += Time.deltaTime;
			// t can pass 0.3 by one frame, so the clamp caps the scale at 1.
			float scale = Mathf.Clamp(t / 0.3f, 0, 1); 
			bg.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a * scale);
			scale = EaseInOutCubicParameter(scale);
			textT.localScale = new Vector3(scale, scale, scale);
			badgeButtonT.localScale = new Vector3(scale, scale, scale);
		}

		if (!shown && t > 0) {
			t -= Time.deltaTime;
			// The elements are deactivated only once the reverse fade reaches zero, so they stay
			// visible while shrinking.
			if (t <= 0) {
				t = 0;
				badgeText.SetActive(false);
				badgeButton.SetActive(false);
				bg.gameObject.SetActive(false);
			}
			float scale = Mathf.Clamp(t / 0.3f, 0, 1);
			bg.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a * scale);
			scale = EaseInOutCubicParameter(scale);
			textT.localScale = new Vector3(scale, scale, scale);
			badgeButtonT.localScale = new Vector3(scale, scale, scale);
		}

	}

	public static void SetLayerRecursively(GameObject go, int layerNumber){
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
		}
	}
	//puts the badge on top of the badgeshow GO and hides everything else
	void OnMouseDown() {
		// Ignoring clicks while shown keeps the sound and timer from restarting.
		if (shown)
			return;
		
		bioSound.Stop ();
		bioSound.Play ();
		
		for (int i = 0; i < turnOffsBio.Length; i++) {
			turnOffsBio[i].GetComponent<SelectToBio>().SetActive(false);
		}
		
		for (int i = 0; i < turnOffsLocked.Length; i++) {
			turnOffsLocked[i].GetComponent<LockedEffect>().SetActive(false);
		}
		
		shown = true;
		t = 0;
		backButton.SetActive(false);
		badgeText.SetActive(true);
		badgeButton.SetActive (true);
		bg.gameObject.SetActive(true);
	}
	//called by the badge info prefabs back button
	public void Hide() {
		for (int i = 0; i < turnOffsBio.Length; i++) {
			turnOffsBio[i].GetComponent<SelectToBio>().SetActive(true);
		}
		
		for (int i = 0; i < turnOffsLocked.Length; i++) {
			turnOffsLocked[i].GetComponent<LockedEffect>().SetActive(true);
		}
		
		backButton.SetActive(true);
		
		shown = false;
		// Starting at 0.3 runs the reverse fade from full size however far the fade-in had got.
		t = 0.3f;
	}
}
