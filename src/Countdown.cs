/*
 * Counts down the song in beats: Awake picks the selected god's clip and particle prefab, Start
 * starts the clip and sets the starting count, and Update turns playback time into the remaining
 * beat count. Each frame it drives the two digit sprites, the whole object's scale, the digits'
 * alpha, the camera shatter effect and the cursor through CursorMovement.UpdateManual. When a new
 * beat begins it resets the particle burst and shakes the camera.
 */
using UnityEngine;

public class Countdown : MonoBehaviour {
    public AudioSource timeSource;
    private float beat;

    private float length;

    public CursorMovement cursor;
    public GameObject num1;
    public GameObject num2;
    public GameObject bearParticles;
    public GameObject bullParticles;
    public GameObject rhinoParticles;
    GlobalData.Gods god;

    public Sprite[] nums;
    SpriteRenderer d1;
    SpriteRenderer d2;

    Transform cTransform;
    Shake shake;
    effects effect;

    GameObject lastParticles;

    GameObject particles;

    int currentCount;

    CustomParticles particlesControl;

    private float freq;
    float time = 0;


    bool started;

    void Awake() {
        GlobalData.tryCount = 0;
        if (GlobalData.isMuted) {
            timeSource.mute = true;
        } else {
            timeSource.mute = false;
        }
        god = GlobalData.selectedGod;
        // Awake fills in the clip and the particles instance, and Start reads both of them. The
        // clip comes from the god's SpriteManager table at index GlobalData.songID.
        switch (god) {
            case GlobalData.Gods.RHINO:
                timeSource.clip = SpriteManager.GetInstance().nabehRhino[GlobalData.songID];
                particles = Instantiate(rhinoParticles);
                break;
            case GlobalData.Gods.BEAR:
                timeSource.clip = SpriteManager.GetInstance().nabehBear[GlobalData.songID];
                particles = Instantiate(bearParticles);
                break;
            case GlobalData.Gods.BULL:
                timeSource.clip = SpriteManager.GetInstance().nabehBull[GlobalData.songID];
                particles = Instantiate(bullParticles);
                break;
        }
    }

    void Start() {
        Application.targetFrameRate = 60;
        shake = Camera.main.GetComponent<Shake>();
        effect = Camera.main.GetComponent<effects>();
        particles.transform.position = new Vector3(0, 0, 0);
        particlesControl = particles.GetComponent<CustomParticles>();
        length = timeSource.clip.length;
        d1 = num1.GetComponent<SpriteRenderer>();
        d2 = num2.GetComponent<SpriteRenderer>();
        cTransform = num1.GetComponent<Transform>();
        beat = GlobalData.beat;
        // The count starts as the number of whole beats in the clip. For example, a 30 s clip at
        // 0.5 s per beat gives 60.
        currentCount = Mathf.FloorToInt(length / beat);
        // This is seconds per sample, so timeSamples * freq is the playback position in seconds.
        // For example, 88200 samples at 44100 Hz is 2 s.
        freq = 1f / timeSource.clip.frequency;
        timeSource.Play();
    }

    void Update() {
        if (!started) {

            // Until the audio position minus the input delay turns positive, time follows the
            // audio. After that it only adds deltaTime, so the count moves smoothly between audio
            // buffer updates.
            time = timeSource.timeSamples * freq - GlobalData.inputDelay;
            if (time > 0) {
                started = true;
            }
        } else {
            time += Time.deltaTime;
        }

        float remain = length - time;
        cursor.UpdateManual(time);
        // This is the number of whole beats still left. For example, with remain 3.2 and beat 0.5
        // it is 6.
        int current = Mathf.FloorToInt(remain / beat);

        // The value drops by one when a beat boundary passes, and that triggers the beat effects
        // once per beat.
        if (current < currentCount) {
            particlesControl.Reset();
            currentCount = current;
            shake.ShakeCamera(0.5f, 100f, 20f, false);
        }

        // It is clamped only for display, after the beat check, so the shown digit never goes
        // below 0.
        if (current < 0) {
            current = 0;
        }
        d1.sprite = nums[current % 10];
        // phase is the time since the last beat boundary, in the range 0 to beat. For example,
        // remain 3.2 and beat 0.5 gives 0.5 - 0.2 = 0.3. The scale starts at 4 on the beat and
        // eases back to 1. Alpha follows a cosine fall from 1.
        float phase = beat - remain % beat;
        float alpha = Mathf.Cos(phase * Mathf.PI / 2);
        float s = 1 + 3.0f * Mathf.Pow(2, -6 * phase);
        transform.localScale = new Vector3(s, s, s);
        // For counts of 10 or more, d2 shows the tens digit and num1 (the ones digit) moves 0.57
        // to the right. For example, 60 shows 6 then 0.
        if (current / 10 > 0) {
            d2.sprite = nums[(current / 10) % 10];
            cTransform.localPosition = new Vector3(0.57f, 0, 0);
        } else {
            d2.sprite = null;
            cTransform.localPosition = new Vector3(0, 0, 0);
        }

        Color temp = d1.color;
        temp.a = alpha;
        d1.color = temp;
        temp = d2.color;
        temp.a = alpha;
        d2.color = temp;
        // The shatter strength starts at 1 on the beat and falls fast, to about 0.001 after one
        // second of phase.
        effect.Shatter(Mathf.Pow(2, -10 * phase));
    }
}
