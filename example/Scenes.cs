/*
 * Builds in code the layers, prefabs, resources and main scene the game expects, wiring each
 * component's serialized fields by name through World.Set and World.New. BuildProjectSettings and
 * BuildAssets run first and leave prefabs and trap groups in static fields, which BuildMainScene
 * then reads, so it depends on BuildAssets having run. Every UI screen and button is registered
 * through Screen and Touch; that registry is how World.Command finds what to press and how
 * World.Screen finds what to report. Text lambdas capture labels declared as null and filled a few
 * lines later, and they run only when the screen is described.
 */
using System;
using GraphicEffects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the project's settings, prefabs and main scene "Test" held, built in code: the least that lets
/// every part of the game run. Sprites and textures are blank placeholders.
/// </summary>
public static partial class World
{
    /// <summary>
    /// Layer numbers: 2 is Unity's built-in Ignore Raycast layer, and the other three are named in
    /// BuildProjectSettings.
    /// </summary>
    public const int IgnoreRaycast = 2, Chicken = 8, Trap = 9, Tutorial = 10;
    /// <summary>
    /// Every module is this wide. The floor box, the tutorial skip trigger at ModuleWidth / 2 - 0.5
    /// = 4.5 and the course start at -5 all derive from it.
    /// </summary>
    public const float ModuleWidth = 10;

    /// <summary>
    /// Templates set by BuildAssets and read by BuildMainScene and its helpers; they stay null
    /// until BuildAssets runs.
    /// </summary>
    private static Module s_module, s_checkPoint, s_tutorialModule, s_tutorialCheckPoint;
    private static TrapsGroup s_low, s_medium, s_high, s_checkPointEggs, s_tutorialJump, s_tutorialJerk, s_tutorialEggs;
    private static Sprite s_cage, s_switchOn, s_switchOff, s_loadingBackground;

    /// <summary>Layers and the layer collision matrix; camera triggers and glass (Ignore Raycast) meet only the modules, eggs and runner.</summary>
    private static void BuildProjectSettings()
    {
        LayerMask.SetLayerName(Chicken, "Chicken");
        LayerMask.SetLayerName(Trap, "Trap");
        LayerMask.SetLayerName(Tutorial, "Tutorial");
        Physics.IgnoreLayerCollision(IgnoreRaycast, IgnoreRaycast);
        Physics.IgnoreLayerCollision(IgnoreRaycast, Trap);
        Physics.IgnoreLayerCollision(IgnoreRaycast, Tutorial);
        // Raycasts and other physics queries then skip trigger boxes such as eggs, glass and
        // tutorial triggers, and hit only solid boxes like floors and saw blades.
        Physics.queriesHitTriggers = false;
    }

