// The host's part for one level: select the god named on the command line (RHINO when none), let
// GlobalData load its song, build the GameScreen objects, run 60 frames a second until the finish
// shows or the god dies, deliver the taps given as seconds,x,y (seconds since the level started,
// screen pixels; a tap on a button clicks it, as the engine does for colliders) and print the run.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    static GameObject Add(GameObject parent, string name, params Type[] types)
    {
        GameObject g = parent == null ? EngineHost.Prefab(name) : new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        foreach (Type t in types) g.AddComponent(t);
        return g;
    }

    static GameObject Sprite(GameObject parent, string name, string tag, float x, float y, params Type[] types)
    {
        GameObject g = Add(parent, name, new[] { typeof(SpriteRenderer) }.Concat(types).ToArray());
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        g.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetInstance().sprites["again"];
        return g;
    }

    static Percentage Digits(GameObject parent, string name, string tag)
    {
        Percentage p = Sprite(parent, name, tag, 0, 1, typeof(Percentage)).GetComponent<Percentage>();
        p.numbers = SpriteManager.GetInstance().spritesArrays["bunny_kill"].Take(10).ToArray();
        p.ones = Add(p.gameObject, "Ones", typeof(SpriteRenderer));
        p.tenths = Add(p.gameObject, "Tenths", typeof(SpriteRenderer));
        p.parent = p.gameObject;
        return p;
    }

    /// <summary>The engine's part of a tap: OnMouseDown on the button under it, or else a touch.</summary>
    static void Deliver(float x, float y)
    {
        Vector3 w = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
        Component button = Object.FindObjectsOfType(typeof(BoxCollider2D)).Cast<Component>().FirstOrDefault(c =>
        {
            Bounds b = c.GetComponent<SpriteRenderer>().bounds;
            return Mathf.Abs(w.x - b.center.x) <= b.extents.x && Mathf.Abs(w.y - b.center.y) <= b.extents.y;
        });
        if (button) EngineHost.Click(button.gameObject);
        else EngineHost.Tap(x, y);
    }

    static void Main(string[] args)
    {
        UnityEngine.Random.InitState(1);
        GlobalData.Gods god = GlobalData.Gods.RHINO;
        if (args.Length > 0 && !args[0].Contains(","))
            god = (GlobalData.Gods)Enum.Parse(typeof(GlobalData.Gods), args[0], true);
        var taps = args.Where(a => a.Contains(",")).Select(a => a.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()).OrderBy(t => t[0]).ToList();
        float lastTap = taps.Count > 0 ? taps[taps.Count - 1][0] : 0;

        Application.levels.AddRange(new[] { "CreditsScreen", "InterScreen", "GameScreen", "FinishScreen" });
        GlobalData.SelectGod(god, true);
        while (GlobalData.song == null) EngineHost.Frame();
        Application.LoadLevel("GameScreen");
        EngineHost.Frame();

        // The GameScreen scene, built inactive with its fields set, then woken at once as a level load does.
        GameObject scene = new GameObject("GameScreen");
        scene.SetActive(false);
        GameObject cam = Add(scene, "Main Camera", typeof(Camera), typeof(effects), typeof(Shake), typeof(MissFrame));
        cam.tag = "MainCamera";
        cam.GetComponent<effects>().effectShader = cam.GetComponent<effects>().shadeShader = Shader.Find("Hidden/effects");
        AudioSource music = Add(scene, "Audio Manager", typeof(AudioSource)).GetComponent<AudioSource>();
        GameObject screen = Add(scene, "Screen");
        Add(screen, "Particles", typeof(ParticleSystem), typeof(CustomMenuPaticles)).GetComponent<CustomMenuPaticles>().autoColors = true;
        AudioSource offbeat = Add(scene, "Offbeat", typeof(AudioSource)).GetComponent<AudioSource>();
        offbeat.clip = Resources.Load<AudioClip>("Songs/1_nabeh_90");
        Add(scene, "ButtonAudio", typeof(AudioSource));
        Add(scene, "Burst", typeof(SpriteRenderer), typeof(InitialScale));
        GameObject particles = Add(null, "Death particles", typeof(ParticleSystem));
        GameObject godObject = Add(scene, "God", typeof(SpriteRenderer), typeof(GodDeath), typeof(Dance), typeof(AudioSource));
        GodDeath death = godObject.GetComponent<GodDeath>();
        death.deathParticlesRhino = death.deathParticlesBear = death.deathParticlesBull = particles;
        death.audio = music;
        CursorMovement cursor = Add(scene, "Cursor", typeof(SpriteRenderer), typeof(CursorMovement)).GetComponent<CursorMovement>();
        cursor.slider = Sprite(scene, "Slider", "Untagged", 0, -2);
        cursor.zone = Sprite(scene, "Zone", "Untagged", 0, -2);
        GameObject finish = Add(scene, "Finish");
        finish.SetActive(false);
        BunnySpawner spawner = Add(scene, "Spawner", typeof(BunnySpawner)).GetComponent<BunnySpawner>();
        spawner.maxCount = 180;
        spawner.missing = true;
        spawner.audio = music;
        spawner.finnish = finish;
        spawner.cursor = cursor;
        spawner.dance = godObject.GetComponent<Dance>();
        spawner.bunnyPrefab = Add(null, "Bunny", typeof(SpriteRenderer), typeof(BunnyJump));
        spawner.bunnyPrefab.GetComponent<BunnyJump>().bloodParticles = particles;
        spawner.offbeat = Add(null, "Offbeat marker", typeof(SpriteRenderer), typeof(OffBeatEffect));
        spawner.FXParticles = Add(null, "Hit", typeof(ParticleSystem), typeof(CustomParticles));
        spawner.percentage = Digits(scene, "Percentage", "IngameUI").gameObject;
        Sprite(scene, "Pause", "IngameUI", 3.8f, 2f, typeof(Pause), typeof(FadeOutUnmuted), typeof(BoxCollider2D));
        Sprite(scene, "Paused", "PausedUI", 0, 0);
        spawner.GOPercentage = death.GOPercentage = Digits(scene, "Game over percentage", "GameOverUI").gameObject;
        Sprite(scene, "Retry", "GameOverUI", 0, -1.5f, typeof(RetryClick), typeof(BoxCollider2D));
        Sprite(scene, "Shuffle", "GameOverUI", -2.5f, -1.5f, typeof(Shuffle), typeof(BoxCollider2D));
        Sprite(scene, "Menu", "GameOverUI", 2.5f, -1.5f, typeof(GameToMenu), typeof(BoxCollider2D)).GetComponent<GameToMenu>().screen = screen;
        death.bubble = Sprite(scene, "Bubble", "GameOverUI", -2.5f, -0.5f);
        scene.SetActive(true);

        Console.WriteLine(god + ": song " + GlobalData.song.name + ", a beat every " + GlobalData.beat + " s");
        BunnyJump[] creatures = null;
        int errors = 0, kills = 0, lastBeat = -1;
        float end = -1;
        bool won = false;
        for (int frame = 0; frame < 60 * 120; frame++)
        {
            float now = frame / 60f;
            for (; taps.Count > 0 && taps[0][0] < now + 1 / 120f; taps.RemoveAt(0)) Deliver(taps[0][1], taps[0][2]);
            EngineHost.Frame();
            if (!scene) break;
            if (creatures == null) creatures = screen.GetComponentsInChildren<BunnyJump>();
            if (offbeat.isPlaying && offbeat.time == 0) errors++;
            if (end >= 0)
            {
                if (taps.Count == 0 && now > Math.Max(end, lastTap) + 2) break;
                continue;
            }
            if (finish.activeSelf || death.timeOfDeath > 0)
            {
                end = now;
                won = finish.activeSelf;
                kills = creatures.Count(c => !c.gameObject.activeSelf || c.isDying);
                Console.WriteLine(won ? "finish shown at " + now.ToString("F2") + " s" : "the god died at " + death.timeOfDeath.ToString("F2") + " s");
                continue;
            }
            if ((int)(music.time / GlobalData.beat) == lastBeat) continue;
            lastBeat = (int)(music.time / GlobalData.beat);
            var live = creatures.Where(c => c.gameObject.activeSelf && c.startTime <= music.time)
                .Select(c => Camera.main.WorldToScreenPoint(c.transform.position)).Select(p => "(" + p.x.ToString("F0") + "," + p.y.ToString("F0") + ")");
            Console.WriteLine(music.time.ToString("F2") + " s: " + string.Join(" ", live));
        }
        string nn = new[] { "90", "125", "160" }[(int)god];
        Console.WriteLine("kills " + kills + ", off-beat errors " + errors + ", stars " + (won ? GlobalData.stars.ToString() : "none"));
        Console.WriteLine("saved " + nn + "progress " + PlayerPrefs.GetInt(nn + "progress") + ", " + nn + "stars " + PlayerPrefs.GetInt(nn + "stars"));
        Console.WriteLine("level asked for next: " + (scene ? "none" : Application.loadedLevelName));
    }
}
