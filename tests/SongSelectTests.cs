/*
 * Builds the menu's song select screen and the count-in screen from bare GameObjects, wires their
 * scripts by hand and plays them frame by frame. The tests check what saved progress shows, when
 * gods unlock, and how the biography, call-to-action and badge panels open and close. They also
 * check which song a pick loads and how the count-in hands over to the game level. BuildSelect and
 * BuildInterScreen keep their roots inactive while wiring, then activate them so the scripts wake
 * fully wired. Progress and unlock flags are set in PlayerPrefs before building, and the tests
 * read the chosen god, beat and song back from GlobalData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The select screen of the menu scene, the select effect and the count-in.</summary>
public class SongSelectTests : EngineTest
{
    /// <summary>The objects of the select screen that the tests drive; index 0, 1, 2 is Rhino, Bear, Bull.</summary>
    class Select
    {
        public GameObject start, back, play, bioPanel, badge, badgeBg, badgeText, hide, cta, ctaBg, effect, screen;
        /// <summary>
        /// locked[0] stays null because the build loop makes no locked object for Rhino.
        /// </summary>
        public GameObject[] locked = new GameObject[3], unlocked = new GameObject[3], figures = new GameObject[3];
        public SetDigits[] digits = new SetDigits[3];
        public GameObject[][] stars = new GameObject[3][];
        /// <summary>
        /// First ten sprites of the bunny_kill array, used as digits in index order; AssertNumber
        /// compares against them by reference.
        /// </summary>
        public Sprite[] numbers;
        public AudioSource music;
    }

    /// <summary>A scene object; a root is made inactive, so that its scripts wake on SetActive(true)
    /// with their fields set, as when a scene loads.</summary>
    static GameObject Node(string name, GameObject parent, params Type[] types)
    {
        GameObject g = new GameObject(name);
        // Only a root is deactivated; a child stays active itself and wakes when its root is
        // activated.
        if (parent == null) g.SetActive(false); else g.transform.parent = parent.transform;
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Loads the same clip into the object's AudioSource and returns that source; GetComponent
    /// gives null if the object was made without one.
    /// </summary>
    static AudioSource Sound(GameObject g)
    {
        AudioSource a = g.GetComponent<AudioSource>();
        a.clip = Resources.Load<AudioClip>("Songs/90_1");
        return a;
    }

    static Select BuildSelect()
    {
        Select s = new Select();
        s.numbers = SpriteManager.GetInstance().spritesArrays["bunny_kill"].Take(10).ToArray();
        MainCamera(typeof(effects), typeof(Shake));
        // The bio test finds ButtonAudio by name to check that it plays when a god is opened.
        GameObject buttonAudio = Node("ButtonAudio", null, typeof(AudioSource));
        Sound(buttonAudio);
        GameObject menu = Node("Menu", null, typeof(AudioSource));
        s.music = Sound(menu);
        // The pick test expects this music to have stopped once Play is clicked.
        s.music.Play();
        s.start = Node("Start", menu, typeof(BoxCollider2D), typeof(MenuToSelect));
        s.screen = Node("Song Select", null);
        Node("Select Particles", s.screen, typeof(ParticleSystem), typeof(CustomMenuPaticles));
        // Select Effect is a root that is never activated here; the pick test expects the pick to
        // make it active.
        s.effect = Node("Select Effect", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(SelectEffect));
        SelectEffect effect = s.effect.GetComponent<SelectEffect>();
        // Both select sounds share one AudioSource.
        effect.audio1 = effect.audio2 = Sound(s.effect);
        s.play = Node("Play", s.screen, typeof(BoxCollider2D), typeof(SelectToInter));
        Node("Play Face", s.play, typeof(SpriteRenderer));
        s.back = Node("Back", s.screen, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(SelectToMenu));

        string[] names = { "Rhino", "Bear", "Bull" };
        GameObject[] titles = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string low = names[i].ToLower();
            GameObject panel = s.unlocked[i] = Node(names[i] + " Panel", s.screen, typeof(BoxCollider2D), typeof(SelectToInter), typeof(SelectToBio));
            s.figures[i] = Node(names[i], panel, typeof(SpriteRenderer), typeof(Animate), typeof(Animate));
            Animate[] dances = s.figures[i].GetComponents<Animate>();
            dances[0].animationName = low + "_dance_pre";
            dances[1].animationName = low + "_dance";
            dances[0].period = dances[1].period = 1;
            Node("Slight", panel, typeof(SpriteRenderer), typeof(BeatScaleFree)).tag = "SlightScale" + names[i];
            Node("Mini", panel, typeof(SpriteRenderer), typeof(BeatScaleFree)).tag = "MiniScale" + names[i];
            // The hierarchy is still inactive, so true is needed for the lookup to reach these
            // children.
            foreach (BeatScaleFree b in panel.GetComponentsInChildren<BeatScaleFree>(true)) b.beat = 0.5f;
            titles[i] = Node(names[i] + " Name", s.screen, typeof(SpriteRenderer));

            // num1, num2 and num3 are ones, tens and hundreds; AssertNumber reads them in reverse.
            GameObject progress = Node("Progress", panel, typeof(SetDigits));
            SetDigits digits = s.digits[i] = progress.GetComponent<SetDigits>();
            digits.num1 = Node("Ones", progress, typeof(SpriteRenderer));
            digits.num2 = Node("Tens", progress, typeof(SpriteRenderer));
            digits.num3 = Node("Hundreds", progress, typeof(SpriteRenderer));
            digits.digits = s.numbers;
            GameObject stars = Node("Stars", panel);
            s.stars[i] = Enumerable.Range(0, 5).Select(n => Node("Star", stars)).ToArray();
            stars.AddComponent<SetStars>().stars = s.stars[i];
            // Only Bear and Bull get a locked object, each with its own sound and a Warning child.
            if (i == 0) continue;
            s.locked[i] = Node(names[i] + " Locked", s.screen, typeof(BoxCollider2D), typeof(AudioSource), typeof(LockedEffect));
            s.locked[i].GetComponent<LockedEffect>().lockedEffect = Sound(s.locked[i]);
            s.locked[i].GetComponent<LockedEffect>().warning = Node("Warning", s.locked[i]);
        }
        GameObject[] lockeds = { s.locked[1], s.locked[2] };

        s.bioPanel = Node("Bio", s.screen, typeof(AudioSource), typeof(BioControl));
        BioControl bio = s.bioPanel.GetComponent<BioControl>();
        Node("Bio Back", s.bioPanel, typeof(SpriteRenderer));
        bio.bioText = Node("Bio Text", s.bioPanel, typeof(SpriteRenderer));
        bio.rhino = s.unlocked[0]; bio.bear = s.unlocked[1]; bio.bull = s.unlocked[2];
        bio.rhinoName = titles[0]; bio.bearName = titles[1]; bio.bullName = titles[2];
        bio.backButton = s.back;
        bio.playButton = s.play;
        bio.lockeds = lockeds.Select(l => l.GetComponent<LockedEffect>()).ToArray();

        // Indices 0 to 2 wire the god panels and index 3 the Play button. Only the panels get a
        // SelectToBio and a god, cast from the loop index.
        for (int i = 0; i < 4; i++)
        {
            GameObject button = i < 3 ? s.unlocked[i] : s.play;
            SelectToInter pick = button.GetComponent<SelectToInter>();
            pick.selectObject = s.effect;
            pick.mainAudio = s.music;
            pick.selectScreen = s.screen;
            pick.bio = bio;
            if (i == 3) continue;
            pick.god = button.GetComponent<SelectToBio>().god = (GlobalData.Gods)i;
            button.GetComponent<SelectToBio>().bio = bio;
        }

        // The progress check starts before the prompt and the badge, which it may hide.
        CheckProgress check = Node("Progress", s.screen, typeof(CheckProgress)).GetComponent<CheckProgress>();
        s.badge = Node("Badge", s.screen, typeof(BoxCollider2D), typeof(AudioSource), typeof(PositionToScreen), typeof(BadgeShow));
        s.cta = Node("Cta", s.screen, typeof(BoxCollider2D), typeof(AudioSource), typeof(cta));
        s.ctaBg = Node("Cta BG", s.screen, typeof(SpriteRenderer));
        check.unlockedRhino = s.unlocked[0];
        check.lockedBear = s.locked[1]; check.unlockedBear = s.unlocked[1];
        check.lockedBull = s.locked[2]; check.unlockedBull = s.unlocked[2];
        check.badgeButton = s.badge; check.ctaButton = s.cta; check.ctaBG = s.ctaBg;

        s.badgeBg = Node("Badge Info", s.screen, typeof(SpriteRenderer));
        s.badgeText = Node("Badge Text", s.screen);
        s.hide = Node("Badge Back", s.screen, typeof(BoxCollider2D), typeof(hideBadge));
        // The badge's detail objects start hidden; the badge test expects a badge click to show
        // them and a click on Badge Back to hide them.
        foreach (GameObject g in new[] { s.badgeBg, s.badgeText, s.hide }) g.SetActive(false);
        BadgeShow show = s.badge.GetComponent<BadgeShow>();
        show.bg = s.badgeBg.GetComponent<SpriteRenderer>();
        show.badgeText = s.badgeText;
        show.badgeButton = s.hide;
        show.bioSound = Sound(s.badge);
        s.hide.GetComponent<hideBadge>().badge = show;
        cta prompt = s.cta.GetComponent<cta>();
        prompt.bg = s.ctaBg.GetComponent<SpriteRenderer>();
        prompt.audioPlay = Sound(s.cta);
        prompt.badgeButton = s.badge;
        prompt.badgeText = Node("Cta Text", s.screen);

        SelectToMenu back = s.back.GetComponent<SelectToMenu>();
        back.bio = bio;
        back.badge = show;
        // The back button knows the bio and the badge, and both the badge and the prompt get back
        // plus the god and locked objects to switch off.
        show.backButton = prompt.backButton = back;
        show.turnOffsBio = prompt.turnOffsBio = s.unlocked;
        show.turnOffsLocked = prompt.turnOffsLocked = lockeds;

        // Activating the roots last wakes every script under them with the wiring above in place.
        foreach (GameObject root in new[] { buttonAudio, menu, s.screen }) root.SetActive(true);
        return s;
    }

    static void SaveProgress(int rhino, int bear, int bull)
    {
        // Keys prefixed 90, 125 and 160 hold Rhino, Bear and Bull in argument order.
        PlayerPrefs.SetInt("90progress", rhino);
        PlayerPrefs.SetInt("125progress", bear);
        PlayerPrefs.SetInt("160progress", bull);
    }

    /// <summary>
    /// A place passed as -1 must have its renderer disabled; otherwise it must be enabled and show
    /// numbers[digit]. shift is the expected local x of the digits, e.g. 0 for three digits, -0.06
    /// for two and -0.16 for one.
    /// </summary>
    static void AssertNumber(Select s, int god, int hundreds, int tens, int ones, float shift)
    {
        SetDigits d = s.digits[god];
        int[] shown = { hundreds, tens, ones };
        GameObject[] places = { d.num3, d.num2, d.num1 };
        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer r = places[i].GetComponent<SpriteRenderer>();
            Assert.Equal(shown[i] >= 0, r.enabled);
            if (shown[i] >= 0) Assert.Same(s.numbers[shown[i]], r.sprite);
        }
        Assert.Equal(shift, d.transform.localPosition.x, 4);
    }

    /// <summary>
    /// Counts the star objects left active.
    /// </summary>
    static int Stars(Select s, int god) { return s.stars[god].Count(g => g.activeSelf); }

    [Fact]
    public void SavedProgressIsShownAndTheBearUnlocksTwoSecondsAfterTheSelectScreenOpens()
    {
        SaveProgress(100, 42, 0);
        PlayerPrefs.SetInt("90stars", 3);
        PlayerPrefs.SetInt("125stars", 2);
        Select s = BuildSelect();
        EngineHost.Run(1, 0.125f);
        // 100 shows all three digits unshifted; 42 hides the hundreds and shifts by -0.06.
        AssertNumber(s, 0, 1, 0, 0, 0f);
        AssertNumber(s, 1, -1, 4, 2, -0.06f);
        Assert.Equal(3, Stars(s, 0));
        Assert.Equal(2, Stars(s, 1));
        Assert.True(s.locked[1].activeSelf && !s.unlocked[1].activeSelf);

        // 15 frames of 0.125 s (1.875 s) after Start still leave the bear locked and unsaved; the
        // 16th, at 2 s, unlocks it and saves unlockedBear.
        EngineHost.Click(s.start);
        EngineHost.Frames(15, 0.125f);
        Assert.True(s.locked[1].activeSelf && !PlayerPrefs.HasKey("unlockedBear"));
        EngineHost.Frame(0.125f);
        Assert.True(!s.locked[1].activeSelf && s.unlocked[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("unlockedBear"));
        // The unlock frame sets rgbDisplace to 0.5 / 140.
        Assert.Equal(0.5f / 140f, Camera.main.GetComponent<effects>().rgbDisplace);
        EngineHost.Frame(0.125f);
        // One frame later the new panel is mid-pop, between 1.5 and 1.9.
        Assert.InRange(s.unlocked[1].transform.localScale.x, 1.5f, 1.9f);
        Assert.True(s.locked[2].activeSelf && !s.unlocked[2].activeSelf);

        GameObject warning = s.locked[2].GetComponent<LockedEffect>().warning;
        Assert.False(warning.activeSelf);
        // With no bio open, clicking a locked god shows its warning and plays its sound.
        EngineHost.Click(s.locked[2]);
        EngineHost.Frame();
        Assert.True(warning.activeSelf);
        Assert.True(s.locked[2].GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void BelowSixtyTheBearStaysLockedAndASingleDigitIsCentred()
    {
        SaveProgress(7, 0, 0);
        Select s = BuildSelect();
        EngineHost.Frame();
        EngineHost.Click(s.start);
        EngineHost.Run(3);
        // At 7 the bear stays locked even after 3 s, and the single digit is centred at -0.16 with
        // tens and hundreds hidden.
        AssertNumber(s, 0, -1, -1, 7, -0.16f);
        Assert.Equal(0, Stars(s, 0));
        Assert.True(s.locked[1].activeSelf && !s.unlocked[1].activeSelf);
        Assert.False(PlayerPrefs.HasKey("unlockedBear"));
        // Below full progress neither the badge nor the prompt appears.
        Assert.False(s.badge.activeSelf || s.cta.activeSelf || s.ctaBg.activeSelf);
    }

    [Fact]
    public void AllThreeAtHundredShowTheBadgeOnceTheCallToActionWasSeen()
    {
        SaveProgress(100, 100, 100);
        PlayerPrefs.SetInt("unlockedBear", 1);
        PlayerPrefs.SetInt("unlockedBull", 1);
        PlayerPrefs.SetInt("ctaShown", 1);
        Select s = BuildSelect();
        EngineHost.Frame();
        // Saved unlocks show both panels at once, and progress 100 shows the badge directly
        // because ctaShown is set.
        Assert.True(s.unlocked[1].activeSelf && s.unlocked[2].activeSelf && !s.locked[2].activeSelf);
        AssertNumber(s, 2, 1, 0, 0, 0f);
        Assert.True(s.badge.activeSelf);
        Assert.False(s.cta.activeSelf || s.ctaBg.activeSelf);
        EngineHost.Click(s.unlocked[2]);
        EngineHost.Frame();
        // Clicking the bull's panel sets selectedGod within a frame.
        Assert.Equal(GlobalData.Gods.BULL, GlobalData.selectedGod);
    }

    [Fact]
    public void AGodsBiographyOpensOverThreeTenthsOfASecondAndBackClosesIt()
    {
        SaveProgress(80, 0, 0);
        PlayerPrefs.SetInt("unlockedBear", 1);
        Select s = BuildSelect();
        EngineHost.Frame();
        // The bio panel has no renderer of its own, so index 0 is its first child, Bio Back.
        SpriteRenderer shade = s.bioPanel.GetComponentsInChildren<SpriteRenderer>()[0];
        Assert.Equal(0f, shade.color.a);

        EngineHost.Click(s.unlocked[1]);
        EngineHost.Frame(0.15f);
        // 0.225 is 0.9 × (0.15 / 0.3)², a quarter of the final 0.9 at half the time.
        Assert.Equal(0.225f, shade.color.a, 4);
        EngineHost.Frame(0.15f);
        Assert.Equal(0.9f, shade.color.a, 4);
        Assert.Equal(1.9f, s.figures[1].transform.localScale.x, 4);
        // The opened god's panel and all its children move to layer 8, while the other panels stay
        // on layer 0 with their colliders off.
        Assert.All(s.unlocked[1].GetComponentsInChildren<Transform>(true), t => Assert.Equal(8, t.gameObject.layer));
        Assert.Equal(0, s.unlocked[0].layer);
        Assert.False(s.unlocked[0].GetComponent<BoxCollider2D>().enabled || s.unlocked[2].GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(new Color(1f, 135 / 255f, 0), s.play.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Same(SpriteManager.GetInstance().sprites["bear_bio"], s.bioPanel.GetComponent<BioControl>().bioText.GetComponent<SpriteRenderer>().sprite);
        // Opening the bear's bio sets the global beat to 0.48.
        Assert.Equal(0.48f, GlobalData.beat);
        Assert.True(GameObject.Find("ButtonAudio").GetComponent<AudioSource>().isPlaying);
        GameObject warning = s.locked[2].GetComponent<LockedEffect>().warning;
        // While a bio is open, clicking a locked god shows no warning.
        EngineHost.Click(s.locked[2]);
        EngineHost.Frame();
        Assert.False(warning.activeSelf);

        // Back starts closing; the bio is fully closed 0.3 s later.
        EngineHost.Click(s.back);
        EngineHost.Frame(0.15f);
        // A tap on another god while the bio still closes opens nothing.
        EngineHost.Click(s.unlocked[0]);
        EngineHost.Frame(0.15f);
        Assert.Equal(0f, shade.color.a);
        Assert.Equal(1f, s.figures[1].transform.localScale.x);
        Assert.Equal(0, s.unlocked[1].layer);
        Assert.True(s.unlocked[0].GetComponent<BoxCollider2D>().enabled && s.unlocked[2].GetComponent<BoxCollider2D>().enabled);
        // The screen root is back at y 0, and locked gods warn again.
        Assert.Equal(0f, s.screen.transform.position.y);
        EngineHost.Click(s.locked[2]);
        EngineHost.Frame();
        Assert.True(warning.activeSelf);
    }

    [Fact]
    public void TheCallToActionSavesItsClickAndTheBadgeOpensAndHides()
    {
        SaveProgress(100, 100, 100);
        PlayerPrefs.SetInt("unlockedBear", 1);
        PlayerPrefs.SetInt("unlockedBull", 1);
        Select s = BuildSelect();
        EngineHost.Frame();
        // Without ctaShown, full progress shows the prompt instead of the badge, and a panel click
        // then leaves selectedGod at RHINO.
        Assert.True(s.cta.activeSelf && s.ctaBg.activeSelf && !s.badge.activeSelf);
        EngineHost.Click(s.unlocked[2]);
        EngineHost.Frame();
        Assert.Equal(GlobalData.Gods.RHINO, GlobalData.selectedGod);

        EngineHost.Click(s.cta);
        EngineHost.Frame(0.15f);
        // The prompt click saves ctaShown at once and shows the badge; by 0.3 s the prompt is gone
        // and the badge is at full scale.
        Assert.Equal(1, PlayerPrefs.GetInt("ctaShown"));
        Assert.True(s.badge.activeSelf);
        EngineHost.Frame(0.15f);
        Assert.False(s.cta.activeSelf || s.ctaBg.activeSelf);
        Assert.Equal(1f, s.badge.transform.localScale.x);

        EngineHost.Click(s.badge);
        EngineHost.Frame(0.15f);
        Assert.True(s.badgeBg.activeSelf && s.badgeText.activeSelf && s.hide.activeSelf);
        // Halfway through the 0.3 s opening, the background alpha and the text scale are both 0.5.
        Assert.Equal(0.5f, s.badgeBg.GetComponent<SpriteRenderer>().color.a, 4);
        Assert.Equal(0.5f, s.badgeText.transform.localScale.x, 4);
        EngineHost.Frame(0.15f);
        Assert.Equal(1f, s.badgeBg.GetComponent<SpriteRenderer>().color.a);
        // While the badge detail is open, panel clicks leave the god unchanged.
        EngineHost.Click(s.unlocked[2]);
        EngineHost.Frame();
        Assert.Equal(GlobalData.Gods.RHINO, GlobalData.selectedGod);

        EngineHost.Click(s.hide);
        EngineHost.Frame(0.15f);
        // Hiding also takes 0.3 s, with the text still shown at the midpoint; after that, panel
        // clicks select again.
        Assert.True(s.badgeText.activeSelf);
        EngineHost.Frame(0.15f);
        Assert.False(s.badgeBg.activeSelf || s.badgeText.activeSelf || s.hide.activeSelf);
        EngineHost.Click(s.unlocked[2]);
        EngineHost.Frame();
        Assert.Equal(GlobalData.Gods.BULL, GlobalData.selectedGod);
    }

    [Fact]
    public void PickingAGodLoadsANewSongForItAndTheSelectEffectEntersTheInterScreen()
    {
        SaveProgress(100, 100, 0);
        PlayerPrefs.SetInt("unlockedBear", 1);
        PlayerPrefs.SetInt("unlockedBull", 1);
        Select s = BuildSelect();
        EngineHost.Frame();
        EngineHost.Click(s.unlocked[2]);
        EngineHost.Frame();
        // The bull click already picked a song; previous holds it, to show that Play picks
        // another.
        int previous = GlobalData.songID;
        Assert.NotEqual(0, previous);

        EngineHost.Click(s.play);
        EngineHost.Frame(0.125f);
        Assert.Equal(GlobalData.Gods.BULL, GlobalData.selectedGod);
        // Play sets the bull's globals and a songID other than 0 or the previous one, stops the
        // screen and the music, and shows the select effect.
        Assert.Equal(0.375f, GlobalData.beat);
        Assert.Equal(0.035f, GlobalData.shockMag);
        Assert.Equal(new Color(1f, 0f, 66 / 255f), GlobalData.mainColor);
        Assert.DoesNotContain(GlobalData.songID, new[] { 0, previous });
        Assert.False(s.screen.activeSelf || s.music.isPlaying);
        Assert.True(s.effect.activeSelf);

        EngineHost.Frames(19, 0.125f);
        // After 20 frames of 0.125 s (2.5 s), no level has loaded yet. The song's name joins the
        // 160 prefix with songID + 1, and the effect shows the bull_select sprite.
        Assert.Equal("160_" + (GlobalData.songID + 1), GlobalData.song.name);
        Assert.Same(SpriteManager.GetInstance().sprites["bull_select"], s.effect.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("", Application.loadedLevelName);
        EngineHost.Frame(0.125f);
        // The next frame loads InterScreen.
        Assert.Equal("InterScreen", Application.loadedLevelName);
        Assert.NotNull(GlobalData.song);
    }

    [Fact]
    public void ANewSongIsNeverTheCurrentNorThePreviousOne()
    {
        // before and current trail the last two songIDs, so each pick is checked against both,
        // except the first pick, which has no earlier one.
        int before = GlobalData.songID, current = before;
        for (int i = 0; i < 40; i++)
        {
            // Picks cycle through the three gods, so the two songIDs compared may come from
            // different gods.
            GlobalData.SelectGod((GlobalData.Gods)(i % 3), false);
            Assert.NotEqual(current, GlobalData.songID);
            if (i > 0) Assert.NotEqual(before, GlobalData.songID);
            before = current;
            current = GlobalData.songID;
        }
    }

    class Inter
    {
        /// <summary>
        /// clock is the count-in's AudioSource, ones the ones-digit renderer, and cursor the cursor
        /// on the beat bar.
        /// </summary>
        public AudioSource clock;
        public SpriteRenderer ones;
        public Sprite[] numbers;
        public Transform cursor;
    }

    static Inter BuildInterScreen()
    {
        Inter s = new Inter();
        s.numbers = SpriteManager.GetInstance().spritesArrays["bunny_kill"].Take(10).ToArray();
        Sprite blank = SpriteManager.GetInstance().sprites["badge"];
        MainCamera(typeof(effects), typeof(Shake));
        GameObject bar = Node("Beat Bar", null);
        GameObject slider = Node("Slider", bar, typeof(SpriteRenderer));
        slider.GetComponent<SpriteRenderer>().sprite = blank;
        // The badge sprite is a plain shape for slider and zone; the slider is four times wider,
        // and the cursor's widest swing is later expected between 1.8 and 2.
        slider.transform.localScale = new Vector3(4, 1, 1);
        GameObject zone = Node("Zone", bar, typeof(SpriteRenderer));
        zone.GetComponent<SpriteRenderer>().sprite = blank;
        GameObject cursor = Node("Cursor", bar, typeof(SpriteRenderer), typeof(CursorMovement));
        s.cursor = cursor.transform;
        cursor.GetComponent<CursorMovement>().slider = slider;
        cursor.GetComponent<CursorMovement>().zone = zone;

        // One root holds the clock, the countdown and the transition, and the transition shares
        // the clock.
        GameObject root = Node("Count-in", null, typeof(AudioSource), typeof(Countdown), typeof(InterToGameTransition));
        Countdown count = root.GetComponent<Countdown>();
        s.clock = count.timeSource = root.GetComponent<AudioSource>();
        root.GetComponent<InterToGameTransition>().audio = s.clock;
        count.cursor = cursor.GetComponent<CursorMovement>();
        count.num1 = Node("Ones", root, typeof(SpriteRenderer));
        count.num2 = Node("Tens", root, typeof(SpriteRenderer));
        s.ones = count.num1.GetComponent<SpriteRenderer>();
        count.nums = s.numbers;
        // The count-in test finds the bear's burst as "Bear Burst(Clone)".
        GameObject[] bursts = new[] { "Rhino", "Bear", "Bull" }.Select(n => EngineHost.Prefab(n + " Burst")).ToArray();
        foreach (GameObject b in bursts)
        {
            b.AddComponent<ParticleSystem>();
            CustomParticles p = b.AddComponent<CustomParticles>();
            p.godColors = true;
            p.scale = 1;
        }
        count.rhinoParticles = bursts[0]; count.bearParticles = bursts[1]; count.bullParticles = bursts[2];
        bar.SetActive(true);
        root.SetActive(true);
        return s;
    }

    [Fact]
    public void TheCountInCountsTheBeatsDownAndTheLevelIsEnteredJustBeforeItEnds()
    {
        // The bear is selected before building, so the count-in plays the bear clip at songID.
        GlobalData.SelectGod(GlobalData.Gods.BEAR);
        Inter s = BuildInterScreen();
        EngineHost.Frame();
        AudioClip clip = SpriteManager.GetInstance().nabehBear[GlobalData.songID];
        Assert.Same(clip, s.clock.clip);
        Assert.True(s.clock.isPlaying);
        ParticleSystem burst = GameObject.Find("Bear Burst(Clone)").GetComponent<ParticleSystem>();
        Shake shake = Camera.main.GetComponent<Shake>();

        var particle = new ParticleSystem.Particle[1];
        burst.GetParticles(particle);
        // radius tracks the first particle's distance from the origin; a drop marks a restarted
        // burst.
        float radius = particle[0].position.magnitude, widest = 0;
        var shown = new List<int> { Array.IndexOf(s.numbers, s.ones.sprite) };
        int bursts = 0;
        // Frames run until GameScreen loads, capped at 600 by Time.frameCount.
        while (Application.loadedLevelName != "GameScreen" && Time.frameCount < 600)
        {
            EngineHost.Frame();
            int digit = Array.IndexOf(s.numbers, s.ones.sprite);
            burst.GetParticles(particle);
            // A burst starts the particles again from the centre, and the cursor is centred on the beat.
            bool restarted = particle[0].position.magnitude < radius;
            radius = particle[0].position.magnitude;
            // A new digit must appear on exactly the frames where a burst restarts.
            Assert.Equal(restarted, digit != shown.Last());
            if (restarted)
            {
                bursts++;
                shown.Add(digit);
                Assert.InRange(s.cursor.position.x, -0.15f, 0.15f);
            }
            widest = Mathf.Max(widest, Mathf.Abs(s.cursor.position.x));
        }
        // The digits run from 8 down to 0, with one restart for each of the eight changes.
        Assert.Equal(new[] { 8, 7, 6, 5, 4, 3, 2, 1, 0 }, shown);
        Assert.Equal(8, bursts);
        Assert.InRange(widest, 1.8f, 2f);
        // The count-in leaves the shake amplitude at 20.
        Assert.Equal(20f, shake.amplitude);
        Assert.Equal("GameScreen", Application.loadedLevelName);
        // GameScreen loads 0.15 s before the clip ends, within one 1/60 s frame.
        Assert.InRange(s.clock.time, clip.length - 0.15f, clip.length - 0.15f + 1 / 60f);
    }
}
