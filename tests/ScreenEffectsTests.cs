/*
 * Drives camera and sprite effect scripts frame by frame through EngineHost and checks the values
 * they leave behind. These include shader parameters, camera shake and blanking, menu particle
 * orbits, music-synced pulses, pop-in and fade end states, and placement at the screen edges. Each
 * test builds its own objects and advances frames, often with a fixed step so that times can be
 * traced. It then reads transforms, colours and materials. Add sets a component's fields while its
 * object is inactive, and Alpha reads the first SpriteRenderer in an object's hierarchy.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreenEffectsTests : EngineTest
{
    /// <summary>Sees the camera's rotation while the frame is drawn.</summary>
    class RenderProbe : MonoBehaviour
    {
        /// <summary>
        /// Written inside OnRenderImage, so it holds the rotation in effect while the frame
        /// renders, which can differ from the rotation read after the frame has ended.
        /// </summary>
        public Quaternion seen;
        void OnRenderImage(RenderTexture source, RenderTexture destination) { seen = transform.rotation; }
    }

    /// <summary>Adds a script with its fields set before Awake, as a scene holds it.</summary>
    static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        // Deactivating first keeps AddComponent from waking the script; reactivating after set
        // wakes it with the fields already assigned. The object is left active even if it started
        // inactive.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Throws a NullReferenceException if neither the object nor any child has a SpriteRenderer.
    /// </summary>
    static float Alpha(GameObject go) { return go.GetComponentInChildren<SpriteRenderer>().color.a; }

    [Fact]
    public void EffectsReachTheShaderAndTheCameraShakesBlanksAndTilts()
    {
        // The shade effect comes last, so it draws to the screen.
        GameObject cam = MainCamera(typeof(effects), typeof(Shake), typeof(MissFrame), typeof(ParticleRotation), typeof(RenderProbe), typeof(shadeEffect));
        Camera c = cam.GetComponent<Camera>();
        effects fx = cam.GetComponent<effects>();
        fx.effectShader = Shader.Find("Effects");
        fx.shadeShader = cam.GetComponent<shadeEffect>().shadeShader = Shader.Find("Shade");
        // orthographicSize times aspect is the view's half-width in world units; later
        // expectations in this file are built on 4.2666.
        Assert.Equal(4.2666f, c.orthographicSize * c.aspect, 3);
        // Removes any shade.png left from an earlier run, so the existence check after the first
        // frame shows that this frame wrote it.
        File.Delete("shade.png");

        fx.Shock(new Vector2(0.3f, 0.2f), 0.4f, 0.1f);
        fx.Shatter(70);
        EngineHost.Frame();
        // material is a non-public instance property read by reflection; if it is renamed,
        // GetProperty returns null and GetValue throws.
        Material m = (Material)typeof(effects).GetProperty("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fx);
        string[] names = { "_ShockRadius", "_ShockMag", "_ShockCenterX", "_ShockCenterY", "_RGBDisplace" };
        // Values are rounded to four places before the exact comparison. Radius and centre X pass
        // through unchanged from Shock, centre Y comes out as 0.8 for the 0.2 passed in, and
        // magnitude and displacement are the script's results for 0.1 and 70.
        Assert.Equal(new[] { 0.4, 0.065, 0.3, 0.8, 0.5 }, names.Select(n => Math.Round(m.GetFloat(n), 4)));
        Assert.True(File.Exists("shade.png"));
        // The probe saw the camera pitched by -31.1 degrees while rendering, yet the next
        // assertion reads zero after the frame, so the tilt is undone before the frame ends.
        Assert.Equal(Quaternion.Euler(-31.1f, 0, 0).x, cam.GetComponent<RenderProbe>().seen.x, 4);
        Assert.Equal(0f, cam.transform.rotation.x);

        Vector3 rest = new Vector3(0, 0, -10);
        cam.GetComponent<Shake>().ShakeCamera(0.5f, 30f, 40f);
        // Records the camera's distance from rest after each of 30 frames.
        float[] offsets = Enumerable.Range(0, 30).Select(i => { EngineHost.Frame(); return (cam.transform.position - rest).magnitude; }).ToArray();
        Assert.True(offsets.Max() > 0.05f);
        // The last three offsets must be under 0.01 and two more frames must put the camera
        // exactly at rest, so the shake dies out and leaves no residue.
        Assert.All(offsets.Skip(27), o => Assert.True(o < 0.01f));
        EngineHost.Frames(2);
        Assert.Equal(rest, cam.transform.position);

        // A tuple lets one equality check restore all three camera settings at once.
        var before = (c.clearFlags, c.cullingMask, c.backgroundColor);
        cam.GetComponent<MissFrame>().Miss(3, true);
        EngineHost.Frames(2);
        // Two frames after Miss(3, true) the camera clears to solid white and renders no layers;
        // one frame later the captured settings are back.
        Assert.Equal((CameraClearFlags.SolidColor, 0, Color.white), (c.clearFlags, c.cullingMask, c.backgroundColor));
        EngineHost.Frame();
        Assert.Equal(before, (c.clearFlags, c.cullingMask, c.backgroundColor));
    }

    [Fact]
    public void MenuCameraDriftsParticlesOrbitOnTheBeatAndSpentBurstsAreRemoved()
    {
        GameObject cam = MainCamera(typeof(effects), typeof(Shake), typeof(BalanceCamera));
        GameObject glow = EngineHost.Prefab("Glow");
        // The glow starts fully transparent, so the alpha of 1 asserted later must be set during
        // play.
        glow.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        glow.AddComponent<FadeAway>();
        GameObject orbit = Make("Particles", typeof(ParticleSystem));
        CustomMenuPaticles p = orbit.AddComponent<CustomMenuPaticles>();
        p.worldPos = true; p.fadeRect = new Vector2(1, 1); p.countInOrbit = 3; p.scale = 1; p.density = 1;
        p.angleSpeed = 0.5f; p.autoColors = true; p.targetPrefab = glow;
        GameObject burst = Make("Burst");
        GameObject spent = Make("Spent", typeof(ParticleSystem));
        spent.transform.parent = burst.transform;
        spent.AddComponent<AutoDestroyParticles>().destroyParent = true;
        ParticleSystem.Particle[] seen = new ParticleSystem.Particle[30];
        Func<double[]> first = () =>
        {
            orbit.GetComponent<ParticleSystem>().GetParticles(seen);
            // Angle and radius of the first particle, with y negated and divided by 0.7299 before
            // Atan2, so both are measured in that rescaled frame.
            double x = seen[0].position.x, y = -seen[0].position.y / 0.7299;
            return new[] { Math.Atan2(y, x), Math.Sqrt(x * x + y * y) };
        };

        // Two beats of 0.6666 s are 20 frames.
        float step = 0.06666f;
        // After one frame the menu camera has drifted to x = -0.2.
        EngineHost.Frame(step);
        Assert.Equal(-0.2f, cam.transform.position.x, 2);
        // 30 frames in all, two seconds at this step.
        EngineHost.Frames(29, step);
        double[] a = first();
        Transform target = orbit.GetComponentInChildren<FadeAway>().transform;
        Assert.Equal(1.35f, target.localScale.x, 3);
        Assert.Equal(1f, Alpha(target.gameObject));
        // Unity objects compare false once destroyed, so this asserts that the spent particles and
        // their parent still exist.
        Assert.True(spent && burst);
        EngineHost.Frames(20, step);
        double[] b = first();
        // Over the two beats the first particle's angle advances by 0.5 radians while its radius
        // holds.
        Assert.Equal(0.5, b[0] - a[0], 3);
        Assert.Equal(1.5 * 63 / 64, a[1], 3);
        Assert.Equal(a[1], b[1], 4);
        Assert.Equal(30, orbit.GetComponent<ParticleSystem>().particleCount);
        Assert.Equal(0.2f, cam.transform.position.x, 2);
        // grainD.x is the camera x over the full view width: 0.2 / (2 × 4.2666) ≈ 0.0234.
        Assert.Equal(cam.transform.position.x / (2 * 4.2666f), cam.GetComponent<effects>().grainD.x, 4);
        // Both are now gone, the parent included because destroyParent is set.
        Assert.False(spent || burst);

        BalanceCamera balance = cam.GetComponent<BalanceCamera>();
        // With the fourth argument true, BalanceCamera is off during the 0.4 s shake and is
        // enabled again after 0.45 s.
        cam.GetComponent<Shake>().ShakeCamera(0.4f, 30f, 40f, true);
        EngineHost.Frame();
        Assert.False(balance.enabled);
        EngineHost.Run(0.45f);
        Assert.True(balance.enabled);
    }

    [Fact]
    public void PulsesFollowTheMusicClockAndAClickPopsAButton()
    {
        AudioSource music = Make("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("Songs/90_1");
        GameObject pulse = Make("Pulse", typeof(BeatScale));
        BeatScale beat = pulse.GetComponent<BeatScale>();
        beat.timer = music; beat.magnitude = 0.5f;
        BeatScaleFree free = Make("Free", typeof(BeatScaleFree)).GetComponent<BeatScaleFree>();
        free.beat = 0.5f; free.baseScale = 2; free.magnitude = 1;
        GameObject text = Make("Text", typeof(TextAlphaSin));
        Make("Letters", typeof(SpriteRenderer)).transform.parent = text.transform;
        text.GetComponent<TextAlphaSin>().timeSource = music;
        text.GetComponent<TextAlphaSin>().beat = 0.6666f;
        GameObject button = Make("Button", typeof(BeatScale), typeof(ButtonOnClickScale));
        button.GetComponent<BeatScale>().timer = music;
        GameObject flipped = Make("Flipped", typeof(BeatScale));
        flipped.transform.localScale = new Vector3(-1, 1, 1);
        flipped.GetComponent<BeatScale>().timer = music;

        music.Play();
        // Seeks to 1.3005 s; after 1, 7 and 14 frames of 0.05 s the clip is at 1.3505, 1.6505 and
        // 2.0005 s, the times named below.
        music.time = 1.3005f;
        // Frame counts add up (1, then 6, then 7). Each sample holds the pulse's scale, the text
        // alpha and the free pulse's scale.
        float[][] seen = new[] { 1, 6, 7 }.Select(n =>
        {
            EngineHost.Frames(n, 0.05f);
            // Each sample also checks that the flipped object keeps its negative x while pulsing.
            Assert.Equal(-1f, flipped.transform.localScale.x);
            return new[] { pulse.transform.localScale.x, Alpha(text), free.transform.localScale.x };
        }).ToArray();
        // Music at 1.35, 1.65 and 2.0 s: just after beat 2, mid-beat, on beat 3.
        Assert.InRange(seen[0][0], 1.4f, 1.5f);
        Assert.InRange(seen[1][0], 1f, 1.05f);
        Assert.InRange(seen[2][0], 1.45f, 1.5f);
        Assert.InRange(seen[0][1], 0f, 0.05f);
        Assert.InRange(seen[1][1], 0.49f, 0.5f);
        Assert.InRange(seen[2][1], 0f, 0.01f);
        // BeatScaleFree has no music source; after one 0.05 s frame it is at baseScale 2 plus
        // 2^-0.65.
        Assert.Equal(2 + Math.Pow(2, -0.65), seen[0][2], 3);
        Assert.InRange(seen[1][2], 2f, 2.05f);

        EngineHost.Click(button);
        EngineHost.Frame(0.05f);
        // One frame after the click the button has popped to 1.45 with its BeatScale disabled; ten
        // frames later it is back at 1 with BeatScale enabled.
        Assert.Equal(1.45f, button.transform.localScale.x, 3);
        Assert.False(button.GetComponent<BeatScale>().enabled);
        EngineHost.Frames(10, 0.05f);
        Assert.Equal(1f, button.transform.localScale.x, 3);
        Assert.True(button.GetComponent<BeatScale>().enabled);
    }

    [Fact]
    public void PopInsAndFadesReachTheirEndStatesInTheGodsColours()
    {
        // Selecting the bear before any SetColor wakes makes the three tints read the bear's main,
        // secondary and special colours.
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);
        GameObject gone = Make("Pop", typeof(Scale));
        GameObject kept = Make("PopKept", typeof(Scale));
        kept.GetComponent<Scale>().destroy = false;
        GameObject fade = Make("PopFade", typeof(SpriteRenderer), typeof(ScaleFade));
        GameObject grow = Make("Grow");
        // The delay is set before Awake. The grow object's scale is still 0 after the first frame
        // and 1.045 at the end.
        Add<ScaleOut>(grow, s => s.delay = 0.2f);
        GameObject away = Make("Away", typeof(scaleaway));
        away.transform.localScale = Vector3.one * 2;
        GameObject hint = Make("Hint", typeof(SpriteRenderer));
        FadeOutUnmuted fo = Add<FadeOutUnmuted>(hint, f => { f.activeOnAwake = true; f.delay = 0.2f; f.timeToFade = 0.5f; });
        GameObject[] tints = Enumerable.Range(0, 3).Select(i => Make("Tint" + i, typeof(SpriteRenderer), typeof(SetColor))).ToArray();
        tints[1].GetComponent<SetColor>().secondaryColor = true;
        tints[2].GetComponent<SetColor>().specialColor = true;

        EngineHost.Frame(0.05f);
        // Pop-in after one 0.05 s frame: 1.5 × 2^-0.3 + 1 ≈ 1.5 × 0.8123 + 1 ≈ 2.218.
        Assert.Equal(1.5 * Math.Pow(2, -0.3) + 1, gone.transform.localScale.x, 3);
        Assert.Equal(0f, grow.transform.localScale.x);
        Assert.Equal(new[] { new Color(1, 135 / 255f, 0), new Color(1, 0, 110 / 255f), new Color(1, 78 / 255f, 0) },
            tints.Select(t => t.GetComponent<SpriteRenderer>().color));

        EngineHost.Frames(6, 0.05f);
        // At 0.35 s, with a 0.2 s delay and a 0.5 s fade: 1 − (0.35 − 0.2) / 0.5 = 0.7.
        Assert.Equal(0.7f, Alpha(hint), 3);
        Assert.Equal(0.65f, Alpha(fade), 3);
        // Unfade brings full alpha back within a frame. Fade restarts without the delay: after 0.1
        // s, 1 − 0.1 / 0.5 = 0.8.
        fo.Unfade();
        EngineHost.Frame(0.05f);
        Assert.Equal(1f, Alpha(hint));
        fo.Fade();
        EngineHost.Frames(2, 0.05f);
        Assert.Equal(0.8f, Alpha(hint), 3);
        EngineHost.Frames(12, 0.05f);
        // The range down to -0.11 accepts an alpha that passes zero at the end of the fade.
        Assert.InRange(Alpha(hint), -0.11f, 0.01f);
        Assert.False(gone || fade);
        // With destroy false, the pop object is deactivated instead of destroyed.
        Assert.False(kept.activeSelf);
        Assert.Equal(1.045f, grow.transform.localScale.x, 3);
        // scaleaway has grown from 2 to 3.
        Assert.Equal(3f, away.transform.localScale.x, 2);
    }

    [Fact]
    public void ObjectsArePlacedAtTheScreenEdgesAndScaledToTheirShareOfTheWidth()
    {
        GameObject cam = MainCamera(typeof(AutoCamSize));
        Camera c = cam.GetComponent<Camera>();
        Assert.Equal(4.2666f, c.orthographicSize * c.aspect, 3);
        // All six share position (1, 0.5). The first uses the default anchor, top left by the
        // expected values, and each of the others sets one flag.
        PositionToScreen[] placed = Enumerable.Range(0, 6).Select(i => Make("Placed" + i, typeof(PositionToScreen)).GetComponent<PositionToScreen>()).ToArray();
        foreach (PositionToScreen s in placed) s.position = new Vector2(1, 0.5f);
        placed[1].rightBottom = true; placed[2].leftBottom = true; placed[3].rightTop = true; placed[4].topCenter = true; placed[5].sticky = true;
        Sprite sprite = Resources.Load<Sprite>("SD/Menu/badge");
        float[] sizes = { 1, 0.5f, 2 };
        GameObject[] logos = sizes.Select(s => Make("Logo", typeof(SpriteRenderer))).ToArray();
        for (int i = 0; i < 3; i++)
        {
            logos[i].GetComponent<SpriteRenderer>().sprite = sprite;
            logos[i].transform.localScale = Vector3.one * sizes[i];
            // Add runs the lambda at once, so each logo reads its own i; only logos[0] keeps
            // scaleDownOnly false.
            Add<XScaleModifayer>(logos[i], x => x.scaleDownOnly = i > 0);
        }

        // Moving the camera off the origin shows that, of the six, only the sticky object's
        // expected position includes the camera offset.
        cam.transform.position = new Vector3(0.5f, 0.25f, -10);
        EngineHost.Frame();
        // Half-width and half-height, minus the 1 and 0.5 of the position.
        float w = c.orthographicSize * c.aspect - 1, h = c.orthographicSize - 0.5f;
        Vector3[] expected = { new Vector3(-w, h), new Vector3(w, -h), new Vector3(-w, -h), new Vector3(w, h), new Vector3(1, h), new Vector3(-w + 0.5f, h + 0.25f) };
        Assert.Equal(expected, placed.Select(s => s.transform.position));
        // Widths rounded to two places: size 1 and size 2 with scaleDownOnly both give 128, size
        // 0.5 gives 75; at 1920×1080 each is 1.5 times larger (192 and 112.5).
        Assert.Equal(new[] { 128f, 75f, 128f }, logos.Select(l => (float)Math.Round(PreviewScreenUtil.getObjectBounds(l).width, 2)));
        Screen.SetResolution(1920, 1080, true);
        EngineHost.Frame();
        Assert.Equal(new[] { 192f, 112.5f, 192f }, logos.Select(l => (float)Math.Round(PreviewScreenUtil.getObjectBounds(l).width, 2)));

        GameObject item = Make("Item");
        for (int i = 0; i < 9; i++)
        {
            item.ScreenPlacement((ScreenPosition)i);
            // Values 0 to 8 form a 3×3 grid read row by row from the top. i % 3 picks the column
            // and i / 3 the row, each offset from the camera centre by the full half-extent; for i
            // = 5 the point is (0.5 + w + 1, 0.25).
            Assert.Equal(new Vector3(0.5f + (i % 3 - 1) * (w + 1), 0.25f + (1 - i / 3) * (h + 0.5f), 0), item.transform.position);
        }
        item.transform.ScreenPlacement(ScreenPosition.UpperRight, new Vector2(192, 108));
        // With the 192×108 argument, the upper-right point sits at 0.8 of the half-extents.
        Assert.Equal(new Vector3(0.5f + 0.8f * (w + 1), 0.25f + 0.8f * (h + 0.5f), 0), item.transform.position);
    }
}
