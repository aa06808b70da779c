/*
 * Runs a champion biography panel. SetBio picks one of three champions, lifts it onto the NOT
 * layer above a dimming backdrop and points shared "active" fields at that champion's renderers,
 * figure and beat icons; RemoveBio restores selection mode. Update then drives a 0.3-second eased
 * fade from bioTime in either direction, so opening and closing share one set of formulas. Start
 * must run first, because it caches every renderer, collider, selector and tagged icon the other
 * methods use. StartLoading and ActivateScene load the SelectEffectScreen scene in the background
 * and hold it until activation is allowed.
 */
using UnityEngine;
using System.Collections;

public class BioControl : MonoBehaviour {
    /// <summary>
    /// Every SpriteRenderer under this object, which is the panel backdrop. Start hides them, and
    /// Update sets their alpha to 0.9 times f during both fades.
    /// </summary>
    SpriteRenderer[] cR;
    public GameObject rhino;
    public GameObject rhinoName;
    GameObject rhinoFigure;
    Animate[] rhinoAnimate;
    SpriteRenderer[] rhinoNameR;
    SpriteRenderer[] rhinoR;
    BoxCollider2D rhinoCollider;
    public GameObject bearName;
    public GameObject bear;
    GameObject bearFigure;
    Animate[] bearAnimate;
    SpriteRenderer[] bearNameR;
    SpriteRenderer[] bearR;
    BoxCollider2D bearCollider;
    public GameObject bullName;
    public GameObject bull;
    GameObject bullFigure;
    Animate[] bullAnimate;
    SpriteRenderer[] bullNameR;
    SpriteRenderer[] bullR;
    BoxCollider2D bullCollider;
    /// <summary>
    /// The active fields below point at the champion chosen by the last SetBio. They stay set after
    /// RemoveBio, so the closing fade in Update animates the same objects back.
    /// </summary>
    SpriteRenderer[] activeName;
    SpriteRenderer[] activeR;
    /// <summary>
    /// active says whether the panel is open. bioTime runs from 0 to BIO_FADE_DURATION and is the
    /// fade progress in both directions.
    /// </summary>
    bool active = false;
    float bioTime = 0f;
    /// <summary>
    /// refPosition is where the chosen champion moves to when the panel is fully open.
    /// originalPosition is its rest spot, captured in SetBio.
    /// </summary>
    Vector3 refPosition;
    Vector3 originalPosition;
    Transform activeTransform;
    public GameObject backButton;
    SpriteRenderer[] backRends;
    SelectToMenu backScript;
    Sprite bearBio;
    Sprite rhinoBio;
    Sprite bullBio;
    GameObject activeFigure;
    public GameObject bioText;
    SpriteRenderer bioTextR;
    public GameObject playButton;
    SpriteRenderer[] playRends;
    const float BIO_FADE_DURATION = 0.3f;
    GameObject[] activeScalers;
    BeatScaleFree[] activeBeats;
    BeatScaleFree[] activeBeats2;
    Vector3[] activePositions;
    GameObject[] activeScalers2;
    Vector3[] activePositions2;
    AudioSource bioEffect;
    SelectToInter rhinoStoI;
    SelectToInter bearStoI;
    SelectToInter bullStoI;
    SelectToBio rhinoStoB;
    SelectToBio bearStoB;
    SelectToBio bullStoB;
    SelectToInter playInter;

    GameObject[] activeScalersRhinoSlight;
    BeatScaleFree[] activeScalersRhinoSlightB;
    GameObject[] activeScalersRhinoMini;
    BeatScaleFree[] activeScalersRhinoMiniB;

    
    GameObject[] activeScalersBearSlight;
    BeatScaleFree[] activeScalersBearSlightB;
    GameObject[] activeScalersBearMini;
    BeatScaleFree[] activeScalersBearMiniB;

    
    GameObject[] activeScalersBullSlight;
    BeatScaleFree[] activeScalersBullSlightB;
    GameObject[] activeScalersBullMini;
    BeatScaleFree[] activeScalersBullMiniB;

