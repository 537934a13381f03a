/*
 * Checks the pause and exit screens and loading the main menu from a paused game, using screen
 * text, Time.timeScale and the runner's position to tell whether play runs.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
    [Fact]
    public void PauseFreezesTheRunAndContinueResumesIt()
    {
        StartGame();
        Run("pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shows("Pause"));
        float x = Runner.transform.position.x;
        // With timeScale at 0, 20 frames leave the runner exactly where it was.
        World.Step(20);
        Assert.Equal(x, Runner.transform.position.x);

        Run("continue");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("Pause"));
        Assert.True(Runner.transform.position.x > x);
    }

    [Fact]
    public void EscapeTogglesTheExitScreenPausingAGameAndExitQuits()
    {
        StartGame();
        Run("esc");
        Assert.True(Shows("Exit"));
        Assert.True(Shows("Pause"));
        Assert.Equal(0, Time.timeScale);

        Run("esc");
        Assert.False(Shows("Exit"));
        // Exit is pressable only while the exit screen shows, so it fails once the second esc has
        // closed it.
        Assert.False(World.Command("exit"));

        Run("esc", "exit");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void MainMenuLoadsWithoutTheLoadingScreen()
    {
        StartGame();
        Run("pause");
        Manager.LoadMainMenu();
        Assert.Equal(GameState.Loading, Manager.GameState);
        // The check runs every frame, so the loading screen must stay hidden for the whole load,
        // not just at its end.
        StepUntil(() =>
        {
            Assert.False(Shows("Loading"));
            return Manager.GameState == GameState.MainMenu;
        });
        Assert.False(Runner);
        Assert.Equal(1, Profile.Statistic.TotalPlayedGames);
    }
}
