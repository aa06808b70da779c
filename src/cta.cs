/*
 * Shows a call-to-action overlay that turns off the bio buttons, locked-item effects, badge button
 * and back button until it is clicked. A click turns them back on, plays a sound, stores ctaShown
 * in PlayerPrefs and starts a 0.3-second close. During the close the background fades and the
 * overlay and text shrink on an eased curve. At the end the overlay and background are
 * deactivated, another sound plays and the camera shakes.
 */
using UnityEngine;

public class cta : MonoBehaviour {

    public SpriteRenderer bg;
    Color bgCol;

    public AudioSource audioPlay;
    AudioSource ho;

    public GameObject badgeButton;
    public GameObject badgeText;
    public SelectToMenu backButton;

    Transform textT;

    public GameObject[] turnOffsBio;
    public GameObject[] turnOffsLocked;

    bool shown = true;
    /// <summary>
    /// Close countdown in seconds; it runs only after a click sets shown to false.
    /// </summary>
    float t = 0.3f;

    Shake camShake;

	void Start () 
    {
        ho = GetComponent<AudioSource>();
        camShake = Camera.main.GetComponent<Shake>();
        bgCol = bg.color;

        for (int i = 0; i < turnOffsBio.Length; i++)
        {
            turnOffsBio[i].GetComponent<SelectToBio>().SetActive(false);
        }

        for (int i = 0; i < turnOffsLocked.Length; i++)
        {
            turnOffsLocked[i].GetComponent<LockedEffect>().SetActive(false);
        }

        badgeButton.SetActive(false);
        backButton.SetActive(false);

        textT = badgeText.transform;
        badgeText.SetActive(true);
	}

    float EaseInOutCubicParameter(float t)
    {
        t = Mathf.Clamp(t, 0, 1);

        if (t < 0.5)
        {
            return 4 * t * t * t;
        }

        t = Mathf.Abs(t - 1);

        return 1 - 4 * t * t * t;
    }
	
	void Update () 
    {
        // Stops once t reaches 0, so the end actions run a single time.
        if (!shown && t > 0.0f)
        {
            t -= Time.deltaTime;
            if (t <= 0)
            {
                t = 0;
                // Deactivating this object also stops further Update calls.
                gameObject.SetActive(false);
                bg.gameObject.SetActive(false);

                audioPlay.Play();
                camShake.ShakeCamera(0.6f, 30f, 40f, true);

                badgeText.SetActive(false);
            }
            // Fraction of the close still left: 1 at the click and 0 at the end; background alpha
            // scales by it.
            float per = Mathf.Clamp(t / 0.3f, 0, 1);
            bg.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a * per);


            float param = EaseInOutCubicParameter(per);
            per = 1.0f - per;

            // Badge scale is 5 - 4 x (1 - per)^2: 5 at the click, 4 halfway and 1 at the end.
            per = 4 * per * per;
            per = 4 - per + 1;

            badgeButton.transform.localScale = new Vector3(per, per, per);
            textT.localScale = new Vector3(param, param, param);
            transform.localScale = new Vector3(param, param, param);
        }
	}

    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // Passing true includes inactive children, and the result also holds go's own Transform,
        // so the root is relabelled too.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }
    
    void OnMouseDown()
    {
        // Starts the close countdown in Update, which runs while t is still at its initial 0.3.
        shown = false;
        for (int i = 0; i < turnOffsBio.Length; i++)
        {
            turnOffsBio[i].GetComponent<SelectToBio>().SetActive(true);
        }

        for (int i = 0; i < turnOffsLocked.Length; i++)
        {
            turnOffsLocked[i].GetComponent<LockedEffect>().SetActive(true);
        }

        ho.Play();

        PlayerPrefs.SetInt("ctaShown", 1);
        badgeButton.SetActive(true);
        backButton.SetActive(true);
    }
}
