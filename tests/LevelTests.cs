using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J13 to J17: a level of the GameScreen scene, played by frames, taps and clicks.</summary>
public class LevelTests : EngineTest
{
    /// <summary>The objects of the scene that the tests read or click.</summary>
    class Level
    {
        public GameObject scene, screen, god, finish, pause, pausedUI, ingameUI, retry, shuffle, menu, bubble;
        public AudioSource music;
        public Percentage goPercentage;
        public BunnyJump[] creatures;
    }

    static GameObject Add(GameObject parent, string name, params Type[] types)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    static GameObject Asset(string name, params Type[] types)
    {
        GameObject g = EngineHost.Prefab(name);
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    static GameObject Ui(GameObject parent, string name, string tag, float x, float y, params Type[] types)
    {
        GameObject g = Add(parent, name, new[] { typeof(SpriteRenderer) }.Concat(types).ToArray());
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        g.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["again"];
        return g;
    }

    static Percentage Digits(GameObject parent, string name, string tag)
    {
        Percentage p = Ui(parent, name, tag, 0, 0, typeof(Percentage)).GetComponent<Percentage>();
        p.numbers = SpriteManager.GetInstance().spritesArrays["bunny_kill"].Take(10).ToArray();
        p.ones = Add(p.gameObject, "Ones", typeof(SpriteRenderer));
        p.tenths = Add(p.gameObject, "Tenths", typeof(SpriteRenderer));
        p.parent = p.gameObject;
        return p;
    }

    /// <summary>
    /// The GameScreen scene: built inactive with its fields set, then woken at once as a level load
    /// does; the first frame starts it (the song starts at 0).
    /// </summary>
    static Level Build(uint creatures)
    {
        Level l = new Level();
        GameObject s = l.scene = new GameObject("GameScreen");
        s.SetActive(false);
        GameObject cam = Add(s, "Main Camera", typeof(Camera), typeof(effects), typeof(Shake), typeof(MissFrame));
        cam.tag = "MainCamera";
        cam.GetComponent<effects>().effectShader = cam.GetComponent<effects>().shadeShader = Shader.Find("Hidden/effects");
        l.music = Add(s, "Audio Manager", typeof(AudioSource)).GetComponent<AudioSource>();
        l.screen = Add(s, "Screen");
        Add(l.screen, "Particles", typeof(ParticleSystem), typeof(CustomMenuPaticles)).GetComponent<CustomMenuPaticles>().autoColors = true;
        Add(s, "Offbeat", typeof(AudioSource));
        Add(s, "ButtonAudio", typeof(AudioSource));
        Add(s, "Burst", typeof(SpriteRenderer), typeof(InitialScale));
        GameObject particles = Asset("Death particles", typeof(ParticleSystem));

        l.god = Add(s, "God", typeof(SpriteRenderer), typeof(GodDeath), typeof(Dance), typeof(AudioSource));
        GodDeath death = l.god.GetComponent<GodDeath>();
        death.deathParticlesRhino = death.deathParticlesBear = death.deathParticlesBull = particles;
        death.audio = l.music;

        CursorMovement cursor = Add(s, "Cursor", typeof(SpriteRenderer), typeof(CursorMovement)).GetComponent<CursorMovement>();
        cursor.slider = Ui(s, "Slider", "Untagged", 0, -2);
        cursor.zone = Ui(s, "Zone", "Untagged", 0, -2);
        l.finish = Add(s, "Finish");
        l.finish.SetActive(false);

        BunnySpawner spawner = Add(s, "Spawner", typeof(BunnySpawner)).GetComponent<BunnySpawner>();
        spawner.maxCount = creatures;
        spawner.missing = true;
        spawner.audio = l.music;
        spawner.finnish = l.finish;
        spawner.cursor = cursor;
        spawner.dance = l.god.GetComponent<Dance>();
        spawner.bunnyPrefab = Asset("Bunny", typeof(SpriteRenderer), typeof(BunnyJump));
        spawner.bunnyPrefab.GetComponent<BunnyJump>().bloodParticles = particles;
        spawner.offbeat = Asset("Offbeat marker", typeof(SpriteRenderer), typeof(OffBeatEffect));
        spawner.FXParticles = Asset("Hit", typeof(ParticleSystem), typeof(CustomParticles));

        spawner.percentage = Digits(s, "Percentage", "IngameUI").gameObject;
        l.ingameUI = spawner.percentage;
        l.pause = Ui(s, "Pause", "IngameUI", 3.8f, 2f, typeof(Pause), typeof(FadeOutUnmuted));
        l.pausedUI = Ui(s, "Paused", "PausedUI", 0, 0);
        l.goPercentage = Digits(s, "Game over percentage", "GameOverUI");
        spawner.GOPercentage = death.GOPercentage = l.goPercentage.gameObject;
        l.retry = Ui(s, "Retry", "GameOverUI", 0, -1.5f, typeof(RetryClick));
        l.shuffle = Ui(s, "Shuffle", "GameOverUI", -2.5f, -1.5f, typeof(Shuffle));
        l.menu = Ui(s, "Menu", "GameOverUI", 2.5f, -1.5f, typeof(GameToMenu));
        l.menu.GetComponent<GameToMenu>().screen = l.screen;
        l.bubble = death.bubble = Ui(s, "Bubble", "GameOverUI", -2.5f, -0.5f);

        s.SetActive(true);
        EngineHost.Frame();
        l.creatures = l.screen.GetComponentsInChildren<BunnyJump>();
        return l;
    }

    /// <summary>Runs frames until the next one plays the song at the given time or later.</summary>
    static void RunTo(Level l, float time)
    {
        for (int i = 0; i < 3000 && l.music.isPlaying && l.music.time + 1 / 60f < time; i++) EngineHost.Frame();
    }

    /// <summary>A tap on an object's position, delivered with the next frame.</summary>
    static void TapOn(GameObject g)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        EngineHost.Tap(p.x, p.y);
        EngineHost.Frame();
    }

