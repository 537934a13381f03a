/*
 * Checks the chicken shop on the result screen, the settings switches, that purchases and settings
 * survive World.Start starting the world again, and that the leaderboard, store and share buttons
 * print their calls. ReachResultScreen dies once and gives up, so the shop is showing.
 */
using System;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    private static void ReachResultScreen()
    {
        StartGame();
        RunIntoSaw();
        Run("restart");
        Assert.True(Shows("Result"));
    }

    [Fact]
    public void BuyingAChickenTakesItsPriceSelectsItAndDressesTheRunner()
    {
        ReachResultScreen();
        Run("right");
        // Hen is caged at 300 and marked off while the balance is short, so buy has nothing to
        // press.
        Assert.Contains("[Shop] Hen 02/03, Cage, price 300 (off)", World.Screen());
        Assert.False(World.Command("buy"));

        Profile.Inventory.Eggs = 1000;
        // Left and right return to Hen with the screen drawn for the new balance; buying takes 300
        // and selects index 1.
        Run("left", "right", "buy");

        Assert.Equal(700, Profile.Inventory.Eggs);
        Assert.Contains("eggs 700", World.Screen());
        Assert.Contains("[Shop] Hen 02/03, Hen", World.Screen());
        Assert.Equal(1, Profile.Settings.SelectedChicken);

        Run("restart");
        StepUntil(() => Manager.GameState == GameState.Game);
        // The next game's runner is drawn with the Hen texture.
        Assert.Equal("Hen", Runner.GetComponentsInChildren<Renderer>()[0].material.mainTexture.name);
    }

    [Fact]
    public void PagingStopsAtBothEndsAndNeverSelectsALockedChicken()
    {
        ReachResultScreen();
        Run("left");
        Assert.Contains("Chicken 01/03", World.Screen());
        // Paging stops at the third chicken; the selection stays 0 because the Rooster is caged
        // and play cannot be pressed.
        Run("right", "right", "right");
        Assert.Contains("Rooster 03/03, Cage, price 600", World.Screen());
        Assert.Equal(0, Profile.Settings.SelectedChicken);
        Assert.False(World.Command("play"));
    }

    [Fact]
    public void SwitchesFlipTheSettingsAndTheirIcons()
    {
        // Music goes off and back on, sound goes off, and the icons follow.
        Run("music");
        Assert.False(Profile.Settings.MusicEnabled);
        Assert.Contains("music Off, sound On", World.Screen());
        Run("sound", "music");
        Assert.True(Profile.Settings.MusicEnabled);
        Assert.False(Profile.Settings.SoundsEnabled);
        Assert.Contains("music On, sound Off", World.Screen());
    }

    [Fact]
    public void TheProfileLeftByAGameIsThereOnTheNextRun()
    {
        ReachResultScreen();
        Profile.Inventory.Eggs = 1000;
        Run("right", "buy", "music");
        float best = Profile.Statistic.BestScores;
        Run("restart");

        // World.Start again reads the same prefs file, so the previous run's state must load back.
        World.Start();

        Assert.Equal(700, Profile.Inventory.Eggs);
        Assert.True(Profile.Inventory.Have(Manager.ChickenPanel.ChickenSprites[1]));
        Assert.Equal(1, Profile.Settings.SelectedChicken);
        Assert.Equal(best, Profile.Statistic.BestScores, 0.125f);
        // One game played, and one tutorial view from the play command.
        Assert.Equal(1, Profile.Statistic.TotalPlayedGames);
        Assert.Equal(1, Profile.Settings.TutorialViews);
        Assert.False(Profile.Settings.MusicEnabled);
        Assert.Contains("music Off", World.Screen());
    }

    [Fact]
    public void QuittingKeepsAPurchaseAndCountsTheGameOnce()
    {
        ReachResultScreen();
        Profile.Inventory.Eggs = 1000;
        // Quitting from the exit screen must keep the purchase and count the game only once.
        Run("right", "buy", "esc", "exit");

        World.Start();

        Assert.Equal(700, Profile.Inventory.Eggs);
        Assert.True(Profile.Inventory.Have(Manager.ChickenPanel.ChickenSprites[1]));
        Assert.Equal(1, Profile.Statistic.TotalPlayedGames);
    }

    [Fact]
    public void LeaderboardSharingAndStorePageGoToTheirServices()
    {
        string output = Printed(() =>
        {
            ReachResultScreen();
            Run("leaders", "store", "share");
        });
        string[] lines = output.Split(Environment.NewLine);
        Assert.Contains("Social.ShowLeaderboardUI", lines);
        // The store address is cut from the printed OpenURL line and expected again in the shared
        // text.
        string page = Array.Find(lines, l => l.StartsWith("Application.OpenURL: ")).Substring("Application.OpenURL: ".Length);
        Assert.StartsWith("https://", page);
        // Rebuilds the shared text from the manager's format with the whole best score and the
        // store page, and expects it after the title in the printed ShareText line.
        string shared = string.Format(Manager.m_sharingText, (int)Profile.Statistic.BestScores, page);
        Assert.Contains("SharingManager.ShareText: " + Manager.m_sharingTitle + "\n" + shared + "\n" + shared, output);
    }
}
