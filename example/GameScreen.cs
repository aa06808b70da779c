// The host's part of a level: the objects of the GameScreen scene, which the engine would load,
// built for the example and the level tests.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Several fields name the same object twice: ingameUI is the in-game percentage display, and
/// bubble and goPercentage are also held by GodDeath.
/// </summary>
public class GameScreen
{
    public GameObject scene, screen, god, finish, pause, pausedUI, ingameUI, retry, shuffle, menu, bubble;
    public AudioSource music, offbeat;
    public GodDeath death;
    public Percentage goPercentage;
    public BunnyJump[] creatures;

    /// <summary>
    /// Makes a named child of parent with the given components; under the inactive scene root their
    /// Awake waits until the root is activated.
    /// </summary>
    static GameObject Add(GameObject parent, string name, params Type[] types)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// The components go on the prefab itself, so every copy made from it carries them.
    /// </summary>
    static GameObject Asset(string name, params Type[] types)
    {
        GameObject g = EngineHost.Prefab(name);
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// SpriteRenderer always comes first, so the sprite assignment below finds it, and every such
    /// object shows the same "again" sprite. x and y are world coordinates, set after parenting.
    /// </summary>
    static GameObject Ui(GameObject parent, string name, string tag, float x, float y, params Type[] types)
    {
        GameObject g = Add(parent, name, new[] { typeof(SpriteRenderer) }.Concat(types).ToArray());
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        g.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["again"];
        return g;
    }

    /// <summary>
    /// A Percentage whose Ones and Tenths children are its digit renderers. Take(10) keeps the
    /// first ten sprites of the array, or fewer if the array is shorter.
    /// </summary>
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
    /// does; the next frame starts it (the song starts at 0). A button has a collider to be clicked.
    /// </summary>
    public static GameScreen Build(uint creatures)
    {
        GameScreen l = new GameScreen();
        GameObject s = l.scene = new GameObject("GameScreen");
        // Inactive while built, so no component wakes before the fields below point at the objects
        // it needs.
        s.SetActive(false);
        GameObject cam = Add(s, "Main Camera", typeof(Camera), typeof(effects), typeof(Shake), typeof(MissFrame));
        // Tagged so that Camera.main finds this camera.
        cam.tag = "MainCamera";
        cam.GetComponent<effects>().effectShader = cam.GetComponent<effects>().shadeShader = Shader.Find("Hidden/effects");
        // This one source is the music for both the spawner and GodDeath.
        l.music = Add(s, "Audio Manager", typeof(AudioSource)).GetComponent<AudioSource>();
        l.screen = Add(s, "Screen");
        Add(l.screen, "Particles", typeof(ParticleSystem), typeof(CustomMenuPaticles)).GetComponent<CustomMenuPaticles>().autoColors = true;
        l.offbeat = Add(s, "Offbeat", typeof(AudioSource)).GetComponent<AudioSource>();
        Add(s, "ButtonAudio", typeof(AudioSource));
        Add(s, "Burst", typeof(SpriteRenderer), typeof(InitialScale));
        // One particle prefab serves all three death effects and the bunnies' blood.
        GameObject particles = Asset("Death particles", typeof(ParticleSystem));

        l.god = Add(s, "God", typeof(SpriteRenderer), typeof(GodDeath), typeof(Dance), typeof(AudioSource));
        GodDeath death = l.death = l.god.GetComponent<GodDeath>();
        death.deathParticlesRhino = death.deathParticlesBear = death.deathParticlesBull = particles;
        death.audio = l.music;

        CursorMovement cursor = Add(s, "Cursor", typeof(SpriteRenderer), typeof(CursorMovement)).GetComponent<CursorMovement>();
        cursor.slider = Ui(s, "Slider", "Untagged", 0, -2);
        cursor.zone = Ui(s, "Zone", "Untagged", 0, -2);
        l.finish = Add(s, "Finish");
        // Starts inactive; the spawner holds it as finnish.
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

        // The in-game percentage display is also the ingameUI field.
        spawner.percentage = Digits(s, "Percentage", "IngameUI").gameObject;
        l.ingameUI = spawner.percentage;
        l.pause = Ui(s, "Pause", "IngameUI", 3.8f, 2f, typeof(Pause), typeof(FadeOutUnmuted), typeof(BoxCollider2D));
        l.pausedUI = Ui(s, "Paused", "PausedUI", 0, 0);
        l.goPercentage = Digits(s, "Game over percentage", "GameOverUI");
        // The spawner and GodDeath share one game-over display.
        spawner.GOPercentage = death.GOPercentage = l.goPercentage.gameObject;
        l.retry = Ui(s, "Retry", "GameOverUI", 0, -1.5f, typeof(RetryClick), typeof(BoxCollider2D));
        l.shuffle = Ui(s, "Shuffle", "GameOverUI", -2.5f, -1.5f, typeof(Shuffle), typeof(BoxCollider2D));
        l.menu = Ui(s, "Menu", "GameOverUI", 2.5f, -1.5f, typeof(GameToMenu), typeof(BoxCollider2D));
        l.menu.GetComponent<GameToMenu>().screen = l.screen;
        // The bubble is shared with GodDeath.
        l.bubble = death.bubble = Ui(s, "Bubble", "GameOverUI", -2.5f, -0.5f);

        // Activation wakes every component under the root at once, with all fields already set.
        s.SetActive(true);
        return l;
    }
}