    static void RunUntilDeath(Level l)
    {
        for (int i = 0; i < 3000 && l.god.GetComponent<GodDeath>().timeOfDeath == 0; i++) EngineHost.Frame();
    }

    static GameObject[] Markers()
    {
        return Object.FindObjectsOfType(typeof(OffBeatEffect)).Select(o => ((Component)o).gameObject).ToArray();
    }

    [Fact]
    public void OnBeatTapsKillTheCreaturesOffBeatTapsCountAndAClearedLevelSavesItsStars()
    {
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);
        Level l = Build(2);
        Assert.Equal("125_4", l.music.clip.name);
        BunnyJump first = l.creatures[0], second = l.creatures[1];
        Vector3 spawn = first.transform.position;
        Assert.Equal(1f, spawn.x * spawn.x / 49 + spawn.y * spawn.y / (3.5407f * 3.5407f), 2);

        // 2.2 s is in the second half of a beat: the error blocks taps through the next beat (2.4 s).
        RunTo(l, 2.2f);
        EngineHost.Tap(100, 100);
        EngineHost.Frame();
        Vector3 tapped = Camera.main.ScreenToWorldPoint(new Vector3(100, 100, 0));
        GameObject marker = Assert.Single(Markers());
        Assert.Equal(tapped.x, marker.transform.position.x, 3);
        Assert.Equal(tapped.y, marker.transform.position.y, 3);
        RunTo(l, 2.4f);
        TapOn(first.gameObject);
        Assert.Equal(2, Markers().Length);
        Assert.False(first.isDying);

