/*
 * Checks level generation and effect pooling by working on the generator's private state. The zone
 * difficulty weights are read through GameTest.Field and edited in place, and GenerateNextModule
 * is invoked by reflection, so modules are added without stepping frames. The effect test calls
 * EffectManager directly to reach its per-effect limits.
 */
using System.Collections.Generic;
using System.Linq;
using GraphicEffects;
using UnityEngine;
using Xunit;

public class LevelRulesTests : GameTest
{
    /// <summary>
    /// Looks the private method up by name and calls it count times on the generator singleton,
    /// with no frames in between.
    /// </summary>
    private static void GenerateModules(int count)
    {
        for (int i = 0; i < count; i++)
            typeof(LevelGenerator).GetMethod("GenerateNextModule", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Generator, null);
    }

    [Fact]
    public void DifficultyIsDrawnByWeightAndAZeroWeightIsNeverDrawn()
    {
        // A fixed seed makes the weighted draws below repeatable.
        Random.InitState(7);
        // Field returns the list object itself, so SetWeights changes the generator's zones
        // directly.
        List<ZoneWithDifficulty> zones = Field<List<ZoneWithDifficulty>>(Generator, "m_zones");
        Generator.DestroyCurrentLevel();

        // Weights 0, 0, 1 leave only the third entry drawable, and every non-checkpoint module
        // must then carry the High group.
        SetWeights(zones, 0, 0, 1);
        Generator.StartGenerate();
        GenerateModules(30);
        Assert.All(Course.Where(m => !(m is CheckPoint)), m => Assert.Equal("High(Clone)", m.CurTrapsGroup.name));

        Generator.DestroyCurrentLevel();
        // With weights 1, 0, 0.5 the middle entry is never drawn and Low should come up about
        // twice as often; the assert requires only low above high with high present.
        SetWeights(zones, 1, 0, 0.5f);
        Generator.StartGenerate();
        GenerateModules(60);
        string[] groups = Course.Where(m => !(m is CheckPoint)).Select(m => m.CurTrapsGroup.name).ToArray();
        int low = groups.Count(g => g == "Low(Clone)"), high = groups.Count(g => g == "High(Clone)");
        Assert.Equal(groups.Length, low + high);
        Assert.True(low > high && high > 0);
    }

    /// <summary>
    /// Overwrites the first weights.Length entries of every zone's Difficultes, so each zone needs
    /// at least that many entries.
    /// </summary>
    private static void SetWeights(List<ZoneWithDifficulty> zones, params float[] weights)
    {
        foreach (ZoneWithDifficulty zone in zones)
        {
            for (int i = 0; i < weights.Length; i++)
                zone.Difficultes[i].m_procents = weights[i];
        }
    }

    [Fact]
    public void DestroyCurrentLevelPoolsEveryModuleAndTheNextLevelReusesThem()
    {
        // Captured before teardown so the next level can be compared with them by identity.
        Module[] modules = Course;
        TrapSaw[] saws = Generator.GetComponentsInChildren<TrapSaw>();
        Assert.NotEmpty(saws);

        Generator.DestroyCurrentLevel();
        Assert.Empty(Course);
        Assert.Empty(Generator.GetComponentsInChildren<TrapSaw>());
        Assert.Empty(Generator.GetComponentsInChildren<Egg>());

        Generator.StartGenerateTutorial();
        // The tutorial level must reuse these very module and saw objects instead of making new
        // ones.
        Assert.True(new HashSet<Module>(modules).SetEquals(Course));
        Assert.True(new HashSet<TrapSaw>(saws).SetEquals(Generator.GetComponentsInChildren<TrapSaw>()));
    }

    [Fact]
    public void EffectsPastMaxCountFollowTheirPriority()
    {
        World.Step(1);
        EffectManager effects = SingletonGameObject<EffectManager>.Instance;
        // An unknown effect name gives null.
        Assert.Null(effects.PlayEffect("Unknown", GamePlace.Game));

        // Landing: at most three, High cuts the oldest short.
        EffectPlayer[] landings = Enumerable.Range(0, 3).Select(_ => effects.PlayEffect("Landing", GamePlace.Game)).ToArray();
        Assert.Equal(3, landings.Distinct().Count());
        // With three Landing players busy, the fourth and fifth requests take the oldest first, in
        // the order they started.
        Assert.Same(landings[0], effects.PlayEffect("Landing", GamePlace.Game));
        Assert.Same(landings[1], effects.PlayEffect("Landing", GamePlace.Game));

        // Feathers: at most two, the runner's trail and one more; Low gives none past them.
        Assert.NotNull(effects.PlayEffect("Feathers", GamePlace.Game, null, 0));
        Assert.Null(effects.PlayEffect("Feathers", GamePlace.Game));

        // After collecting, five pooled players remain, three Landing and two Feathers, all
        // stopped, so a Feathers request succeeds again.
        effects.CollectAllEffects();
        EffectPlayer[] all = effects.GetComponentsInChildren<EffectPlayer>(true);
        Assert.Equal(5, all.Length);
        Assert.All(all, e => Assert.False(e.IsPlaying));
        Assert.NotNull(effects.PlayEffect("Feathers", GamePlace.Game));
    }
}
