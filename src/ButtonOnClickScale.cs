using UnityEngine;

/// <summary>
/// Makes a button pop to 1.5 times its size on press, then shrink back over half a second.
/// </summary>
public class ButtonOnClickScale : MonoBehaviour {

	private float t;
	private Transform cT;
	private Vector3 scale;
	private BeatScale bScale;

	// Use this for initialization
	void Start () {
		t = 1.0f;
		cT = this.GetComponent<Transform>();
		bScale = this.GetComponent<BeatScale>();
		scale = cT.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if(t < 1.0f)
		{
			// Speed 2 means the pop lasts 0.5 s; the beat pulse comes back only when it ends.
			t += Time.deltaTime*2;
			if(t > 1.0f)
			{
				t = 1.0f;
				if(bScale)
					bScale.enabled = true;
			}
			cT.localScale = scale * (1 + (1 - t) * 0.5f);
		}
	}

	void OnMouseDown()
	{
		if(!GlobalData.inputDisabled)
			t = 0;
		// The beat pulse stops only for a pop, which turns it back on when it ends.
		if(bScale && !GlobalData.inputDisabled)
			bScale.enabled = false;
	}
}
