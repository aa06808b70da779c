/*
 * Places a cursor on a slider from a time value passed in by the caller instead of reading audio.
 * Countdown calls UpdateManual every frame with its own playback time.
 */
using UnityEngine;

public class CursorMovement : MonoBehaviour {
    public AudioSource timeSource;
    public float beat;
    Transform cachedTransform;
    public GameObject slider;
    public GameObject zone;
    float zoneWidth;
    float sliderWidth;
    SpriteRenderer cachedRenderer;
    // Use this for initialization
    void Start() {
        cachedTransform = GetComponent<Transform>();
        zoneWidth = zone.GetComponent<SpriteRenderer>().bounds.size.x;
        sliderWidth = slider.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        cachedRenderer = GetComponent<SpriteRenderer>();
        // beat must match Countdown's beat, since both take it from GlobalData.
        beat = GlobalData.beat;
    }

    public void UpdateManual(float time) {
        float curTime = time % beat;
        // At time 0 the value is 0.5, which maps to 0, so the cursor sits centered. A quarter-beat
        // later it is 0.75, which maps to 0.5, halfway to the right end, since sliderWidth is half
        // the slider's width.
        float t = (curTime / beat + 0.5f) % 1;
        t = (t * 2) - 1;
        Vector3 pos = cachedTransform.position;
        pos.x = t * sliderWidth;
        cachedTransform.position = pos;
        float curP = (pos.x + zoneWidth / 2) / zoneWidth;
        // The cursor is white when its x falls inside the zone and dark purple outside. The alpha
        // is left unchanged.
        if (curP >= 0 && curP <= 1) {
            cachedRenderer.color = new Color(1, 1, 1, cachedRenderer.color.a);
        } else {
            cachedRenderer.color = new Color(40 / 255.0f, 5 / 255.0f, 50 / 255.0f, cachedRenderer.color.a);
        }
    }
}
