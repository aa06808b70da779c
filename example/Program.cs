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

        GameScreen level = GameScreen.Build(180);
        level.offbeat.clip = Resources.Load<AudioClip>("Songs/1_nabeh_90");
        GameObject scene = level.scene, screen = level.screen, finish = level.finish;
        AudioSource music = level.music, offbeat = level.offbeat;
        GodDeath death = level.death;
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
