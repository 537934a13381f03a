/*
 * Checks the profile's parts on their own: the masked Int, Float and Bool values from
 * ProfilePrefs, Statistic's rising best score, Inventory's buying and loading from PlayerPrefs,
 * and a full teardown and rebuild of the profile singleton.
 */
using ProfilePrefs;
using UnityEngine;
using Xunit;

public class ProfileRulesTests : GameTest
{
    [Fact]
    public void MaskedValuesReadBackWhatWasWritten()
    {
        // The seed is fixed, and each value, including both int extremes, is written 20 times, all
        // of which must read back unchanged.
        Random.InitState(3);
        foreach (int value in new[] { int.MinValue, -1, 0, 250, int.MaxValue })
        {
            for (int i = 0; i < 20; i++)
            {
                Int masked = value;
                Assert.Equal(value, masked.Value);
            }
        }
        for (int i = 0; i < 20; i++)
        {
            Float masked = 1234.567f;
            // The float needs only to land within 0.125 of what was written.
            Assert.Equal(1234.567f, masked.Value, 0.125f);
            Bool yes = true, no = false;
            Assert.True(yes);
            Assert.False(no);
        }
    }

    [Fact]
    public void BestScoresOnlyRise()
    {
        var statistic = new Statistic();
        statistic.BestScores = 10;
        // A lower best is ignored and a higher one replaces it.
        statistic.BestScores = 5;
        Assert.Equal(10, statistic.BestScores, 0.125f);
        statistic.BestScores = 20;
        Assert.Equal(20, statistic.BestScores, 0.125f);
    }

    [Fact]
    public void InventoryBuysWithoutCheckingAndLoadsOnlyThePanelsChickens()
    {
        ChickenPanel.ChickenData[] chickens = Manager.ChickenPanel.ChickenSprites;
        var inventory = new Inventory { Eggs = 300 };
        // 300 eggs afford the second chicken but not the third, which the shop lists at 600.
        Assert.True(inventory.CanBuy(chickens[1]));
        Assert.False(inventory.CanBuy(chickens[2]));
        Assert.False(inventory.Have(chickens[1]));

        // Buy does not check the balance: 300 less the 600 price leaves -300.
        inventory.Buy(chickens[2]);
        Assert.Equal(-300, inventory.Eggs);
        Assert.True(inventory.Have(chickens[2]));

        // Load counts only keys naming the panel's chickens, so Hen loads as bought, Ghost is
        // ignored and the bought count is 1.
        PlayerPrefs.SetInt("Inventory.Hen", 1);
        PlayerPrefs.SetInt("Inventory.Ghost", 1);
        PlayerPrefs.SetInt("Inventory.Eggs", 42);
        var loaded = new Inventory();
        loaded.Load();
        Assert.Equal(42, loaded.Eggs);
        Assert.Equal(1, loaded.BoughtChickensCount);
        Assert.True(loaded.Have(chickens[1]));
    }

    [Fact]
    public void AProfileTornDownAndMadeAgainHasEveryValueBack()
    {
        Profile.Settings.MusicEnabled = false;
        Profile.Settings.SoundsEnabled = false;
        Profile.Settings.SelectedChicken = 2;
        Profile.Settings.TutorialViews = 3;
        Profile.Settings.TutorialButtonCounter = 2;
        Profile.Inventory.Eggs = 777;
        Profile.Inventory.Buy(Manager.ChickenPanel.ChickenSprites[2]);
        Profile.Statistic.BestScores = 55.5f;
        Profile.Statistic.TotalPlayedGames = 9;

        Profile before = Profile;

        // After freeing the singleton and stepping a frame, the instance built by InitInstance
        // must hold every value set above.
        SingletonGameObject<Profile>.FreeInstance();
        World.Step(1);
        SingletonGameObject<Profile>.InitInstance();

        Assert.NotSame(before, Profile);
        Assert.False(Profile.Settings.MusicEnabled);
        Assert.False(Profile.Settings.SoundsEnabled);
        Assert.Equal(2, Profile.Settings.SelectedChicken);
        Assert.Equal(3, Profile.Settings.TutorialViews);
        Assert.Equal(2, Profile.Settings.TutorialButtonCounter);
        // 777 less the third chicken's 600 gives 177; the 2 bought are the starting chicken and
        // this one.
        Assert.Equal(177, Profile.Inventory.Eggs);
        Assert.Equal(2, Profile.Inventory.BoughtChickensCount);
        Assert.Equal(55.5f, Profile.Statistic.BestScores, 0.125f);
        Assert.Equal(9, Profile.Statistic.TotalPlayedGames);
    }
}
