/*
 * Exercises small components through EngineHost, stepping frames with fixed delta times and
 * checking text, materials, playback and positions. The covered components are a static status-bar
 * text mirrored to a title and a shadow mesh, a texture setter on a shared material, an FPS label,
 * a beat tester that spawns markers, and four cursor variants. Music loads a song from Resources
 * onto a fresh AudioSource, and Bar makes a sprite scaled on x to the given width.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ToolsTests : EngineTest
{
    static AudioSource Music(string song)
    {
        AudioSource music = Make("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("Songs/" + song);
        return music;
    }

    static GameObject Bar(string name, float width)
    {
        GameObject bar = Make(name, typeof(SpriteRenderer));
        bar.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("SD/Menu/badge");
        bar.transform.localScale = new Vector3(width, 1, 1);
        return bar;
    }

    [Fact]
    public void StatusBarTextReachesBothMeshesAndATextureGetsItsOwnMaterial()
    {
        // Text set while no SA_StatusBar exists is expected to be dropped, so the getter reads
        // back "".
        SA_StatusBar.text = "dropped";
        Assert.Equal("", SA_StatusBar.text);
        SA_StatusBar bar = Make("StatusBar", typeof(SA_StatusBar)).GetComponent<SA_StatusBar>();
        bar.title = Make("Title", typeof(TextMesh)).GetComponent<TextMesh>();
        bar.shadow = Make("Shadow", typeof(TextMesh)).GetComponent<TextMesh>();
        SA_StatusBar.text = "Loading";
        Assert.Equal(new[] { "Loading", "Loading" }, new[] { bar.title.text, bar.shadow.text });
        Assert.Equal("Loading", SA_StatusBar.text);

        // Both pictures share this material, so the test can tell whether setting one texture
        // leaks into the other picture or into the shared material.
        Material shared = new Material(Shader.Find("Sprites/Default"));
        SA_Texture[] pictures = Enumerable.Range(0, 2).Select(i =>
        {
            GameObject g = Make("Picture" + i, typeof(SpriteRenderer));
            g.GetComponent<Renderer>().sharedMaterial = shared;
            return g.AddComponent<SA_Texture>();
        }).ToArray();
        Texture2D texture = new Texture2D(4, 4);
        pictures[0].texture = texture;
        Assert.Same(texture, pictures[0].texture);
        Assert.Null(pictures[1].texture);
        Assert.Null(shared.mainTexture);
        // The textured picture is expected to get a material of its own in place of the shared
        // one.
        Assert.NotSame(shared, pictures[0].GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void FrameRateIsShownAndTheTesterMarksOnlyOnBeatClicks()
    {
        Make("FPS", typeof(FPSDisplay));
        GameObject marker = EngineHost.Prefab("Marker");
        AudioSource music = Music("125_1");
        Tester tester = music.gameObject.AddComponent<Tester>();
        tester.god = GlobalData.Gods.BEAR;
        tester.text = marker;

        // At 0.02 s per frame the label should read 1 / 0.02 = 50 fps, to two decimals.
        EngineHost.Frames(200, 0.02f);
        Assert.Equal(50f, float.Parse(Assert.Single(GUI.labels).Substring("fps: ".Length)), 2);
        Assert.False(music.isPlaying);
        EngineHost.Tap(640, 360);
        EngineHost.Frame(0.02f);
        Assert.True(music.isPlaying);
        // The first tap starts the music and sets a beat length of 0.48 s.
        Assert.Equal(0.48f, GlobalData.beat);

        // With the tester's 0.1 s shift, 0.82 s of music is half-way between beats, 1.06 s on the beat.
        EngineHost.Frames(40, 0.02f);
        EngineHost.Tap(640, 360);
        EngineHost.Frame(0.02f);
        // A tap half-way between beats must not spawn a marker.
        Assert.Null(GameObject.Find("Marker(Clone)"));
        EngineHost.Frames(11, 0.02f);
        EngineHost.Tap(640, 360);
        EngineHost.Frame(0.02f);
        // The earlier tap's frame and these 11 frames make 12 frames of 0.02 s, so 0.82 + 0.24 =
        // 1.06 s, on the beat, and a marker is placed at (2, 0, 0).
        Assert.Equal(new Vector3(2, 0, 0), GameObject.Find("Marker(Clone)").transform.position);
    }

    [Fact]
    public void CursorVariantsSweepTheBeatFromTheMusicClock()
    {
        AudioSource music = Music("90_1");
        GameObject slider = Bar("Slider", 4), zone = Bar("Zone", 1);
        // Each variant names its clock field either timeSource or source, so reflection tries
        // timeSource first and falls back to source.
        Type[] variants = { typeof(CursorMaster), typeof(CursorTest), typeof(CursorTestMusic), typeof(CursorTestWait) };
        GameObject[] cursors = variants.Select(t =>
        {
            GameObject g = Make(t.Name, typeof(SpriteRenderer), t);
            Component c = g.GetComponent(t);
            (t.GetField("timeSource") ?? t.GetField("source")).SetValue(c, music);
            t.GetField("beat").SetValue(c, 0.5f);
            t.GetField("slider").SetValue(c, slider);
            t.GetField("zone").SetValue(c, zone);
            return g;
        }).ToArray();

        // Before the music starts its clock stands still: no variant may wait for it to move.
        Thread frame = new Thread(() => EngineHost.Frame()) { IsBackground = true };
        // The frame runs on a background thread, so a cursor that spins waiting for the clock
        // hangs only that thread, and the 5000 ms join turns the hang into a failed assertion.
        frame.Start();
        Assert.True(frame.Join(5000), "a cursor waited on the still music clock");
        music.Play();
        // Music at 0.3, 0.5, 0.55 and 0.65 s of a 0.5 s beat: the cursor sits at the slider's centre
        // on the beat and is white inside the zone (1 unit), dark outside.
        int[] frames = { 12, 8, 2, 4 };
        // Frames of 0.025 s add up to 0.3, 0.5, 0.55 and 0.65 s. The cursor moves 0.4 units per
        // 0.05 s, so it crosses the 4-unit slider in one 0.5 s beat. For example, at 0.3 s it is
        // 0.2 s early, at −1.6, and at 0.65 s it is at 1.2.
        float[] x = { -1.6f, 0, 0.4f, 1.2f };
        // The zone is 1 unit wide around the centre, so 0 and 0.4 fall inside it while −1.6 and
        // 1.2 fall outside.
        bool[] inZone = { false, true, true, false };
        for (int i = 0; i < frames.Length; i++)
        {
            EngineHost.Frames(frames[i], 0.025f);
            foreach (GameObject cursor in cursors)
            {
                // Every variant must match within ±0.02 units.
                Assert.InRange(cursor.transform.position.x, x[i] - 0.02f, x[i] + 0.02f);
                Assert.Equal(inZone[i], cursor.GetComponent<SpriteRenderer>().color == Color.white);
            }
        }
    }
}
