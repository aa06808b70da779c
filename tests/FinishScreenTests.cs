/*
 * Builds the finish screen by hand and plays it in 0.05 s frames: the stars allowed by
 * GlobalData.stars grow one after another with their sounds and a camera shake, the picture shows
 * the chosen god, the rate and share parts pop in groups, and taps on two corners and the centre
 * are answered.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FinishScreenTests : EngineTest
{
    /// <summary>
    /// Each sound gets a real clip, so isPlaying tells whether a script started it.
    /// </summary>
    static AudioSource Sound(GameObject go)
    {
        AudioSource a = go.AddComponent<AudioSource>();
        a.clip = Resources.Load<AudioClip>("Songs/1_nabeh_90");
        return a;
    }

    static float Size(GameObject go) { return go.transform.localScale.x; }

    [Fact]
    public void FinishShowsStarsAndGodThenPopsButtonsAndAnswersCornerTaps()
    {
        GameObject cam = MainCamera(typeof(effects), typeof(Shake));
        GlobalData.stars = 3;
        GlobalData.selectedGod = GlobalData.Gods.BEAR;
        // The test base puts a static back by reference unless it is an array, so a list filled by
        // an earlier test has to be emptied here.
        AndroidSocialGate.shares.Clear();
        GameObject finish = Make("Finish", typeof(SpriteRenderer));
        AudioSource pop = Sound(finish);
        FinishStars fs = finish.AddComponent<FinishStars>();
        GameObject[] stars = Enumerable.Range(0, 5).Select(i => Make("Star" + i)).ToArray();
        AudioSource[] starSounds = stars.Select(Sound).ToArray();
        for (int i = 0; i < 5; i++)
        {
            StarScale star = stars[i].AddComponent<StarScale>();
            star.audio = starSounds[i];
            // Delays come to 1.0, 1.3, 1.6, 1.9 and 2.2 s.
            star.delay = 1f + 0.3f * i;
        }
        GameObject[] parts = Enumerable.Range(0, 8).Select(i => Make("Part" + i)).ToArray();
        fs.stars = stars;
        fs.picture = finish;
        fs.rateBG = parts[0]; fs.shareBG = parts[1];
        fs.rateFist = parts[2]; fs.rateFistBG = parts[3]; fs.rateBG2 = parts[4]; fs.shareBG2 = parts[5];
        fs.rateText = parts[6]; fs.shareText = parts[7];

        // At 0.5 s, before the first delay, three of the five stars are shown, still at size 0 and
        // silent.
        EngineHost.Frames(10, 0.05f);
        Assert.Equal(new[] { true, true, true, false, false }, stars.Select(s => s.activeSelf));
        Assert.Same(SpriteManager.GetInstance().sprites["bear_over"], finish.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0f, Size(stars[0]));
        Assert.False(starSounds[0].isPlaying);

        // At 1.25 s the first star has grown to full size and plays its sound; the second waits
        // for 1.3 s.
        EngineHost.Frames(15, 0.05f);
        Assert.Equal(1f, Size(stars[0]), 4);
        Assert.True(starSounds[0].isPlaying);
        Assert.Equal(0f, Size(stars[1]));
        EngineHost.Frame(0.05f);
        Assert.NotEqual(new Vector3(0, 0, -10), cam.transform.position);

        // At 2.55 s a tap on the centre loads no level yet.
        EngineHost.Frames(24, 0.05f);
        EngineHost.Tap(640, 360);
        EngineHost.Frame(0.05f);
        Assert.Equal("", Application.loadedLevelName);

        // Cumulative times come to 3.95, 4.1, 4.25 and 4.4 s: nothing yet, then the two
        // backgrounds, then six parts, then both texts; a size above 1 marks a part that has
        // popped.
        int[] popAt = { 28, 3, 3, 3 };
        float[][] sizes = popAt.Select(n => { EngineHost.Frames(n, 0.05f); return parts.Select(Size).ToArray(); }).ToArray();
        Assert.All(sizes[0], s => Assert.Equal(0f, s));
        Assert.Equal(new[] { true, true, false, false, false, false, false, false }, sizes[1].Select(s => s > 1f));
        Assert.Equal(new[] { true, true, true, true, true, true, false, false }, sizes[2].Select(s => s > 1f));
        Assert.All(sizes[3], s => Assert.True(s > 1f));
        Assert.True(pop.isPlaying);

        EngineHost.Tap(40, 680);
        EngineHost.Frame(0.05f);
        // The finger stays on the corner for a frame: the page opens once.
        EngineHost.Tap(40, 680, TouchPhase.Stationary);
        EngineHost.Frame(0.05f);
        Assert.Equal(new[] { "http://windowsphone.com/s?appid=YOUR_APP_ID" }, Application.openedURLs);
        // The opposite corner queues one share with a 1280 by 720 picture and loads no level.
        EngineHost.Tap(1240, 680);
        EngineHost.Frame(0.05f);
        AndroidSocialGate.ShareRequest share = Assert.Single(AndroidSocialGate.shares);
        Assert.StartsWith("I just danced through Robearspierre", share.message);
        Assert.EndsWith("#androidgame", share.message);
        Assert.Equal(new[] { 1280, 720 }, new[] { share.texture.width, share.texture.height });
        Assert.Equal("", Application.loadedLevelName);

        // Once the buttons are up, the centre tap goes to the credits scene with both flags set
        // for the select screen.
        EngineHost.Tap(640, 360);
        EngineHost.Frame(0.05f);
        Assert.Equal("CreditsScreen", Application.loadedLevelName);
        Assert.True(GlobalData.toSelectScreen && GlobalData.startAtSelect);
    }
}
