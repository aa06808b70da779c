/*
 * Enlarges this sprite as the cursor passes across it, and can recolor it with
 * GlobalData.mainColor at start.
 */
using UnityEngine;

public class CursorScaling : MonoBehaviour {
    public bool autoColor = true;
    public GameObject cursor;
    Transform cursorTransform;
    Transform cachedTransform;
    SpriteRenderer cachedRenderer;
    Vector3 startScale;
    float width;
    void Start() {
        cursorTransform = cursor.GetComponent<Transform>();
        cachedTransform = GetComponent<Transform>();
        startScale = cachedTransform.localScale;
        cachedRenderer = GetComponent<SpriteRenderer>();
        width = cachedRenderer.bounds.size.x;
        if (autoColor) {
            cachedRenderer.color = GlobalData.mainColor;
        }
    }

    // Update is called once per frame
    void Update() {
        // t is the cursor's x normalized over this sprite's width, centered at x = 0.
        float t = ((cursorTransform.position.x + width / 2) / width);
        Vector3 s = cachedTransform.localScale;
        s.x = startScale.x;
        s.y = startScale.y;
        // Inside the sprite, the scale boost is 1 + 0.8 * 2^(-6t). That gives about 1.8x at the
        // left edge and 1.1x at the center. Outside, the start scale is restored.
        if (t > 0 && t <= 1) {
            float growth = Mathf.Pow(2, -6 * t);
            s.x *= 1 + 0.8f * growth;
            s.y *= 1 + 0.8f * growth;
        }
        cachedTransform.localScale = s;
    }
}
