/*
 * Toggles muting of the time audio source, saves the state in PlayerPrefs under "muted" and
 * mirrors it in GlobalData.isMuted. While unmuted, it animates the sound sprite frames. Awake
 * restores the saved state and starts playback, muted or not, before Start loads the sprites from
 * SpriteManager.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour {
    public AudioSource timeSource;

    public GameObject muteWarning;
    
    private Sprite[] sound;
    private Sprite mutedSprite;
    private SpriteRenderer cRenderer;
    private float time;
    private bool isMuted;
    
    void Awake()
    {
        time = 0;

        isMuted = false;

        if (PlayerPrefs.HasKey("muted"))
        {
            isMuted = PlayerPrefs.GetInt("muted") > 0 ? true : false;
        }
        GlobalData.isMuted = isMuted;
        timeSource.mute = isMuted;
        timeSource.Play();
    }

    // Use this for initialization
    void Start()
    {
        cRenderer = GetComponent<SpriteRenderer>();
        sound = SpriteManager.GetInstance().spritesArrays["sound"];
        mutedSprite = SpriteManager.GetInstance().sprites["mute"];
        // Update shows the sound frames only when not muted, so a saved mute shows its icon here.
        if (isMuted)
            cRenderer.sprite = mutedSprite;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (!isMuted)
        {
            // The frames cycle once every 0.666 s. Example: with 4 frames, each lasts 0.1665 s, so
            // time 0.5 gives index 3.
            int index = (int)(time / (0.666f / sound.Length));
            index %= sound.Length;
            cRenderer.sprite = sound[index];
        } 
    }

    void OnMouseDown()
    {
        if (GlobalData.inputDisabled) return;

        if (isMuted)
        {
            // No sprite change is needed here, because Update resumes the sound frames on the next
            // frame.
            timeSource.mute = false;
            isMuted = false;
            PlayerPrefs.SetInt("muted", 0);
        }
        else
        {
            // Muting also spawns the warning object and disables input; this method does not clear
            // that flag.
            Instantiate(muteWarning);
            timeSource.mute = true;
            cRenderer.sprite = mutedSprite;
            isMuted = true;
            PlayerPrefs.SetInt("muted", 1);

            GlobalData.inputDisabled = true;
        }
        GlobalData.isMuted = isMuted;
    }

}
