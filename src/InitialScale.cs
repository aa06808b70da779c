/*
 * Plays an intro burst. Start shakes the camera and triggers Shatter on the camera's effects
 * component. Each frame, the object then shrinks from scale 4 toward 1 and fades its child
 * sprites, and it destroys itself after two beats.
 */
using UnityEngine;

public class InitialScale : MonoBehaviour {
	public AudioSource timeSource;
    public float beat;
    private Transform cTransform;
    private SpriteRenderer[] cRenderers;
    private float time;

    // Use this for initialization
    void Start()
    {
        cTransform = GetComponent<Transform>();
		cRenderers = GetComponentsInChildren<SpriteRenderer>();
        time = 0;
        // The inspector value is overridden by the globally selected beat.
        beat = GlobalData.beat;
        Camera.main.GetComponent<Shake>().ShakeCamera(0.5f, 100, 20);
        // time is 0 here, so the Shatter argument is 2^0 = 1.
        Camera.main.GetComponent<effects>().Shatter(Mathf.Pow(2.0f, -10 * time));
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;

        // p halves every 1/6 s. The scale 3p + 1 starts at 4, and at time 0.5, p = 0.125 gives a
        // scale of 1.375.
        float p = Mathf.Pow(2.0f, -6 * time);
        float t = 3*p + 1;
        cTransform.localScale = new Vector3(t, t, t);
        Color c = cRenderers[0].color;
        // The color comes from the first renderer and is applied to all of them. Alpha follows
        // cos(time·π/2), going from 1 at 0 s to 0 at 1 s.
        c.a = Mathf.Cos(time * Mathf.PI / 2.0f);
        for (int i = 0; i < cRenderers.Length; i++)
        {
            cRenderers[i].color = c;
        }
		if(time > 2*beat)
        {
            Destroy(gameObject);
        }
    }
}
