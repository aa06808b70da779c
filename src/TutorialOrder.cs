/*
 * Drives a scripted tutorial on a beat clock of 0.6666 seconds, keeping its own time that is fed
 * each frame to the controller audio, the bunny spawner and the cursor. On the first Update, time
 * is seeded from the song's sample position minus GlobalData.inputDelay. After that it grows by
 * frame time, except while a caption waits for a click or a rewind runs. A state machine shows
 * captioned pauses, then waits for one and then five dead bunnies, and after two seconds leaves
 * the scene. When GodDeath records a death, time runs backward at double speed until four beats
 * before the death point.
 */
using UnityEngine;

public class TutorialOrder : MonoBehaviour {

    /// <summary>
    /// Added to godDeath.timeOfDeath in both the rewind trigger and the rewind end point, so both
    /// are measured from the same shifted moment.
    /// </summary>
    const float endOffset = 0.10909092f;
	public GameObject firstUI;
    public float firstTime;
    public GameObject secondUI;
    public float secondTime;
    public GameObject thirdUI;
    public GameObject fourthUI;
    public GameObject nowStopThem;
    public GameObject goParty;
    public GameObject againObject;
    /// <summary>
    /// Tutorial clock in seconds, apart from source.time; it stops while pausing and runs backward
    /// while rewinding.
    /// </summary>
    float time;
    Dance dance;
    GodDeath godDeath;

    public AudioSource source;
    public AudioSource controller;

    public GameObject pauseObject;
    ManualPause pause;

    public AudioSource rewindSource;

    public GameObject spawner;
    BunnySpawnerTutorial spawn;

    public AudioSource beatAudio;

    ParticleSystem particleS;
    TutorialToMenu tutToMenu;

    /// <summary>
    /// States advance strictly in the declared order; each change happens only in the Update
    /// switch.
    /// </summary>
    enum State
    {
        THIS_IS_YOU,
        THIS_IS_BUNNY,
        SEE_WHAT,
        DO_THIS,
        KILL_ONE,
        KILL_ALL,
        ENDING
    }

    State state;

    bool pausing;
    bool rewind;

    public CursorMovement cursor;

    float endingTimer;

    float songLength;

    /// <summary>
    /// Seconds per sample, so timeSamples * freq converts a sample index to seconds; at 44100 Hz,
    /// 88200 samples gives 2 seconds.
    /// </summary>
    float freq;

    void Awake()
    {
        // Runs before Start; only the song is muted here, and the other sources are instead
        // skipped by GlobalData.isMuted checks when they would play.
        if (GlobalData.isMuted)
        {
            source.mute = true;
        }
        else
        {
            source.mute = false;
        }
    }

	// Use this for initialization
	void Start () 
    {
        Application.targetFrameRate = 60;
        godDeath = GetComponent<GodDeath>();
        dance = GetComponent<Dance>();
        time = 0f;
		firstUI.SetActive (false);
        secondUI.SetActive(false);
        thirdUI.SetActive(false);
        fourthUI.SetActive(false);
        nowStopThem.SetActive(false);
        goParty.SetActive(false);

        pause = pauseObject.GetComponent<ManualPause>();
        pausing = false;

        state = State.THIS_IS_YOU;
        rewind = false;

        spawn = spawner.GetComponent<BunnySpawnerTutorial>();
        spawn.inputEnabled = false;

        endingTimer = 0f;

        dance.movable = false;

        songLength = source.clip.length;

        tutToMenu = GetComponent<TutorialToMenu>();

        // Start needs source.clip to be assigned, because its length and frequency are read here.
        freq = 1f / source.clip.frequency;
	}

    /// <summary>
    /// Moves time forward, never back, so that its phase within a 0.6666 s beat matches the delayed
    /// song's phase. For example, a song phase of 0.2 and a time phase of 0.5 add 0.2 + 0.1666 =
    /// 0.3666, which lands at phase 0.2 of the next beat. Equal phases take the else branch and add
    /// a full beat.
    /// </summary>
    void SynchTimes()
    {
        float input = source.time - GlobalData.inputDelay;

        float songPhase = input % 0.6666f;
        float timePhase = time % 0.6666f;

        if (songPhase > timePhase)
        {
            time += songPhase - timePhase;
        }
        else
        {
            time += songPhase + (0.6666f - timePhase);
        }
    }

    /// <summary>
    /// Song position kept during a rewind; it shrinks at the same double speed so the song resumes
    /// at the matching point.
    /// </summary>
    float rewindTime;

    int lastBeat;

    bool started = false;