    /// <summary>
    /// Shown while no biography is open; SetBio hides them and RemoveBio shows them again.
    /// </summary>
    public LockedEffect[] lockeds;
	// Use this for initialization
	void Start () {
        // The three biography sprites are looked up by key once; SetBio swaps one of them into
        // bioTextR.
        bearBio = SpriteManager.GetInstance().sprites["bear_bio"];
        rhinoBio = SpriteManager.GetInstance().sprites["rhino_bio"];
        bullBio = SpriteManager.GetInstance().sprites["bull_bio"];
        bioEffect = GetComponent<AudioSource>();
        backScript = backButton.GetComponent<SelectToMenu>();
        backRends = backButton.GetComponentsInChildren<SpriteRenderer>();
        // The panel starts fully transparent, so nothing shows until the opening fade raises
        // alpha.
        cR = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < cR.Length; i++) {
            Color c = cR[i].color;
            c.a = 0;
            cR[i].color = c;
        }
        rhinoR = rhino.GetComponentsInChildren<SpriteRenderer>();
        bearR = bear.GetComponentsInChildren<SpriteRenderer>();
        bullR = bull.GetComponentsInChildren<SpriteRenderer>();
        rhinoNameR = rhinoName.GetComponentsInChildren<SpriteRenderer>();
        bearNameR = bearName.GetComponentsInChildren<SpriteRenderer>();
        bullNameR = bullName.GetComponentsInChildren<SpriteRenderer>();
        rhinoCollider = rhino.GetComponent<BoxCollider2D>();
        bearCollider = bear.GetComponent<BoxCollider2D>();
        bullCollider = bull.GetComponent<BoxCollider2D>();
        // The open position is half a unit left of the rhino's start spot, and whichever champion
        // is chosen slides to this same point.
        refPosition = rhino.transform.localPosition + new Vector3(-0.5f, 0, 0);
        // Figures are found by object name and must exist, or the next line fails. Each needs at
        // least two Animate components, since index 1 is used: the first is enabled at rest and
        // the second while its biography is open.
        rhinoFigure = GameObject.Find("Rhino");
        rhinoAnimate = rhinoFigure.GetComponents<Animate>();
        bearFigure = GameObject.Find("Bear");
        bearAnimate = bearFigure.GetComponents<Animate>();
        bullFigure = GameObject.Find("Bull");
        bullAnimate = bullFigure.GetComponents<Animate>();
        rhinoAnimate[0].enabled = true;
        rhinoAnimate[1].enabled = false;
        bearAnimate[0].enabled = true;
        bearAnimate[1].enabled = false;
        bullAnimate[0].enabled = true;
        bullAnimate[1].enabled = false;
        rhinoStoI = rhino.GetComponent<SelectToInter>();
        bearStoI = bear.GetComponent<SelectToInter>();
        bullStoI = bull.GetComponent<SelectToInter>();
        rhinoStoB = rhino.GetComponent<SelectToBio>();
        bearStoB = bear.GetComponent<SelectToBio>();
        bullStoB = bull.GetComponent<SelectToBio>();
        playInter = playButton.GetComponent<SelectToInter>();
        playRends = playButton.GetComponentsInChildren<SpriteRenderer>();
        bioTextR = bioText.GetComponent<SpriteRenderer>();
        // Each tag gives one champion's icon set. The BeatScaleFree arrays line up by index with
        // their objects, so Update changes an object's base scale and position through the same i.
        activeScalersRhinoSlight = GameObject.FindGameObjectsWithTag("SlightScaleRhino");
        activeScalersRhinoSlightB = new BeatScaleFree[activeScalersRhinoSlight.Length];
        for (int i = 0; i < activeScalersRhinoSlight.Length; i++) {
            activeScalersRhinoSlightB[i] = activeScalersRhinoSlight[i].GetComponent<BeatScaleFree>();
        }
        activeScalersRhinoMini = GameObject.FindGameObjectsWithTag("MiniScaleRhino");
        activeScalersRhinoMiniB = new BeatScaleFree[activeScalersRhinoMini.Length];
        for (int i = 0; i < activeScalersRhinoMini.Length; i++) {
            activeScalersRhinoMiniB[i] = activeScalersRhinoMini[i].GetComponent<BeatScaleFree>();
        }
        activeScalersBearSlight = GameObject.FindGameObjectsWithTag("SlightScaleBear");
        activeScalersBearSlightB = new BeatScaleFree[activeScalersBearSlight.Length];
        for (int i = 0; i < activeScalersBearSlight.Length; i++) {
            activeScalersBearSlightB[i] = activeScalersBearSlight[i].GetComponent<BeatScaleFree>();
        }
        activeScalersBearMini = GameObject.FindGameObjectsWithTag("MiniScaleBear");
        activeScalersBearMiniB = new BeatScaleFree[activeScalersBearMini.Length];
        for (int i = 0; i < activeScalersBearMini.Length; i++) {
            activeScalersBearMiniB[i] = activeScalersBearMini[i].GetComponent<BeatScaleFree>();
        }
        activeScalersBullSlight = GameObject.FindGameObjectsWithTag("SlightScaleBull");
        activeScalersBullSlightB = new BeatScaleFree[activeScalersBullSlight.Length];
        for (int i = 0; i < activeScalersBullSlight.Length; i++) {
            activeScalersBullSlightB[i] = activeScalersBullSlight[i].GetComponent<BeatScaleFree>();
        }
        activeScalersBullMini = GameObject.FindGameObjectsWithTag("MiniScaleBull");
        activeScalersBullMiniB = new BeatScaleFree[activeScalersBullMini.Length];
        for (int i = 0; i < activeScalersBullMini.Length; i++) {
            activeScalersBullMiniB[i] = activeScalersBullMini[i].GetComponent<BeatScaleFree>();
        }
    }

    /// <summary>
    /// StartCoroutine runs load up to its first yield at once, so async is already set when
    /// StartLoading returns and any later call does nothing.
    /// </summary>
    AsyncOperation async = null;
    public void StartLoading() {
        if (async == null) {
            StartCoroutine("load");
        }
    }
    IEnumerator load() {
        async = Application.LoadLevelAsync("SelectEffectScreen");
        // With activation off, the scene loads but is not switched to, and the yield keeps waiting
        // until ActivateScene allows it.
        async.allowSceneActivation = false;
        yield return async;
    }
    /// <summary>
    /// Must follow StartLoading, as async is null before then.
    /// </summary>
    public void ActivateScene() {
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Returns to champion selection. Clearing active makes Update run the closing fade from the
    /// current bioTime, while this method itself only restores colliders, selectors, animations,
    /// layers and the locked markers.
    /// </summary>
    public void RemoveBio() {
		backScript.SetBioMode(false);
        active = false;
        rhinoCollider.enabled = true;
        bearCollider.enabled = true;
        bullCollider.enabled = true;
        rhinoStoI.SetActive(false);
        bullStoI.SetActive(false);
        bearStoI.SetActive(false);
        rhinoStoB.SetActive(true);
        bullStoB.SetActive(true);
        bearStoB.SetActive(true);
        playInter.SetActive(false);
        rhinoAnimate[0].enabled = true;
        rhinoAnimate[1].enabled = false;
        bearAnimate[0].enabled = true;
        bearAnimate[1].enabled = false;
        bullAnimate[0].enabled = true;
        bullAnimate[1].enabled = false;
        SetLayerRecursively(backButton, LayerMask.NameToLayer("Default"));
        SetLayerRecursively(rhino, LayerMask.NameToLayer("Default"));
        SetLayerRecursively(bear, LayerMask.NameToLayer("Default"));
        SetLayerRecursively(bull, LayerMask.NameToLayer("Default"));

        for (int i = 0; i < lockeds.Length; i++) {
            lockeds[i].SetActive(true);
        }
    }

    /// <summary>
    /// Also covers inactive children and go itself, as GetComponentsInChildren includes the root's
    /// own Transform.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// Opens the biography for one champion. The chosen champion goes to the "NOT" layer with
    /// sorting order 11 above the panel, while the others drop to Default and order 0. Their
    /// colliders are disabled so they cannot be picked while the panel is open. While a closing
    /// fade still runs the call is ignored, as the rest positions are not back yet.
    /// </summary>
    public void SetBio(GlobalData.Gods god) {
        if (!active && bioTime > 0) {
            return;
        }
        if (!GlobalData.isMuted) {
            bioEffect.Play();
        }
		backScript.SetBioMode(true);
		// Captured on every open; both fades slide the back button from this point, so closing
		// returns it here.
		backPosition = backButton.transform.localPosition;
        GlobalData.SelectGod(god, false);
        active = true;
        // Restarts the fade from zero, also when a biography is already open and another champion
        // is chosen.
        bioTime = 0;
        // The back button joins the chosen champion on the NOT layer; RemoveBio puts both back on
        // Default.
        SetLayerRecursively(backButton, LayerMask.NameToLayer("NOT"));
        switch (god) {
            case GlobalData.Gods.RHINO:
                SetLayerRecursively(rhino, LayerMask.NameToLayer("NOT"));
                SetLayerRecursively(bear, LayerMask.NameToLayer("Default"));
                SetLayerRecursively(bull, LayerMask.NameToLayer("Default"));

                // Renderers are fetched again so that the array raised to order 11 and handed to
                // activeR covers the champion's current children.
                rhinoR = rhino.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < rhinoR.Length; i++) {
                    rhinoR[i].sortingOrder = 11;
                }
                for (int i = 0; i < bearR.Length; i++) {
                    bearR[i].sortingOrder = 0;
                }
                for (int i = 0; i < bullR.Length; i++) {
                    bullR[i].sortingOrder = 0;
                }
                bearCollider.enabled = false;
                bullCollider.enabled = false;
                activeTransform = rhino.transform;
                activeName = rhinoNameR;
                activeR = rhinoR;
                bioTextR.sprite = rhinoBio;
                rhinoAnimate[0].enabled = false;
                rhinoAnimate[1].enabled = true;
                activeFigure = rhinoFigure;
                // Slight icons get the stronger growth and offset in Update, mini icons the weaker
                // one.
                activeScalers = activeScalersRhinoSlight;
                activeScalers2 = activeScalersRhinoMini;
                activeBeats = activeScalersRhinoSlightB;
                activeBeats2 = activeScalersRhinoMiniB;
                rhinoStoB.SetActive(false);
                rhinoStoI.SetActive(true);
                break;
            case GlobalData.Gods.BEAR:
                SetLayerRecursively(rhino, LayerMask.NameToLayer("Default"));
                SetLayerRecursively(bear, LayerMask.NameToLayer("NOT"));
                SetLayerRecursively(bull, LayerMask.NameToLayer("Default"));

                bearR = bear.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < rhinoR.Length; i++) {
                    rhinoR[i].sortingOrder = 0;
                }
                for (int i = 0; i < bearR.Length; i++) {
                    bearR[i].sortingOrder = 11;
                }
                for (int i = 0; i < bullR.Length; i++) {
                    bullR[i].sortingOrder = 0;
                }
                rhinoCollider.enabled = false;
                bullCollider.enabled = false;
                activeTransform = bear.transform;
                activeName = bearNameR;
                activeR = bearR;
                bioTextR.sprite = bearBio;
                bearAnimate[0].enabled = false;
                bearAnimate[1].enabled = true;
                activeFigure = bearFigure;
                activeScalers = activeScalersBearSlight;
                activeScalers2 = activeScalersBearMini;
                activeBeats = activeScalersBearSlightB;
                activeBeats2 = activeScalersBearMiniB;
                bearStoB.SetActive(false);
                bearStoI.SetActive(true);
                break;
            case GlobalData.Gods.BULL:
                SetLayerRecursively(rhino, LayerMask.NameToLayer("Default"));
                SetLayerRecursively(bear, LayerMask.NameToLayer("Default"));
                SetLayerRecursively(bull, LayerMask.NameToLayer("NOT"));
                bullR = bull.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < rhinoR.Length; i++) {
                    rhinoR[i].sortingOrder = 0;
                }
                for (int i = 0; i < bearR.Length; i++) {
                    bearR[i].sortingOrder = 0;
                }
                for (int i = 0; i < bullR.Length; i++) {
                    bullR[i].sortingOrder = 11;
                }
                bearCollider.enabled = false;
                rhinoCollider.enabled = false;
                activeTransform = bull.transform;
                activeName = bullNameR;
                activeR = bullR;
                bioTextR.sprite = bullBio;
                bullAnimate[0].enabled = false;
                bullAnimate[1].enabled = true;
                activeFigure = bullFigure;
                activeScalers = activeScalersBullSlight;
                activeScalers2 = activeScalersBullMini;
                activeBeats = activeScalersBullSlightB;
                activeBeats2 = activeScalersBullMiniB;
                bullStoB.SetActive(false);
                bullStoI.SetActive(true);
                break;
        }
        // Rest positions are read after the switch, from the champion just chosen. Update blends
        // from them toward the open layout, and the closing fade ends on them.
        originalPosition = activeTransform.localPosition;
        activePositions = new Vector3[activeScalers.Length];
        for (int i = 0; i < activeScalers.Length; i++) {
            activePositions[i] = activeScalers[i].transform.localPosition;
        }
        activePositions2 = new Vector3[activeScalers2.Length];
        for (int i = 0; i < activeScalers2.Length; i++) {
            activePositions2[i] = activeScalers2[i].transform.localPosition;
        }
        // The play button is enabled, given the chosen god and tinted with GlobalData.mainColor.
        playInter.SetActive(true);
        playInter.god = god;
        for (int i = 0; i < playRends.Length; i++) {
            playRends[i].color = GlobalData.mainColor;
        }
        for (int i = 0; i < lockeds.Length; i++) {
            lockeds[i].SetActive(false);
        }
    }

    /// <summary>
    /// Back button rest position, set by SetBio and used by both fades.
    /// </summary>
    Vector3 backPosition;
	// Update is called once per frame
	void Update () {
        // Icon offsets at full open: slight icons end 0.1 left and 0.05 up, mini icons 0.1 left
        // only.
        Vector3 iconOffset = new Vector3(-0.1f, 0.05f, 0);
        Vector3 iconOffset2 = new Vector3(-0.1f, 0.0f, 0);
        // Opening branch. Once bioTime reaches the duration it stops running, and the open layout
        // stays as last set.
        if (active && bioTime < BIO_FADE_DURATION) {
            bioTime += Time.deltaTime;
            // Clamped so f never passes 1 and nothing overshoots on a long frame.
            if (bioTime > BIO_FADE_DURATION) {
                bioTime = BIO_FADE_DURATION;
            }
            // Squaring eases the start. At bioTime 0.15 of 0.3 the ratio is 0.5 and f is 0.25, so
            // backdrop alpha is 0.225, name alpha 0.75, skew 0.05625 and figure scale 1.225, and
            // the back button sits 0.125 left.
            float f = bioTime / BIO_FADE_DURATION;
            f *= f;
            for (int i = 0; i < cR.Length; i++) {
                Color c = cR[i].color;
                c.a = f * 0.9f;
                cR[i].color = c;
            }
            // The champion's name fades out as the panel fades in.
            for (int i = 0; i < activeName.Length; i++) {
                Color c = activeName[i].color;
                c.a = (1 - f);
                activeName[i].color = c;
            }
            for (int i = 0; i < activeR.Length; i++) {
                // Skew is 0.075 at rest and 0 when fully open. Renderer.material gives each
                // renderer its own material instance, so the change stays on these renderers.
                activeR[i].material.SetFloat("_SkewX", (1 - f) * 0.075f);
            }

            for (int i = 0; i < backRends.Length; i++) {
                backRends[i].material.SetFloat("_SkewX", (1 - f) * 0.075f);
            }

            // Slides the back button left by up to 0.5 units from backPosition.
            backButton.transform.position = new Vector3(backPosition.x - f * 0.5f, backPosition.y, backPosition.z);

            float scale = 0.9f * f;
            // The figure grows to 1.9 times its size at full open.
            activeFigure.transform.localScale = new Vector3(1 + scale, 1 + scale, 1 + scale);
            // Linear blend: f 0 keeps the rest spot and f 1 reaches refPosition.
            activeTransform.localPosition = (1 - f) * originalPosition + f * refPosition;
            for (int i = 0; i < activeScalers.Length; i++) {
                float scale2 = 0.4f * f;
                // At f 1 the slight icons' base scale reaches 1.4; the mini icons below reach 1.2.
                activeBeats[i].baseScale = (1 + scale2);
                activeScalers[i].transform.localPosition = activePositions[i] + f * iconOffset;
            }
            for (int i = 0; i < activeScalers2.Length; i++) {
                float scale2 = 0.2f * f;
                activeBeats2[i].baseScale = 1 + scale2;
                activeScalers2[i].transform.localPosition = activePositions2[i] + f * iconOffset2;
            }
            // The bio text grows from 0.01 to 1.01 and moves from the champion's rest spot to its
            // parent's origin.
            bioText.transform.localScale = new Vector3(0.01f + f, 0.01f + f, 1);
            bioText.transform.localPosition = (1 - f) * originalPosition + f * new Vector3(0, 0, 0);
        }
        else if (!active && bioTime > 0) {
            bioTime -= Time.deltaTime;
            // Clamped at 0 so the last frame lands exactly on the rest layout.
            if (bioTime < 0f) {
                bioTime = 0;
            }
            float f = bioTime / BIO_FADE_DURATION;
            f *= f;
            for (int i = 0; i < cR.Length; i++) {
                Color c = cR[i].color;
                c.a = f * 0.9f;
                cR[i].color = c;
            }
            for (int i = 0; i < activeName.Length; i++) {
                Color c = activeName[i].color;
                c.a = (1 - f);
                activeName[i].color = c;
            }
            for (int i = 0; i < activeR.Length; i++) {
                activeR[i].material.SetFloat("_SkewX", (1 - f) * 0.075f);
            }

            for (int i = 0; i < backRends.Length; i++) {
                backRends[i].material.SetFloat("_SkewX", (1 - f) * 0.075f);
            }

            backButton.transform.position = new Vector3(backPosition.x - f * 0.5f, backPosition.y, backPosition.z);

            float scale = 0.9f * f;
            activeFigure.transform.localScale = new Vector3(1 + scale, 1 + scale, 1 + scale);
            activeTransform.localPosition = (1 - f) * originalPosition + f * refPosition;
            for (int i = 0; i < activeScalers.Length; i++) {
                float scale2 = 0.4f * f;
                activeBeats[i].baseScale = 1 + scale2;
                activeScalers[i].transform.localPosition = activePositions[i] + f * iconOffset;
            }
            for (int i = 0; i < activeScalers2.Length; i++) {
                float scale2 = 0.2f * f;
                activeBeats2[i].baseScale = 1 + scale2;
                activeScalers2[i].transform.localPosition = activePositions2[i] + f * iconOffset2;
            }
            bioText.transform.localScale = new Vector3(0.01f + f, 0.01f + f, 1);
            bioText.transform.localPosition = (1 - f) * originalPosition + f * new Vector3(0, 0, 0);
        }
    }
}
