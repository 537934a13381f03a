using System;
using System.IO;
using System.Linq;
using ProfilePrefs;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one world at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with its own PlayerPrefs file, and fails a test whose run
/// threw inside the game's scripts.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_prefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", m_prefsFile);
        UnityEngine.Random.InitState(1);
        World.Start();
    }

    public void Dispose()
    {
        File.Delete(m_prefsFile);
        Assert.Empty(Engine.Exceptions);
    }

    protected static MainManager Manager => SingletonGameObject<MainManager>.Instance;
    protected static Profile Profile => SingletonGameObject<Profile>.Instance;
    protected static LevelGenerator Generator => SingletonGameObject<LevelGenerator>.Instance;
    protected static Runner Runner => UnityEngine.Object.FindObjectOfType<Runner>();
    protected static Animator RunnerAnimator => Runner.GetComponent<Animator>();

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(World.Command(command), "nothing to press for " + command);
    }

    /// <summary>Steps frames until the condition holds, failing after max frames.</summary>
    protected static void StepUntil(Func<bool> condition, int max = 1000)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < max, "condition not met in " + max + " frames");
            World.Step(1);
        }
    }

    /// <summary>From the start screen into a game, through the tutorial's cancel button.</summary>
    protected static void StartGame() => Run("play", "restart");

    /// <summary>Runs on until the runner dies and the revive or result screen shows.</summary>
    protected static void RunIntoSaw() => StepUntil(() => Shows("Revive") || Shows("Result"));

    /// <summary>What the run prints, such as the stand-ins' reports, while the action runs.</summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A private field of the game's code, as the inspector shows it.</summary>
    protected static T Field<T>(object target, string name)
    {
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(target);
        }
    }

    protected static bool Shows(string screen) => World.Screen().Contains("[" + screen + "]");

    protected static Module[] Course => Generator.GetComponentsInChildren<Module>();

    protected static string[] CourseNames => Course.Select(m => m.name.Replace("(Clone)", "")).ToArray();
}
