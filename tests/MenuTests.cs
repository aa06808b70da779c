/*
 * Assembles pieces of the menu scene by hand and drives them with frames and clicks: the
 * first-launch intro and its settings on slow frames, the saved mute setting, slides between menu,
 * song select and credits, arrivals from the tutorial or a level, the tutorial button, and the
 * studio and share buttons with their web pages. Assertions read panel positions back by name
 * through GameObject.Find.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The menu scene: intro, mute, song select, credits, the way to the tutorial, studio links.</summary>
public class MenuTests : EngineTest
{
    /// <summary>An object made inactive, so that the fields can be set before its Awake.</summary>
    static GameObject Asleep(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A screen of the menu with its particle ring as a child.</summary>
    static CustomMenuPaticles Panel(string name)
    {
        // The ring is the child; its parent carries the panel's name and is the object whose
        // position the assertions read.
        GameObject ring = Make(name + " particles", typeof(ParticleSystem), typeof(CustomMenuPaticles));
        ring.transform.parent = new GameObject(name).transform;
        CustomMenuPaticles particles = ring.GetComponent<CustomMenuPaticles>();
        particles.countInOrbit = 2;
        particles.colors = new[] { Color.white };
        return particles;
    }

    static void MenuScene()
    {
        MainCamera(typeof(effects), typeof(BalanceCamera), typeof(Shake));
        Panel("Menu");
        Panel("Song Select");
        // Credits waits at (10, -10) until its transition brings it to the origin.
        Panel("Credits").transform.parent.position = new Vector3(10, -10, 0);
        Make("ButtonAudio", typeof(AudioSource));
    }

    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

    static AudioSource Music()
    {
        AudioSource music = Make("Audio Manager", typeof(AudioSource)).GetComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("Songs/90_1");
        return music;
    }

    /// <summary>
    /// Returns a START wired to a fresh camera, the Menu panel and its ring, and the title's
    /// renderer as the one it fades.
    /// </summary>
    static START Intro(out GameObject headphones, out GameObject title)
    {
        MainCamera(typeof(effects), typeof(BalanceCamera), typeof(Shake));
        CustomMenuPaticles parts = Panel("Menu");
        headphones = Make("Headphones", typeof(SpriteRenderer));
        title = Make("Title", typeof(SpriteRenderer));
        START intro = Make("START", typeof(START)).GetComponent<START>();
        intro.headphones = headphones;
        intro.title = title;
        intro.menu = parts.transform.parent.gameObject;
        intro.menuParts = parts.gameObject;
        intro.rends = new[] { title.GetComponent<SpriteRenderer>() };
        return intro;
    }

    [Fact]
    public void FirstLaunchPlaysTheIntroSlowFramesLowerQualityAndALaterLaunchPlacesTheMenu()
    {
        // Init sets the target frame rate to 60 as soon as it is added.
        Make("Init", typeof(Init));
        Assert.Equal(60, Application.targetFrameRate);
        START intro = Intro(out GameObject headphones, out GameObject title);
        BalanceCamera balance = Camera.main.GetComponent<BalanceCamera>();
        SpriteRenderer titleR = title.GetComponent<SpriteRenderer>();

        // At 3.9 s the headphones still show, the menu waits at (-10, 100, 10) and BalanceCamera
        // is off; by 4.1 s the title has replaced the headphones.
        EngineHost.Run(3.9f);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(headphones.activeSelf);
        Assert.False(title.activeSelf);
        Assert.False(balance.enabled);
        Assert.Equal(new Vector3(-10, 100, 10), At("Menu"));
        EngineHost.Run(0.2f);
        Assert.False(headphones.activeSelf);
        Assert.True(title.activeSelf);
        Assert.Equal(1f, GlobalData.screenScale);

        // The next 5 s run at 40 frames a second, below the target of 60: midway the title is
        // partly faded, and at the end the menu and its ring are in place, the intro script is
        // off, and screenScale, the particle counts and inputDelay hold the values asserted below.
        EngineHost.Run(4.5f, 1 / 40f);
        Assert.InRange(titleR.color.a, 0.05f, 0.5f);
        Assert.Equal(new Vector3(-10, 100, 10), At("Menu"));
        EngineHost.Run(0.5f, 1 / 40f);
        Assert.Equal(Vector3.zero, At("Menu"));
        Assert.Equal(Vector2.zero, intro.menuParts.GetComponent<CustomMenuPaticles>().globalOffset);
        Assert.False(title.activeSelf);
        Assert.True(balance.enabled);
        Assert.False(intro.enabled);
        Assert.InRange(GlobalData.screenScale, 0.5f, 0.9f);
        Assert.Equal(5, GlobalData.particleFXCount);
        Assert.Equal(9, GlobalData.particleFXOrbCount);
        Assert.Equal(0.1f, GlobalData.inputDelay);

        // After a scene load, a second intro in the same test skips the headphones and places the
        // menu on its first frame.
        Application.LoadLevel("CreditsScreen");
        EngineHost.Frame();
        intro = Intro(out headphones, out title);
        EngineHost.Frame();
        Assert.False(headphones.activeSelf);
        Assert.Equal(Vector3.zero, At("Menu"));
        Assert.True(Camera.main.GetComponent<BalanceCamera>().enabled);
        Assert.False(intro.enabled);
    }

    [Fact]
    public void MuteIsAppliedAtStartSavedOnClickAndItsWarningBlocksInput()
    {
        // The saved flag is applied when the button wakes: the music is muted but already playing.
        PlayerPrefs.SetInt("muted", 1);
        AudioSource music = Music();
        // DestroyOnClick lets a click on the warning remove it.
        GameObject warning = EngineHost.Prefab("Mute warning");
        warning.AddComponent<DestroyOnClick>();
        GameObject button = Asleep("Mute", typeof(SpriteRenderer), typeof(MuteButton));
        button.GetComponent<MuteButton>().timeSource = music;
        button.GetComponent<MuteButton>().muteWarning = warning;
        // Activating the object runs its startup at once, as the checks come before any frame.
        button.SetActive(true);
        Assert.True(music.mute && music.isPlaying && GlobalData.isMuted);

        EngineHost.Frame();
        // Unmuting clears the flag and saves 0.
        EngineHost.Click(button);
        EngineHost.Frame();
        Assert.False(music.mute || GlobalData.isMuted);
        Assert.Equal(0, PlayerPrefs.GetInt("muted"));

        // Muting again saves 1, shows the "mute" sprite and the warning prefab's clone, and blocks
        // input.
        EngineHost.Click(button);
        EngineHost.Frame();
        Assert.True(music.mute && GlobalData.isMuted && GlobalData.inputDisabled);
        Assert.Equal(1, PlayerPrefs.GetInt("muted"));
        Assert.Same(SpriteManager.GetInstance().sprites["mute"], button.GetComponent<SpriteRenderer>().sprite);
        GameObject shown = GameObject.Find("Mute warning(Clone)");
        Assert.True(shown);

        EngineHost.Run(0.5f);
        // While the warning is up a click on the button changes nothing; a click on the warning
        // destroys it and lets input through again.
        EngineHost.Click(button);
        EngineHost.Frame();
        Assert.True(music.mute && shown);
        EngineHost.Run(0.5f);
        EngineHost.Click(shown);
        EngineHost.Frame();
        Assert.False(shown);
        Assert.False(GlobalData.inputDisabled);
    }

    /// <summary>A god on the select screen: clicked, it opens its bio; two Animate, idle and bio.</summary>
    static GameObject God(string name, GlobalData.Gods god, BioControl bio)
    {
        // Both Animate play the rhino_dance frames with a 1 s period.
        GameObject g = Make(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SelectToInter), typeof(SelectToBio), typeof(Animate), typeof(Animate));
        foreach (Animate a in g.GetComponents<Animate>()) { a.animationName = "rhino_dance"; a.period = 1; }
        g.GetComponent<SelectToBio>().god = god;
        g.GetComponent<SelectToBio>().bio = bio;
        return g;
    }

    [Fact]
    public void MenuAndSelectSlideToTheirPlacesAndBackClosesAnOpenBioFirst()
    {
        MenuScene();
        effects effect = Camera.main.GetComponent<effects>();
        GameObject play = Make("Menu play", typeof(MenuToSelect));
        GameObject back = Make("Back", typeof(SpriteRenderer), typeof(SelectToMenu));
        BioControl bio = Make("Bio", typeof(AudioSource), typeof(BioControl)).GetComponent<BioControl>();
        // The back button and the bio point at each other.
        back.GetComponent<SelectToMenu>().bio = bio;
        bio.backButton = back;
        bio.bioText = Make("Bio text", typeof(SpriteRenderer));
        bio.playButton = Make("Play", typeof(SpriteRenderer), typeof(SelectToInter));
        bio.lockeds = new LockedEffect[0];
        bio.rhino = God("Rhino", GlobalData.Gods.RHINO, bio);
        bio.bear = God("Bear", GlobalData.Gods.BEAR, bio);
        bio.bull = God("Bull", GlobalData.Gods.BULL, bio);
        // All three name fields point at one object.
        bio.rhinoName = bio.bearName = bio.bullName = new GameObject("Names");
        EngineHost.Frame();

        // At 0.5 s the menu is between -9 and -6 and the select screen between 6 and 9; by 1.1 s
        // they sit at -15 and the origin.
        EngineHost.Click(play);
        EngineHost.Run(0.5f);
        Assert.InRange(At("Menu").y, -9f, -6f);
        Assert.InRange(At("Song Select").y, 6f, 9f);
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector3(0, -15, 0), At("Menu"));
        Assert.Equal(Vector3.zero, At("Song Select"));
        // The menu ring's offset follows its panel, and effect.center takes the same 15-unit shift
        // in viewport units: the view is 2 × orthographicSize high, so the centre rises by 15 / (2
        // × orthographicSize) above 0.5.
        Assert.Equal(new Vector2(0, -15), GameObject.Find("Menu particles").GetComponent<CustomMenuPaticles>().globalOffset);
        Assert.Equal(new Vector2(0.5f, 0.5f), effect.center2);
        Assert.Equal(new Vector2(0.5f, 15 / (2 * Camera.main.orthographicSize) + 0.5f), effect.center);
        Assert.True(GlobalData.isSelectScreenActive);

        // Clicking a god opens its bio and scales it to 1.9; the first back click only closes the
        // bio, returning the scale to 1 and leaving the select screen in place.
        EngineHost.Click(bio.rhino);
        EngineHost.Run(0.4f);
        Assert.Equal(1.9f, bio.rhino.transform.localScale.x, 3);
        EngineHost.Click(back);
        EngineHost.Run(1.1f);
        Assert.Equal(1f, bio.rhino.transform.localScale.x, 3);
        Assert.Equal(Vector3.zero, At("Song Select"));
        Assert.True(GlobalData.isSelectScreenActive);

        // The second back slides the menu to the origin and the select screen up to (0, 15).
        EngineHost.Click(back);
        EngineHost.Run(1.1f);
        Assert.Equal(Vector3.zero, At("Menu"));
        Assert.Equal(new Vector3(0, 15, 0), At("Song Select"));
        Assert.False(GlobalData.isSelectScreenActive);
    }

    [Fact]
    public void FromTheTutorialTheMenuSlidesInAndFromALevelTheSelectScreenIsPlacedAtOnce()
    {
        // From the tutorial, the menu slides in from below while the music fades from near 0 to 1
        // within 0.5 s, and the flag is cleared.
        GlobalData.tutorialToMenu = true;
        MenuScene();
        AudioSource music = Music();
        GameObject arrival = Asleep("Arrival", typeof(MenuFromTutorial));
        arrival.GetComponent<MenuFromTutorial>().mainSound = music;
        arrival.SetActive(true);
        EngineHost.Frame();
        Assert.InRange(At("Menu").y, -7.5f, -6f);
        Assert.InRange(music.volume, 0f, 0.1f);
        Assert.True(music.isPlaying);
        EngineHost.Run(0.5f);
        Assert.Equal(Vector3.zero, At("Menu"));
        Assert.Equal(1f, music.volume);
        Assert.False(GlobalData.tutorialToMenu);

        Application.LoadLevel("CreditsScreen");
        EngineHost.Frame();
        // From a level, both flags put the select screen in place at once and are then cleared.
        GlobalData.toSelectScreen = GlobalData.startAtSelect = true;
        MenuScene();
        music = Music();
        Make("Menu play", typeof(MenuToSelect));
        music.mute = true;
        arrival = Asleep("Arrival", typeof(MenuFromTutorial));
        arrival.GetComponent<MenuFromTutorial>().mainSound = music;
        arrival.SetActive(true);
        // The volume is 0 right after activation and 1 after one frame.
        Assert.Equal(0f, music.volume);
        EngineHost.Frame();
        // Muted, the volume still reaches 1 for when the player unmutes.
        Assert.Equal(1f, music.volume);
        Assert.Equal(new Vector3(0, -15, 0), At("Menu"));
        Assert.Equal(Vector3.zero, At("Song Select"));
        Assert.True(GlobalData.isSelectScreenActive);
        Assert.False(GlobalData.toSelectScreen || GlobalData.startAtSelect);
    }

    [Fact]
    public void CreditsSlideInAndOutAndTheButtonsTakeTheirColours()
    {
        MenuScene();
        Color creditsColor = new Color(1, 0, 0.5f), playColor = new Color(0, 0.7f, 1);
        GameObject menuRect = Make("Menu rect", typeof(SpriteRenderer));
        GameObject play = Make("Menu play", typeof(SpriteRenderer));
        GameObject toCredits = Make("Credits button", typeof(SpriteRenderer), typeof(ToCreditsTransition));
        ToCreditsTransition there = toCredits.GetComponent<ToCreditsTransition>();
        there.menuRect = menuRect;
        there.playButton = play;
        there.creditsColor = creditsColor;
        ToMenuTransition back = Make("Credits back", typeof(ToMenuTransition)).GetComponent<ToMenuTransition>();
        back.menuRect = menuRect;
        back.playButton = play;
        back.creditsButton = toCredits;
        back.playColor = playColor;
        EngineHost.Frame();

        // Going to credits moves the menu to (-10, 10) and credits to the origin; the menu
        // rectangle and the credits button take creditsColor while play turns white. Going back
        // undoes the moves and gives playColor to rectangle and play, white to the credits button.
        EngineHost.Click(toCredits);
        EngineHost.Run(1.1f);
        Assert.Equal(new Vector3(-10, 10, 0), At("Menu"));
        Assert.Equal(Vector3.zero, At("Credits"));
        Assert.Equal(Vector2.zero, GameObject.Find("Credits particles").GetComponent<CustomMenuPaticles>().globalOffset);
        Assert.Equal(creditsColor, menuRect.GetComponent<SpriteRenderer>().color);
        Assert.Equal(creditsColor, toCredits.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, play.GetComponent<SpriteRenderer>().color);

        EngineHost.Click(back.gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal(Vector3.zero, At("Menu"));
        Assert.Equal(new Vector3(10, -10, 0), At("Credits"));
        Assert.Equal(playColor, menuRect.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, toCredits.GetComponent<SpriteRenderer>().color);
        Assert.Equal(playColor, play.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void TheTutorialButtonSelectsRhinoLoadsTheTutorialPastHalfWayAndItSlidesIn()
    {
        // Bull is selected beforehand; the tutorial button changes that only as the tutorial
        // loads.
        GlobalData.SelectGod(GlobalData.Gods.BULL, false);
        MenuScene();
        AudioSource music = Music();
        GameObject help = Make("Help", typeof(SpriteRenderer), typeof(ToTutorialTransition));
        ToTutorialTransition toTutorial = help.GetComponent<ToTutorialTransition>();
        toTutorial.menuRect = Make("Menu rect", typeof(SpriteRenderer));
        toTutorial.playButton = Make("Menu play", typeof(SpriteRenderer));
        toTutorial.mainSound = music;
        EngineHost.Frame();

        EngineHost.Click(help);
        // At 0.45 s the menu is partway down and the music nearly faded, with no level loaded and
        // Bull still selected; by 0.55 s the Tutorial scene is loaded with Rhino and a 0.6666 s
        // beat.
        EngineHost.Run(0.45f);
        Assert.InRange(At("Menu").y, -6f, -4f);
        Assert.InRange(music.volume, 0f, 0.2f);
        Assert.Equal("", Application.loadedLevelName);
        Assert.Equal(GlobalData.Gods.BULL, GlobalData.selectedGod);
        EngineHost.Run(0.1f);
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Assert.Equal(GlobalData.Gods.RHINO, GlobalData.selectedGod);
        Assert.Equal(0.6666f, GlobalData.beat);

        // In the tutorial scene, TransitionFromMenu brings the screen down from between 4 and 5 to
        // the origin in 0.5 s and raises the volume to 1.
        MainCamera(typeof(effects), typeof(BalanceCamera), typeof(Shake));
        GameObject screen = new GameObject("Screen");
        TransitionFromMenu arrival = Make("Arrival", typeof(TransitionFromMenu)).GetComponent<TransitionFromMenu>();
        arrival.screen = screen;
        arrival.audio = music = Music();
        EngineHost.Frame();
        Assert.InRange(screen.transform.position.y, 4f, 5f);
        EngineHost.Run(0.5f);
        Assert.Equal(Vector3.zero, screen.transform.position);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void StudioAndShareButtonsOpenTheAppThenTheWebPageUnlessTheAppWasLeft()
    {
        // The flags pick the service each button opens.
        GameObject studio = Make("Studio", typeof(GoToURLOnClick));
        studio.GetComponent<GoToURLOnClick>().toFacebook = true;
        GameObject share = Make("Share", typeof(Share));
        share.GetComponent<Share>().toTwitter = true;
        EngineHost.Frame();

        // Both clicks in one frame open both app addresses; the web pages follow, in the same
        // order, between 0.9 and 1.1 s later.
        EngineHost.Click(studio);
        EngineHost.Click(share);
        EngineHost.Frame();
        Assert.Equal(2, Application.openedURLs.Count);
        Assert.StartsWith("fb://", Application.openedURLs[0]);
        Assert.StartsWith("twitter://", Application.openedURLs[1]);
        EngineHost.Run(0.9f);
        Assert.Equal(2, Application.openedURLs.Count);
        EngineHost.Run(0.2f);
        Assert.StartsWith("http://www.facebook.com/", Application.openedURLs[2]);
        Assert.StartsWith("http://twitter.com/intent/tweet?text=", Application.openedURLs[3]);

        // The engine's calls as the phone leaves for the app and comes back within the second.
        void LeaveAndComeBack()
        {
            EngineHost.ApplicationFocus(false);
            EngineHost.ApplicationPause(true);
            EngineHost.ApplicationPause(false);
            EngineHost.ApplicationFocus(true);
        }
        EngineHost.Click(studio);
        EngineHost.Click(share);
        EngineHost.Frame();
        // Leaving and coming back within the second cancels both web pages: only the two app
        // addresses are added, six in all.
        LeaveAndComeBack();
        EngineHost.Run(1.2f);
        Assert.Equal(6, Application.openedURLs.Count);

        // A leave during the other button's press does not count for the next press of this one.
        EngineHost.Click(studio);
        // Only the studio button was pressed, so the leave cancels just its page: seven in all.
        EngineHost.Frame();
        LeaveAndComeBack();
        EngineHost.Run(1.2f);
        Assert.Equal(7, Application.openedURLs.Count);
        // Pressed after that leave, the share button still falls back: its app address and web
        // page make nine.
        EngineHost.Click(share);
        EngineHost.Run(1.5f);
        Assert.Equal(9, Application.openedURLs.Count);
        Assert.StartsWith("http://twitter.com/intent/tweet?text=", Application.openedURLs[8]);
    }
}