    /// <summary>Prefabs and Resources; made before any scene is loaded, they are assets.</summary>
    private static void BuildAssets()
    {
        var effects = new EffectsProperties();
        // Once MaxCount instances of an effect already play, EffectManager skips a Low one such as
        // Feathers and restarts the oldest instance of a High one.
        effects.Add(new EffectProperty("Feathers", GamePlace.Game, 2, PriorityType.Low));
        effects.Add(new EffectProperty("Landing", GamePlace.Game, 3, PriorityType.High));
        effects.Add(new EffectProperty("EggSplash", GamePlace.Game, 3, PriorityType.High));
        Resources.Register("EffectsProperties", effects);
        foreach (string effect in new[] { "Feathers", "Landing", "EggSplash" })
        {
            GameObject go = Make(effect, active: false);
            ParticleSystem particles = go.AddComponent<ParticleSystem>();
            // Only Feathers loops; Landing and EggSplash run once for their half-second duration.
            particles.loop = effect == "Feathers";
            particles.duration = 0.5f;
            go.AddComponent<ParticlePlayer>();
            Resources.Register("Effects/" + effect, go);
        }

        GameObject saw = Make("Saw");
        // The blade sits 0.4 above the saw's origin on the Trap layer with a solid 0.8 box. Its
        // CollisionDetecter becomes the single entry of TrapSaw's m_childCollisions, which Set
        // turns into a typed list or array.
        GameObject blade = Make("Blade", saw.transform, 0, 0.4f, Trap);
        Box(blade, 0.8f, 0.8f);
        saw.AddComponent<TrapSaw>().Set("m_childCollisions", new object[] { blade.AddComponent<CollisionDetecter>() });
        Resources.Register("Traps/Saw", saw);

        // The egg pickup is a 0.5 trigger box tagged Egg, raised 0.5 like the runner.
        GameObject egg = Make("Egg", null, 0, 0.5f);
        egg.tag = "Egg";
        Box(egg, 0.5f, 0.5f, true);
        egg.AddComponent<Egg>();
        Resources.Register("Eggs/Egg", egg);

        foreach (string chicken in new[] { "Chicken", "Hen", "Rooster" })
        {
            // These are the paths ChickenData gives each shop entry, so the names here must match
            // the three ChickenData calls.
            Resources.Register("Chickens/Sprites/" + chicken, new Sprite { name = chicken });
            Resources.Register("Chickens/Textures/" + chicken, new Texture { name = chicken });
        }
        s_cage = new Sprite { name = "Cage" };
        s_switchOn = new Sprite { name = "On" };
        s_switchOff = new Sprite { name = "Off" };
        s_loadingBackground = new Sprite { name = "LoadingBackground" };

        // Offsets are x positions inside a group's root. Low puts one saw at 1 and eggs at -3 and
        // -2; the tutorial groups add Jump or Jerk triggers at -0.4 and 1.
        s_low = Group("Low", new[] { 1f }, new[] { -3f, -2f });
        s_medium = Group("Medium", new[] { -2f, 2f }, new[] { 0f });
        s_high = Group("High", new[] { -3f, 0f, 3f }, new float[0]);
        s_checkPointEggs = Group("CheckPointEggs", new float[0], new[] { 3f, 3.5f, 4f });
        s_tutorialJump = Group("TutorialJump", new[] { 1f }, new float[0], (-0.4f, "Jump"));
        s_tutorialJerk = Group("TutorialJerk", new[] { 1f, 1.8f, 2.6f }, new float[0], (-0.4f, "Jump"), (1f, "Jerk"));
        s_tutorialEggs = Group("TutorialEggs", new float[0], new[] { -1f, 0f, 1f });

        s_module = BuildModule<Module>("Module", false);
        s_checkPoint = BuildModule<CheckPoint>("CheckPoint", false);
        s_tutorialModule = BuildModule<Module>("TutorialModule", true);
        s_tutorialCheckPoint = BuildModule<CheckPoint>("TutorialCheckPoint", true);
    }

    /// <summary>Saws and eggs at their tags by Resources path, and tutorial action triggers.</summary>
    private static TrapsGroup Group(string name, float[] saws, float[] eggs, params (float x, string action)[] actions)
    {
        GameObject go = Make(name);
        TrapsGroup group = go.AddComponent<TrapsGroup>();
        // Each saw or egg x becomes a tag child at that offset. A nested TrapWithTag or EggWithTag
        // value pairs it with the Resources path to spawn there, and an empty offsets array gives
        // an empty list.
        group.Set("m_traps", Array.ConvertAll(saws, x => New(typeof(TrapsGroup), "TrapWithTag", "m_trapTag", Make("SawTag", go.transform, x).transform, "m_trapPath", "Traps/Saw")))
            .Set("m_eggs", Array.ConvertAll(eggs, x => New(typeof(TrapsGroup), "EggWithTag", "m_eggTag", Make("EggTag", go.transform, x).transform, "m_eggPath", "Eggs/Egg")));
        foreach (var action in actions)
        {
            // A tutorial trigger stands at y 1 with a 0.2×2 trigger box, so it covers heights 0 to
            // 2 above the group origin.
            GameObject trigger = Make("Tutorial" + action.action, go.transform, action.x, 1, Tutorial);
            Box(trigger, 0.2f, 2, true);
            // The action string must name a member of TutorialAction's non-public nested Action
            // enum, else Enum.Parse throws; only "Jump" and "Jerk" are passed here.
            trigger.AddComponent<TutorialAction>().Set("m_tutorailAction", Enum.Parse(typeof(TutorialAction).GetNestedType("Action", System.Reflection.BindingFlags.NonPublic), action.action));
        }
        return group;
    }

