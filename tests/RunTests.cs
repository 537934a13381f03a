/*
 * Plays the tutorial and the game for many frames, recording trap group names by module position,
 * animator states, checkpoint colours and the module count. It then checks these against the
 * expected course and score. The jump tests press commands and read the runner's flags, animator
 * state, position and velocity right after.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void TutorialRunsItsTrapGroupsInOrderAndActsThemOut()
    {
        Run("play");
        // Keyed by x, so a module is recorded once however many frames it stays, and Values come
        // out in course order.
        var groups = new SortedDictionary<float, string>();
        var runnerStates = new HashSet<string>();
        var hints = new HashSet<string>();
        for (int frame = 0; frame < 1500; frame++)
        {
            World.Step(1);
            foreach (Module module in Course.Where(m => !(m is CheckPoint)))
                groups[module.transform.position.x] = module.CurTrapsGroup.name.Replace("(Clone)", "");
            runnerStates.Add(RunnerAnimator.CurrentState);
            hints.Add(UnityEngine.Object.FindObjectOfType<TutorialAnimation>().GetComponent<Animator>().CurrentState);
        }

        Assert.Equal(GameState.Tutorial, Manager.GameState);
        Assert.True(Runner.transform.position.x > 100);
        Assert.Equal(4f, Runner.CurMoveSpeed);
        // The first five positions show the sequence beginning again after the eggs group.
        Assert.Equal(new[] { "TutorialJump", "TutorialJerk", "TutorialEggs", "TutorialJump", "TutorialJerk" }, groups.Values.Take(5));
        // Superset requires every one of the four states to have been seen at some frame.
        Assert.Superset(new HashSet<string> { "Jump", "Jerk", "Falling", "Ground" }, runnerStates);
        Assert.DoesNotContain("Dead", runnerStates);
        Assert.Superset(new HashSet<string> { "Jump", "Jerk" }, hints);
        Assert.True(Shows("TutorialButton"));
        // By the end the tutorial button shows, with its counter at 2, where the manager shows it.
        Assert.Equal(2, Profile.Settings.TutorialButtonCounter);
    }

    [Fact]
    public void GameScoresTheDistanceAndStreamsZonesOfModules()
    {
        Run("play", "restart");
        Assert.Equal(GameState.Game, Manager.GameState);
        // This run is about the course, not the saws.
        Physics.IgnoreLayerCollision(World.Chicken, World.Trap);
        float startX = Runner.transform.position.x;
        var checkPoints = new SortedDictionary<float, Color>();
        bool glassTriggered = false;
        int mostModules = 0;
        var block = new MaterialPropertyBlock();
        for (int frame = 0; frame < 1500; frame++)
        {
            World.Step(1);
            mostModules = System.Math.Max(mostModules, Course.Length);
            foreach (Module module in Course.Where(m => m is CheckPoint))
            {
                module.Line.GetPropertyBlock(block);
                // The line colour is read through a property block and stored by the checkpoint's
                // x.
                checkPoints[module.transform.position.x] = block.GetColor("_Color");
                glassTriggered |= module.GetComponent<Animator>().GetBool("Triggered");
            }
        }

        float distance = Runner.transform.position.x - startX;
        Assert.True(distance > 150);
        // The score is 0.3 per unit run, truncated, e.g. 200 units gives score 60.
        Assert.Equal("score " + (int)(distance * 0.3f) + ",", Regex.Match(World.Screen(), @"score \d+,").Value);
        Assert.InRange(Runner.CurMoveSpeed, 6f, 7f);
        // Modules come and go, with at least 4 and at most 7 at once.
        Assert.InRange(mostModules, 4, 7);
        // Each zone gives its checkpoint then four modules; the last zone repeats.
        Assert.Equal(new[] { 0f, 50f, 100f, 150f }, checkPoints.Keys.Take(4));
        // The first checkpoint's colour differs from the second, and the later zones repeat the
        // second colour.
        Color first = checkPoints[0], second = checkPoints[50];
        Assert.NotEqual(first, second);
        Assert.Equal(new[] { first, second, second, second }, checkPoints.Values.Take(4));
        Assert.True(glassTriggered);
    }

    [Fact]
    public void JumpRisesAlongItsCurveAndLandsWithTheLandingEffect()
    {
        Run("play", "restart", "jump");
        Assert.True(Runner.InJump);
        Assert.Equal("Jump", RunnerAnimator.CurrentState);
        Assert.InRange(Runner.transform.position.y, 1f, 3f);

        World.Step(40);
        Assert.False(Runner.InJump);
        Assert.Equal("Ground", RunnerAnimator.CurrentState);
        Assert.Equal(0.5f, Runner.transform.position.y);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EffectPlayer>(), e => e.name == "Landing(Clone)" && e.IsPlaying);

        // A jump during a jerk's curve leaves the jerk, and its speed boost ends with it.
        Run("jump", "jerk", "jump");
        Assert.Equal("DoubleJump", RunnerAnimator.CurrentState);
        // The jerk's speed boost ends with it, so horizontal velocity is back to the move speed.
        Assert.Equal(0f, Runner.CurSpeedUp);
        Assert.Equal(Runner.CurMoveSpeed, Runner.Rigidbody.velocity.x);
    }

    [Fact]
    public void SecondJumpIsADoubleJumpAndJerkWorksOnlyInTheAir()
    {
        Run("play", "restart", "jerk");
        // A jerk on the ground is ignored.
        Assert.False(Runner.InJerk);
        Assert.Equal("Ground", RunnerAnimator.CurrentState);

        Run("jump", "jump");
        Assert.True(Runner.InDoubleJump);
        Assert.Equal("DoubleJump", RunnerAnimator.CurrentState);
        // 15 frames into the double jump the runner is above 3.
        World.Step(15);
        Assert.True(Runner.transform.position.y > 3);

        Run("jerk");
        Assert.True(Runner.InJerk);
        Assert.Equal("Jerk", RunnerAnimator.CurrentState);
        Assert.True(Runner.CurSpeedUp > 0);
        Assert.True(Runner.Rigidbody.velocity.x > Runner.CurMoveSpeed);
    }
}
