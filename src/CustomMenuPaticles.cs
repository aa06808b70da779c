/*
 * Animates a menu particle ring system. Start sets up the particle buffer, an optional child
 * target and a screen anchor. LateUpdate then places every particle by hand each frame. It uses 10
 * orbits of countInOrbit particles. The orbits spread out once over the first beat and rotate a
 * step on every beat. Alpha is faded by distance, by an optional rect and by fadeRect. The child
 * target's scale pulses with each beat.
 */
using UnityEngine;

public class CustomMenuPaticles : MonoBehaviour {
    const float RATIO = 0.7299f;
    const float BASE_SCALE = 0.7f;
    const float SCALE_VARIETY = 0.7f;
    const float PI2 = 2 * Mathf.PI;
    ParticleSystem system;
    ParticleSystem.Particle[] particles;
    public Vector2 screenPosition;
    Vector2 position;
    public Vector2 globalOffset = new Vector2(0, 0);

    public float fade = 1;

    public float angleSpeed = 1.0f;
    public bool worldPos;
    public bool rightBottom;
    public Vector2 fadeRect;

    public Rect rect;

    public float time;
    float beat;
    float seed;
    public float density;
    public float scale;
    public int countInOrbit;

    public bool autoColors;

    GameObject target;
    public GameObject targetPrefab;
    FadeAway[] rends;
    Vector3 targetScale;

    public Color[] colors;
    // Use this for initialization
    void Start() {
        if (targetPrefab) {
            target = Instantiate(targetPrefab);
            target.transform.parent = gameObject.transform;
            target.transform.localPosition = new Vector3(0, 0, 0);

            rends = target.GetComponentsInChildren<FadeAway>();
            targetScale = target.transform.localScale;
        }
        if (autoColors) {
            colors = GlobalData.godColors;
        }
        // The buffer holds 10 orbits of countInOrbit particles each. It is filled in orbit-major
        // order, as j * countInOrbit + i.
        particles = new ParticleSystem.Particle[countInOrbit * 10];
        system = GetComponent<ParticleSystem>();
        system.Emit(10 * countInOrbit);
        time = 0;
        // One cycle lasts two GlobalData beats, and the seed is fixed, so the pattern is the same
        // every run.
        beat = GlobalData.beat * 2;
        seed = 0.123f;
        scale *= 0.4444f;

        // screenPosition is an offset from the top-left corner of the orthographic view around the
        // origin, or from the bottom-right corner when rightBottom is set. For example, size 5,
        // aspect 16/9 and offset (1,1) give (-7.89, 4). worldPos uses screenPosition as is.
        float height = Camera.main.orthographicSize;
        float hOffset = height;
        float wOffset = height * Camera.main.aspect;
        if (rightBottom) {
            position = new Vector2(wOffset - screenPosition.x, -hOffset + screenPosition.y);
        } else {
            position = new Vector2(-wOffset + screenPosition.x, hOffset - screenPosition.y);
        }
        if (worldPos) {
            position = screenPosition;
        }
    }

    Vector2 RotatePoint(Vector2 v, float angle) {
        Vector2 res;
        res.x = Mathf.Cos(angle) * v.x - Mathf.Sin(angle) * v.y;
        res.y = Mathf.Cos(angle) * v.y + Mathf.Sin(angle) * v.x;
        return res;
    }

    void LateUpdate() {
        int count = system.GetParticles(particles);

        time += Time.deltaTime;

        // Time wraps after 100 cycles, and the floor term in pangle then starts again from zero.
        time = time%(100f * beat);

        float curM = (time % beat) / beat;
        float alpha = 1;

        // This rises from 0 to almost 1 over the first cycle after start, then stays there because
        // of the clamp. The orbits expand once.
        float f2 = 1 - Mathf.Pow(2, -6 * Mathf.Clamp(time / beat, 0, 1)); // for growth sizes
        float angle = (PI2 / countInOrbit) * (f2) * 0 + seed * 0.2f;
        // The ring turns by angleSpeed per cycle, easing in within each cycle. It is offset by the
        // seed.
        float pangle = seed * Mathf.PI / 2 + (1 - Mathf.Pow(2, -6 * curM)) * angleSpeed + Mathf.Floor(time / beat) * angleSpeed;
        Vector2 tempP = new Vector2(0, -150) * f2;
        float tempScale = BASE_SCALE * scale;
        float tempScaleR = 1.5f - 1.2f * Mathf.Pow(2, -6 * curM);
        tempScaleR *= scale / 0.4444f;

        for (int j = 0; j < 10; j++) {
            angle += seed * 6;
            float mangle = angle % PI2;
            // An angle step close to a full turn would put every particle of the orbit in the same
            // spot, so the step is nudged by 0.2.
            if (mangle < 0.04f || mangle > (PI2 - 0.04f)) {
                angle += 0.2f;
            }
            Vector2 tempV = RotatePoint(tempP, pangle + angle);
            for (int i = 0; i < countInOrbit; i++) {
                Vector2 v = tempV / 100; // for scaling
                float dist = v.magnitude;
                // The distance fade is 1 up to radius 5.5 and falls linearly to 0 at 7.5.
                dist = 1 - Mathf.Clamp((dist - 5.5f) / 2, 0, 1);
                v.y *= -RATIO; // for fit
                v = v + position;
                float rectEf = 1;
                // When a rect is set, particles fade from 0 at rect.position up to full once
                // either axis reaches the rect's width or height away.
                if (rect.width > 0 && rect.height > 0) {
                    Vector2 vv = v - rect.position;
                    vv.x = Mathf.Abs(vv.x);
                    vv.y = Mathf.Abs(vv.y);
                    rectEf = Mathf.Clamp(Mathf.Max(vv.x / rect.width, vv.y / rect.height), 0, 1);
                }
                v += globalOffset;
                float positionX = Mathf.Abs(v.x);
                float positionY = Mathf.Abs(v.y);
                // The same ramp is measured from the origin after globalOffset and scaled by
                // fadeRect. Its square is used in the alpha.
                float fadeEf = Mathf.Clamp(Mathf.Max(positionX / fadeRect.x, positionY / fadeRect.y), 0, 1);
                // The palette is cycled by index. The brightness factor is 0.6 plus the fractional
                // part of i * angle.
                Color c = colors[i % colors.Length] * (1 + ((i * angle) % 1) - 0.4f);
                c.a = alpha * fadeEf * fadeEf * dist * rectEf * fade;
                // The size is 0.3 to 1.0 times tempScale, varied by index.
                float size = tempScale * ((i * angle % SCALE_VARIETY) + 1f - SCALE_VARIETY);
                particles[j * countInOrbit + i].size = size;
                particles[j * countInOrbit + i].color = c;
                particles[j * countInOrbit + i].position = new Vector3(v.x, v.y, 0);
                tempV = RotatePoint(tempV, angle);
            }
            // Each outer orbit is wider by a factor of 1 + 0.25 * density and has particles 15%
            // larger.
            tempP *= 1 + 0.25f * density;
            tempScale *= 1.15f;
        }
        if (target) {
            for (int i = 0; i < rends.Length; i++) {
                rends[i].SetColor(alpha);
            }
            // The target grows from 0.3x to 1.5x over each cycle. scale / 0.4444 undoes the factor
            // applied in Start. alpha stays 1 here.
            target.transform.localScale = targetScale * tempScaleR;
        }
        system.SetParticles(particles, particles.Length);
    }
}
