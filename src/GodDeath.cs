/*
 * Handles the death of the player's god. Kill hides the god sprite, spawns the death particles for
 * the selected god, stops the music, records the best progress in PlayerPrefs, shows the game-over
 * UI and blocks input. Awake picks the particle prefab from GlobalData.selectedGod before Kill
 * uses it. Start caches the tagged in-game and game-over objects and hides the game-over ones.
 * Update then runs a one-second fade driven by t: it fades the in-game UI out and the game-over UI
 * in once timeOfDeath is set, and at the end deactivates the in-game UI and re-enables input.
 */
using UnityEngine;

public class GodDeath : MonoBehaviour
{
    public GameObject deathParticlesRhino;
    public GameObject deathParticlesBear;
    public GameObject deathParticlesBull;
    private GameObject deathParticles;
    public GameObject GOPercentage;
    private GameObject[] ingameUI;
    private SpriteRenderer[] ingameRends;
    private GameObject[] gameoverUI;
    private SpriteRenderer[] goRends;
    public AudioSource audio;
    private AudioSource gameOverAudio;
    public GameObject bubble;
	/// <summary>
	/// A value above zero marks the god as dead; Update uses it to pick the fade direction, so a
	/// Kill with time 0 would be treated as alive.
	/// </summary>
	public float timeOfDeath;
	/// <summary>
	/// Fade progress from 0 to 1, reset to 0 by Start and by Kill.
	/// </summary>
	private float t;
	private SpriteRenderer cR;
	public bool tutorial;
	private Shake cameraShake;
	private Percentage GOPercentageS;
	public GameObject deathPart;

    private Bunnies bunnies;

    /// <summary>
    /// Stores the percentage only when the key is absent or the new value is higher. Example: with
    /// 40 stored, 35 leaves 40 in place and 55 replaces it.
    /// </summary>
    private void UpdateOneProgress(string key, int percentage)
    {
        if (PlayerPrefs.HasKey(key))
        {
            int oldpercentage = PlayerPrefs.GetInt(key);
            if (oldpercentage < percentage)
            {
                PlayerPrefs.SetInt(key, percentage);
            }
        }
        else
        {
            PlayerPrefs.SetInt(key, percentage);
        }
    }

    private void UpdateProgress(int percentage)
    {
        switch (GlobalData.selectedGod)
        {
            case GlobalData.Gods.RHINO:
                UpdateOneProgress("90progress", percentage);
                break;
            case GlobalData.Gods.BEAR:
                UpdateOneProgress("125progress", percentage);
                break;
            case GlobalData.Gods.BULL:
                UpdateOneProgress("160progress", percentage);
                break;
        }
    }

    /// <summary>
    /// Clearing timeOfDeath makes Update's fade logic treat the god as alive again; UnKillVisual
    /// only shows the sprite and leaves the dead state as it is.
    /// </summary>
    public void UnKill()
    {
        timeOfDeath = 0;
        cR.enabled = true;
    }

    public void UnKillVisual()
    {
        cR.enabled = true;
    }

