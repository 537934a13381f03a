/*
 * Plays whole runs to check what follows when the runner meets eggs and saws: picking up an egg,
 * the revive screen with its egg and video prices, the result screen and best score, the ad
 * request on every third give-up, and the reload on restart. Each test gets a fresh world from the
 * GameTest constructor. It presses screen commands by name with Run, advances frames with
 * World.Step or StepUntil, and reads results from the profile singleton and the text of
 * World.Screen.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    [Fact]
    public void RunningIntoAnEggCollectsIt()
    {
        StartGame();
        // Course[0] is the first module under the generator; the test expects its trap group to
        // hold three eggs.
        Egg[] eggs = Course[0].CurTrapsGroup.GetComponentsInChildren<Egg>();
        Assert.Equal(3, eggs.Length);

        // The profile starts with 250 eggs, so the loop stops at the first pickup, and the asserts
        // below expect exactly one egg taken.
        StepUntil(() => Profile.Inventory.Eggs > 250);

        Assert.Equal(251, Profile.Inventory.Eggs);
        Assert.Contains("eggs 251", World.Screen());
        // Assert.Single with a predicate requires exactly one of the three eggs to be inactive, so
        // hiding the whole group would fail.
        Assert.Single(eggs, egg => !egg.gameObject.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EffectPlayer>(), e => e.name == "EggSplash(Clone)" && e.IsPlaying);
    }

    [Fact]
    public void FirstDeathOffersARevivalForEggsThatRunsOnThroughTraps()
    {
        StartGame();
        RunIntoSaw();
        Assert.Equal("Corpse", RunnerAnimator.CurrentState);
        Assert.True(Shows("Revive"));
        Assert.False(Shows("Result"));
        // Kept so the revival's cost is checked as a difference, whatever eggs were picked up on
        // the way.
        int eggs = Profile.Inventory.Eggs;

        Run("revive-eggs");

        // The egg revival costs 200, e.g. 251 becomes 51.
        Assert.Equal(eggs - 200, Profile.Inventory.Eggs);
        Assert.False(Shows("Pause"));
        float x = Runner.transform.position.x;
        // 150 frames later the runner must still be alive and more than 10 units further on, past
        // the trap that killed it.
        World.Step(150);
        Assert.NotEqual("Dead", RunnerAnimator.CurrentState);
        Assert.True(Runner.transform.position.x > x + 10);
    }

    [Fact]
    public void RevivalForEggsIsOffBelowThePriceAndAVideoRevivesInstead()
    {
        StartGame();
        // 100 eggs is below the 200 price, so the egg option shows off; the balance is re-read
        // below because eggs may be picked up before the saw.
        Profile.Inventory.Eggs = 100;
        RunIntoSaw();
        int eggs = Profile.Inventory.Eggs;
        Assert.Contains("eggs (off)", World.Screen());

        // World.Command returns false when there is nothing to press, where Run would fail the
        // test.
        Assert.False(World.Command("revive-eggs"));
        Assert.Equal(eggs, Profile.Inventory.Eggs);

        Run("revive-video");
        Assert.False(Shows("Revive"));
        Assert.Equal("Ground", RunnerAnimator.CurrentState);
        Assert.Equal(ScoresPanel.ResurectionReason.Video, UnityEngine.Object.FindObjectOfType<ScoresPanel>().Resurected);
    }

    [Fact]
    public void SecondDeathShowsTheResultAndTheBestScoreOnlyRises()
    {
        StartGame();
        RunIntoSaw();
        Run("revive-eggs");
        RunIntoSaw();
        Assert.True(Shows("Result"));
        Assert.Equal(0, Time.timeScale);
        // BestScores is a float; the cast gives the whole number the screen prints.
        int best = (int)Profile.Statistic.BestScores;
        Assert.True(best > 3);
        Assert.Contains("score " + best + ", best " + best, World.Screen());

        // Restart from the result starts another game, which ends at its first saw without a
        // revival; the asserts expect the stored best to stay unchanged.
        Run("restart");
        StepUntil(() => Manager.GameState == GameState.Game);
        RunIntoSaw();
        Run("restart");
        Assert.True(Shows("Result"));
        Assert.Equal(best, (int)Profile.Statistic.BestScores);
        Assert.Contains(", best " + best, World.Screen());
    }

    [Fact]
    public void GivingUpShowsTheResultAndEveryThirdAsksForABanner()
    {
        // banners[game] counts the show lines printed by that game's give-up; 0, 0, 1 means only
        // the third asks.
        int[] banners = new int[3];
        for (int game = 0; game < 3; game++)
        {
            // The first game comes from the start screen, the later ones from the result screen's
            // restart.
            if (game == 0)
                StartGame();
            else
                Run("restart");
            StepUntil(() => Manager.GameState == GameState.Game);
            RunIntoSaw();
            // Splitting on the marker yields one more piece than it has occurrences, e.g. one
            // occurrence gives two pieces, hence the minus one.
            banners[game] = Printed(() => Run("restart")).Split("Appodeal.show: ad type 1,").Length - 1;
            Assert.True(Shows("Result"));
        }
        Assert.Equal(new[] { 0, 0, 1 }, banners);
    }

    [Fact]
    public void RestartFromTheResultReloadsTheSceneIntoANewGame()
    {
        StartGame();
        RunIntoSaw();
        // Here the revive screen is showing, so restart gives up to the result screen.
        Run("restart");
        Runner oldRunner = Runner;
        MainManager manager = Manager;

        // The shop's play button, a frame at a time.
        manager.RestartLevel();
        // One game is already counted when RestartLevel returns, before any frame runs.
        Assert.Equal(1, Profile.Statistic.TotalPlayedGames);
        // The loading screen appears a frame later and is gone once the state reaches Game.
        World.Step(1);
        Assert.True(Shows("Loading"));
        StepUntil(() => Manager.GameState == GameState.Game);
        Assert.False(Shows("Loading"));

        // The manager and generator survive the reload as single instances, while the old runner's
        // destroyed object converts to false.
        Assert.Same(manager, Manager);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MainManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LevelGenerator>());
        Assert.False(oldRunner);
        Assert.True(Runner.transform.position.x < 2);
        // The new course has the same four modules 10 units apart that the start screen shows.
        Assert.Equal(new[] { 0f, 10f, 20f, 30f }, Course.Select(m => m.transform.position.x));
        Assert.True(Shows("Scores"));
    }
}
