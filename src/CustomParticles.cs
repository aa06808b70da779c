/*
 * Plays a particle burst that restarts with each call to Reset. Countdown calls it on every beat.
 * LateUpdate rebuilds all particles each frame as orbitCount rings of countInOrbit particles. The
 * rings expand over about one beat, stay fully visible until one beat and then fade, with their
 * angles set by a random seed. An optional child target pulses and is hidden two beats after a
 * reset.
 */
using UnityEngine;

public class CustomParticles : MonoBehaviour {
    const float RATIO = 0.7299f;
    const float BASE_SCALE = 0.7f;
    const float SCALE_VARIETY = 0.7f;
    const float PI2 = 2 * Mathf.PI;

    ParticleSystem system;
    ParticleSystem.Particle[] particles;

    private bool updated;

    float time;
    float beat;
    float seed;
    public float density;
    public float scale;
    public int countInOrbit;
    public bool longer;

    GameObject target;
    public GameObject targetPrefab;
    FadeAway[] rends;
    Vector3 targetScale;

    public bool auto;
    public bool targetOn = true;
    public bool godColors;

    int orbitCount;

    public Color[] colors;

    static Color[] rhinoColors3 = {
        new Color(0, 185 / 255f, 255 / 255f),
        new Color(0, 1, 91 / 255f),
        new Color(144 / 255f, 0, 1),
    };

    static Color[] bearColors3 = {
        new Color(1, 135 / 255f, 0),
        new Color(1, 0, 110 / 255f),
        new Color(1, 212 / 255f, 0),
    };

    static Color[] bullColors3 = {
        new Color(1, 0, 66 / 255f),
        new Color(0, 206 / 255f, 229 / 255f),
        new Color(144 / 255f, 0, 1),
    };
    // Use this for initialization
    void Start() {
        // Both counts come from GlobalData, so the buffer size follows the current effect
        // settings.
        countInOrbit = GlobalData.particleFXCount;

        if (targetPrefab) {
            target = Instantiate(targetPrefab);
            target.transform.parent = gameObject.transform;
            target.transform.localPosition = new Vector3(0, 0, 0);

            rends = target.GetComponentsInChildren<FadeAway>();
            targetScale = target.transform.localScale;
        }
        updated = false;
        orbitCount = GlobalData.particleFXOrbCount;
        particles = new ParticleSystem.Particle[orbitCount * countInOrbit];
        system = GetComponent<ParticleSystem>();
        // Emit asks for 10 * countInOrbit particles, but SetParticles writes the whole buffer of
        // orbitCount * countInOrbit.
        system.Emit(10 * countInOrbit);
        scale *= 0.4444f;
        beat = GlobalData.beat;
        if (longer) {
            beat *= 2;
        }
        Reset();
        // time set to 10 puts the burst past its end. With a beat under 5 s, alpha is close to 0
        // and the target is hidden on the first LateUpdate. auto calls Reset again so the burst
        // plays right away.
        time = 10;
        if (auto) {
            Reset();
        }

        // The palette for the selected god replaces the inspector colors. For a god without a case
        // here, colors stays as set.
        if (godColors) {
            switch (GlobalData.selectedGod) {
                case GlobalData.Gods.RHINO:
                    colors = rhinoColors3;
                    break;
                case GlobalData.Gods.BEAR:
                    colors = bearColors3;
                    break;
                case GlobalData.Gods.BULL:
                    colors = bullColors3;
                    break;
            }
        }
    }
    /// <summary>
    /// Restarting time replays the expand and fade. A new seed changes the ring angles, the
    /// brightness and the sizes. The target is shown again.
    /// </summary>
    public void Reset() {
        time = 0;
        seed = Random.Range(0f, 1f);
        if (target) {
            target.SetActive(true);
        }
    }

    public void SetColors(Color[] colors) {
        this.colors = colors;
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
        // The target is switched off once two beats have passed since the last Reset.
        if (time > beat * 2 && target) {
            target.SetActive(false);
        }
        float curM = time / beat;
        // For the first beat alpha is clamped at 1, then it halves about every 1/6 beat. At curM =
        // 2 it is 1/64.
        float alpha = Mathf.Clamp(Mathf.Pow(2, -6 * (curM - 1)), 0, 1);
        // The rings expand from 0. For example, curM = 0.5 gives 0.875 of full radius.
        float f2 = 1 - Mathf.Pow(2, -6 * (curM)); // for growth sizes
        float angle = (PI2 / countInOrbit) * (f2) * 0 + seed * 0.2f;
        float pangle = seed * Mathf.PI / 2;
        Vector2 tempP = new Vector2(0, -150) * f2;
        float tempScale = BASE_SCALE * scale;
        float tempScaleR = 1.5f - 1.2f * Mathf.Pow(2, -6 * curM);
        tempScaleR *= scale / 0.4444f;

        for (int j = 0; j < orbitCount; j++) {
            angle += seed * 6;
            float mangle = angle % PI2;
            // A step near a full turn would stack the whole orbit on one point, so it is nudged by
            // 0.2.
            if (mangle < 0.04f || mangle > (PI2 - 0.04f)) {
                angle += 0.2f;
            }
            Vector2 tempV = RotatePoint(tempP, pangle + angle);
            for (int i = 0; i < countInOrbit; i++) {
                Vector2 v = tempV / 100; // for scaling
                v.y *= -RATIO; // for fit
                // Colors cycle through the palette. The brightness is 0.6 plus the fraction of i *
                // angle, and alpha is the shared fade.
                Color c = colors[i % colors.Length] * (1 + ((i * angle) % 1) - 0.4f);
                c.a = alpha;
                // The size runs from 0.3 to 1.0 times tempScale.
                float size = tempScale * ((i * angle % SCALE_VARIETY) + 1f - SCALE_VARIETY);
                particles[j * countInOrbit + i].size = size;
                particles[j * countInOrbit + i].color = c;
                particles[j * countInOrbit + i].position = new Vector3(v.x, v.y, 0);
                tempV = RotatePoint(tempV, angle);
            }
            // Each outer ring is larger by a factor of 1 + 0.25 * density and has particles 15%
            // bigger.
            tempP *= 1 + 0.25f * density;
            tempScale *= 1.15f;
        }
        // targetOn can keep the target from being faded and scaled while the target itself still
        // exists. Its scale goes from 0.3x to 1.5x of the inspector scale.
        if (target && targetOn) {
            for (int i = 0; i < rends.Length; i++) {
                rends[i].SetColor(alpha);
            }
            target.transform.localScale = targetScale * tempScaleR;
        }
        system.SetParticles(particles, particles.Length);
    }
}