    public void Kill(float time, float beat)
    {
        //unparent bunnies and disable them
        if (bunnies)
        {
            // Each bunny is detached from its parent before being deactivated.
            for (int i = 0; i < bunnies.bunnies.Length; i++)
            {
                bunnies.bunnies[i].transform.parent = null;
                bunnies.bunnies[i].SetActive(false);
            }
        }

        //make particles
        deathPart = Instantiate(deathParticles) as GameObject;
        deathPart.transform.position = new Vector3(0, 0.5f, 0);

        //hide god
        cR.enabled = false;

        timeOfDeath = time;
        audio.Stop();
        t = 0;


        // Progress is shown and saved only when a GOPercentage object is assigned; both steps use
        // the same death time.
        if (GOPercentage)
        {
            GOPercentageS.SetPercentage(time);
            UpdateProgress(GOPercentageS.GetPercentage(time));
        }

        // Alpha is set to t, which is 0 here, before activation, so the game-over UI appears
        // invisible and Update fades it in.
        for (int i = 0; i < gameoverUI.Length; i++)
        {
            if (goRends[i])
            {
                Color c = goRends[i].color;
                c.a = t;
                goRends[i].color = c;
            }
            gameoverUI[i].SetActive(true);
        }
        // The FadeOutUnmuted components on the in-game UI are turned off while Update fades that
        // UI out.
        for (int i = 0; i < ingameUI.Length; i++)
        {
            FadeOutUnmuted fade = ingameUI[i].GetComponent<FadeOutUnmuted>();
            if (fade)
            {
                fade.enabled = false;
            }
        }

        cameraShake.ShakeCamera(beat, 100, 60);
        // Input stays blocked until Update's fade reaches t == 1.
        GlobalData.inputDisabled = true;

        // The bubble stays visible only on every fifth try (tryCount 5, 10, ...) and is hidden on
        // all others.
        GlobalData.tryCount++;
        if (bubble)
        {
            if (GlobalData.tryCount % 5 != 0)
            {
                bubble.SetActive(false);
            }
        }

        if (!GlobalData.isMuted)
        {
            if (gameOverAudio)
            {
                gameOverAudio.Play();
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        switch (GlobalData.selectedGod){
            case GlobalData.Gods.RHINO:
                deathParticles = deathParticlesRhino;
                break;
            case GlobalData.Gods.BEAR:
                deathParticles = deathParticlesBear;
                break;
            case GlobalData.Gods.BULL:
                deathParticles = deathParticlesBull;
                break;
        }
    }

    void Start()
    {

        GameObject bunnie = GameObject.Find("Bunnies");
        if (bunnie)
        {
            bunnies = bunnie.GetComponent<Bunnies>();
        }

		cameraShake = Camera.main.GetComponent<Shake>();
		cR = GetComponent<SpriteRenderer>();
		timeOfDeath = 0;

		ingameUI = GameObject.FindGameObjectsWithTag("IngameUI");
        ingameRends = new SpriteRenderer[ingameUI.Length];
        for (int i = 0; i < ingameUI.Length; i++)
        {
            ingameRends[i] = ingameUI[i].GetComponent<SpriteRenderer>();
        }

        gameoverUI = GameObject.FindGameObjectsWithTag("GameOverUI");
        goRends = new SpriteRenderer[gameoverUI.Length];
        for (int i = 0; i < gameoverUI.Length; i++)
        {
            goRends[i] = gameoverUI[i].GetComponent<SpriteRenderer>();
            gameoverUI[i].SetActive(false);
        }

        if (GOPercentage)
        {
            GOPercentageS = GOPercentage.GetComponent<Percentage>();
        }

		t = 0;

        // This AudioSource on the same object plays the game-over sound; it is separate from the
        // public audio field that Kill stops.
        gameOverAudio = GetComponent<AudioSource>();

    }


    // Update is called once per frame
    void Update()
    {
        // t advances by frame time and is capped at 1; after that nothing runs until Start or Kill
        // resets t to 0.
        if (t < 1)
        {
            t += Time.deltaTime;
            if (t > 1)
            {
                t = 1;
            }
            // Applies only when the god is dead and the fade has completed.
            if (t == 1 && timeOfDeath > 0)
            {
                for (int i = 0; i < ingameUI.Length; i++)
                {
                    ingameUI[i].SetActive(false);
                }
                GlobalData.inputDisabled = false;
            }
            for (int i = 0; i < ingameUI.Length; i++)
            {
                Color c = ingameRends[i].color;
                if (timeOfDeath > 0)
                {
                    // In-game UI disappears in half a second: at t = 0.25, alpha is 1 - 0.5 = 0.5,
                    // and from t = 0.5 onward it is 0. While alive, alpha instead follows t and
                    // fades in over the first second after Start.
                    c.a = Mathf.Clamp(1 - t / 0.5f, 0.0f, 1.0f);
                }
                else
                {
                    c.a = t;
                }
                ingameRends[i].color = c;
            }

            if (timeOfDeath > 0)
            {
                for (int i = 0; i < gameoverUI.Length; i++)
                {
                    if (goRends[i])
                    {
                        if (timeOfDeath > 0)
                        {
                            Color c = goRends[i].color;
                            c.a = t;
                            goRends[i].color = c;
                        }
                    }
                }
            }
        }
    }
}
