using UnityEngine;

public class scaleaway : MonoBehaviour {

    float time;
    Vector3 scale;

	// Use this for initialization
	void Start () 
    {
        time = 0.0f;
        scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () 
    {
        time += Time.deltaTime;
        float per = time / 0.48f;

        // Grows from 0.3× the start scale toward 1.5×. At 0.48 s it is 1.5 - 1.2/64 ≈ 1.481×; it
        // never shrinks.
        float param = 1.5f - 1.2f * Mathf.Pow(2, -6 * per);

        transform.localScale = scale * param;
	}
}
