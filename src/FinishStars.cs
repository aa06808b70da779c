/*
 * Runs the end-of-level screen: it shows as many of five star objects as GlobalData.stars, picks
 * the character picture, and plays a sequence timed from Start. A shatter effect eases out over
 * the first 0.8 seconds, then the rate and share buttons pop in at 4, 4.15 and 4.3 seconds, each
 * with a sound, and pulse to the beat. After 3 seconds a touch in the upper-left corner opens a
 * web address, one in the upper-right captures the screen for sharing, and any other touch loads
 * the credits scene.
 */
using UnityEngine;
using System.Collections;

public class FinishStars : MonoBehaviour
{
    public GameObject[] stars;
    public GameObject picture;
    public GameObject rateBG;
    public GameObject rateBG2;
    public GameObject rateText;
    public GameObject rateFistBG;
    public GameObject rateFist;
    public GameObject shareBG;
    public GameObject shareBG2;
    public GameObject shareText;
    /// <summary>
    /// Beat length in seconds from GlobalData, used as the period of the button pulse.
    /// </summary>
    float beat;
    float time;

    AudioSource audio;
    effects effect;
	
    /// <summary>
    /// Each flag lets its pop-in sound play once, on the first frame past its threshold.
    /// </summary>
    bool hoBG;
    bool hoFist;
    bool hoText;
    bool share;

    void Start()
    {
        effect = Camera.main.GetComponent<effects>();
        Camera.main.GetComponent<Shake>().ShakeCamera(0.8f, 100, 120, false);
        audio = GetComponent<AudioSource>();

        int st = GlobalData.stars;
        beat = GlobalData.beat;
        // Reads indices 0 to 4, so stars needs at least five entries; a count of 3 shows indices 0
        // to 2.
        for (int i = 0; i < 5; i++)
        {
            if (i < st)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
        time = 0;

        // Any other god value leaves the picture's sprite unchanged.
        switch (GlobalData.selectedGod)
        {
            case GlobalData.Gods.RHINO:
                picture.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["rhino_over"];
                break;

            case GlobalData.Gods.BEAR:
                picture.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["bear_over"];
                break;

            case GlobalData.Gods.BULL:
                picture.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["bull_over"];
                break;
        }

        hoBG = false;
        hoText = false;
        hoFist = false;
    }

    void Update()
    {
        time += Time.deltaTime;
        
        // Squared ramp, then inverted, takes the shatter from 1 to 0 over 0.8 seconds: at 0.4 s,
        // 0.5 squared is 0.25, giving 0.75.
        float t = (time / 0.8f);
        t *= t;
        t = Mathf.Clamp(t, 0, 1);
        t = 1 - t;

        effect.Shatter(t);

        if (time > 3f)
        {
            // Corners in world units from the orthographic camera: half-height is size, half-width
            // is aspect times size, inset 2 across and 1.4 down.
            float size = Camera.main.orthographicSize;
            float size2 = Camera.main.aspect * size;

            Vector2 pos = new Vector2(-size2 + 2, size - 1.4f);
            Vector2 pos2 = new Vector2(size2 - 2, size - 1.4f);

            bool stayOnScreen = true;

            // With no touch, stayOnScreen stays true, so only a touch outside both corners leaves.
            // Only a touch that has just begun counts, so a held touch acts once.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                if (touchPoint.x < pos.x && touchPoint.y > pos.y)
                { 
                    Application.OpenURL("http://windowsphone.com/s?appid=YOUR_APP_ID");
                    stayOnScreen = true;
                }
                else if (touchPoint.x > pos2.x && touchPoint.y > pos2.y)
                {
                    share = true;
                    stayOnScreen = true;
                    // The share flag tells PostRender that a capture was requested.
                    StartCoroutine("PostRender");
                }
                else
                {
                    stayOnScreen = false;
                }
            }

            if (!stayOnScreen)
            {
                GlobalData.toSelectScreen = true;
                GlobalData.startAtSelect = true;
                Application.LoadLevel("CreditsScreen");
            }

        }

        // Exponential pop: 1.2 * 2^(-60 * (time - 4)) + 1 is 2.2 at 4 s, 1.15 at 4.05 s and about
        // 1.02 at 4.1 s, settling to 1; before the threshold these objects are held at scale 0.
        float scale= 1 * 1.2f * Mathf.Pow(2, -6 * (time - 4f) / 0.1f) + 1;
        float scale2 = 1 * 1.2f * Mathf.Pow(2, -6 * (time - 4.3f) / 0.1f) + 1;
        float scale3 = 1 * 1.2f * Mathf.Pow(2, -6 * (time - 4.15f) / 0.1f) + 1;

        // Beat pulse: at each beat start s is 1.02 and s2 is 1.1; halfway through the beat the
        // factor is 2^-3, so s is 1.0025 and s2 1.0125.
        float s = 1 * 0.02f * Mathf.Pow(2, -6 * (time % beat) / beat) + 1;
        float s2 = 1 * 0.1f * Mathf.Pow(2, -6 * (time % beat) / beat) + 1;
        
        // Below each threshold the objects stay at scale 0, hidden until they pop in.
        if (time > 4f)
        {
            rateBG.transform.localScale = new Vector3(s * scale, s * scale, s * scale);
            shareBG.transform.localScale = new Vector3(s * scale, s * scale, s * scale);

            if (!hoBG)
            {
                hoBG = true;
                if (!GlobalData.isMuted)
                {
                    // Stop before Play restarts the sound from the beginning even if the previous
                    // pop is still playing.
                    audio.Stop();
                    audio.Play();
                }
            }
        }
        else
        {
            rateBG.transform.localScale = new Vector3(0, 0, 0);
            shareBG.transform.localScale = new Vector3(0, 0, 0);
        }

        if (time > 4.15f)
        {
            rateFist.transform.localScale = new Vector3(s2 * scale3, s2 * scale3, s2 * scale3);
            rateFistBG.transform.localScale = new Vector3(s2 * scale3, s2 * scale3, s2 * scale3);

            rateBG2.transform.localScale = new Vector3(s * scale3, s * scale3, s * scale3);
            shareBG2.transform.localScale = new Vector3(s * scale3, s * scale3, s * scale3);

            if (!hoFist)
            {
                hoFist = true;
                if (!GlobalData.isMuted)
                {
                    audio.Stop();
                    audio.Play();
                }
            }
        }
        else
        {
            rateFist.transform.localScale = new Vector3(0, 0, 0);
            rateFistBG.transform.localScale = new Vector3(0, 0, 0);

            rateBG2.transform.localScale = new Vector3(0, 0, 0);
            shareBG2.transform.localScale = new Vector3(0, 0, 0);
        }

        if (time > 4.3f)
        {
            rateText.transform.localScale = new Vector3(s * scale2, s * scale2, s * scale2);
            shareText.transform.localScale = new Vector3(s * scale2, s * scale2, s * scale2);

            if (!hoText)
            {
                hoText = true;
                if (!GlobalData.isMuted)
                {
                    audio.Stop();
                    audio.Play();
                }
            }
        }
        else
        {
            rateText.transform.localScale = new Vector3(0, 0, 0);
            shareText.transform.localScale = new Vector3(0, 0, 0);
        }
    }

