// The host's part: builds the demo scene the way a scene file would, then runs its frames and reads
// standard input ("press <key>", "wait <seconds>", or a console command).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>A one-shot global event of the demo scene: GlobalEvents drops it after it runs.</summary>
public class SingleGlobalEvent : EventGlobalComponent, IEventSingle
{
    /// <summary>
    /// The 2 goes to the EventGlobalComponent constructor; BuildEvents sets no eventID on this
    /// component, while it gives eventID 1 to the plain EventGlobalComponent, and this one's
    /// listener logs itself as event 2.
    /// </summary>
    public SingleGlobalEvent() : base(2) { }
}

/// <summary>
/// Builds the demo's objects in code in the order a scene file would hold them, and drives the
/// frame loop from standard input until input ends or the application quits.
/// </summary>
public static class DemoScene
{
    /// <summary>
    /// Each frame advances the clock by 1/60 s, and "wait" turns seconds into frames at this rate,
    /// so "wait 0.5" runs 30 frames.
    /// </summary>
    public const int FramesPerSecond = 60;

    public static void Main(string[] args)
    {
        // The first argument, or "Data" under the working directory when none is given, is made
        // absolute; CreateDirectory does nothing when the folder already exists.
        string dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "Data");
        Directory.CreateDirectory(dataPath);
        Start(dataPath);
        int printed = 0;
        var labels = new List<string>();
        // Runs up to count frames and stops early once the host has quit, then echoes what those
        // frames produced, so each input line's output follows that line.
        void Frames(int count)
        {
            for (int i = 0; i < count && !StandIn.hasQuit; i++)
                StandIn.RunFrame(1f / FramesPerSecond);
            // printed holds Logger.logStack from the previous call, so only log lines past that
            // count are printed, and Logger.enterVal entries are never echoed.
            foreach (var line in Logger.getLogs.Skip(printed).Where(l => l != Logger.enterVal))
                System.Console.WriteLine(line);
            printed = Logger.logStack;
            // GUI labels new in the last frame that are not log lines, such as the console's help list.
            var drawn = StandIn.gui.Where(g => g.kind == "Label" && !Logger.getLogs.Contains(g.text)).Select(g => g.text).ToList();
            // Except drops labels that were already drawn at the previous call, so a label that
            // stays on screen is printed once; if it vanishes and comes back it is printed again.
            foreach (var label in drawn.Except(labels))
                System.Console.WriteLine(label);
            labels = drawn;
        }
        // Two frames run before any input is read, so the freshly loaded scene updates and its
        // startup logs print first.
        Frames(2);
        string input;
        // The loop ends when standard input closes (ReadLine gives null) or a frame has made the
        // host quit.
        while (!StandIn.hasQuit && (input = System.Console.ReadLine()) != null)
        {
            // "press x" holds the key for one frame and releases it on the next, so code that
            // checks for a press or a release in a single frame sees each one.
            if (input.StartsWith("press "))
            {
                StandIn.Press(input.Substring(6).Trim());
                Frames(1);
                StandIn.Release(input.Substring(6).Trim());
                Frames(1);
            }
            else if (input.StartsWith("wait "))
            {
                // For example "wait 1.25" gives 1.25 × 60 = 75 frames and "wait 0.01" gives 0.6,
                // rounded up to 1 frame; the invariant culture makes "." the decimal sign in every
                // locale, and text that is not a number makes float.Parse throw.
                Frames((int)Math.Ceiling(float.Parse(input.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * FramesPerSecond));
            }
            else
            {
                // Any other line is typed as text and confirmed with Enter, using three frames:
                // typing, Enter held and Enter released, so console commands reach the input field
                // before the key that submits them.
                StandIn.Type(input);
                Frames(1);
                StandIn.Press("enter");
                Frames(1);
                StandIn.Release("enter");
                Frames(1);
            }
        }
        // Frames(0) runs no frames but still prints the logs and labels left by quitting.
        StandIn.Quit();
        Frames(0);
    }

    /// <summary>
    /// Sets up the display and data folder, registers the build list and loads the first scene, with
    /// any extra objects built into it.
    /// </summary>
    public static void Start(string dataPath, Action extras = null)
    {
        // The scene is cleared first, so Start can be called again and begins from an empty scene.
        StandIn.ClearScene();
        StandIn.SetDataPath(dataPath);
        StandIn.SetDisplay(Mode(1024, 768, 60), Mode(1280, 720, 30), Mode(1280, 720, 60), Mode(1920, 1080, 60));
        // Scene 0 is "Demo". extras runs after BuildDemo, so any extra objects can find the demo's
        // objects already built.
        StandIn.AddScene("Demo", () =>
        {
            BuildDemo();
            extras?.Invoke();
        });
        StandIn.AddScene("Level1", BuildLevel);
        // The mouse starts at the middle of the screen; with a 1024-wide screen, integer division
        // puts it at x = 512.
        StandIn.MoveMouse(new Vector2(Screen.width / 2, Screen.height / 2));
        StandIn.LoadScene(0);
    }

