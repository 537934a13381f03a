/*
 * Lets the start screen settle for 30 frames, then checks the tutorial course, the runner and the
 * starting profile, and that play enters the tutorial and counts one view.
 */
using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheTutorialStartScreenOverTheTutorialCourse()
    {
        World.Step(30);

        Assert.Equal(GameState.StartScreen, Manager.GameState);
        Assert.True(Shows("TutorialStart"));
        Assert.Equal(new[] { "TutorialCheckPoint", "TutorialModule", "TutorialModule", "TutorialModule" }, CourseNames);
        Assert.Equal(new[] { 0f, 10f, 20f, 30f }, Course.Select(m => m.transform.position.x));
        Assert.True(RunnerAnimator.GetBool("InTutorial"));
        Assert.Equal(0f, Runner.transform.position.x);
        Assert.True(Profile.Inventory.Have(Manager.ChickenPanel.ChickenSprites[0]));
        // A fresh profile owns the first chicken and has 250 eggs.
        Assert.Equal(250, Profile.Inventory.Eggs);

        Run("play");

        Assert.Equal(GameState.Tutorial, Manager.GameState);
        Assert.Equal(1, Profile.Settings.TutorialViews);
        Assert.False(Shows("TutorialStart"));
    }
}