    private IEnumerator PostRender()
    {
        // Waiting for the end of the frame lets ReadPixels read the fully rendered screen.
        yield return new WaitForEndOfFrame();

        if (share)
        {
            // Whole-screen RGB24 texture without mipmaps; Apply commits the read pixels before the
            // texture goes to the share call.
            Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            image.Apply();

            string rhino = "I just finished the first Party Gods level as Rhino Jr. Let’s get this party started! #partygods ";
            string bear = "I just danced through Robearspierre rave in Party Gods game. Best. Party. Ever! #partygods ";
            string bull = "I finally conquered Party Gods game as Bulldimir. I am now worthy of the title \"Party God\". #partygods ";

            // Each god gets its own message with a platform hashtag appended; any other value
            // starts no share.
            switch (GlobalData.selectedGod)
            {
                case GlobalData.Gods.RHINO:
                    AndroidSocialGate.StartShareIntent("Share your progress!", rhino + "#androidgame", image, "");
                    break;

                case GlobalData.Gods.BEAR:
                    AndroidSocialGate.StartShareIntent("Share your progress!", bear + "#androidgame", image, "");
                    break;

                case GlobalData.Gods.BULL:
                    AndroidSocialGate.StartShareIntent("Share your progress!", bull + "#androidgame", image, "");
                    break;
            }

            // The texture is destroyed once the share call returns, and share is cleared to end
            // this request.
            Destroy(image);

            share = false;
        }
    }
}