    static Resolution Mode(int width, int height, int refreshRate) => new Resolution { width = width, height = height, refreshRate = refreshRate };

    public static void BuildDemo()
    {
        // The controller is built first. BuildCameras runs before BuildPlayer because the player
        // is wired to the cameras that list returns.
        BuildGameController();
        BuildPlayer(BuildCameras());
        BuildGameplay();
        BuildEvents();
    }

    public static void BuildLevel()
    {
        // Level1 builds only cameras, a player and a floor; it creates no GameController of its
        // own.
        BuildPlayer(BuildCameras());
        new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
    }

    /// <summary>
    /// With worldPositionStays false, the new object's local position, rotation and scale are kept
    /// as created and become relative to parent; passing RectTransform among components makes it
    /// the object's transform.
    /// </summary>
    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Mono clips at 44100 Hz; for example 0.2 s gives 8820 samples, and the cast drops any
    /// fraction of a sample.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static void BuildGameController()
    {
        // Tagged so code can find the controller with FindGameObjectWithTag("GameController").
        var controller = new GameObject("GameController") { tag = "GameController" };
        controller.AddComponent<ApplicationSettings>();
        var audio = controller.AddComponent<AudioManager>();
        controller.AddComponent<GlobalEvents>();
        controller.AddComponent<ScenesManager>();
        controller.AddComponent<UIViewManager>();
        controller.AddComponent<Console>();
        controller.AddComponent<OldInputManager>().DefaultAxes = Axes();
        controller.AddComponent<TestManager>();

        var sounds = ScriptableObject.CreateInstance<AudioSoundCollection>();
        // Group paths follow parent/child form under "Master". The exposed parameters include
        // ambVol and uiVol even though no group is named for them.
        sounds.BaseAudioMixer = StandIn.CreateAudioMixer("Mixer", new[] { "Master", "Master/Music", "Master/SFX" },
            new[] { "masterVol", "musicVol", "sfxVol", "ambVol", "uiVol" });
        var steps = ScriptableObject.CreateInstance<AudioSoundVariation>();
        // countOfVariations is 3, matching the three clips assigned below.
        steps.countOfVariations = 3;
        steps.varOne = Clip("step1", 0.2f);
        steps.varTwo = Clip("step2", 0.3f);
        steps.varThree = Clip("step3", 0.4f);
        // Theme keeps the AudioSound defaults for audioType and mixingGroup and only loops; Click
        // and Step are set to the SFX group.
        sounds.AudioSounds.Add(new AudioSound { name = "Theme", clip = Clip("theme", 4f), loop = true });
        sounds.AudioSounds.Add(new AudioSound { name = "Click", clip = Clip("click", 0.5f), audioType = AudioType.Sound, mixingGroup = MixingGroup.SFXGroup });
        // Step has no clip of its own; with useVariation set it takes its sound from the
        // three-clip variation built above, played in 3D with the custom rolloff mode.
        sounds.AudioSounds.Add(new AudioSound { name = "Step", audioSoundVariation = steps, useVariation = true, audioType = AudioType.Sound, mixingGroup = MixingGroup.SFXGroup, use3D = true, rolloffMode = AudioRolloffMode.Custom });
        audio.AudioSoundCollection = sounds;

        // The canvas and all console and load-bar UI hang under the controller, so they move and
        // are kept together with it.
        var canvas = Child("Canvas", controller.transform, typeof(RectTransform));
        var consoleUI = Child("ConsoleUI", canvas.transform).AddComponent<ConsoleUI>();
        var panel = Child("ConsolePanel", consoleUI.transform, typeof(RectTransform));
        // The panel is the object the console view shows and hides; the help list, command info
        // and input field are all built under it.
        consoleUI.TargetUIGameObjcet = panel;
        consoleUI.alwaysCloseIfSetActive = new UIView[0];
        consoleUI.helpGameObject = Child("Help", panel.transform, typeof(RectTransform));
        consoleUI.helpUItext = consoleUI.helpGameObject.transform;
        consoleUI.commandInfoGameObject = Child("CommandInfo", panel.transform, typeof(RectTransform));
        // The command-info area is given a 600 × 440 size; the other RectTransforms keep their
        // default size.
        consoleUI.commandInfoGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 440);
        consoleUI.commandUItext = consoleUI.commandInfoGameObject.transform;
        consoleUI.inputField = Child("InputField", panel.transform, typeof(RectTransform)).AddComponent<InputField>();
        // The text prototype lies outside the panel and is switched off at once, so it is never
        // shown itself.
        consoleUI.textPrototype = Child("TextPrototype", canvas.transform, typeof(RectTransform), typeof(TextMeshProUGUI));
        consoleUI.textPrototype.SetActive(false);
        // The panel is hidden only after all its children exist, so the console starts closed with
        // its UI complete.
        panel.SetActive(false);

