/*
 * Sets up the god selection screen from saved PlayerPrefs progress and plays any pending unlock.
 * Start reads each song's best progress and stars and treats a god as unlocked once the previous
 * song reached 60. A god that is unlocked but not yet shown as such stays drawn locked, and an
 * unlocking flag is raised in GlobalData. Update, while the select screen is active, counts up to
 * 4 s; at 2 s it swaps the locked object for the unlocked one, adds a ScaleIn, shakes the camera,
 * stores the unlock and fades a shatter effect. The badge or call-to-action buttons appear only
 * when all three songs are at 100.
 */
using UnityEngine;

public class CheckProgress : MonoBehaviour {

    public GameObject lockedBear;
    public GameObject unlockedBear;
    public GameObject unlockedRhino;
    public GameObject lockedBull;
    public GameObject unlockedBull;
    private effects effect;
    public GameObject badgeButton;
    public GameObject ctaButton;
    public GameObject ctaBG;
    private float time;
    private Shake cameraShake;
    private bool unlockingProcess;

    // Use this for initialization
    void Start ()
    {
        time = 0;
        effect = Camera.main.GetComponent<effects>();
        // The unlockedBear and unlockedBull keys record that an unlock has already been shown; the
        // progress values below decide whether one is earned.
        if (PlayerPrefs.HasKey("unlockedBear"))
        {
            GlobalData.alreadyUnlockedBear = true;
        }else
        {
            GlobalData.alreadyUnlockedBear = false;
        }
        
        if (PlayerPrefs.HasKey("unlockedBull"))
        {
            GlobalData.alreadyUnlockedBull = true;
        }else
        {
            GlobalData.alreadyUnlockedBull = false;
        }
        
        GlobalData.unlockingBear = false;
        GlobalData.unlockingBull = false;
        SetDigits[] digitsRhino = unlockedRhino.GetComponentsInChildren<SetDigits>();
        SetDigits[] digitsBear = unlockedBear.GetComponentsInChildren<SetDigits>();
        SetDigits[] digitsBull = unlockedBull.GetComponentsInChildren<SetDigits>();
        
        SetStars[] starsRhino = unlockedRhino.GetComponentsInChildren<SetStars>();
        SetStars[] starsBear = unlockedBear.GetComponentsInChildren<SetStars>();
        SetStars[] starsBull = unlockedBull.GetComponentsInChildren<SetStars>();
        
        bool unlockedBearL = false;
        bool unlockedBullL = false;
        
        int rhinoProg = 0;
        int bearProg = 0;
        int bullProg = 0;
        
        int rhinoStar = 0;
        int bearStar = 0;
        int bullStar = 0;
        
        
        // Missing keys leave progress and stars at 0. The 90, 125 and 160 keys are the ones the
        // level's FinishUpdate writes for rhino, bear and bull.
        if (PlayerPrefs.HasKey("90stars"))
            rhinoStar = PlayerPrefs.GetInt("90stars");
        
        if (PlayerPrefs.HasKey("125stars"))
            bearStar = PlayerPrefs.GetInt("125stars");
        
        if (PlayerPrefs.HasKey("160stars"))
            bullStar = PlayerPrefs.GetInt("160stars");
            
        if (PlayerPrefs.HasKey("90progress"))
        {
            int value = PlayerPrefs.GetInt("90progress");
            // Rhino progress of 60 or more unlocks the bear; if that unlock has not been shown
            // yet, the bear stays drawn locked until Update animates it at 2 s.
            if (value >= 60)
            {
                unlockedBearL = true;
                if (!GlobalData.alreadyUnlockedBear)
                {
                    GlobalData.unlockingBear = true;
                    lockedBear.SetActive(true);
                    unlockedBear.SetActive(false);
                }else
                {
                    lockedBear.SetActive(false);
                    unlockedBear.SetActive(true);
                }
            }else
            {
                lockedBear.SetActive(true);
                unlockedBear.SetActive(false);
            }
            rhinoProg = value;
        }else
        {
            lockedBear.SetActive(true);
            unlockedBear.SetActive(false);
        }
            
        if (PlayerPrefs.HasKey("125progress"))
        {
            int value = PlayerPrefs.GetInt("125progress");
            // Same rule for the bull, based on bear progress.
            if (value >= 60)
            {
                unlockedBullL = true;
                if (!GlobalData.alreadyUnlockedBull)
                {
                    GlobalData.unlockingBull = true;
                    lockedBull.SetActive(true);
                    unlockedBull.SetActive(false);
                }else
                {
                    lockedBull.SetActive(false);
                    unlockedBull.SetActive(true);
                }
            }else
            {
                lockedBull.SetActive(true);
                unlockedBull.SetActive(false);
            }
            bearProg = value;
        }else
        {
            lockedBull.SetActive(true);
            unlockedBull.SetActive(false);
        }
            
        if (PlayerPrefs.HasKey("160progress"))
        {
            int value = PlayerPrefs.GetInt("160progress");
            bullProg = value;
        }
        
        // Only the first SetDigits and SetStars under each object are used. Bear and bull values
        // are filled only when unlocked, including an unlock still waiting to animate.
        digitsRhino[0].SetNumber(rhinoProg);
        starsRhino[0].SetStarsActive(rhinoStar);
        
        if (unlockedBearL)
        {
            digitsBear[0].SetNumber(bearProg);
            starsBear[0].SetStarsActive(bearStar);
        }
        
        if (unlockedBullL)
        {
            digitsBull[0].SetNumber(bullProg);
            starsBull[0].SetStarsActive(bullStar);
        }
        
        cameraShake = Camera.main.GetComponent<Shake>();
        
        // When all three songs are at 100, shows the call-to-action until ctaShown is stored and
        // the badge button after that; otherwise it shows neither.
        if (unlockedBearL && unlockedBullL && rhinoProg == 100 && bearProg == 100 && bullProg == 100)
        {
            if (PlayerPrefs.HasKey("ctaShown"))
            {
                badgeButton.SetActive(true);
                ctaButton.SetActive(false);
                ctaBG.SetActive(false);
            }else
            {
                badgeButton.SetActive(false);
                ctaButton.SetActive(true);
                ctaBG.SetActive(true);
            }
        }
        else
        {
            badgeButton.SetActive(false);
            ctaButton.SetActive(false);
            ctaBG.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Runs only during the first 4 s the select screen is active. time is not reset here, so
        // leaving the screen pauses the count.
        if (time < 4 && GlobalData.isSelectScreenActive)
        {
            time += Time.deltaTime;

            // The unlocking flags are cleared at once, so each unlock runs only on the first frame
            // past 2 s; the stored key keeps it from running again on later visits.
            if (time >= 2.0f)
            {
                if (GlobalData.unlockingBear)
                {
                    unlockingProcess = true;
                    GlobalData.alreadyUnlockedBear = true;
                    GlobalData.unlockingBear = false;
                    
                    lockedBear.SetActive(false);
                    unlockedBear.SetActive(true);
                    cameraShake.ShakeCamera(1, 50f, 50, false);

                    ScaleIn scaleInComponent = unlockedBear.AddComponent<ScaleIn>();
                    scaleInComponent.speed = 2.0f;
                    scaleInComponent.accel =  1.0f;
                    scaleInComponent.magnitude = 1.0f;
                    
                    PlayerPrefs.SetInt("unlockedBear", 1);
                }
                
                if (GlobalData.unlockingBull)
                {
                    unlockingProcess = true;
                    GlobalData.alreadyUnlockedBull = true;
                    GlobalData.unlockingBull = false;

                    lockedBull.SetActive(false);
                    unlockedBull.SetActive(true);
                    
                    ScaleIn scaleInComponent = unlockedBull.AddComponent<ScaleIn>();
                    scaleInComponent.speed = 2.0f;
                    scaleInComponent.accel = 1.0f;
                    scaleInComponent.magnitude = 1.0f;

                    cameraShake.ShakeCamera(1, 50f, 50, false);

                    PlayerPrefs.SetInt("unlockedBull", 1);
                }
                
                if (unlockingProcess)
                {
                    // Shatter fades out over 0.48 s after the 2 s mark: ((time - 2) / 0.48)
                    // squared, clamped, inverted and halved. Example: time 2.24 gives 0.25, so
                    // 0.75 * 0.5 = 0.375; from 2.48 on the value is 0.
                    float tt = (time - 2) / 0.48f;
                    tt *= tt;
                    tt = Mathf.Clamp(tt, 0, 1);
                    tt = 1 - tt;
                    effect.Shatter(tt*0.5f);
                }
            }
        }
	
	}
}