    /// <summary>A floor module with its line; a checkpoint has an animator and a glass trigger; a tutorial module counts trap-free passes.</summary>
    private static Module BuildModule<T>(string name, bool tutorial) where T : Module
    {
        GameObject go = Make(name);
        // A 10×1 solid box centred 0.5 below the origin puts the top of the floor at the module's
        // own y, where the runner's feet rest.
        Box(go, ModuleWidth, 1, false, -0.5f);
        MeshRenderer line = Make("Line", go.transform).AddComponent<MeshRenderer>();
        T module = go.AddComponent<T>();
        module.Set("m_width", ModuleWidth).Set("m_line", line);
        // Only CheckPoint modules get glass. The glass is a 0.2×4 trigger at x 2 on layer 2, and
        // its TriggerDetecter is handed to the checkpoint as m_runnerTagForGlass.
        if (module is CheckPoint checkPoint)
        {
            GameObject glass = Make("Glass", go.transform, 2, 0, IgnoreRaycast);
            Box(glass, 0.2f, 4, true);
            checkPoint.Set("m_animator", go.AddComponent<Animator>()).Set("m_runnerTagForGlass", glass.AddComponent<TriggerDetecter>());
        }
        if (tutorial)
        {
            // The skip trigger sits at x 4.5, half a unit before the module's right edge at 5, on
            // the Tutorial layer.
            GameObject skip = Make("TutorialSkip", go.transform, ModuleWidth / 2 - 0.5f, 0, Tutorial);
            Box(skip, 0.2f, 4, true);
            skip.AddComponent<TutorialSkip>().Set("m_module", module);
        }
        return module;
    }

    private static ZoneWithDifficulty Zone(ZoneType type, Module checkPoint, Module module, Color line)
    {
        // Each zone offers one checkpoint prefab and one module prefab, shares the checkpoint egg
        // group and carries its own line color.
        return new ZoneWithDifficulty(type, 4).Set("m_checkPoints", new object[] { checkPoint }).Set("m_modules", new object[] { module })
            .Set("m_checkPointEggs", s_checkPointEggs).Set("m_lineColor", line);
    }

    /// <summary>
    /// Pairs a difficulty with a one-group list inside LevelGenerator's nested TrapsDifficulties
    /// value.
    /// </summary>
    private static object Difficulty(ZoneWithDifficulty.ZoneDifficulty difficulty, TrapsGroup group) =>
        New(typeof(LevelGenerator), "TrapsDifficulties", "m_difficulty", difficulty, "m_trapGroups", new object[] { group });

