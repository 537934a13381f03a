/*
 * Checks MainManager's edge rules: how many tutorial views are replayed, the clamped tutorial
 * button counter, restart and escape during pause or loading, the video revive without ads, and
 * the runner's input and speed cap. Several tests set manager or runner fields directly, one by
 * reflection, instead of playing up to them.
 */
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class ManagerRulesTests : GameTest
{
    [Theory]
    [InlineData(2, GameState.Tutorial)]
    [InlineData(3, GameState.Game)]
    public void ContinueTutorialPlaysTheTutorialForTheFirstThreeViews(int views, GameState expected)
    {
        // After 2 earlier views play still enters the tutorial; after 3 it goes straight into the
        // game.
        Profile.Settings.TutorialViews = views;
        Run("play");
        Assert.Equal(expected, Manager.GameState);
    }

    [Fact]
    public void TutorialButtonCounterIsClampedAndShowsTheButtonAtTwo()
    {
        // The setter clamps to the range 0 to 2, so -1 reads back 0 and 5 reads back 2, and the
        // button shows only at 2.
        Manager.TutorialButtonCounter = -1;
        Assert.Equal(0, Manager.TutorialButtonCounter);
        Manager.TutorialButtonCounter = 1;
        Assert.False(Manager.m_tutorialButton.activeSelf);
        Manager.TutorialButtonCounter = 5;
        Assert.Equal(2, Manager.TutorialButtonCounter);
        Assert.True(Manager.m_tutorialButton.activeSelf);
    }

    [Fact]
    public void RestartDuringAPauseReloadsInsteadOfGivingUp()
    {
        StartGame();
        // Restart from the pause screen reloads into a new game: no result screen, time running
        // again, one game counted.
        Run("pause", "restart");
        Assert.False(Shows("Result"));
        Assert.Equal(GameState.Game, Manager.GameState);
        Assert.Equal(1, Profile.Statistic.TotalPlayedGames);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscapeDoesNothingWhileLoading()
    {
        StartGame();
        Run("pause");
        // RestartLevel puts the manager into Loading; an Escape in that frame must neither leave
        // Loading nor open the exit screen.
        Manager.RestartLevel();
        Input.Press("Escape");
        World.Step(1);
        Assert.Equal(GameState.Loading, Manager.GameState);
        Assert.False(Manager.m_exitScreen.activeSelf);
    }

    [Fact]
    public void WithoutAVideoTheVideoButtonTurnsOffAndWithEggsShortTooTheGameIsGivenUp()
    {
        StartGame();
        RunIntoSaw();
        // With ads off, the video button leaves the revive screen up and marks the video option
        // off, while the egg option stays on.
        Appodeal.AdsAvailable = false;
        Run("revive-video");
        Assert.True(Shows("Revive"));
        Assert.Contains("for a video (off)", World.Screen());
        Assert.DoesNotContain("eggs (off)", World.Screen());

        // The first restart gives up to the result and the second starts a new game; with no eggs
        // and no video, the video button then gives up to the result.
        Run("restart", "restart");
        StepUntil(() => Manager.GameState == GameState.Game);
        Profile.Inventory.Eggs = 0;
        RunIntoSaw();
        Run("revive-video");
        Assert.True(Shows("Result"));
    }

    [Fact]
    public void RunnerTakesOneActionAFrameAndItsSpeedStopsAtTheMaximum()
    {
        StartGame();
        Run("jump");
        // Jump and Jerk pressed in one frame mid-jump: the jump becomes a double jump and the jerk
        // is dropped.
        Input.Press("Jump");
        Input.Press("Jerk");
        World.Step(1);
        Assert.True(Runner.InDoubleJump);
        Assert.False(Runner.InJerk);

        // A 4.1 cap can be reached within 100 frames, and the speed must settle exactly on it.
        typeof(Runner).GetField("m_maximumSpeed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Runner, 4.1f);
        World.Step(100);
        Assert.Equal(4.1f, Runner.CurMoveSpeed);
    }
}
