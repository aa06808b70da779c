using UnityEngine;

public class CursorMaster : MonoBehaviour {
    public AudioSource timeSource;
    public float beat;
    Transform cachedTransform;
    public GameObject slider;
    public GameObject zone;
    float zoneWidth;
    float sliderWidth;
    SpriteRenderer cachedRenderer;

    private float freq;
    private float time;
    // Use this for initialization
    void Start() {
        cachedTransform = GetComponent<Transform>();
        zoneWidth = zone.GetComponent<SpriteRenderer>().bounds.size.x;
        sliderWidth = slider.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        cachedRenderer = GetComponent<SpriteRenderer>();
        freq = 1.0f / timeSource.clip.frequency;
    }

    // Update is called once per frame
    void Update() {
        // Sample position in seconds; it only advances when the audio buffer updates.
        float testTime = timeSource.timeSamples * freq;
        // When the audio clock has not moved since last frame, extrapolate with frame time so the
        // cursor does not stall.
        if (testTime == time) {
            time += Time.deltaTime;
        } else {
            time = testTime;
        }
        float curTime = time % beat;
        // Offsets by half a beat so t wraps to 0 mid-beat, then maps to -1..1; the cursor is
        // centred exactly on the beat.
        float t = (curTime / beat + 0.5f) % 1;
        t = (t * 2) - 1;
        Vector3 pos = cachedTransform.position;
        pos.x = t * sliderWidth;
        cachedTransform.position = pos;
        // Cursor position as a fraction across the zone; 0..1 means inside, which turns it white.
        float curP = (pos.x + zoneWidth / 2) / zoneWidth;
        if (curP >= 0 && curP <= 1) {
            cachedRenderer.color = new Color(1, 1, 1, cachedRenderer.color.a);
        } else {
            cachedRenderer.color = new Color(40 / 255.0f, 5 / 255.0f, 50 / 255.0f, cachedRenderer.color.a);
        }
    }
}
