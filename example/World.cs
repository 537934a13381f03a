/*
 * Drives the game from text. Start resets the engine, clears the button and screen registries,
 * builds settings and assets, registers the scenes and boots Test, whose build fills the
 * registries through Screen and Touch. Command maps a typed word to a key press or to a registered
 * button's click, then steps frames. Screen reads the registries and live objects back as lines of
 * text. Set and New fill private serialized fields by reflection, which is how Scenes.cs wires
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: starts it as Unity does, steps frames, turns typed commands into
/// the touches and keys a player gives, and tells what the screen shows. Scenes.cs builds what the
/// scenes and prefabs held.
/// </summary>
public static partial class World
{
    /// <summary>Frames stepped after a command that presses something.</summary>
    public const int FramesPerCommand = 10;

    /// <summary>
    /// A command name may appear more than once; Command presses the first registered entry whose
    /// object exists, is active in hierarchy and is interactable.
    /// </summary>
    private static readonly List<(string command, GameObject button, Action click)> s_buttons = new List<(string, GameObject, Action)>();
    /// <summary>
    /// The shown predicate decides whether a screen is listed; its text function may be null.
    /// </summary>
    private static readonly List<(string label, Func<bool> shown, Func<string> text)> s_screens = new List<(string, Func<bool>, Func<string>)>();

    public static void Start()
    {
        // The registries are cleared with the engine, so a second Start does not describe or press
        // objects from the previous run.
        Engine.Reset();
        s_buttons.Clear();
        s_screens.Clear();
        BuildProjectSettings();
        // Assets come before the scenes because BuildMainScene reads the modules and trap groups
        // they leave in static fields.
        BuildAssets();
        UnityEngine.SceneManagement.SceneManager.AddScene("Test", BuildMainScene);
        UnityEngine.SceneManagement.SceneManager.AddScene("MainMenu", () => { });
        UnityEngine.SceneManagement.SceneManager.AddScene("Empty", () => { });
        Engine.Boot("Test");
    }

    public static void Step(int frames)
    {
        // Stops early once the game quits, so a long wait after exit steps nothing more.
        for (int i = 0; i < frames && !Engine.HasQuit; i++)
            Engine.Step();
    }

    /// <summary>
    /// "wait N" steps N frames; "jump", "jerk" and "esc" press the button or key for one frame; any
    /// other command touches the shown, interactable button of that name. Returns false when there is
    /// nothing to press.
    /// </summary>
    public static bool Command(string line)
    {
        // Splits on spaces and drops empty words, so "  wait  5" reads as wait 5. A blank line
        // returns false and steps nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return false;
        switch (words[0])
        {
            case "wait":
                // Wait steps exactly its count and skips FramesPerCommand. It needs a whole number
                // after it; without one, indexing or int.Parse throws.
                Step(int.Parse(words[1]));
                return true;
            case "jump":
            case "jerk":
                Input.Press(words[0] == "jump" ? "Jump" : "Jerk");
                break;
            case "esc":
                Input.Press(KeyCode.Escape.ToString());
                break;
            default:
                // With no match, FirstOrDefault gives the default tuple, whose click is null; the
                // next line tests for that.
                var button = s_buttons.FirstOrDefault(b => b.command == words[0] && b.button && b.button.activeInHierarchy && b.button.GetComponent<Button>().interactable);
                if (button.click == null)
                {
                    // Tells a known command whose buttons are all hidden or off apart from a word
                    // that no button has.
                    Console.WriteLine(s_buttons.Any(b => b.command == words[0]) ? "(no " + words[0] + " button to touch)" : "(unknown command)");
                    return false;
                }
                button.click();
                break;
        }
        // The press or click lasts one frame, and these steps give the game time to react before
        // the screen is read.
        Step(FramesPerCommand);
        return true;
    }

    public static string Screen()
    {
        if (Engine.HasQuit)
            return "the game has quit";
        var lines = new List<string> { "frame " + Time.frameCount + ", state " + SingletonGameObject<MainManager>.Instance.GameState + ", time scale " + Time.timeScale };
        // Screens appear in registration order; a nested one appears only while all of its parents
        // are active.
        foreach (var screen in s_screens.Where(s => s.shown()))
            lines.Add("  [" + screen.label + "] " + screen.text?.Invoke());
        Runner runner = UnityEngine.Object.FindObjectOfType<Runner>();
        if (runner)
        {
            Animator animator = runner.GetComponent<Animator>();
            // A runner with no current animator state is reported as standing.
            lines.Add("  runner at " + runner.transform.position + ", " + (animator.CurrentState ?? "standing") + ", speed " + runner.CurMoveSpeed.ToString("F2") + (animator.GetBool("InTutorial") ? ", tutorial mode" : ""));
        }
        TutorialAnimation hint = UnityEngine.Object.FindObjectOfType<TutorialAnimation>();
        string shows = hint ? hint.GetComponent<Animator>().CurrentState : null;
        if (shows != null && shows != "Idle")
            lines.Add("  tutorial hint shows " + shows);
        // Each module is printed with its edges at x ± Width / 2, so a Module at x 5 with width 10
        // reads Module 0..10, followed by its trap group and, for a checkpoint, whether its
        // animator's Triggered flag is set.
        lines.Add("  course: " + string.Join(", ", SingletonGameObject<LevelGenerator>.Instance.GetComponentsInChildren<Module>()
            .Select(m => m.name.Replace("(Clone)", "") + " " + (m.transform.position.x - m.Width / 2) + ".." + (m.transform.position.x + m.Width / 2)
                + (m.CurTrapsGroup ? " with " + m.CurTrapsGroup.name.Replace("(Clone)", "") : "") + (m is CheckPoint && m.GetComponent<Animator>().GetBool("Triggered") ? ", glass triggered" : ""))));
        lines.Add("  effects playing: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<EffectPlayer>().Where(e => e.IsPlaying).Select(e => e.name.Replace("(Clone)", ""))));
        ProfilePrefs.Profile profile = SingletonGameObject<ProfilePrefs.Profile>.Instance;
        lines.Add("  profile: eggs " + profile.Inventory.Eggs + ", chickens owned " + profile.Inventory.BoughtChickensCount + ", selected " + profile.Settings.SelectedChicken
            + ", best " + (int)profile.Statistic.BestScores + ", games " + profile.Statistic.TotalPlayedGames + ", tutorial views " + profile.Settings.TutorialViews);
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// The object is parented with worldPositionStays false, so x and y are local to the parent.
    /// Active is applied last, and the layer is set only on this object, not its children.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0, bool active = true)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every box is 2 deep along z; centerY shifts it vertically, as the module floors do with
    /// -0.5.
    /// </summary>
    private static BoxCollider Box(GameObject go, float width, float height, bool trigger = false, float centerY = 0)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 2);
        box.center = new Vector3(0, centerY, 0);
        box.isTrigger = trigger;
        return box;
    }

    private static GameObject Screen(string label, Transform parent, bool active, Func<string> text = null)
    {
        GameObject go = Make(label, parent, active: active);
        // The screen counts as shown only while its object exists and it and all its parents are
        // active.
        s_screens.Add((label, () => go && go.activeInHierarchy, text));
        return go;
    }

    private static GameObject Touch(string command, Transform parent, Action click, bool active = true)
    {
        GameObject go = Make(command, parent, active: active);
        go.AddComponent<Button>();
        s_buttons.Add((command, go, click));
        return go;
    }

    private static Text Label(Transform parent, string name) => Make(name, parent).AddComponent<Text>();

    /// <summary>Sets a serialized field, as a scene or prefab does; an object[] fills a list or array field.</summary>
    private static T Set<T>(this T target, string field, object value)
    {
        // Walks from the runtime type up through the base classes, because DeclaredOnly finds
        // private fields only on the type that declares them. A name found nowhere leaves t null
        // once BaseType runs out, which ends in a NullReferenceException.
        System.Reflection.FieldInfo info = null;
        for (Type t = target.GetType(); info == null; t = t.BaseType)
            info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
        if (value is object[] items)
        {
            // The element type comes from an array field or from the first generic argument of a
            // List<T> field. Items are copied into a List of that type, then into an array when
            // the field is one, so object[] { collider } becomes a typed one-element collection.
            Type element = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
                list.Add(item);
            if (info.FieldType.IsArray)
            {
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                value = array;
            }
            else
                value = list;
        }
        info.SetValue(target, value);
        return target;
    }

    /// <summary>A value of a nested [Serializable] class, its fields given as name, value pairs.</summary>
    private static object New(Type owner, string nested, params object[] fields)
    {
        // CreateInstance with nonPublic true also accepts a non-public parameterless constructor.
        object value = Activator.CreateInstance(owner.GetNestedType(nested, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic), true);
        // Fields come as name, value pairs, so fields[i] is a name and fields[i + 1] is its value.
        for (int i = 0; i < fields.Length; i += 2)
            value.Set((string)fields[i], fields[i + 1]);
        return value;
    }
}
