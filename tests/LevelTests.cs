/*
 * Builds a GameScreen level with a set number of creatures and plays it against the song's clock,
 * advancing frames up to song times and tapping objects at their screen positions. The tests check
 * that taps on the beat kill creatures while off-beat ones leave markers and cost stars, that a
 * creature reaching the god ends the level with a saved percentage, and how pause, retry, shuffle
 * and menu behave.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A level of the GameScreen scene, played by frames, taps and clicks.</summary>
public class LevelTests : EngineTest
{
    /// <summary>
    /// The creatures are read only after a frame has run, and the level may leave some out (see the
    /// count range below).
    /// </summary>
    static GameScreen Build(uint creatures)
    {
        GameScreen l = GameScreen.Build(creatures);
        EngineHost.Frame();
        l.creatures = l.screen.GetComponentsInChildren<BunnyJump>();
        return l;
    }

    /// <summary>Runs frames until the next one plays the song at the given time or later.</summary>
    static void RunTo(GameScreen l, float time)
    {
        // Stops once the next 1/60 s frame would reach the time, when the music stops, or after
        // 3000 frames; RunTo(l, 2.2f) stops once music.time is at least about 2.1833.
        for (int i = 0; i < 3000 && l.music.isPlaying && l.music.time + 1 / 60f < time; i++) EngineHost.Frame();
    }

    /// <summary>A tap on an object's position, delivered with the next frame.</summary>
    static void TapOn(GameObject g)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        EngineHost.Tap(p.x, p.y);
        EngineHost.Frame();
    }

    static void RunUntilDeath(GameScreen l)
    {
        // A timeOfDeath of zero means the god is still alive.
        for (int i = 0; i < 3000 && l.god.GetComponent<GodDeath>().timeOfDeath == 0; i++) EngineHost.Frame();
    }

    static GameObject[] Markers()
    {
        // Each off-beat tap leaves one OffBeatEffect, so their objects are the markers counted.
        return Object.FindObjectsOfType(typeof(OffBeatEffect)).Select(o => ((Component)o).gameObject).ToArray();
    }

    [Fact]
    public void OnBeatTapsKillTheCreaturesOffBeatTapsCountAndAClearedLevelSavesItsStars()
    {
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);
        GameScreen l = Build(2);
        Assert.Equal("125_4", l.music.clip.name);
        BunnyJump first = l.creatures[0], second = l.creatures[1];
        Vector3 spawn = first.transform.position;
        // The spawn point lies on an ellipse with half-axes 7 and 3.5407: x²/49 + y²/3.5407² comes
        // to 1 within two decimals.
        Assert.Equal(1f, spawn.x * spawn.x / 49 + spawn.y * spawn.y / (3.5407f * 3.5407f), 2);

        // 2.2 s is in the second half of a beat: the error blocks taps through the next beat (2.4 s).
        RunTo(l, 2.2f);
        // The times 2.4, 2.88 and 3.36 s are 5, 6 and 7 steps of 0.48 s; 2.2 s is about 4.58 steps
        // in.
        EngineHost.Tap(100, 100);
        EngineHost.Frame();
        Vector3 tapped = Camera.main.ScreenToWorldPoint(new Vector3(100, 100, 0));
        GameObject marker = Assert.Single(Markers());
        Assert.Equal(tapped.x, marker.transform.position.x, 3);
        Assert.Equal(tapped.y, marker.transform.position.y, 3);
        RunTo(l, 2.4f);
        // Still blocked at 2.4 s, the tap on the creature only adds a second marker and leaves it
        // alive.
        TapOn(first.gameObject);
        Assert.Equal(2, Markers().Length);
        Assert.False(first.isDying);

        RunTo(l, 2.88f);
        // By 2.88 s it has covered more than half its way toward the centre.
        Assert.True(first.transform.position.magnitude < spawn.magnitude / 2);
        TapOn(first.gameObject);
        Assert.True(first.isDying);
        Vector3 burst = first.transform.position;
        // The kill leaves a particle burst within 0.5 units of the creature.
        Assert.Contains(Object.FindObjectsOfType(typeof(CustomParticles)), p => (((Component)p).transform.position - burst).magnitude < 0.5f);
        EngineHost.Frames(3);
        Assert.False(first.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Burst"));
        Assert.False(l.finish.activeSelf);

        RunTo(l, 3.36f);
        TapOn(second.gameObject);
        EngineHost.Frames(3);
        // The last kill ends the level: after two marks the score is 3 stars, saved beside a
        // progress of 100.
        Assert.True(l.finish.activeSelf);
        Assert.False(l.music.isPlaying);
        Assert.Equal(100, PlayerPrefs.GetInt("125progress"));
        Assert.Equal(3, PlayerPrefs.GetInt("125stars"));
        Assert.Equal(3, GlobalData.stars);
    }

    [Fact]
    public void StarsNeverGoBelowZeroAndABetterSavedScoreIsKept()
    {
        GlobalData.SelectGod(GlobalData.Gods.BULL, false);
        // The saved 2 is above the 0 reached below, so it is not overwritten.
        PlayerPrefs.SetInt("160stars", 2);
        GameScreen l = Build(1);
        RunTo(l, 0.5f);
        // Six off-beat taps, one per frame, are more marks than the stars cover; the count stops
        // at 0.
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
        GameScreen l = Build(1);
        Dance dance = l.god.GetComponent<Dance>();
        SpriteRenderer god = l.god.GetComponent<SpriteRenderer>();
        // The tap's direction from the screen centre picks the pose: top gives moves[0], right
        // gives moves[2] and mirrors the god with a negative x scale.
        EngineHost.Tap(640, 720);
        EngineHost.Frame();
        Assert.Same(dance.moves[0], god.sprite);

        // The 0.2 s gap keeps the next tap from counting as a quick second tap.
        EngineHost.Run(0.2f);
        EngineHost.Tap(1280, 360);
        EngineHost.Frame();
        Assert.Same(dance.moves[2], god.sprite);
        Assert.True(l.god.transform.localScale.x < 0);
        EngineHost.Frames(3);
        // Three frames after the right tap, a top tap gives the double pose of the first tap's
        // direction, doubleMoves[2], not of its own.
        EngineHost.Tap(640, 720);
        EngineHost.Frame();
        Assert.Same(dance.doubleMoves[2], god.sprite);

        // Past a beat with no tap the idle dance loops; the god swells on each beat and settles.
        RunTo(l, 4 * GlobalData.beat);
        Assert.Contains(god.sprite, dance.animations);
        // Just before the fourth beat the height is near rest; on the frame that crosses it the
        // god swells to between 1.6 and 1.8.
        Assert.InRange(Mathf.Abs(l.god.transform.localScale.y), 1f, 1.1f);
        EngineHost.Frame();
        Assert.InRange(Mathf.Abs(l.god.transform.localScale.y), 1.6f, 1.8f);
    }

    [Theory]
    [InlineData(1, 0, false)]
    [InlineData(90, 4, true)]
    public void ACreatureThatReachesTheGodKillsItAndTheBetterProgressIsSaved(int saved, int tries, bool bubble)
    {
        // With no earlier tries the bubble stays hidden, with four it shows; each death adds one
        // try.
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);
        PlayerPrefs.SetInt("125progress", saved);
        GlobalData.tryCount = tries;
        GameScreen l = Build(12);
        // This level leaves out some creatures, never among the first three.
        Assert.InRange(l.creatures.Length, 7, 11);
        RunTo(l, 2.88f);
        // Only the first creature is killed, so one of the others reaches the god.
        TapOn(l.creatures[0].gameObject);
        RunUntilDeath(l);

        // The death falls in the 0.6 s before 4.36 s, between 3.76 and 4.36 s.
        Assert.InRange(l.god.GetComponent<GodDeath>().timeOfDeath, 0.48f + 3.88f - 0.6f, 0.48f + 3.88f);
        Assert.False(l.god.GetComponent<SpriteRenderer>().enabled);
        Assert.False(l.music.isPlaying);
        Assert.True(l.retry.activeSelf);
        Assert.Equal(bubble, l.bubble.activeSelf);
        Assert.Equal(tries + 1, GlobalData.tryCount);
        // The shown ones digit is the index of its sprite in numbers; the saved value is the
        // larger of it and the earlier one, so a saved 90 stays 90.
        int shown = Array.IndexOf(l.goPercentage.numbers, l.goPercentage.ones.GetComponent<SpriteRenderer>().sprite);
        Assert.InRange(shown, 1, 9);
        Assert.Equal(Math.Max(saved, shown), PlayerPrefs.GetInt("125progress"));
        Assert.True(GlobalData.inputDisabled);

        // 1.05 s after the death the in-game UI is gone, retry is fully opaque, input works again
        // and the buttons are ready.
        EngineHost.Run(1.05f);
        Assert.False(l.ingameUI.activeSelf);
        Assert.Equal(1f, l.retry.GetComponent<SpriteRenderer>().color.a);
        Assert.False(GlobalData.inputDisabled);
        Assert.True(GlobalData.GOButtonsReady);
        Assert.False(l.finish.activeSelf);
    }

    [Fact]
    public void PauseStopsTheMusicAndASecondClickResumesWithTapsBlockedForTwoFrames()
    {
        GameScreen l = Build(1);
        Dance dance = l.god.GetComponent<Dance>();
        SpriteRenderer god = l.god.GetComponent<SpriteRenderer>();
        // Both clicks land off the beat (0.5 s of 0.6666), yet neither counts as an error.
        EngineHost.Run(0.5f);
        EngineHost.Click(l.pause);
        EngineHost.Frame();
        float at = l.music.time;
        Vector3 held = l.creatures[0].transform.position;
        Assert.False(l.music.isPlaying);
        Assert.True(l.pausedUI.activeSelf);
        Assert.Empty(Markers());
        // Longer than the creature's 5 s way to the god.
        EngineHost.Run(5f);
        // Music time, the creature's place and the god's life stay fixed through 5 s of pause,
        // while the pause overlay is fully shown.
        Assert.Equal(at, l.music.time);
        Assert.Equal(held, l.creatures[0].transform.position);
        Assert.Equal(0f, l.god.GetComponent<GodDeath>().timeOfDeath);
        Assert.Equal(1f, l.pausedUI.GetComponent<SpriteRenderer>().color.a);

        // The second click resumes at the same song time, with the idle dance back and no marker
        // for either click.
        EngineHost.Click(l.pause);
        EngineHost.Frame();
        Assert.True(l.music.isPlaying);
        Assert.Empty(Markers());
        Assert.Equal(at, l.music.time);
        Assert.Contains(god.sprite, dance.animations);
        // A bottom tap on the first frame after the resume is ignored; the same tap a frame later
        // picks moves[4].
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
        // The four scene names go into the engine's level list before any load.
        Application.levels.Clear();
        Application.levels.AddRange(new[] { "CreditsScreen", "InterScreen", "GameScreen", "FinishScreen" });
        GlobalData.SelectGod(GlobalData.Gods.BEAR, false);

        Application.LoadLevel("GameScreen");
        EngineHost.Frame();
        GameScreen l = Build(12);
        RunUntilDeath(l);
        // Before the buttons are ready a retry click does nothing, and the god object still
        // exists.
        EngineHost.Click(l.retry);
        EngineHost.Frame();
        Assert.True(l.god);
        EngineHost.Run(1.1f);
        // After 1.1 s the click reloads GameScreen and destroys the old level, so the god
        // reference tests false.
        EngineHost.Click(l.retry);
        EngineHost.Frame();
        Assert.False(l.god);
        Assert.Equal("GameScreen", Application.loadedLevelName);

        l = Build(12);
        RunUntilDeath(l);
        int song = GlobalData.songID;
        EngineHost.Run(1.1f);
        // Shuffle goes through InterScreen with another song for the same god; 0.3 s later the
        // song's clip name ends in songID plus one.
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
        // Menu slides the level up first; the flags for the select screen and the tutorial path
        // are set only as CreditsScreen loads, 0.6 s after the click.
        EngineHost.Click(l.menu);
        EngineHost.Run(0.3f);
        Assert.True(l.screen.transform.position.y > 1f);
        Assert.False(GlobalData.toSelectScreen);
        EngineHost.Run(0.3f);
        Assert.Equal("CreditsScreen", Application.loadedLevelName);
        Assert.True(GlobalData.toSelectScreen);
        Assert.True(GlobalData.tutorialToMenu);
    }
}
