/*
 * Drives the Tutorial scene end to end. TutorialScene builds the scene objects and wires a "God"
 * object, and Play stands in for a player, frame by frame, until a condition holds. One test
 * follows the whole path: the hint pauses, the rewind after a death, the kill steps and the exit
 * to CreditsScreen. Another starts from the select screen, expecting no slide-in and an exit to
 * InterScreen. A third checks a FadeOut hint kept with destroy set to false.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Tutorial scene: hints, the rewind after a death, the kill steps and the way out.</summary>
public class TutorialTests : EngineTest
{
    /// <summary>
    /// Play treats the last stretch of each beat of this length, after 0.56 s, as the on-beat
    /// window.
    /// </summary>
    const float Beat = 0.66666f;

    static AudioSource Source(string name) { return Make(name, typeof(AudioSource)).GetComponent<AudioSource>(); }

    static GameObject Particles(string name)
    {
        GameObject prefab = EngineHost.Prefab(name);
        prefab.AddComponent<ParticleSystem>();
        return prefab;
    }

    /// <summary>
    /// The camera, four hints, "Pause", the song, the cursor, the spawner, the slide in from the
    /// menu and "God" with TutorialOrder, GodDeath, Dance and TutorialToMenu.
    /// </summary>
    static TutorialOrder TutorialScene()
    {
        // The tag lets Camera.main in Play find this camera.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<effects>();
        cam.AddComponent<Shake>();
        cam.AddComponent<MissFrame>();
        GameObject[] hints = Enumerable.Range(1, 4).Select(i => Make("Hint " + i, typeof(SpriteRenderer), typeof(FadeOut))).ToArray();
        foreach (GameObject hint in hints) hint.GetComponent<FadeOut>().timeToFade = 0.3f;
        Make("Pause", typeof(SpriteRenderer), typeof(ManualPause));
        AudioSource song = Source("Audio Manager");
        song.clip = Resources.Load<AudioClip>("Songs/90_1");
        song.Play();
        CursorMovement cursor = Make("Cursor", typeof(SpriteRenderer), typeof(CursorMovement)).GetComponent<CursorMovement>();
        cursor.slider = cursor.zone = cursor.gameObject;
        GameObject screen = new GameObject("Screen");
        TransitionFromMenu arrival = Make("Arrival", typeof(TransitionFromMenu)).GetComponent<TransitionFromMenu>();
        arrival.screen = screen;
        arrival.audio = song;

        GameObject bunny = EngineHost.Prefab("Bunny");
        bunny.AddComponent<SpriteRenderer>();
        bunny.AddComponent<BunnyJump>().bloodParticles = Particles("Blood");
        GameObject burst = Particles("Burst");
        burst.AddComponent<CustomParticles>().godColors = true;
        BunnySpawnerTutorial spawner = Make("Spawner", typeof(BunnySpawnerTutorial)).GetComponent<BunnySpawnerTutorial>();
        spawner.bunnyPrefab = bunny;
        spawner.FXParticles = burst;
        spawner.offbeat = EngineHost.Prefab("Off beat");

        GameObject god = new GameObject("God");
        // God stays inactive until all fields below are assigned, so its components do not wake up
        // with empty references.
        god.SetActive(false);
        god.AddComponent<SpriteRenderer>();
        TutorialOrder order = god.AddComponent<TutorialOrder>();
        GodDeath death = god.AddComponent<GodDeath>();
        spawner.dance = god.AddComponent<Dance>();
        TutorialToMenu toMenu = god.AddComponent<TutorialToMenu>();
        order.firstUI = hints[0];
        order.secondUI = hints[1];
        order.thirdUI = hints[2];
        order.fourthUI = hints[3];
        order.firstTime = 1;
        order.secondTime = 2;
        order.nowStopThem = new GameObject("Now stop them");
        order.goParty = new GameObject("Go party");
        order.againObject = EngineHost.Prefab("Again");
        order.source = song;
        order.controller = Source("Controller");
        order.rewindSource = Source("Rewind");
        order.beatAudio = Source("Beat");
        order.pauseObject = GameObject.Find("Pause");
        order.spawner = spawner.gameObject;
        order.cursor = cursor;
        death.deathParticlesRhino = Particles("God blood");
        death.audio = Source("Death");
        toMenu.screen = screen;
        toMenu.audio = song;
        god.SetActive(true);
        return order;
    }

    /// <summary>
    /// Plays as a player would until the condition holds: a tap on a hint while the tutorial is
    /// paused, and once input is on, an on-beat tap on the first creature on its way in.
    /// </summary>
    static void Play(TutorialOrder order, Func<bool> until)
    {
        ManualPause pause = order.pauseObject.GetComponent<ManualPause>();
        BunnySpawnerTutorial spawner = order.spawner.GetComponent<BunnySpawnerTutorial>();
        // Holds the index of the last beat tapped, so at most one creature tap happens per beat;
        // −1 means none yet.
        int tapped = -1;
        for (int frame = 0; !until(); frame++)
        {
            // 1800 frames is the cap before the run counts as stuck.
            Assert.True(frame < 60 * 30, "the tutorial got stuck");
            float time = order.controller.time;
            // While paused, a tap every 30th frame dismisses the hint.
            if (pause.paused && frame % 30 == 0) EngineHost.Tap(640, 360);
            else if (spawner.inputEnabled && time % Beat > 0.56f && (int)(time / Beat) != tapped)
            {
                // Picks the oldest living creature that spawned more than 0.1 s ago.
                BunnyJump first = UnityEngine.Object.FindObjectsOfType(typeof(BunnyJump)).Cast<BunnyJump>()
                    .Where(b => !b.isDying && b.startTime < time - 0.1f).OrderBy(b => b.startTime).FirstOrDefault();
                if (first)
                {
                    // A finger lands near the creature, not on its centre.
                    Vector3 p = Camera.main.WorldToScreenPoint(first.transform.position);
                    EngineHost.Tap(p.x + 20, p.y);
                    tapped = (int)(time / Beat);
                }
            }
            EngineHost.Frame();
        }
    }

    [Fact]
    public void HintsStopTheClockADeathRewindsItKillsAdvanceTheStepsAndTheTutorialLeavesForTheMenu()
    {
        TutorialOrder order = TutorialScene();
        GodDeath god = order.GetComponent<GodDeath>();
        BunnySpawnerTutorial spawner = order.spawner.GetComponent<BunnySpawnerTutorial>();
        // The clock stops at the first hint (firstTime = 1), so after 2 s of frames the controller
        // still reads about 1 s.
        EngineHost.Run(2f);
        Assert.True(order.firstUI.activeSelf);
        Assert.InRange(order.controller.time, 1f, 1.02f);
        EngineHost.Tap(640, 360);
        EngineHost.Run(0.4f);
        // The faded hint is destroyed, and a destroyed object tests false.
        Assert.False(order.firstUI);
        Assert.True(order.controller.time > 1.3f);

        Play(order, () => god.timeOfDeath > 0);
        float death = god.timeOfDeath;
        Assert.True(order.secondUI == null && !order.thirdUI.activeSelf);
        Assert.False(god.GetComponent<SpriteRenderer>().enabled);
        Play(order, () => order.thirdUI.activeSelf);
        // The rewind leaves the clock 4 × 0.6666 = 2.6664 s before the death time, plus 0.109 s.
        Assert.Equal(death + 0.10909092f - 4 * 0.6666f, order.controller.time, 3);
        Assert.Equal(0f, god.timeOfDeath);
        Assert.True(god.GetComponent<SpriteRenderer>().enabled);
        // The kill count starts again from zero after the rewind.
        Assert.Equal(0u, spawner.deadBunnies);

        Play(order, () => spawner.deadBunnies == 1);
        // Both hints are gone after the first kill, and "Now stop them" is shown.
        Assert.False(order.thirdUI || order.fourthUI);
        Assert.True(order.nowStopThem.activeSelf);
        Assert.False(order.goParty.activeSelf);
        Play(order, () => spawner.deadBunnies == 4);
        Assert.False(order.goParty.activeSelf);
        Play(order, () => spawner.deadBunnies == 5);
        Assert.True(order.goParty.activeSelf);
        // The fifth kill marks the tutorial as played.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialPlayed"));
        float ended = Time.time;
        // loadedLevelName stays empty until a level load is requested.
        Play(order, () => Application.loadedLevelName != "");
        Assert.Equal("CreditsScreen", Application.loadedLevelName);
        // The exit comes about 2.5 s after the fifth kill.
        Assert.InRange(Time.time - ended, 2.4f, 2.6f);
        Assert.True(GlobalData.tutorialToMenu);
    }

    [Fact]
    public void StartedFromTheSelectScreenTheTutorialDoesNotSlideInAndLeavesForInterScreen()
    {
        // Both flags must be set before the scene is built for its components to see them.
        GlobalData.tutorialFromSelect = true;
        GlobalData.isMuted = true;
        TutorialOrder order = TutorialScene();
        EngineHost.Frame();
        // Coming from the select screen, the screen does not slide in and stays at the origin.
        Assert.Equal(Vector3.zero, GameObject.Find("Screen").transform.position);
        // Muted, the song still goes on after the rewind, so the beat keeps its place.
        Play(order, () => order.thirdUI.activeSelf);
        Assert.True(order.source.isPlaying);
        Play(order, () => Application.loadedLevelName != "");
        Assert.Equal("InterScreen", Application.loadedLevelName);
        // Leaving clears both tutorial flags.
        Assert.False(GlobalData.tutorialFromSelect || GlobalData.tutorialToMenu);
    }

    [Fact]
    public void AKeptHintThatHasFadedStaysShownWhenEnabledAgain()
    {
        GameObject hint = Make("Hint", typeof(SpriteRenderer), typeof(FadeOut));
        FadeOut fade = hint.GetComponent<FadeOut>();
        fade.timeToFade = 0.3f;
        // With destroy off, the fade deactivates the hint instead of destroying it.
        fade.destroy = false;
        EngineHost.Frame();
        fade.Fade();
        EngineHost.Run(0.4f);
        Assert.False(hint.activeSelf);
        hint.SetActive(true);
        EngineHost.Run(0.4f);
        Assert.True(hint.activeSelf);
        // Enabled again, the hint is expected to stay shown at full alpha rather than fade once
        // more.
        Assert.Equal(1f, hint.GetComponent<SpriteRenderer>().color.a);
    }
}
