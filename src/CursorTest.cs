using UnityEngine;

public class CursorTest : MonoBehaviour {
    public float beat;
    Transform cachedTransform;
    public AudioSource source;
    public GameObject slider;
    public GameObject zone;
    float zoneWidth;
    float sliderWidth;
    SpriteRenderer cachedRenderer;

    private float freq;
    bool started;
    float time;
    // Use this for initialization
    void Start() {
        cachedTransform = GetComponent<Transform>();
        zoneWidth = zone.GetComponent<SpriteRenderer>().bounds.size.x;
        sliderWidth = slider.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        cachedRenderer = GetComponent<SpriteRenderer>();
        freq = 1.0f / source.clip.frequency;
    }

    // Update is called once per frame
    void Update() {
        if (started) {
            time += Time.deltaTime;
        } else {
            // Reads the audio clock until it first goes positive, then switches to frame time so
            // motion stays smooth.
            time = source.timeSamples * freq;
            if (time > 0) {
                started = true;
            }
        }
        float curTime = time % beat;
        // Half-beat offset centres the cursor on each beat; t spans -1..1 of the slider
        // half-width.
        float t = (curTime / beat + 0.5f) % 1;
        t = (t * 2) - 1;
        Vector3 pos = cachedTransform.position;
        pos.x = t * sliderWidth;
        cachedTransform.position = pos;
        // Inside the zone when 0..1; the colour flips between white and dark.
        float curP = (pos.x + zoneWidth / 2) / zoneWidth;
        if (curP >= 0 && curP <= 1) {
            cachedRenderer.color = new Color(1, 1, 1, cachedRenderer.color.a);
        } else {
            cachedRenderer.color = new Color(40 / 255.0f, 5 / 255.0f, 50 / 255.0f, cachedRenderer.color.a);
        }
    }
}
