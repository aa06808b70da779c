/*
 * Holds game-wide settings and state in static fields that every scene reads and writes. It also
 * switches the tuning, colors and current song when a god is chosen. SelectGod picks a new random
 * song index that differs from both the current and the previous one, then rewrites the per-god
 * values and, if asked, calls StartLoading. StartLoading runs coroutines on one GlobalData
 * component that is found or created on demand; these unload the previous clip and load the new
 * one asynchronously from Resources under "Songs/". The song field keeps its old clip until the
 * load coroutine assigns the new one.
 */
using UnityEngine;
using System.Collections;

public class GlobalData : MonoBehaviour
{
    /// <summary>
    /// The component that runs the song coroutines. Awake sets it for the first GlobalData, or
    /// GetInstance resolves it on demand.
    /// </summary>
    private static GlobalData instance;
    public static bool isMuted;
    public static bool firstPlay = false;
    public static bool startAtSelect;
    public static bool firstTime = true;
    public static float inputDelay = 0;
    public static float screenScale = 1;
    public static float shockMag = 0.05f;
    public static bool tutorialToMenu = false;
    public static bool toSelectScreen = false;
    public static bool inputDisabled = false;
    public static int particleFXCount = 6;
    public static int particleFXOrbCount = 10;
    public static bool GOButtonsReady = false;
    public static bool tutorialFromSelect = false;

    public static int stars = 0;

    public static int tryCount = 0;

    public static AudioClip song = null;

    public enum Gods { RHINO, BEAR, BULL };

    /// <summary>
    /// SelectGod keeps selectedGod and godIndex in step, with RHINO, BEAR and BULL giving godIndex
    /// 0, 1 and 2.
    /// </summary>
    public static Gods selectedGod = Gods.RHINO;
    public static int godIndex = 0;
    /// <summary>
    /// Read by other scripts as a time span; InitialScale, for example, destroys itself after
    /// 2*beat seconds of elapsed time.
    /// </summary>
    public static float beat = 0.6666f;
    public static float wiggleSpace = 0.1f;

    /// <summary>
    /// These defaults match the RHINO case in SelectGod, so the starting state equals RHINO
    /// selected with no song loaded.
    /// </summary>
    public static Color mainColor = new Color(0.0f, 185 / 255.0f, 1.0f);
    public static Color secondaryColor = new Color(0.0f, 1.0f, 91 / 255.0f);

    public static Color[] godColors = new Color[]{
        new Color(0.0f, 185 / 255.0f, 1.0f),
        new Color(0.0f, 1.0f, 91 / 255.0f),
        new Color(144 / 255.0f, 0.0f, 1.0f)
    };

    /// <summary>
    /// songID indexes the five-entry song arrays and stays in 0..4. lastID is the index before the
    /// current one and is -1 until the first selection.
    /// </summary>
    public static int songID = 0;
    private static int lastID = -1;

    /// <summary>
    /// Each name is a resource path under "Songs/". Every array needs at least five entries because
    /// Random.Range(0, 5) can return any index from 0 to 4.
    /// </summary>
    private static string[] rhinoSongs = new string[]{
        "90_1", "90_2", "90_3", "90_4", "90_5"
    };
    private static string[] bearSongs = new string[]{
        "125_1", "125_2", "125_3", "125_4", "125_5"
    };
    private static string[] bullSongs = new string[]{
        "160_1", "160_2", "160_3", "160_4", "160_5"
    };


    /// <summary>
    /// Holds the clip that the unload coroutine releases; StartLoading fills it just before
    /// starting that coroutine.
    /// </summary>
    private static AudioClip oldSong = null;

    public static bool isSelectScreenActive = false;
    public static bool alreadyUnlockedBear = false;
    public static bool alreadyUnlockedBull = false;

    public static bool unlockingBear = false;
    public static bool unlockingBull = false;

    public static float camSpeed = 1f;

