/*
 * Sets the sprite's alpha; SetColor looks up the SpriteRenderer on each call, so it needs no
 * earlier setup.
 */
using UnityEngine;

public class FadeAway : MonoBehaviour {

    SpriteRenderer renderer;

	void Start () {
    }

    public void SetColor(float alpha)
    {
        renderer = GetComponent<SpriteRenderer>();
        Color cl = renderer.color;
        cl.a = alpha;
        renderer.color = cl;
    }
	
	void Update () {
	
	}
}
