/*
 * Moves the camera around a closed loop made of two cubic Bezier curves near the origin, each
 * taking 3.3333 s. It also passes the position, as a fraction of screen width and height, to the
 * grain offset of the main camera's effects.
 */
using UnityEngine;

//Moves the camera around the level in a bezier at the level menu
public class BalanceCamera : MonoBehaviour {
	float time;
	Transform cT;
	effects effect;
	float screenWidth;
	float screenHeight;

	// Use this for initialization
	void Start () {
		time = 0;
		cT = transform;
		effect = Camera.main.GetComponent<effects>();
		screenHeight = Camera.main.orthographicSize * 2;
		screenWidth = Camera.main.aspect * screenHeight;

	}
	
	Vector2 Bezier(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
		float t2 = t * t;
		float t3 = t2 * t;
		float mt = 1-t;
		float mt2 = mt * mt;
		float mt3 = mt2 * mt;
		return p0 * mt3 + 3 * p1 * mt2 * t + 3 * p2 * mt * t2 + p3 * t3;
	}

	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// bezT runs from 0 to 2. Values past 1 select the return curve, e.g. time 5 gives 1.5,
		// which is point 0.5 on the second curve.
		float bezT = (time % 6.6666f) / 3.3333f;

		float r = 0.2f;
		Vector2 t0 = new Vector2(-r, 0);
		Vector2 t1 = new Vector2(0, -r*2);
		Vector2 t2 = new Vector2(0, r*2);
		Vector2 t3 = new Vector2(r, 0);
		Vector2 b0 = Bezier (t0, t0 + t1, t3 + t2, t3, bezT);
		float centerness = Mathf.Abs(b0.x/r);
		centerness *= centerness;
		centerness = 1 - centerness;
		if (bezT > 1) {
			bezT -= 1;
			b0 = Bezier (t3, t3 - t2, t0 - t1, t0, bezT);
			centerness = Mathf.Abs(b0.x/r);
			centerness *= centerness;
			centerness = 1 - centerness;
		}

		// The y offset is negated, unlike x.
		effect.grainD.x = b0.x / screenWidth;
		effect.grainD.y = - b0.y / screenHeight;
		cT.position = new Vector3 (b0.x, b0.y, -10);
	}
}