    /// <summary>The main scene: MainManager with its camera, triggers and UI, the level generator, the runner, the tutorial hint and the loading screen.</summary>
    private static void BuildMainScene()
    {
        MainManager manager = Make("MainManager").AddComponent<MainManager>();

        GameObject camera = Make("Camera", manager.transform);
        // The camera sits 3 up and 10 back from the manager. Its kinematic body is not moved by
        // physics, and its child triggers move with it.
        camera.transform.localPosition = new Vector3(0, 3, -10);
        camera.AddComponent<Rigidbody>().isKinematic = true;
        // The enter trigger runs 25 ahead of the camera and the exit trigger 15 behind it.
        TriggerDetecter enter = CameraTrigger("EnterTrigger", camera.transform, 25);
        TriggerDetecter exit = CameraTrigger("ExitTrigger", camera.transform, -15);

        Transform canvas = Make("Canvas", manager.transform).transform;
        GameObject tutorialStart = Screen("TutorialStart", canvas, true, () => "touch to play");
        Touch("play", tutorialStart.transform, manager.ContinueTutorial);
        GameObject cancelTutorial = Screen("CancelTutorial", canvas, false);
        Touch("restart", cancelTutorial.transform, manager.RestartLevel);
        // The skip button is made as a Screen rather than a Touch, so its Button is added here and
        // its command registered by hand. Skip restarts the level just as restart does.
        GameObject tutorialButton = Screen("TutorialButton", cancelTutorial.transform, false, () => "touch skip to play");
        s_buttons.Add(("skip", tutorialButton, manager.RestartLevel));
        tutorialButton.AddComponent<Button>();

        // These locals are null when the text lambda is made and are filled by Label right after.
        // The lambda reads them only when World.Screen describes the screen, by which time they
        // are set.
        Text score = null, eggs = null, price = null;
        GameObject scores = Screen("Scores", canvas, false, () => "score " + score.text + ", eggs " + eggs.text);
        ScoresPanel scoresPanel = scores.AddComponent<ScoresPanel>();
        score = Label(scores.transform, "Score");
        eggs = Label(scores.transform, "Eggs");
        GameObject pauseButton = Touch("pause", scores.transform, () => manager.PauseGame(true));
        GameObject pause = Screen("Pause", scores.transform, false);
        GameObject continueButton = Touch("continue", pause.transform, () => manager.PauseGame(false));
        Touch("restart", pause.transform, manager.RestartLevel);
        Touch("menu", pause.transform, manager.LoadMainMenu);
        Button forEggs = null, forVideo = null;
        // Revive is nested in Pause, so it is described only while both are active. A button
        // marked off is not interactable, and Command will not press it.
        GameObject revive = Screen("Revive", pause.transform, false, () =>
            "for " + price.text + " eggs" + (forEggs.interactable ? "" : " (off)") + ", for a video" + (forVideo.interactable ? "" : " (off)"));
        forEggs = Touch("revive-eggs", revive.transform, () => scoresPanel.BuyForEgg(200)).GetComponent<Button>();
        price = Label(forEggs.transform, "Price");
        forVideo = Touch("revive-video", revive.transform, scoresPanel.WatchVideo).GetComponent<Button>();
        // Wires the panel's fields to the widgets made above. Set searches base classes for each
        // name, so a misspelt name fails here, while the scene is built.
        scoresPanel.Set("m_runnerLength", score).Set("m_curEggs", eggs).Set("m_pauseScreen", pause).Set("m_pauseButton", pauseButton)
            .Set("m_pauseContinueButton", continueButton).Set("m_resurectionButtons", revive).Set("m_resurectForEggs", forEggs)
            .Set("m_resurectForVideo", forVideo).Set("m_resurectForEggsText", price);

        Text result = null, best = null, resultEggs = null;
        GameObject resultScreen = Screen("Result", canvas, false, () => "score " + result.text + ", best " + best.text + ", eggs " + resultEggs.text);
        StartScreen startScreen = resultScreen.AddComponent<StartScreen>();
        result = Label(resultScreen.transform, "Score");
        best = Label(resultScreen.transform, "Best");
        resultEggs = Label(resultScreen.transform, "Eggs");
        startScreen.Set("m_scores", result).Set("m_bestScores", best).Set("m_eggs", resultEggs);
        // The shop is built under the result screen, so it is shown only together with it.
        manager.m_chickenPanel = BuildChickenPanel(resultScreen.transform, manager);

        manager.m_exitScreen = Screen("Exit", canvas, false, () => "exit the game?");
        Touch("exit", manager.m_exitScreen.transform, manager.ExitGame);

        Image music = null, sound = null;
        // Music and sound report the name of their current sprite, On or Off.
        Transform menu = Screen("Menu", canvas, true, () => "music " + music.sprite?.name + ", sound " + sound.sprite?.name).transform;
        music = Switch<MusicSwitcher>("music", menu);
        sound = Switch<SoundSwitcher>("sound", menu);
        Touch("leaders", menu, manager.ShowLeaderboards);
        Touch("share", menu, manager.Sharing);
        Touch("store", menu, manager.OpenAppstorePage);

        manager.m_tutorialButton = tutorialButton;
        manager.Set("m_tutorialStartScreen", tutorialStart).Set("m_resultScreen", startScreen).Set("m_scoresPanel", scoresPanel)
            .Set("m_runnerLoockCam", camera.AddComponent<RunnerLoockCam>()).Set("m_enterTrigger", enter).Set("m_exitTrigger", exit)
            .Set("m_cancelTutorial", cancelTutorial);

        // The course starts at -ModuleWidth / 2 = -5, the left edge of a module centred on x 0,
        // where the runner stands.
        Make("LevelGenerator").AddComponent<LevelGenerator>().Set("m_startPosX", -ModuleWidth / 2).Set("m_endPosXonStart", 30f)
            .Set("m_zones", new object[] { Zone(ZoneType.Laboratory, s_checkPoint, s_module, new Color(0.42f, 0.53f, 0.77f)), Zone(ZoneType.None, s_checkPoint, s_module, new Color(0.8f, 0.4f, 0.2f)) })
            .Set("m_tutorialZones", new object[] { Zone(ZoneType.None, s_tutorialCheckPoint, s_tutorialModule, new Color(0.5f, 0.8f, 0.5f)) })
            .Set("m_tutorialTrapGroupModules", new object[] { s_tutorialJump, s_tutorialJerk, s_tutorialEggs })
            .Set("m_trapGroupModules", new object[] { Difficulty(ZoneWithDifficulty.ZoneDifficulty.Low, s_low),
                Difficulty(ZoneWithDifficulty.ZoneDifficulty.Medium, s_medium), Difficulty(ZoneWithDifficulty.ZoneDifficulty.Hight, s_high) });

        BuildRunner();

        GameObject hint = Make("TutorialAnimation");
        Animator hintAnimator = hint.AddComponent<Animator>();
        // The hint states match the tutorial actions; World.Screen reports any state but Idle.
        hintAnimator.AddState("Idle", 1);
        hintAnimator.AddState("Jump", 1);
        hintAnimator.AddState("Jerk", 1);
        hint.AddComponent<TutorialAnimation>();

        Canvas loadingCanvas = null;
        GameObject loading = Make("LoadingScreen");
        // Loading is registered by hand because it counts as shown only while its canvas is
        // enabled too. It has no text, which World.Screen allows. The lambda reads loadingCanvas,
        // which is assigned just below.
        s_screens.Add(("Loading", () => loading && loading.activeInHierarchy && loadingCanvas.enabled, null));
        loadingCanvas = loading.AddComponent<Canvas>();
        loadingCanvas.enabled = false;
        loading.AddComponent<LoadingScreen>().Set("m_canvas", loadingCanvas).Set("m_slider", Make("Slider", loading.transform).AddComponent<Slider>())
            .Set("m_backgroundUI", Make("Background", loading.transform).AddComponent<Image>()).Set("m_defaultBackground", s_loadingBackground);
    }

