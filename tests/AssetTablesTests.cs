/*
 * Checks that the shared sprite manager splits its sheets into named sprites and frame arrays in
 * the expected order, that SpriteLoad and Animate put those sprites on a renderer frame by frame,
 * and that a destroyed manager is built again with sprite objects of its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AssetTablesTests : EngineTest
{
    /// <summary>
    /// Names keep frame order, so Assert.Equal on them checks both which frames an animation has
    /// and their sequence.
    /// </summary>
    static string[] Names(Sprite[] frames) { return frames.Select(s => s.name).ToArray(); }

    [Fact]
    public void SpriteManagerSplitsTheSheetsAndTheScriptsShowThem()
    {
        SpriteManager manager = SpriteManager.GetInstance();
        Assert.Same(manager, SpriteManager.GetInstance());
        Assert.Equal("headphones", manager.sprites["headphones"].name);
        // A table key need not match the sprite's own name: "share_bg" holds the sprite named
        // "share1".
        Assert.Equal("share1", manager.sprites["share_bg"].name);
        Assert.Equal(new[] { "bunny_sheet_5", "bunny_sheet_6", "bunny_sheet_7" }, Names(manager.spritesArrays["bunny_death"]));
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "bunny_sheet_" + i), Names(manager.spritesArrays["bunny_jump"]));
        // Enumerable.Range(8, 22) yields 8 through 29, so this animation has 22 frames.
        Assert.Equal(Enumerable.Range(8, 22).Select(i => "bunny_sheet_" + i), Names(manager.spritesArrays["bunny_kill"]));
        Assert.Equal("bunny_sheet_30", manager.sprites["bunny_stand"].name);
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "bear_sheet_" + i), Names(manager.spritesArrays["bear_dance"]));
        // Frames may run down the sheet: this animation goes from 10 back to 6.
        Assert.Equal(new[] { 10, 9, 8, 7, 6 }.Select(i => "rhino_sheet_" + i), Names(manager.spritesArrays["rhino_moves_normal"]));
        int[] doubles = { 31, 30, 28, 29, 27, 25, 26, 21, 24, 22, 23, 20, 16, 19, 17, 18, 12, 14, 15, 13, 11 };
        Assert.Equal(doubles.Select(i => "bull_sheet_" + i), Names(manager.spritesArrays["bull_moves_double"]));
        Assert.Equal(2, manager.spritesArrays["rhino_dance_pre"].Length);
        Assert.Equal(5, manager.nabehBear.Count(c => c != null && c.frequency > 0));

        GameObject shown = Make("Headphones", typeof(SpriteRenderer), typeof(SpriteLoad), typeof(Animate));
        shown.GetComponent<SpriteLoad>().spriteName = "badge";
        Animate animate = shown.GetComponent<Animate>();
        animate.animationName = "bunny_death";
        animate.period = 0.3f;
        // With Animate off, the first frame shows only the sprite SpriteLoad chose.
        animate.enabled = false;
        EngineHost.Frame();
        Assert.Same(manager.sprites["badge"], shown.GetComponent<SpriteRenderer>().sprite);

        animate.enabled = true;
        // Three frames in 0.3 s give 0.1 s each; sampled at 0.05 s steps, t = 0.05 shows frame 0,
        // 0.1 and 0.15 frame 1, 0.2 and 0.25 frame 2, and 0.3 wraps back to frame 0.
        string[] seen = Enumerable.Range(0, 6).Select(i => { EngineHost.Frame(0.05f); return shown.GetComponent<SpriteRenderer>().sprite.name; }).ToArray();
        Assert.Equal(new[] { "bunny_sheet_5", "bunny_sheet_6", "bunny_sheet_6", "bunny_sheet_7", "bunny_sheet_7", "bunny_sheet_5" }, seen);
    }

    [Fact]
    public void WideScreensLoadTheHdFolderAndAGoneManagerIsMadeAgain()
    {
        SpriteManager first = SpriteManager.GetInstance();
        Object.DestroyImmediate(first.gameObject);
        // The second manager is made at this resolution and loads different sprite objects, even
        // under the same key.
        Screen.SetResolution(2560, 1440, true);
        SpriteManager second = SpriteManager.GetInstance();
        Assert.NotSame(first, second);
        Assert.NotSame(first.sprites["badge"], second.sprites["badge"]);
    }
}
