using UnityEngine;

public class CursorTestWait : MonoBehaviour {
    public AudioSource timeSource;
    public float beat;
    Transform cachedTransform;
    public GameObject slider;
    public GameObject zone;
    float zoneWidth;
    float sliderWidth;
    SpriteRenderer cachedRenderer;

    private float freq;
    private float time = 0;
    // Use this for initialization
    void Start() {
        cachedTransform = GetComponent<Transform>();
        zoneWidth = zone.GetComponent<SpriteRenderer>().bounds.size.x;
        sliderWidth = slider.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        cachedRenderer = GetComponent<SpriteRenderer>();
        freq = 1f / timeSource.clip.frequency;
    }

    // Update is called once per frame
    void Update() {
        float testTime = timeSource.timeSamples * freq;
        // Waits for the audio position to change: a frame that reads the same position leaves the
        // cursor where it is.
        if (testTime == time){
            return;
        }
        time = testTime;
        float curTime = time % beat;
        // Half-beat offset centres the cursor on the beat; t spans -1..1.
        float t = (curTime / beat + 0.5f) % 1;
        t = (t * 2) - 1;
        Vector3 pos = cachedTransform.position;
        pos.x = t * sliderWidth;
        cachedTransform.position = pos;
        // 0..1 means inside the zone, shown white; otherwise dark.
        float curP = (pos.x + zoneWidth / 2) / zoneWidth;
        if (curP >= 0 && curP <= 1) {
            cachedRenderer.color = new Color(1, 1, 1, cachedRenderer.color.a);
        } else {
            cachedRenderer.color = new Color(40 / 255.0f, 5 / 255.0f, 50 / 255.0f, cachedRenderer.color.a);
        }
    }
}