	void Update () 
    {
        // The first frame seeds time from the song's sample position instead of adding deltaTime.
        if (started)
        {
            if (!rewind && !pausing)
            {
                time += Time.deltaTime;
            }
        }
        else
        {
            time = (source.timeSamples * freq) - GlobalData.inputDelay;
            started = true;
        }
        if (rewind)
        {
            time -= Time.deltaTime * 2.0f;
            rewindTime -= Time.deltaTime * 2.0f;
            // Replays the death particles to the elapsed time since death, so they run backward
            // along with the clock.
            particleS.Simulate(time - godDeath.timeOfDeath);
            if (time <= godDeath.timeOfDeath)
            {
                godDeath.UnKillVisual();
            }
            // The rewind ends four beats (4 x 0.6666) before the shifted death point.
            if (time <= godDeath.timeOfDeath + endOffset - 2.6664f)
            {
                // Snaps back any overshoot: if the end point is 10.0 and time reached 9.97,
                // moveTime is 0.03 and it is added to both time and rewindTime.
                float moveTime = godDeath.timeOfDeath + endOffset - 2.6664f - time;

                time += moveTime;
                rewindTime += moveTime;
                
                godDeath.UnKill();
                GameObject.Destroy(godDeath.deathPart);
                rewind = false;
                rewindSource.Stop();
                // SEE_WHAT has no time trigger in the switch, so the end of a rewind is what sets
                // pausing there and shows its caption.
                if (state == State.SEE_WHAT)
                {
                    pausing = true;
                    thirdUI.SetActive(true);
                    pause.Pause();
                }
                // The song was paused whether or not it is muted, so it is unpaused the same way.
                source.UnPause();
                source.time = rewindTime;
            }
        }
        // Starts the rewind once time is more than one beat past the death point, unless one is
        // already running. The song pauses and its position is kept in rewindTime.
        if (!rewind && godDeath.timeOfDeath > 0 && (time - godDeath.timeOfDeath - endOffset) > 0.6666f)
        {
            float songTime = time - godDeath.timeOfDeath - endOffset - 0.6666f;
            
            // Fetched here because the rewind branch above uses particleS starting on the next
            // frame.
            particleS = godDeath.deathPart.GetComponent<ParticleSystem>();
            rewind = true;
            source.Pause();
            if (!GlobalData.isMuted)
            {
                rewindSource.Play();
            }
            // Read after Pause, so it holds the song position at the moment of death.
            rewindTime = source.time;
            // Outside SEE_WHAT, each death spawns another againObject at the origin.
            if (state != State.SEE_WHAT)
            {
                GameObject again = (GameObject)Instantiate(againObject);
                again.transform.position = new Vector3(0,0,0);
            }
            
        }

        // Beats come from the song position, not from time, so no ticks play while the song is
        // paused for a rewind. After the song jumps back, lastBeat is reset this frame, and ticks
        // resume at the next beat boundary.
        int curBeat = (int)Mathf.Floor(source.time / 0.6666f);

        if (curBeat > lastBeat)
        {
            if (!GlobalData.isMuted)
            {
                beatAudio.Stop();
                beatAudio.Play();
            }
        }
        lastBeat = curBeat;

        // Scrubs the controller audio to the tutorial clock every frame, so it follows pauses and
        // rewinds.
        controller.time = time;

        spawn.UpdateBunnies(time);

        cursor.UpdateManual(time);

        switch (state)
        {
            case State.THIS_IS_YOU:
                // Time is frozen once pausing is set, so this fires and calls Pause again on every
                // frame until the click.
                if (time >= firstTime)
                {
                    pausing = true;
                    firstUI.SetActive(true);
                    pause.Pause();
                }
                // A click counts only while the caption is waiting, because pausing must be true.
                if (Input.GetMouseButtonDown(0) && pausing)
                {
                    pausing = false;
                    firstUI.GetComponent<FadeOut>().Fade();
                    pause.UnPause();
                    state = State.THIS_IS_BUNNY;
                    SynchTimes();
                }
                break;
            case State.THIS_IS_BUNNY:
                if (time >= secondTime)
                {
                    pausing = true;
                    secondUI.SetActive(true);
                    pause.Pause();
                }
                if (Input.GetMouseButtonDown(0) && pausing)
                {
                    pausing = false;
                    secondUI.GetComponent<FadeOut>().Fade();
                    pause.UnPause();
                    state = State.SEE_WHAT;
                    SynchTimes();
                }
                break;
            case State.SEE_WHAT:
                // pausing stays true here, so the next click is accepted by DO_THIS, which resumes
                // play and enables input.
                if (Input.GetMouseButtonDown(0) && pausing)
                {
                    thirdUI.GetComponent<FadeOut>().Fade();
                    fourthUI.SetActive(true);
                    state = State.DO_THIS;
                }
                break;
            case State.DO_THIS:
                if (Input.GetMouseButtonDown(0) && pausing)
                {
                    pausing = false;
                    fourthUI.GetComponent<FadeOut>().Fade();
                    pause.UnPause();
                    state = State.KILL_ONE;
                    SynchTimes();

                    spawn.inputEnabled = true;
                    dance.movable = true;
                }
                break;
            case State.KILL_ONE:
                // The counts must match exactly: one kill shows nowStopThem, and five kills finish
                // the tutorial.
                if (spawn.deadBunnies == 1)
                {
                    nowStopThem.SetActive(true);
                    state = State.KILL_ALL;
                }
                break;
            case State.KILL_ALL:
                if (spawn.deadBunnies == 5)
                {
                    goParty.SetActive(true);
                    state = State.ENDING;

                    // Marks the tutorial as played in PlayerPrefs as soon as the fifth kill
                    // registers.
                    PlayerPrefs.SetInt("tutorialPlayed", 1);
                }
                break;
            case State.ENDING:
                // Past 2 seconds this runs every frame; repeated Transition calls do nothing while
                // a transition is in progress, because it only restarts when t is exactly 1.
                endingTimer += Time.deltaTime;
                if (endingTimer > 2.0f)
                {
                    if (GlobalData.tutorialFromSelect)
                    {
                        GlobalData.tutorialFromSelect = false;
                        Application.LoadLevel("InterScreen");
                    }
                    else
                    {
                        tutToMenu.Transition();
                    }
                }
                break;
        }
	}
}
