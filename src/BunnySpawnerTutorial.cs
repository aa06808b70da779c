/*
 * Runs the tutorial level. Start builds five bunnies with fixed angles and start times on a
 * 0.66666 s beat. UpdateBunnies, called with a time supplied from outside, judges touches and
 * advances the bunnies. Unlike the main level, it has no miss lockout or score, and input can be
 * switched off through inputEnabled; misses still spawn a marker, shake the camera and play the
 * miss sound. Finished bunnies are counted in deadBunnies, and a death sets the god's tutorial
 * flag before killing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BunnySpawnerTutorial : MonoBehaviour {
    
    public GameObject bunnyPrefab;
    private Pause pause;
    private GodDeath god;
    private float time;
    private float beat;
    
    /// <summary>
    /// Public count of bunnies whose UpdateJump returned true.
    /// </summary>
    public uint deadBunnies;
    private List<BunnyJump> bunnies = new List<BunnyJump>();
    
    public GameObject offbeat;
    private GameObject effectObject;
    public AudioSource audio;
    
    public GameObject FXParticles;
    private GameObject[] fxParticles;
    private int fxPointer;
    private CustomParticles[] fxParticlesControl;
    
    private Vector3[] touches;
    public Dance dance;
    
    private float latestTouch;
    public bool inputEnabled;
    
    
    private MissFrame cameraMiss;
    private Shake cameraShake;
    
    private float GetJumpTimeFromLinearTime(float time, float beat)
    {
        return time + ((uint)(time / (beat/2)))*(beat/2);
    }
    
    // Use this for initialization
    void Start () {
        effectObject = GameObject.Find("Offbeat");
        fxParticles = new GameObject[2];
        fxParticles[0] = (GameObject) GameObject.Instantiate(FXParticles);
        fxParticles[1] = (GameObject) GameObject.Instantiate(FXParticles);
        fxParticlesControl = new CustomParticles[2];
        fxParticlesControl[0] = fxParticles[0].GetComponent<CustomParticles>();
        fxParticlesControl[1] = fxParticles[1].GetComponent<CustomParticles>();
        
        touches = new Vector3[2];
        
        deadBunnies = 0;
        fxPointer = 0;
        latestTouch = 0;
        
        time = 0.0f;
        
        //1. spawn bunnies at positions
        god = GameObject.Find("God").GetComponent<GodDeath>();
        pause = GameObject.Find("Pause").GetComponent<Pause>();
        
        float beatCoeff = 1.4f;
        beat = 0.66666f;
        // Unlike the main level, jumpTime is not scaled by beat: 1.96 / 0.33333 truncates to 5,
        // giving 1.96 + 5 * 0.33333, about 3.627.
        float jumpTime = GetJumpTimeFromLinearTime(1.4f * beatCoeff, beat);
        int previousGod = 0;
        Color[] colorGodsList = { new Color(0, 1, 0.2313726f), new Color(0, 1, 0.7333333f), new Color(0.3803921f, 0, 1) };//colors are used for the first 5 bunnies
        float[] angles = new float[5] { 1.5707964f, 4.6f, 2.65f, 5.6f, 1.4f };

        for (int b = 0; b < 5; b++)
        {
            GameObject bunny = (GameObject)Instantiate(bunnyPrefab);
            BunnyJump bunnyJump = bunny.GetComponent<BunnyJump>();
            // The first bunny starts one beat in; later ones come two beats apart, with four beats
            // between the first and second: about 0.67, 3.33, 4.67, 6.00 and 7.33 s.
            bunnyJump.startTime = (2*b * beat) + 0.666666f + ((b == 0)? 0:1.33332f);
            bunnyJump.expectedBunnyLifetime = jumpTime;
            
            bunnyJump.beat = beat;
            bunnyJump.god = god;
            
            bunnyJump.angle = angles[b];
			
            bunnyJump.wiggleSpace = 0.1f;
            bunnyJump.velocityMod = false;
            
            int godIndex = Random.Range(0, 3);
            // Redraws until the color differs from both the previous bunny's and
            // GlobalData.godIndex. When those two differ only one color is left; for example,
            // godIndex 1 makes the colors alternate 2, 0, 2, 0, 2.
            while (godIndex == previousGod || godIndex == GlobalData.godIndex){
                godIndex = Random.Range(0, 3);
            }
            previousGod = godIndex;
            bunnyJump.color = colorGodsList[godIndex];
            
            bunnyJump.Startingu();
            bunnyJump.Init();
            
            bunnies.Add(bunnyJump);        
        }
        
        cameraMiss = Camera.main.GetComponent<MissFrame>();
        cameraShake = Camera.main.GetComponent<Shake>();
    }
    
    /// <summary>
    /// If the supplied time moves backwards, latestTouch is pulled back with it so the 0.15 s touch
    /// windows still work.
    /// </summary>
    public void UpdateBunnies(float time){
        if (pause.paused)
        {
            return;
        }
        int realTouches = 0;
        if (time < latestTouch){
            latestTouch = time;
        }
        
		dance.UpdateDance(time);
 
        if (inputEnabled)
        {
            if (Input.touchCount > 0 && god.timeOfDeath == 0 && !pause.unpauseInputBlock)
            {
                // Uses a fixed 0.1 s window and no lockout after misses.
                bool onBeat = BeatMaster.IsOnBeat(time, beat, 0.1f);
                for (int i = 0; i < Input.touchCount; i++)
                {

                    Touch touch = Input.GetTouch(i);
                    if (touch.phase != TouchPhase.Began)
                    {
                        continue;
                    }

                    Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
                    if (!onBeat)
                    {
                        // A new marker is instantiated for each miss rather than taken from a
                        // pool.
                        GameObject offBeatSprite = (GameObject)Instantiate(offbeat);

                        Vector3 position = offBeatSprite.transform.position;
                        position.x = worldPosition.x;
                        position.y = worldPosition.y;
                        offBeatSprite.transform.position = position;

                        cameraShake.ShakeCamera(beat, 100f, 20, false);
                        
                        if (effectObject != null && !GlobalData.isMuted)
                        {
                            effectObject.GetComponent<AudioSource>().Stop();
                            effectObject.GetComponent<AudioSource>().Play();
                        }
                    }
                    else if (fxPointer < 2 || time - latestTouch > 0.15f)
                    {
                        touches[realTouches++] = worldPosition;

                        if (time - latestTouch > 0.15f)
                        {
                            fxPointer = 0;
                        }

                        cameraMiss.Miss(4, false);

                        worldPosition.z = 0;
                        fxParticlesControl[fxPointer].Reset();
                        fxParticles[fxPointer++].transform.position = worldPosition;
                        latestTouch = time;
                    }
                }
            }
        }
        
        List<BunnyJump> removeCopy = new List<BunnyJump>();
        bool ded = false;
        for (uint i = 0; i < bunnies.Count; i++)
        {
            // Every bunny is updated on each call, whatever its start time. Bunnies receive input
            // only when it is enabled and not blocked after unpausing.
            if (bunnies[(int)i].UpdateJump(time, ref ded, touches, realTouches, !pause.unpauseInputBlock && inputEnabled))
            {
                deadBunnies++;
                removeCopy.Add(bunnies[(int)i]);
            }
        }

        if (ded)
        {
            god.tutorial = true;
            god.Kill(time, beat);
        }
        for (uint i = 0; i < removeCopy.Count; i++)
        {
            bunnies.Remove(removeCopy[(int)i]);
        }
    }
}