    private static TriggerDetecter CameraTrigger(string name, Transform camera, float x)
    {
        // The x given to Make is overwritten next. The local (x, -3, 10) cancels the camera's (0,
        // 3, -10), so the 2×20 box stands at height 0 in the runner's plane, x units along from
        // the camera.
        GameObject go = Make(name, camera, x, 0, IgnoreRaycast);
        go.transform.localPosition = new Vector3(x, -3, 10);
        Box(go, 2, 20, true);
        return go.AddComponent<TriggerDetecter>();
    }

    private static Image Switch<T>(string command, Transform parent) where T : BaseSwitcher
    {
        // The click lambda needs the switcher, which is added only after Touch creates the object,
        // so it reads the local at click time.
        T switcher = null;
        GameObject go = Touch(command, parent, () => switcher.SwitchState());
        Image image = go.AddComponent<Image>();
        switcher = go.AddComponent<T>();
        switcher.Set("m_image", image).Set("m_enabledImage", s_switchOn).Set("m_disabledImage", s_switchOff);
        return image;
    }

    /// <summary>The chicken shop on the result screen: three chickens priced 0, 300 and 600 eggs.</summary>
    private static ChickenPanel BuildChickenPanel(Transform parent, MainManager manager)
    {
        Text name = null, number = null, price = null;
        Image image = null;
        GameObject buy = null;
        // The price and the off flag are described only while the buy button is active.
        GameObject shop = Screen("Shop", parent, true, () =>
            name.text + " " + number.text + ", " + image.sprite?.name + (buy.activeSelf ? ", price " + price.text + (buy.GetComponent<Button>().interactable ? "" : " (off)") : ""));
        ChickenPanel panel = shop.AddComponent<ChickenPanel>();
        name = Label(shop.transform, "Name");
        number = Label(shop.transform, "Number");
        image = Make("Image", shop.transform).AddComponent<Image>();
        GameObject play = Touch("play", shop.transform, manager.RestartLevel);
        // The shop's play button is also registered as restart. Restart reaches it only when
        // neither the tutorial restart nor the pause restart, registered earlier, is shown and
        // interactable.
        s_buttons.Add(("restart", play, manager.RestartLevel));
        buy = Touch("buy", shop.transform, panel.Buy);
        price = Label(buy.transform, "Price");
        Touch("left", shop.transform, panel.ToLeft);
        Touch("right", shop.transform, panel.ToRight);
        return panel.Set("m_name", name).Set("m_number", number).Set("m_image", image).Set("m_playButton", play)
            .Set("m_buyButton", buy.GetComponent<Button>()).Set("m_buyPrice", price).Set("m_cage", s_cage)
            .Set("m_chickenSprites", new object[] { ChickenData("Chicken", 0), ChickenData("Hen", 300), ChickenData("Rooster", 600) });
    }

