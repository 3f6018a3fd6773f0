/*
 * Drives the game end to end by building it with Program.Build and feeding it command strings
 * ("touch x y", "move x y", "wait s", "up", "click name", "esc"), then checking the field, the GUI
 * texts, the saved PlayerPrefs and the console output. Every test wipes the saves and routes
 * Console into one shared writer. Start seeds three save keys and clears that writer before each
 * build. At inspects the field by raycasting a world point. The writer, Console and the singletons
 * are static and shared, so tests must run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the game does, through the start's own scene, fingers, frames and buttons;
/// then the rules it rests on.</summary>
public class GameTests {

    /// <summary>
    /// Holds everything printed since it was last cleared, which happens in Start and in tests that
    /// clear it just before a check.
    /// </summary>
    static readonly StringWriter Out = new StringWriter();
    /// <summary>
    /// These shortcuts call GetInstance on every use, so after a second Start in the same test they
    /// return whatever the new build registered.
    /// </summary>
    static GameCore Core => GameCore.GetInstance();
    static GUIManager Gui => GUIManager.GetInstance();
    static PlayGameGUI Play => Gui.gui_playgame;
    static GameOverGUI Over => Gui.gui_gameover;
    static float CameraY => Camera.main.transform.position.y;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test: saves from an
    /// earlier test are deleted, then output goes to Out.
    /// </summary>
    public GameTests() {
        PlayerPrefs.DeleteAll();
        Console.SetOut(Out);
    }

    /// <summary>Starts the game on saves from an earlier run.</summary>
    static void Start(int gold = 0, int progress = 0, int segments = 0) {
        // These three keys are the ones tests read back: gold holds crystals, progress_open_level
        // holds map progress and open_level holds unlocked segments.
        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.SetInt("progress_open_level", progress);
        PlayerPrefs.SetInt("open_level", segments);
        Out.GetStringBuilder().Clear();
        Program.Build();
    }

    static void Do(params string[] commands) {
        foreach (string command in commands) {
            Program.Command(command);
        }
    }

    /// <summary>
    /// Splitting into lines makes Assert.Contains match a whole printed line, so "10" passes only
    /// if it was printed on its own line.
    /// </summary>
    static string[] Printed() {
        return Out.ToString().Split(Environment.NewLine);
    }

    /// <summary>Takes the player and drags it into the left wall at once, on the start block.</summary>
    static void DieOnStartBlock() {
        // Touching takes the player, and moving to screen x 0 at the same height drags it into the
        // wall with no wait in between. The run therefore ends on the start block with no score,
        // which is a quick way to reach the game-over screen.
        Do("touch 300 500", "move 0 500");
    }

    /// <summary>What the field holds at a world point: a tag, "user" or "".</summary>
    static string At(float x, float y) {
        // A zero-length ray on all layers (~0) returns the collider that contains the point, or
        // null when the point is empty.
        Collider2D c = Physics2D.Raycast(new Vector2(x, y), Vector2.zero, 0f, ~0).collider;
        // The layer is checked before the tag, so the player reads as "user" whatever its tag.
        // Empty points give "", which lets a test join two lookups and compare the result with "".
        return c == null ? "" : c.gameObject.layer == 8 ? "user" : c.gameObject.tag;
    }

    [Fact]
    public void StartPlacesTheStartBlockTwoBlocksAboveAndThePlayer() {
        Start();
        Assert.Equal("background", At(-2.75f, 5f));
        // Blocks fill y 5 and y 25 but not y 35 or y -5, which puts the start block plus two more
        // above it.
        Assert.Equal("", At(1.5f, 7f) + At(-1.5f, 7f));
        Assert.Equal("background", At(-2.75f, 25f));
        Assert.Equal("", At(-2.75f, 35f) + At(-2.75f, -5f));
        Assert.Equal("user", At(0f, 0f));
        Assert.Equal("0 m", Play.gui_play_score.text);
    }

    [Fact]
    public void StartLoadsTheSavesAndOneMoreBlockPerUnlockedSegment() {
        Start(gold: 3, progress: 50, segments: 1);
        Assert.Contains("10", Printed());
        Assert.Equal(3, Core.user_cristals);
        Assert.Equal(50, Core.progress_open_block);
    }

    [Fact]
    public void TakingThePlayerStartsTheRunAndHidesThePanels() {
        Start();
        Do("touch 300 500", "wait 1");
        // After one second the camera has risen about 2 units, the starting climb speed that the
        // speed-up test compares against.
        Assert.InRange(CameraY, 1.9f, 2.2f);
        Assert.Equal("hide", Play.left_panel_anim.trigger);
        Assert.Equal("hide", Play.right_panel_anim.trigger);
        Assert.Equal("hide", Play.center_panel_anim.trigger);
    }

    [Fact]
    public void ThePlayerFollowsTheFingerAndAFingerFarAheadEndsTheRun() {
        Start();
        Do("touch 300 500", "move 400 500");
        // A 100-pixel move to the right puts the player at world x 1, to three decimals. Moving
        // 200 pixels upward then ends the run.
        Assert.Equal(1f, GeneratorLevel.GetInstance().GetUser().GetPosUser().x, 3);
        Do("move 400 700");
        Assert.True(Over.gameObject.activeSelf);
    }

    [Fact]
    public void TheDistanceScoresAndTheClimbSpeedsUpAboveTen() {
        Start();
        Do("touch 300 500", "wait 3");
        // Three seconds score 5 or 6 m. In a first run the total equals the run's score.
        Assert.InRange(Core.user_score, 5, 6);
        Assert.Equal(Core.user_score + " m", Play.gui_play_score.text);
        Assert.Equal(Core.user_score, Core.user_total_score);
        Do("wait 5");
        float y = CameraY;
        Do("wait 1");
        // After 8 seconds the score is past ten, and one more second lifts the camera by more than
        // 2.02, faster than at the start.
        Assert.True(CameraY - y > 2.02f);
    }

    [Fact]
    public void ACrystalCountsShowsSavesAndGoes() {
        Start();
        // At x 1 the player climbs into a crystal near y 5. It is counted, shown, saved as gold
        // and removed from the field.
        Do("touch 300 500", "move 400 500", "wait 3");
        Assert.Equal(1, Core.user_cristals);
        Assert.Equal("1", Play.gui_play_scistals.text);
        Assert.Equal(1, PlayerPrefs.GetInt("gold"));
        Assert.Equal("", At(1f, 5f));
    }

    [Fact]
    public void AWallEndsTheRunAndOnTheStartBlockNoContinueIsOffered() {
        Start();
        DieOnStartBlock();
        Assert.False(Core.isTake);
        Assert.False(Gui.continue_window.activeSelf);
        Assert.True(Over.gameObject.activeSelf);
    }

    [Fact]
    public void ReleasingPausesShowsThePanelsAndChangesTheAdPicture() {
        Start();
        Do("touch 300 500", "wait 1", "up");
        float y = CameraY;
        Do("wait 1");
        Assert.Equal(y, CameraY);
        Assert.Equal("show", Play.left_panel_anim.trigger);
        // A release stops the climb, so the camera stays still, and the ad picture becomes entry 1
        // of listAdGames.
        Assert.Same(Play.listAdGames[1], Play.ad_game_view.sprite);
    }

    [Fact]
    public void ClimbingAddsABlockOnTopAndRecyclesTheLowest() {
        Start();
        // After 9 seconds the filled range has moved from y 5–25 to y 15–35, one block of 10
        // units.
        Do("touch 300 500", "wait 9");
        Assert.Equal("", At(-2.75f, 5f));
        Assert.Equal("background", At(-2.75f, 15f));
        Assert.Equal("background", At(-2.75f, 35f));
        Assert.Equal("", At(-2.75f, 45f));
    }

    [Fact]
    public void DyingOffTheStartBlockOffersAContinueThenTheGameOverScreen() {
        Start();
        // After 5.5 seconds the player is past the start block, so dying offers a continue. With
        // progress 0 the price shown is 5.
        Do("touch 300 500", "wait 5.5", "move 0 500");
        Assert.True(Gui.continue_window.activeSelf);
        Do("click no");
        Assert.False(Gui.continue_window.activeSelf);
        Assert.Equal(Core.user_score + " m", Over.best_score_txt.text);
        Assert.Equal(Core.user_total_score + " m", Over.total_score_txt.text);
        Assert.Equal("5", Over.cristal_price_txt.text);
        Assert.True(Over.gameObject.activeSelf);
    }

    [Fact]
    public void ContinueRespawnsLowOnTheBlockOfDeathKeepsTheScoreAndComesOncePerRun() {
        Start();
        Do("touch 300 500", "wait 5.5", "move 0 500");
        string score = Play.gui_play_score.text;
        Do("click continue");
        // The player reappears at (0, 1). The score is unchanged, and a second death in the same
        // run goes straight to game over.
        Assert.Equal("user", At(0f, 1f));
        Assert.Equal("background", At(-2.75f, -5f));
        Assert.Equal(score, Play.gui_play_score.text);
        Do("touch 300 500", "move 0 500");
        Assert.False(Gui.continue_window.activeSelf);
        Assert.True(Over.gameObject.activeSelf);
    }

    [Fact]
    public void RestartBeginsAgainFromTheStartBlock() {
        Start();
        Do("touch 300 500", "wait 2", "move 0 500", "click restart");
        Assert.Equal("0 m", Play.gui_play_score.text);
        Assert.Equal("user", At(0f, 0f));
        Assert.Equal("", At(1.5f, 7f) + At(-1.5f, 7f));
        Assert.False(Gui.isGuiWindowOpen);
        Assert.True(Core.user_total_score > 0);
        // A later run that is declined and restarted still offers no continue when it ends on the
        // start block.
        Do("touch 300 500", "wait 3.1", "move 0 500", "click no", "click restart");
        DieOnStartBlock();
        Assert.False(Gui.continue_window.activeSelf);
    }

    [Fact]
    public void CrystalsMoveTheMapOnAndAQuickSecondClickIsIgnored() {
        Start(gold: 12);
        DieOnStartBlock();
        // Starting with 12 crystals, one paid click costs 5 (12 − 5 = 7) and adds 25 to progress.
        // Had the second click counted, the results would be 2 crystals and 50.
        Do("click cristal", "click cristal");
        Assert.Equal(25, Core.progress_open_block);
        Assert.Equal("7", Play.gui_play_scistals.text);
        Assert.Equal(7, PlayerPrefs.GetInt("gold"));
    }

    [Fact]
    public void AWatchedVideoMovesTheMapOnAndAQuickSecondClickIsIgnored() {
        Start();
        DieOnStartBlock();
        Do("click video", "click video");
        Assert.Equal(25, Core.progress_open_block);
    }

    [Fact]
    public void AFullMapUnlocksASegmentUntilAllAreOpen() {
        Start(gold: 5, progress: 75);
        DieOnStartBlock();
        Out.GetStringBuilder().Clear();
        // Paying from 75 fills the map to 100. After a second a segment opens: progress resets to
        // 0, open_level is saved as 1 and "7" is printed.
        Do("click cristal", "wait 1");
        Assert.True(Over.new_segment_txt.activeSelf);
        Assert.Contains("7", Printed());
        Assert.Equal(0, Core.progress_open_block);
        Assert.Equal(1, PlayerPrefs.GetInt("open_level"));

        // With two segments saved, the finished text shows and the price drops to "0".
        Start(segments: 2);
        DieOnStartBlock();
        Assert.True(Over.finish_levels_txt.activeSelf);
        Assert.Equal("0", Over.cristal_price_txt.text);
    }

    [Fact]
    public void PlayCreditIsBankedOnceOnTheGameOverScreen() {
        Start();
        Do("touch 300 500", "wait 3", "move 0 500");
        int progress = Core.progress_open_block;
        Assert.True(progress > 0);
        // The credit is banked once at death: two more seconds neither change it nor the saved
        // value.
        Do("wait 2");
        Assert.Equal(progress, Core.progress_open_block);
        Assert.Equal(progress, PlayerPrefs.GetInt("progress_open_level"));
    }

    [Fact]
    public void TheAdsPrefSilencesInterstitialAndBannerButNotTheRewardedVideo() {
        Start();
        GoogleAdMobManager ads = GoogleAdMobManager.GetInstance();
        ads.ShowInterstitialAd();
        ads.BannerShow();
        Assert.Contains("[ads] interstitial", Printed());
        Assert.Contains("[ads] banner shown", Printed());

        // After Ads is set to 1, the interstitial and the banner print nothing. The video still
        // pays 25 because RewardShow answers true at once.
        PlayerPrefs.SetInt("Ads", 1);
        Out.GetStringBuilder().Clear();
        ads.ShowInterstitialAd();
        ads.BannerShow();
        Assert.Equal("", Out.ToString());
        DieOnStartBlock();
        Do("click video");
        Assert.Equal(25, Core.progress_open_block);
    }

    [Fact]
    public void EscapeQuits() {
        Start();
        Do("esc");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TooFewCrystalsOpenTheShopAndItCloses() {
        Start();
        DieOnStartBlock();
        Do("click cristal");
        Assert.True(Gui.shop_window.activeSelf);
        Do("click shop-close");
        Assert.False(Gui.shop_window.activeSelf);
        Assert.True(Over.gameObject.activeSelf);
    }

    [Fact]
    public void AFinishedPieceBanksItsCreditAndTheNextCostsTenTicksMore() {
        Start();
        // The first 100 ticks bank 25. The next piece needs 110 ticks: 109 leave 25 and one more
        // gives 50.
        for (int i = 0; i < 100; i++) Core.AddScore();
        Assert.Equal(25, Core.last_progress_open_block_from_game);
        for (int i = 0; i < 109; i++) Core.AddScore();
        Assert.Equal(25, Core.last_progress_open_block_from_game);
        Core.AddScore();
        Assert.Equal(50, Core.last_progress_open_block_from_game);
    }

    [Fact]
    public void ThePriceFallsAboveSeventyFive() {
        Start(progress: 80);
        DieOnStartBlock();
        // At progress 80 the price is 4, one less than the 5 shown at progress 0.
        Assert.Equal("4", Over.cristal_price_txt.text);
    }

    [Fact]
    public void MapProgressIsClampedToZeroAndOneHundred() {
        // Saved progress outside 0–100 is clamped on load: 150 becomes 100 and −5 becomes 0.
        Start(progress: 150);
        Assert.Equal(100, Core.progress_open_block);
        Start(progress: -5);
        Assert.Equal(0, Core.progress_open_block);
    }

    [Fact]
    public void DyingHighInABlockRespawnsAtItsTop() {
        Start();
        // Seven seconds leave the player high in a block, and the continue puts it back at y 8.
        Do("touch 300 500", "wait 7", "move 0 500", "click continue");
        Assert.Equal("user", At(0f, 8f));
    }
}