        RunTo(l, 2.88f);
        Assert.True(first.transform.position.magnitude < spawn.magnitude / 2);
        TapOn(first.gameObject);
        Assert.True(first.isDying);
        Vector3 burst = first.transform.position;
        Assert.Contains(Object.FindObjectsOfType(typeof(CustomParticles)), p => (((Component)p).transform.position - burst).magnitude < 0.5f);
        EngineHost.Frames(3);
        Assert.False(first.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Burst"));
        Assert.False(l.finish.activeSelf);

        RunTo(l, 3.36f);
        TapOn(second.gameObject);
        EngineHost.Frames(3);
        Assert.True(l.finish.activeSelf);
        Assert.False(l.music.isPlaying);
        Assert.Equal(100, PlayerPrefs.GetInt("125progress"));
        Assert.Equal(3, PlayerPrefs.GetInt("125stars"));
        Assert.Equal(3, GlobalData.stars);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void StarsNeverGoBelowZeroAndABetterSavedScoreIsKept()
    {
        GlobalData.SelectGod(GlobalData.Gods.BULL, false);
        PlayerPrefs.SetInt("160stars", 2);
        Level l = Build(1);
        RunTo(l, 0.5f);
        for (int i = 0; i < 6; i++) { EngineHost.Tap(100, 100); EngineHost.Frame(); }
        RunTo(l, 2.25f);
        TapOn(l.creatures[0].gameObject);
        EngineHost.Frames(3);
        Assert.True(l.finish.activeSelf);
        Assert.Equal(0, GlobalData.stars);
        Assert.Equal(2, PlayerPrefs.GetInt("160stars"));
        Assert.Equal(100, PlayerPrefs.GetInt("160progress"));
    }

    [Fact]
    public void ATapPicksThePoseByItsDirectionAndASecondQuickTapADoublePose()
    {
        Level l = Build(1);
        Dance dance = l.god.GetComponent<Dance>();
        SpriteRenderer god = l.god.GetComponent<SpriteRenderer>();
        EngineHost.Tap(640, 720);
        EngineHost.Frame();
        Assert.Same(dance.moves[0], god.sprite);

        EngineHost.Run(0.2f);
        EngineHost.Tap(1280, 360);
        EngineHost.Frame();
        Assert.Same(dance.moves[2], god.sprite);
        Assert.True(l.god.transform.localScale.x < 0);
        EngineHost.Frames(3);
        EngineHost.Tap(640, 720);
        EngineHost.Frame();
        Assert.Same(dance.doubleMoves[2], god.sprite);

        // Past a beat with no tap the idle dance loops; the god swells on each beat and settles.
        RunTo(l, 4 * GlobalData.beat);
        Assert.Contains(god.sprite, dance.animations);
        Assert.InRange(Mathf.Abs(l.god.transform.localScale.y), 1f, 1.1f);
        EngineHost.Frame();
        Assert.InRange(Mathf.Abs(l.god.transform.localScale.y), 1.6f, 1.8f);
    }

    [Theory]
    [InlineData(1, 0, false)]
    [InlineData(90, 4, true)]
    public void ACreatureThatReachesTheGodKillsItAndTheBetterProgressIsSaved(int saved, int tries, bool bubble)
    {
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);
        PlayerPrefs.SetInt("125progress", saved);
        GlobalData.tryCount = tries;
        Level l = Build(12);
        RunTo(l, 2.88f);
        TapOn(l.creatures[0].gameObject);
        RunUntilDeath(l);

        Assert.InRange(l.god.GetComponent<GodDeath>().timeOfDeath, 0.48f + 3.88f - 0.6f, 0.48f + 3.88f);
        Assert.False(l.god.GetComponent<SpriteRenderer>().enabled);
        Assert.False(l.music.isPlaying);
        Assert.True(l.retry.activeSelf);
        Assert.Equal(bubble, l.bubble.activeSelf);
        Assert.Equal(tries + 1, GlobalData.tryCount);
        int shown = Array.IndexOf(l.goPercentage.numbers, l.goPercentage.ones.GetComponent<SpriteRenderer>().sprite);
        Assert.InRange(shown, 1, 9);
        Assert.Equal(Math.Max(saved, shown), PlayerPrefs.GetInt("125progress"));
        Assert.True(GlobalData.inputDisabled);

        EngineHost.Run(1.05f);
        Assert.False(l.ingameUI.activeSelf);
        Assert.Equal(1f, l.retry.GetComponent<SpriteRenderer>().color.a);
        Assert.False(GlobalData.inputDisabled);
        Assert.True(GlobalData.GOButtonsReady);
        Assert.False(l.finish.activeSelf);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void PauseStopsTheMusicAndASecondClickResumesWithTapsBlockedForTwoFrames()
    {
        Level l = Build(1);
        Dance dance = l.god.GetComponent<Dance>();
        SpriteRenderer god = l.god.GetComponent<SpriteRenderer>();
        EngineHost.Run(0.5f);
        EngineHost.Click(l.pause);
        EngineHost.Frame();
        float at = l.music.time;
        Assert.False(l.music.isPlaying);
        Assert.True(l.pausedUI.activeSelf);
        EngineHost.Run(1f);
        Assert.Equal(at, l.music.time);
        Assert.Equal(1f, l.pausedUI.GetComponent<SpriteRenderer>().color.a);

        EngineHost.Click(l.pause);
        EngineHost.Frame();
        Assert.True(l.music.isPlaying);
        Assert.Equal(at, l.music.time);
        Assert.Contains(god.sprite, dance.animations);
        EngineHost.Tap(640, 0);
        EngineHost.Frame();
        Assert.NotSame(dance.moves[4], god.sprite);
        EngineHost.Tap(640, 0);
        EngineHost.Frame();
        Assert.Same(dance.moves[4], god.sprite);
        EngineHost.Run(1f);
        Assert.False(l.pausedUI.activeSelf);
    }

    [Fact]
    public void RetryShuffleAndMenuAskForTheirLevelsOnceTheButtonsAreReady()
    {
        Application.levels.Clear();
        Application.levels.AddRange(new[] { "CreditsScreen", "InterScreen", "GameScreen", "FinishScreen" });
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);

        Application.LoadLevel("GameScreen");
        EngineHost.Frame();
        Level l = Build(12);
        RunUntilDeath(l);
        EngineHost.Click(l.retry);
        EngineHost.Frame();
        Assert.True(l.god);
        EngineHost.Run(1.1f);
        EngineHost.Click(l.retry);
        EngineHost.Frame();
        Assert.False(l.god);
        Assert.Equal("GameScreen", Application.loadedLevelName);

        l = Build(12);
        RunUntilDeath(l);
        int song = GlobalData.songID;
        EngineHost.Run(1.1f);
        EngineHost.Click(l.shuffle);
        EngineHost.Frame();
        Assert.Equal("InterScreen", Application.loadedLevelName);
        Assert.NotEqual(song, GlobalData.songID);
        Assert.Equal(GlobalData.Gods.BEAR, GlobalData.selectedGod);
        EngineHost.Run(0.3f);
        Assert.Equal("125_" + (GlobalData.songID + 1), GlobalData.song.name);

        Application.LoadLevel("GameScreen");
        EngineHost.Frame();
        l = Build(12);
        RunUntilDeath(l);
        EngineHost.Run(1.1f);
        EngineHost.Click(l.menu);
        EngineHost.Run(0.3f);
        Assert.True(l.screen.transform.position.y > 1f);
        Assert.False(GlobalData.toSelectScreen);
        EngineHost.Run(0.3f);
        Assert.Equal("CreditsScreen", Application.loadedLevelName);
        Assert.True(GlobalData.toSelectScreen);
        Assert.True(GlobalData.tutorialToMenu);
        Assert.Empty(EngineHost.errors);
    }
}
