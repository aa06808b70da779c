using UnityEngine;

public class CursorTestMusic : MonoBehaviour {
    public AudioSource timeSource;
    public float beat;
    Transform cachedTransform;
    public GameObject slider;
    public GameObject zone;
    float zoneWidth;
    float sliderWidth;
    SpriteRenderer cachedRenderer;

    private float freq;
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
        // Uses the audio clock alone, so the cursor steps whenever the audio buffer position
        // updates rather than every frame.
        float time = timeSource.timeSamples * freq;
        float curTime = time % beat;
        // Maps beat phase to -1..1 with the beat landing at the centre.
        float t = (curTime / beat + 0.5f) % 1;
        t = (t * 2) - 1;
        Vector3 pos = cachedTransform.position;
        pos.x = t * sliderWidth;
        cachedTransform.position = pos;
        // Fraction across the zone; 0..1 is inside and turns the cursor white.
        float curP = (pos.x + zoneWidth / 2) / zoneWidth;
        if (curP >= 0 && curP <= 1) {
            cachedRenderer.color = new Color(1, 1, 1, cachedRenderer.color.a);
        } else {
            cachedRenderer.color = new Color(40 / 255.0f, 5 / 255.0f, 50 / 255.0f, cachedRenderer.color.a);
        }
    }
}