        var loadBar = Child("LoadBarUI", canvas.transform).AddComponent<LoadBarUI>();
        loadBar.TargetUIGameObjcet = Child("LoadBarPanel", loadBar.transform, typeof(RectTransform));
        // The load bar lists the console as a view to close whenever it opens, while the console
        // lists none.
        loadBar.alwaysCloseIfSetActive = new UIView[] { consoleUI };
        loadBar.loadProgresBar = Child("Slider", loadBar.TargetUIGameObjcet.transform, typeof(RectTransform)).AddComponent<Slider>();
        loadBar.TargetUIGameObjcet.SetActive(false);
    }

    /// <summary>
    /// Horizontal reads D/A with the arrow keys as alternates; Jump is Space; Fire is Left Control
    /// or the left mouse button.
    /// </summary>
    static OldInputAxes Axes()
    {
        var axes = ScriptableObject.CreateInstance<OldInputAxes>();
        axes.axes.Add(new OldInputAxe { name = "Horizontal", positiveKey = KeyCode.D, negativeKey = KeyCode.A, altPositiveKey = KeyCode.RightArrow, altNegativeKey = KeyCode.LeftArrow });
        axes.axes.Add(new OldInputAxe { name = "Jump", axeType = AxeType.Button, positiveKey = KeyCode.Space });
        axes.axes.Add(new OldInputAxe { name = "Fire", axeType = AxeType.Button, positiveKey = KeyCode.LeftControl, altPositiveKey = KeyCode.Mouse0 });
        return axes;
    }

    /// <summary>
    /// Registers six camera cores with the main camera's CameraManager; because each ID is taken
    /// before the core is added, IDs equal list indexes: Default 0, 2D 1, TopDown 2, FirstPerson 3,
    /// ThirdPerson 4, Cinematic 5.
    /// </summary>
    public static List<CameraCore> BuildCameras()
    {
        var main = new GameObject("Main Camera") { tag = "MainCamera" };
        main.AddComponent<Camera>();
        var manager = main.AddComponent<CameraManager>();
        manager.defautTargetTransform = new GameObject("CameraTarget").transform;

        T Core<T>(string name) where T : CameraCore
        {
            var core = new GameObject(name).AddComponent<T>();
            core.CameraID = manager.cameraCores.Count;
            core.cameraBrainSettings = new CameraBrainSettings
            {
                updateMethod = CinemachineBrain.UpdateMethod.LateUpdate,
                blendDefiniton = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 0.5f)
            };
            manager.cameraCores.Add(core);
            return core;
        }

        Core<DefautCamera>("CM Default").transform.position = new Vector3(0, 5, -10);
        var camera2D = Core<Camera2D>("CM 2D");
        camera2D.cam.AddCinemachineComponent<CinemachineFramingTransposer>();
        camera2D.useCameraMove = camera2D.useAxisX = camera2D.useAxisY = camera2D.usePanCameraMove = camera2D.usePanLimit = true;
        camera2D.panLimit = new PanLimit(10, -10, 10, -10);
        var topDown = Core<CameraTopDown>("CM TopDown");
        topDown.cam.AddCinemachineComponent<CinemachineFramingTransposer>();
        // The top-down camera is pitched 60 degrees with no yaw.
        topDown.cameraRotation = new Vector2(60, 0);
        topDown.useCameraMove = topDown.useAxisX = topDown.useAxisY = topDown.usePanLimit = true;
        topDown.panLimit = new PanLimit(20, -20, 20, -20);
        var firstPerson = Core<CameraFirstPerson>("CM FirstPerson");
        firstPerson.cam.AddCinemachineComponent<CinemachinePOV>();
        firstPerson.useFpsLookAround = true;
        firstPerson.lookAroundValue = 45;
        var thirdPerson = Core<CameraThirdPerson>("CM ThirdPerson");
        thirdPerson.cam.AddCinemachineComponent<CinemachinePOV>();
        // The third-person camera stands 6 units from its target.
        thirdPerson.cam.AddCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance = 6;
        thirdPerson.centerOrigin = true;
        var cinematic = Core<CameraCinematic>("CM Cinematic");
        // Two cinematic shots, one at (8, 3, 0) and one at (0, 3, 8), both later pointed at the
        // player by BuildPlayer.
        foreach (var (name, position) in new[] { ("Shot A", new Vector3(8, 3, 0)), ("Shot B", new Vector3(0, 3, 8)) })
        {
            var shot = new GameObject(name).AddComponent<CameraCinematicData>();
            shot.transform.position = position;
            shot.lookAt = true;
            shot.timeToNextCamera = 3;
            shot.minCameraDistance = 2;
            shot.maxCameraDistance = 30;
            shot.aroundLookSpeed = 20;
            // 1 << 9 sets only bit 9 (value 512), so the mask holds layer 9 alone.
            shot.detectMask = 1 << 9;
            cinematic.cinematicCamerasData.Add(shot);
        }
        // The manager's own list is returned, not a copy, so BuildPlayer wires exactly the cores
        // the manager switches between.
        return manager.cameraCores;
    }

    public static void BuildPlayer(List<CameraCore> cameras)
    {
        var go = new GameObject("Player") { tag = "Player" };
        var playerInput = go.AddComponent<PlayerInput>();
        // The input actions are read from Controls.inputactions beside the executable
        // (AppContext.BaseDirectory), not from the data folder; File.ReadAllText throws if the
        // file is missing.
        playerInput.actions = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));
        playerInput.defaultActionMap = "Player";
        var player = go.AddComponent<PlayerTest>();
        var model = Child("Model", go.transform).transform;
        // The model sits 1 unit above the player's origin; the first-person camera uses it as its
        // origin below.
        model.localPosition = new Vector3(0, 1, 0);

        var visuals = go.AddComponent<UIDeviceVisualsBehaviour>();
        visuals.deviceDisplayIcon = Child("DeviceIcon", go.transform, typeof(RectTransform)).AddComponent<Image>();
        // One icon per control scheme name, "Keyboard&Mouse" and "Gamepad", each on its own blank
        // 32 × 32 sprite.
        visuals.customInputContextIcons = new[] { Icon("Keyboard&Mouse"), Icon("Gamepad") };
        player.useUIDeviceVisualsBehaviour = true;
        player.playerVisualsBehaviour = visuals;

        // First() throws when the list holds no camera of that type; the list from BuildCameras
        // always holds one of each.
        var camera2D = cameras.OfType<Camera2D>().First();
        var topDown = cameras.OfType<CameraTopDown>().First();
        var firstPerson = cameras.OfType<CameraFirstPerson>().First();
        var thirdPerson = cameras.OfType<CameraThirdPerson>().First();
        // The chained assignment makes the player the target of both the 2D and the top-down
        // camera.
        camera2D.targetTransform = topDown.targetTransform = go.transform;
        firstPerson.modelOrigin = model;
        thirdPerson.originPlayerTransform = go.transform;
        foreach (var shot in cameras.OfType<CameraCinematic>().First().cinematicCamerasData)
            shot.lookAtCineamticTransform = go.transform;

        var rebind = go.AddComponent<RebindTest>();
        rebind.focusedPlayerInput = playerInput;
        rebind.updateMethodType = UpdateMethodTypeSimple.Start;

        // Keys take the form map/action and are matched against each action's actionName; one Move
        // action drives both the 2D and the top-down camera.
        var handlers = new Dictionary<string, Action<InputAction.CallbackContext>>
        {
            ["Player/Move"] = c => { camera2D.OnMoveCamera(c); topDown.CameraMove(c); },
            ["Player/LookAround"] = firstPerson.OnLookAround,
            ["Player/ToggleConsole"] = player.OnToogleConsole,
            ["Player/ReturnConsole"] = player.OnReturnConsole,
            ["Player/LastCommand"] = player.OnLastCommand,
            ["Player/Pause"] = player.OnTogglePause,
            ["Player/NextCamera"] = player.OnNextCamera,
            ["Player/BeforeCamera"] = player.OnBeforeCamera,
            ["UI/Pause"] = player.OnTogglePause,
            ["UI/ToggleConsole"] = player.OnToogleConsole,
            ["Test/TEST"] = rebind.TestPing,
        };
        var events = new List<PlayerInput.ActionEvent>();
        foreach (var action in playerInput.actions)
        {
            var actionEvent = new PlayerInput.ActionEvent(action);
            // actionEvent is declared inside the loop, so each listener captures its own event;
            // the dictionary lookup happens only when the action fires, so an action missing from
            // handlers throws KeyNotFoundException then, not while building.
            actionEvent.AddListener(c => handlers[actionEvent.actionName](c));
            events.Add(actionEvent);
        }
        playerInput.actionEvents = events.ToArray();
        // The PlayerInput argument of these events is discarded; the player's handlers take none.
        playerInput.deviceLostEvent.AddListener(_ => player.OnDeviceLostEvent());
        playerInput.deviceRegainedEvent.AddListener(_ => player.OnDeviceRegained());
        playerInput.controlsChangedEvent.AddListener(_ => player.OnControlsChanged());
    }

    static CustomInputContextIcon Icon(string scheme)
    {
        // A blank 32 × 32 texture with its pivot at the centre; only the sprite's name tells the
        // icons apart.
        var sprite = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        sprite.name = scheme + " Icon";
        return new CustomInputContextIcon { customInputContextString = scheme, customInputContextIcon = sprite };
    }

    public static void BuildGameplay()
    {
        var road = new GameObject("Road");
        road.transform.position = new Vector3(0, 0, 100);
        // Since Child keeps local values, the rider starts at the road's world position, (0, 0,
        // 100).
        Child("Rider", road.transform).AddComponent<PlayerControler>();

        var spawner = new GameObject("ModuleSpawner").AddComponent<ModuleSpawner>();
        // The module and tree prefabs are plain scene objects, not assets, so they also exist in
        // the scene themselves.
        spawner.modulePrefab = new GameObject("RoadModule");
        var trees = new GameObject("Forest").AddComponent<SpawnInCircle>();
        trees.Prefab = new GameObject("Tree");
        trees.Radius = 20;
        trees.Amount = 10;
        trees.DoIt = true;

        // The planet's centre is at (0, -100, 0) with radius 10; the walker at (0, -85, 0) stands
        // 15 from the centre, 5 units above the surface.
        var planet = new GameObject("Planet").AddComponent<SphereCollider>();
        planet.transform.position = new Vector3(0, -100, 0);
        planet.radius = 10;
        var walker = new GameObject("Walker").AddComponent<PlayerMoveOnSphere>();
        walker.transform.position = new Vector3(0, -85, 0);
        walker.Sphere = planet;

        // The elevator at x = 30 moves between y = 0 and y = 6 at speed 2, so one full run takes 3
        // s; its trigger box and kinematic rigidbody let it take part in trigger contacts.
        var elevator = new GameObject("Elevator").AddComponent<SimpleElevator>();
        elevator.transform.position = new Vector3(30, 0, 0);
        elevator.minY = 0;
        elevator.maxY = 6;
        elevator.speed = 2;
        elevator.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        elevator.gameObject.AddComponent<Rigidbody>().isKinematic = true;

        new GameObject("Billboard").AddComponent<UIBillboardBehaviour>().transform.position = new Vector3(0, 2, 5);
    }

    public static void BuildEvents()
    {
        var global = new GameObject("GlobalEvent").AddComponent<EventGlobalComponent>();
        // eventID 1 is given explicitly here; the one-shot event below gets its ID only through
        // its constructor.
        global.eventID = 1;
        global.ThisEvent = new UnityEngine.Events.UnityEvent();
        global.ThisEvent.AddListener(() => Logger.AddLog("Global event 1 ran"));

        var single = new GameObject("SingleEvent").AddComponent<SingleGlobalEvent>();
        single.ThisEvent = new UnityEngine.Events.UnityEvent();
        single.ThisEvent.AddListener(() => Logger.AddLog("Single event 2 ran"));

        var zone = new GameObject("TriggerZone").AddComponent<EventCore>();
        // The zone sits at (30, 3, 0), halfway up the elevator's 0 to 6 travel, with its
        // EventTrigger on a child object.
        zone.transform.position = new Vector3(30, 3, 0);
        zone.eventType = TypeEvent.Trriger;
        zone.ThisEvent = new UnityEngine.Events.UnityEvent();
        zone.ThisEvent.AddListener(() => Logger.AddLog("Trigger zone entered"));
        Child("Trigger", zone.transform).AddComponent<EventTrigger>();
    }
}