    /// <summary>
    /// Reuses the cached instance; otherwise searches the scene, and if none exists, creates a new
    /// GameObject with the component. When it resolves the instance here, it marks the object
    /// DontDestroyOnLoad so coroutines started on it keep running across scene loads.
    /// </summary>
    private static GlobalData GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(GlobalData)) as GlobalData;

            if (instance == null)
            {

                instance = new GameObject("GlobalData").AddComponent<GlobalData>();
            }

            DontDestroyOnLoad(instance.gameObject);
        }

        return instance;
    }

    /// <summary>
    /// Only the first GlobalData to wake registers itself; later ones leave the cached instance
    /// unchanged.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

	/// <summary>
	/// Releases the clip saved in oldSong and drops the reference, so the next StartLoading can
	/// reuse the field.
	/// </summary>
	private IEnumerator unload()
    {
        Resources.UnloadAsset(oldSong);
        oldSong = null;
        yield return null;
    }

    /// <summary>
    /// An already loaded song moves to oldSong and its unload is started before the new load. Both
    /// coroutines are started by name on the shared instance, and load receives the full resource
    /// path.
    /// </summary>
    private static void StartLoading(string songname)
    {
        if (song)
        {
            oldSong = song;
            GetInstance().StartCoroutine("unload");
        }
        GetInstance().StartCoroutine("load", "Songs/" + songname);
    }

    /// <summary>
    /// Waits 0.2 s, starts an asynchronous Resources load, and yields one frame if the request is
    /// not yet done. It then takes the asset as an AudioClip and calls LoadAudioData so the clip's
    /// sample data gets loaded.
    /// </summary>
    private IEnumerator load(string songname)
    {
        yield return new WaitForSeconds(0.2f);
        ResourceRequest RQ = Resources.LoadAsync(songname);

        if (!RQ.isDone)
        {
            yield return 0;
        }

        song = RQ.asset as AudioClip;
        song.LoadAudioData();
    }

    /// <summary>
    /// Example: with songID 2 and lastID 4, the loop redraws until it gets 0, 1 or 3, after which
    /// lastID becomes 2. On the first call (songID 0, lastID -1) any of 1 to 4 is accepted.
    /// </summary>
    public static void SelectGod(Gods god, bool loadSong = true){
        //choose the new random song
        //so it keeps cycling
        int oldid = songID;
        while (songID == oldid || (lastID >= 0 && lastID == songID))
        {
            songID = Random.Range(0, 5);
        }

        // Set on every selection, whether or not a song is loaded.
        firstPlay = true;
        lastID = oldid;

        selectedGod = god;
        switch (god)
        {
            case Gods.RHINO:
                shockMag = 0.05f;
                beat = 0.6666f;
                mainColor = new Color(0.0f, 185 / 255.0f, 1.0f);
                secondaryColor = new Color(0.0f, 1.0f, 91 / 255.0f);
                godColors = new Color[]{
                    new Color(0.0f, 185 / 255.0f, 1.0f),
                    new Color(0.0f, 1.0f, 91 / 255.0f),
                    new Color(144 / 255.0f, 0.0f, 1.0f)
                };
                // With loadSong false, only the tuning and colors change, and the current song
                // stays in place.
                if (loadSong)
                {
                    StartLoading(rhinoSongs[songID]);
                }
                wiggleSpace = 0.1f;
                godIndex = 0;
                break;
            case Gods.BEAR:
                shockMag = 0.04f;
                beat = 0.48f;
                mainColor = new Color(1.0f, 135 / 255.0f, 0);
                secondaryColor = new Color(1.0f, 0.0f, 110 / 255.0f);
                godColors = new Color[]{
                    new Color(1.0f, 135 / 255.0f, 0),
                    new Color(1.0f, 0.0f, 110 / 255.0f),
                    new Color(1.0f, 212 / 255.0f, 0)
                };
                wiggleSpace = 0.08f;
                if(loadSong)
                {
                    StartLoading(bearSongs[songID]);
                }
                godIndex = 1;
                break;
            case Gods.BULL:
                shockMag = 0.035f;
                beat = 0.375f;
                mainColor = new Color(1.0f, 0.0f, 66 / 255.0f);
                secondaryColor = new Color(144 / 255.0f, 0.0f, 1.0f);
                godColors = new Color[]{
                    new Color(1.0f, 0.0f, 66 / 255.0f),
                    new Color(0.0f, 206 / 255.0f, 229 / 255.0f),
                    new Color(144 / 255.0f, 0.0f, 1.0f)
                };
                if (loadSong)
                {
                    StartLoading(bullSongs[songID]);
                }
                wiggleSpace = 0.069f;
                godIndex = 2;
                break;

        };
    }
}
