/*
 * Runs one rhythm level. At start it lays out a timed queue of bunnies, one per beat of the loaded
 * song. Each frame it advances a song clock, judges touches against the beat, and lets each
 * started bunny update its jump with the touches that landed. A touch off the beat shows a marker,
 * shakes the camera, counts a wrong click and locks out input until an allowed beat; an on-beat
 * touch places one of two particle bursts and is passed to the bunnies. A bunny that reports a
 * death kills the god; once no bunnies remain, the stars are saved to PlayerPrefs and the finish
 * object is shown. StartLoading must run before ActivateScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BunnySpawner : MonoBehaviour {
    
    public uint maxCount;
    /// <summary>
    /// When set, Start leaves out some bunnies at random: never two in a row and never among the
    /// first three.
    /// </summary>
    public bool missing;
    public AudioSource audio;
    public GameObject finnish;
    public GameObject bunnyPrefab;
    public float beat;
    /// <summary>
    /// Song clock in seconds, used by every per-frame check; Update resyncs it from the audio
    /// position and otherwise advances it by frame time.
    /// </summary>
    private float time;
    /// <summary>
    /// Clip length in seconds, left at 0 when there is no clip.
    /// </summary>
    private float realDuration;
    public GameObject percentage;
    public GameObject GOPercentage;
    private Percentage GOPercentageS;
    public GameObject offbeat;
    private GameObject[] fxParticles;
    /// <summary>
    /// Next of the two particle slots to use; reset to 0 once more than 0.15 s have passed since
    /// the last on-beat touch.
    /// </summary>
    private int fxPointer;
    public CursorMovement cursor;
    public Dance dance;
	
	/// <summary>
	/// Song time of the last on-beat touch.
	/// </summary>
	private float latestTouch;
    
    private static Color[] rhinoColors1 = { new Color(0.0f, 0.7254902f, 1.0f) };
    private static Color[] rhinoColors2 = { new Color(0.0f, 0.7254902f, 1.0f), new Color(0.0f, 1, 0.3568627f) };
    private static Color[] rhinoColors3 = { new Color(0.0f, 0.7254902f, 1.0f), new Color(0.0f, 1, 0.3568627f), new Color(0.5647059f, 0.0f, 1) };
    
    /// <summary>
    /// Per god, the particle color sets for song parts 0, 1 and 2; set n holds n+1 colors, and
    /// UpdateColors picks the set by currentPart.
    /// </summary>
    private static Color[][] rhinoColors = { rhinoColors1, rhinoColors2, rhinoColors3 };
    
    private static Color[] bearColors1 = { new Color(1, 0.5294118f, 0.0f) };
    private static Color[] bearColors2 = { new Color(1, 0.5294118f, 0.0f), new Color(1, 0.0f, 0.4313726f) };
    private static Color[] bearColors3 = { new Color(1, 0.5294118f, 0.0f), new Color(1, 0.0f, 0.4313726f), new Color(1, 0.8313726f, 0.0f) };
    
    private static Color[][] bearColors = { bearColors1, bearColors2, bearColors3 };
    
    private static Color[] bullColors1 = { new Color(1, 0.0f, 0.2588235f) };
    private static Color[] bullColors2 = { new Color(1, 0.0f, 0.2588235f), new Color(0.0f, 0.8078431f, 0.8980392f) };
    private static Color[] bullColors3 = { new Color(1, 0.0f, 0.2588235f), new Color(0.0f, 0.8078431f, 0.8980392f), new Color(0.5647059f, 0.0f, 1) };
    
    private static Color[][] bullColors = { bullColors1, bullColors2, bullColors3 };
    
	/// <summary>
	/// Seconds per audio sample, so timeSamples * freq is the playback position in seconds.
	/// </summary>
	private float freq;
	private float wiggleSpace;
    
    /// <summary>
    /// Two reused miss markers, shown in turn so a new miss does not move the one just shown.
    /// </summary>
    private GameObject[] offBeatObjects;
    private int offBeatCounter;
    
    /// <summary>
    /// Misses in this level; each one costs a star in FinishUpdate.
    /// </summary>
    private uint wrongClicks;
    private Bunnies bunz;
    public bool randomSpawn = true;
    public uint spawnEach = 1;
    
    private MissFrame cameraMiss;
    private Shake cameraShake;
    
    /// <summary>
    /// Bunnies still in play. Update ends the level when this reaches 0, so it counts only bunnies
    /// that were actually spawned, not skipped ones.
    /// </summary>
    private uint bunnyCount;
    private bool loaded;
    private float screenWidth;
    
    private Vector2 lastTouchPosition;
    private float screenHeight;
    /// <summary>
    /// Positions of this frame's on-beat touches; only the first realTouches entries are valid, and
    /// the guard in Update keeps that count at two or fewer.
    /// </summary>
    private Vector3[] touches;
    private CustomParticles[] fxParticlesControl;
    public GameObject FXParticles;
    
    /// <summary>
    /// Song part from 0 to 2, raised by UpdateFXParticles every 20 seconds; it indexes the color
    /// sets.
    /// </summary>
    private int currentPart;
    private double startTime;
	public AudioSource[] hitEffect;
    public AudioClip[] hitEffects;
    /// <summary>
    /// Set when currentPart rises; the new colors are applied at the next on-beat touch, not at
    /// once.
    /// </summary>
    private bool partUpdate;
    private Percentage percentageS;
    /// <summary>
    /// Song time before which any touch counts as off-beat; set after each miss.
    /// </summary>
    private float nextPermittedBeat;
    private GameObject effectObject;
    private AsyncOperation async;
    private List<BunnyJump> bunnies = new List<BunnyJump>();
    private effects effect;
    private Pause pause;
    private GodDeath god;
    private bool started;
    [System.Serializable]
    public class SpriteList{
        public Sprite[] sprites;
    }

    /// <summary>
    /// Adds to time the largest whole multiple of half a beat that does not exceed it; the uint
    /// cast truncates. Example: time 1.96 and beat 0.48 give 1.96 / 0.24 = 8.17, truncated to 8, so
    /// the result is 1.96 + 8 * 0.24 = 3.88.
    /// </summary>
    private float GetJumpTimeFromLinearTime(float time, float beat)
    {
        return time + ((uint)(time / (beat/2)))*(beat/2);
    }

    /// <summary>
    /// Picks the song before Start plays it: GlobalData.song if set, otherwise a bundled resource.
    /// </summary>
    void Awake()
    {
        audio.clip = GlobalData.song;
        if (audio.clip == null)
        {
            audio.clip = Resources.Load<AudioClip>("Songs/125_4");
        }
    }

    // Use this for initialization
    void Start () {
        
        Application.targetFrameRate = 60; //not really relevant.. we aren't applying weird execution time stuff
        
        loaded = false;
        offBeatObjects = new GameObject[2];
        offBeatObjects[0]=(GameObject)Instantiate(offbeat); offBeatObjects[0].SetActive(false);
        offBeatObjects[1]=(GameObject)Instantiate(offbeat); offBeatObjects[1].SetActive(false);
        offBeatCounter = 0;
        nextPermittedBeat = 0;
        GlobalData.GOButtonsReady = false;
        touches = new Vector3[2];
        // Visible world height and width of the orthographic camera, used later to turn the last
        // touch position into 0–1 screen coordinates for effect.Shock.
        screenHeight = Camera.main.orthographicSize * 2;
        screenWidth = Camera.main.aspect * screenHeight;
        effect = Camera.main.GetComponent<effects>();
        
        cameraMiss = Camera.main.GetComponent<MissFrame>();
        cameraShake = Camera.main.GetComponent<Shake>();
        
        latestTouch = 0;
        lastTouchPosition = new Vector2(100, 100);
        fxParticles = new GameObject[2];
        fxParticles[0] = (GameObject) Instantiate(FXParticles);
        fxParticles[1] = (GameObject) Instantiate(FXParticles);
        fxParticlesControl = new CustomParticles[2];
        fxParticlesControl[0] = fxParticles[0].GetComponent<CustomParticles>();
        fxParticlesControl[1] = fxParticles[1].GetComponent<CustomParticles>();
        // Needs fxParticlesControl filled first; applies the single-color set for part 0.
        UpdateColors();
        fxPointer = 0;
        wrongClicks = 0;
		
		beat = GlobalData.beat;
		wiggleSpace = GlobalData.wiggleSpace;
        audio.Play();
        time = 0.0f;
        
        
        
        //1. spawn bunnies at positions
        god = GameObject.Find("God").GetComponent<GodDeath>();
        pause = GameObject.Find("Pause").GetComponent<Pause>();
        
        uint skipBunnyRange = 3;
        float beatCoeff = 1.4f;
        // Used as each bunny's expected lifetime, scaled by beat / 0.48. For beat 0.48 the divisor
        // is 1, so jumpTime is 3.88 (see GetJumpTimeFromLinearTime).
        float jumpTime = GetJumpTimeFromLinearTime(1.4f * beatCoeff, beat) / (0.48f / beat);
        realDuration = 0;
        
        if (audio.clip)
        {
            realDuration = audio.clip.length;
        }
        
        
        if (percentage)
        {
            percentageS = percentage.GetComponent<Percentage>();
            // Time the progress display counts up to: the last whole beat at which a bunny's full
            // lifetime still fits in the clip, plus that lifetime. Example: a 60 s clip, beat 0.48
            // and jumpTime 3.88 give floor(56.12 / 0.48) = 116, so 116 * 0.48 + 3.88 = 59.56.
            percentageS.realDuration = Mathf.Floor((realDuration - jumpTime)/beat) * beat + jumpTime;
        }
        
        if (GOPercentage)
        {
            GOPercentageS = GOPercentage.GetComponent<Percentage>();
            // Same bound as above, for the game-over display.
            GOPercentageS.realDuration = Mathf.Floor((realDuration - jumpTime) / beat) * beat + jumpTime;
        }
        
        // Fixed spawn angles, used only when randomSpawn is off; there are five, indexed by bunny
        // number.
        float[] angles = new float[5] { 1.5707964f, 4.6f, 2.65f, 5.6f, 1.4f };
        if (beat == 0.375f)
        {
            // At this beat a skip has a one-in-five chance per bunny instead of one in three.
            skipBunnyRange = 5;
        }
        
        effectObject = GameObject.Find("Offbeat");
        
        
        GameObject bunzObj = GameObject.Find("Bunnies");
        // Without a Bunnies pool, bunnies are instantiated from bunnyPrefab; with a pool, it must
        // hold an entry for each index b the loop reaches.
        if (bunzObj)
            bunz = bunzObj.GetComponent<Bunnies>();
        
        
        GameObject screen = GameObject.Find("Screen");
        
        bool skipBunny = false;
        int previousGod = 0;
        
        Color[] rhinoBunnyColors = { new Color(0, 1, 0.3568627f), new Color(0, 1, 0.7333333f), new Color(0.5647059f, 0, 1) };
        Color[] bearBunnyColors = { new Color(1f, 0, 0)         , new Color(1, 0.8313726f, 0), new Color(1, 0f,0.4313726f) };
        Color[] bullBunnyColors = { new Color(1, 0, 0.9333334f) , new Color(0f, 0.8078431f, 0.8980392f), new Color(0.5647059f, 0.0f, 1) };
        Color[] colorGodsList = null;
        switch(GlobalData.selectedGod){
            case GlobalData.Gods.RHINO:     colorGodsList = rhinoBunnyColors; break;
            case GlobalData.Gods.BEAR:      colorGodsList = bearBunnyColors;  break;
            case GlobalData.Gods.BULL:      colorGodsList = bullBunnyColors;  break;
        }
        
        for (int b = 0; b < maxCount; b++)
        {
            float bunnyStartTime = 0;
            // A skip needs a 1-in-skipBunnyRange draw, no skip on the previous bunny, and b above
            // 2. The else branch clears the flag, so a skipped slot is followed by a spawned
            // bunny. A skipped slot still uses up its beat, which leaves that beat empty.
            if (missing && Random.Range(0, (int)skipBunnyRange) == 0 && skipBunny == false && b > 2 && bunnyStartTime < 50)
            {
                skipBunny = true;
            }
            else if(skipBunny)
                skipBunny = false;
            
            if (!skipBunny)
            {
                GameObject bunny = null;
                if (bunz)
                {
                    bunny = bunz.bunnies[b];
                    bunny.SetActive(true);
                }
                else
                {
                    bunny = (GameObject)Instantiate(bunnyPrefab);
                    bunny.GetComponent<BunnyJump>().Startingu();
                    bunny.SetActive(true);
                }
                bunny.transform.parent = null;

                
                BunnyJump bunnyJump = bunny.GetComponent<BunnyJump>();
                
                bunnyJump.parentTransform = screen.transform;
                
                // Bunny b starts on beat b; its lifetime ends jumpTime later, which is the time
                // the end-of-song check below uses.
                bunnyJump.startTime = (b * beat);
                bunnyStartTime = (b * beat + jumpTime);
                bunnyJump.expectedBunnyLifetime = jumpTime;
                
                bunnyJump.beat = beat;
                bunnyJump.god = god;
                
				
				// Draws one of three colors until it differs from the previous bunny's.
				// previousGod starts at 0, so the first bunny never gets color 0.
				int godIndex = Random.Range(0, 3);
                while (godIndex == previousGod){
                    godIndex = Random.Range(0, 3);
                }
                previousGod = godIndex;
                bunnyJump.color = colorGodsList[godIndex];
				
                bunnyJump.wiggleSpace = wiggleSpace;
                
                if(!randomSpawn)
                    bunnyJump.angle = angles[b];
                
                //randomly scale bunnies so they don't look like a conga line
                float newScale = Random.Range(0.8f, 1.4f);
                bunny.GetComponent<Transform>().localScale = new Vector3(newScale, newScale, 1);
                
                bunnyJump.Init();
                // Only spawned bunnies are counted and listed, so later removals match this count.
                bunnyCount += 1;
                bunnies.Add(bunnyJump);
            }
            
            // Stops once the next bunny's lifetime would end after the clip, so maxCount is only
            // an upper bound.
            if (bunnyStartTime + beat > realDuration)
            {
                break;
            }
            
        }
        // Relies on audio.clip, which Awake sets.
        freq = 1.0f / audio.clip.frequency;
        startTime = AudioSettings.dspTime;
    }

    /// <summary>
    /// Advances currentPart to floor(time / duration), but never lowers it and never takes it past
    /// 2. With duration 20, parts cover 0–20 s, 20–40 s and 40 s on; for example, time 45 gives
    /// part 2. It only sets partUpdate; the colors change later.
    /// </summary>
    private void UpdateFXParticles(float time, float duration){
        time = Mathf.Clamp(time, 0, 100);
        int part = Mathf.FloorToInt(time / duration);
        if (part > currentPart && part<3)
        {
            currentPart = part;
            partUpdate = true;
        }
    }
    
    /// <summary>
    /// Keeps the best value per key: writes when the key is missing or the stored value is lower,
    /// and leaves equal or higher values alone.
    /// </summary>
    private void UpdateOneProgress(string key, int percentage){
        if (PlayerPrefs.HasKey(key))
        {
            int oldScore = PlayerPrefs.GetInt(key);
            if(oldScore < percentage)
                PlayerPrefs.SetInt(key, percentage);
        }else
            PlayerPrefs.SetInt(key, percentage);
    }
    
    /// <summary>
    /// Five stars minus one per wrong click, floored at 0, so 2 misses give 3 and 7 give 0.
    /// Progress for the selected god is set to 100, and both stored values only ever rise. These
    /// keys are the ones CheckProgress reads.
    /// </summary>
    private void FinishUpdate(int errors){
        int stars = 5 - errors;
        if (stars < 0) stars = 0;
        switch(GlobalData.selectedGod){
            case GlobalData.Gods.RHINO: UpdateOneProgress("90progress", 100); UpdateOneProgress("90stars", stars); break;
            case GlobalData.Gods.BEAR: UpdateOneProgress("125progress", 100); UpdateOneProgress("125stars", stars); break;
            case GlobalData.Gods.BULL: UpdateOneProgress("160progress", 100); UpdateOneProgress("160stars", stars); break;
        }
        GlobalData.stars = stars;
    }
    
    /// <summary>
    /// Sends both particle instances the color set for currentPart, which UpdateFXParticles keeps
    /// within 0–2.
    /// </summary>
    private void UpdateColors(){
        switch(GlobalData.selectedGod){
            case GlobalData.Gods.RHINO: 
                fxParticlesControl[0].SetColors(rhinoColors[currentPart]);
                fxParticlesControl[1].SetColors(rhinoColors[currentPart]);
            break;
            case GlobalData.Gods.BEAR: 
                fxParticlesControl[0].SetColors(bearColors[currentPart]);
                fxParticlesControl[1].SetColors(bearColors[currentPart]);
            break;
            case GlobalData.Gods.BULL: 
                fxParticlesControl[0].SetColors(bullColors[currentPart]);
                fxParticlesControl[1].SetColors(bullColors[currentPart]);
            break;
        }
    }

    /// <summary>
    /// The loaded flag makes repeat calls do nothing, so at most one load coroutine runs.
    /// </summary>
    public void StartLoading()
    {
        if (loaded == false)
        {
            loaded = true;
            StartCoroutine("load");
        }
    }

    /// <summary>
    /// Loads FinishScreen in the background but holds it back from activating until ActivateScene
    /// sets allowSceneActivation.
    /// </summary>
    IEnumerator load()
    {
        async = Application.LoadLevelAsync("FinishScreen");
        async.allowSceneActivation = false;
        yield return async;
    }

    /// <summary>
    /// async is assigned only once StartLoading's coroutine has begun, so StartLoading must be
    /// called first.
    /// </summary>
    public void ActivateScene()
    {
        async.allowSceneActivation = true;
    }
	
	private void Update(){
        if (pause.paused)
        {
            return;
        }
        float timeOfDeath = god.timeOfDeath;
        // After the god dies, the clock runs on frame time alone, and the GO buttons are enabled
        // one second after death.
        if (timeOfDeath > 0)
        {
            time += Time.deltaTime;
            if (time - timeOfDeath > 1f)
            {
                GlobalData.GOButtonsReady = true;
            }
        }
        else
        {
            // Resyncs the clock to the audio playback position, minus inputDelay, on the first
            // frame and after any frame longer than 0.03 s; otherwise it adds frame time.
            if(!started || Time.deltaTime > 0.03f)
            {
                time = (audio.timeSamples * freq) - GlobalData.inputDelay;
                started = true;
            }else
            {
                time += Time.deltaTime;
            }
            
            // Ends the level through god.Kill once the clock is within 0.15 s of the clip's end.
            if (time >= realDuration - 0.15f)
            {
                god.Kill(time, beat);
            }
        }
        
        
        // Position inside the current beat, from 0 up to beat. Example: time 10.1 with beat 0.48
        // gives dist 0.02.
        float dist = time % beat;
        if (time > beat)
        {
            // Shatter pulses with each beat: 1 on the beat, halving every beat/6 seconds down to
            // 1/64 at the beat's end. Before the first beat it decays from 1 by time alone.
            float pow = Mathf.Pow(2, -6 * dist / beat);
            effect.Shatter(pow);
        }else
        {
            float pow = Mathf.Pow(2, -10 * time);
            effect.Shatter(pow);
        }
        
        cursor.UpdateManual(time);
        
        // Splits the song into 20-second parts for the particle colors.
        UpdateFXParticles(time, 20);
        
        int realTouches = 0;
        
        if (Input.touchCount > 0 && timeOfDeath == 0 && !pause.unpauseInputBlock)
        {
            // A touch counts as on-beat only inside BeatMaster's window and after any lockout set
            // by an earlier miss.
            bool onBeat = BeatMaster.IsOnBeat(time, beat, wiggleSpace) && (time > nextPermittedBeat);
            for (int i = 0; i < Input.touchCount; i++)
            {
                // Takes at most two on-beat touches per 0.15 s, one for each particle slot; this
                // also keeps realTouches within the two entries of touches.
                if(fxPointer >= 2 && time - latestTouch <= 0.15f){
                    break;
                }
                
                Touch touch = Input.GetTouch(i);
                
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }

                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
                if (!onBeat)
                {
                    GameObject offBeatSprite = offBeatObjects[offBeatCounter];
                    offBeatSprite.SetActive(true);
                    // Alternates between the two pooled markers.
                    offBeatCounter = (offBeatCounter + 1) % 2;
                    
                    Vector3 position = offBeatSprite.transform.position;
                    position.x = worldPosition.x;
                    position.y = worldPosition.y;
                    offBeatSprite.transform.position = position;
                    
                    cameraShake.ShakeCamera(beat, 100f, 20, false);
                    wrongClicks += 1;

                    // Lockout after a miss. A miss in the first half of a beat reopens input
                    // wiggleSpace before the next beat; a later miss reopens it before the beat
                    // after that. With beat 0.48 and wiggleSpace 0.1: a miss at 10.1 (dist 0.02)
                    // locks until 10.46, just before the beat at 10.56; a miss at 10.4 (dist 0.32)
                    // locks until 10.94, skipping the beat at 10.56.
                    if (dist < beat / 2)
                    {
                        nextPermittedBeat = time + beat - dist - wiggleSpace;
                    }
                    else
                    {
                        nextPermittedBeat = time + beat - dist - wiggleSpace + beat;
                    }
                    
                    if (effectObject!=null && !GlobalData.isMuted)
                    {
                        // Stopping first restarts the miss sound from its beginning on every miss.
                        effectObject.GetComponent<AudioSource>().Stop();
                        effectObject.GetComponent<AudioSource>().Play();
                    }
                }else
                {
                    touches[realTouches++] = worldPosition;

                    // A gap of more than 0.15 s since the last on-beat touch starts the particle
                    // slots again from 0.
                    if (time - latestTouch > 0.15f){
                        fxPointer = 0;
                    }
                    
                    
                    
                    
                    worldPosition.z = 0;
                    fxParticlesControl[fxPointer].Reset();
                    fxParticles[fxPointer++].transform.position = worldPosition;
                    latestTouch = time;
                    lastTouchPosition = worldPosition;
                    
                    // A pending part change is applied here, so the new colors appear on the first
                    // on-beat burst after it.
                    if (partUpdate)
                    {
                        UpdateColors();
                        partUpdate = false;
                    }
                    
                    var rand = Random.Range(0, 4);
                }
            }
        }
        
        dance.UpdateDance(time);
        
        //handle dead bunnies
		
        
        List<BunnyJump> removeCopy = new List<BunnyJump>();
        bool ded = false;
        for (int i = 0; i<bunnies.Count; i++){
            // Skips bunnies whose start time has not come; after death it also skips those that
            // would have started after it.
            if (bunnies[i].startTime > time || (timeOfDeath > 0 && bunnies[i].startTime > timeOfDeath))
                continue;
            
            // UpdateJump gets this frame's on-beat touches and returns true when the bunny is
            // done; it sets ded through the ref. Removal waits until after the loop so the list is
            // not changed while it is being walked.
            if (bunnies[i].UpdateJump(time, ref ded, touches, realTouches, true)){
                removeCopy.Add(bunnies[i]);
            }
        }
        // Hides both miss markers once the god is killed.
        if (ded)
        {
            god.Kill(time, beat);
            offBeatObjects[0].SetActive(false);
            offBeatObjects[1].SetActive(false);
        }
        
        // Passes the time to the game-over display on each frame with at least one removal.
        if (removeCopy.Count > 0 && GOPercentage)
        {
            GOPercentageS.SetFirstKillTime(time);
        }
        
        for (int i = 0; i < removeCopy.Count; i++)
        {
            // Each removed bunny was counted in Start, so the unsigned count stays consistent.
            bunnyCount -= 1;
            bunnies.Remove(removeCopy[i]);
        }
        
		
        // Level complete: pooled bunnies are detached and hidden, the score is saved from
        // wrongClicks, the finish object is shown, and this spawner deactivates itself, so Update
        // stops running.
        if (bunnyCount == 0)
        {
            if (bunz)
            {
                for (int i = 0; i < bunz.bunnies.Length; i++)
                {
                    bunz.bunnies[i].transform.parent = null;
                    bunz.bunnies[i].SetActive(false);
                }
            }

            FinishUpdate((int)wrongClicks);
            
            
            finnish.SetActive(true);
            
            this.gameObject.SetActive(false);
            
			audio.Stop();
        }
        
        // Maps the last touch from world units to 0–1, with y flipped, measured from the world
        // origin; a touch at (0,0) becomes (0.5, 0.5).
        Vector2 normalMousePos = new Vector2(lastTouchPosition.x / screenWidth + 0.5f, -lastTouchPosition.y / screenHeight + 0.5f);
        
        // Beats since the last on-beat touch, driving the shock wave; forced to 0, with particle
        // targets turned off, once the finish object is active.
        float shockTime = (time - latestTouch) / beat;
        if(finnish.activeSelf){
            shockTime = 0;
            fxParticlesControl[0].targetOn = false;
            fxParticlesControl[1].targetOn = false;
        }
        
        effect.Shock(normalMousePos, shockTime, GlobalData.shockMag);
        // After death, an extra shatter starts at 2 and halves every 0.25 s, and a screen-centered
        // shock grows with the beats since death.
        if (timeOfDeath>0)
        {
            float shatterTimeMax = time - timeOfDeath;
            
            effect.Shatter(Mathf.Pow(2, -4 * shatterTimeMax) * 2);
            effect.Shock(new Vector2(0.5f, 0.5f), shatterTimeMax / beat, GlobalData.shockMag);
        }
        
    }
}