    /// <summary>
    /// These paths must match those registered in BuildAssets for the same chicken name.
    /// </summary>
    private static object ChickenData(string name, int price) => New(typeof(ChickenPanel), "ChickenData", "m_name", name, "m_eggsPrice", price,
        "m_spritePath", "Chickens/Sprites/" + name, "m_texturePath", "Chickens/Textures/" + name);

    /// <summary>
    /// The runner and its animator states: Ground lands it, Jump/Jerk and their doubles follow their
    /// height curves, Falling comes down to the floor, Dead ends after a second, Corpse waits for
    /// Resurect. AlwaysRun runs in every state while alive.
    /// </summary>
    private static void BuildRunner()
    {
        // The root stands at y 0.5, so its 1-high collider spans 0 to 1, and Feet at local -0.5
        // lands on the floor top at y 0.
        GameObject go = Make("Runner", null, 0, 0.5f, Chicken);
        // Freezing z keeps the runner in the plane that the modules and triggers share.
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        Animator animator = go.AddComponent<Animator>();
        GameObject body = Make("Collider", go.transform, 0, 0, Chicken);
        body.tag = "Runner";
        Box(body, 0.8f, 1);
        Transform feet = Make("Feet", go.transform, 0, -0.5f).transform;
        MeshRenderer renderer = Make("Body", go.transform).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material { name = "Chicken" };
        go.AddComponent<Runner>().Set("m_floorDetected", feet).Set("m_renderer", renderer)
            .Set("m_featherEffect", new EffectPlayerUtil.EffectConfig("Feathers") { m_parent = feet })
            .Set("m_groundedEffect", new EffectPlayerUtil.EffectConfig("Landing") { m_parent = feet });

        // One AlwaysRun instance is shared by every living state; Dead and Corpse do not get it.
        var run = new AlwaysRun();
        animator.AddState("Ground", 1, new GroundedDetect(), run);
        // Each curve goes from 0 at time 0 to the height at the given time: jumps reach 2.5 after
        // 0.5, jerks reach 0.5 after 0.4, and Falling reaches -10 after 1.
        animator.AddState("Jump", 1, Curve(new Jump(), 0.5f, 2.5f), run);
        // The double states reuse the same class with a different parameter name, InDoubleJump or
        // InDoubleJerk.
        animator.AddState("DoubleJump", 1, Curve(new Jump(), 0.5f, 2.5f).Set("m_jumpStateName", "InDoubleJump"), run);
        animator.AddState("Jerk", 1, Curve(new Jerk(), 0.4f, 0.5f), run);
        animator.AddState("DoubleJerk", 1, Curve(new Jerk(), 0.4f, 0.5f).Set("m_JerkStateName", "InDoubleJerk"), run);
        animator.AddState("Falling", 1, Curve(new Falling(), 1, -10), run);
        animator.AddState("Dead", 1, new Dead());
        animator.AddState("Corpse", 1);
        // The first argument lists source states separated by spaces; every living state goes to
        // Dead on IsDead.
        animator.AddTransition("Ground Jump DoubleJump Jerk DoubleJerk Falling", "Dead", "IsDead");
        animator.AddTransition("Dead", "Corpse", null);
        animator.AddTransition("Corpse", "Ground", "Resurect");
        // Jump starts only from Ground, and Grounded leads back only from Falling, so a jump lands
        // through Falling: Ground, then Jump on InJump, DoubleJump on InDoubleJump, Falling on
        // Falling, and Ground on Grounded.
        animator.AddTransition("Ground", "Jump", "InJump");
        animator.AddTransition("Jump Jerk DoubleJerk Falling", "DoubleJump", "InDoubleJump");
        animator.AddTransition("Jump DoubleJump Falling", "Jerk", "InJerk");
        animator.AddTransition("Jump DoubleJump Jerk Falling", "DoubleJerk", "InDoubleJerk");
        animator.AddTransition("Jump DoubleJump Jerk DoubleJerk", "Falling", "Falling");
        animator.AddTransition("Falling", "Ground", "Grounded");
    }

    /// <summary>
    /// Builds a two-key curve from (0, 0) to (time, height) and stores it in the state's
    /// m_heightCurve.
    /// </summary>
    private static T Curve<T>(T state, float time, float height) where T : HeightCurve =>
        state.Set("m_heightCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(time, height)));
}
