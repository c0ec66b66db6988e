/*
 * Drives the demo scene through the new Input System: saved binding overrides and the device icon
 * at startup, pausing into the UI action map, interactive rebinding with exclusions, cancel and
 * saving, the rebind view, device and scheme changes, and console keys. Each test starts the scene
 * through the base class, presses controls frame by frame, then asserts on the scene's singletons
 * and on the files in the test's data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputSystemTests : SceneTest
{
    /// <summary>
    /// These search the scene again on every access, so they always refer to the instances of the
    /// scene that is currently running.
    /// </summary>
    static PlayerInput PlayerInput => Object.FindObjectOfType<PlayerInput>();
    static PlayerTest Player => Object.FindObjectOfType<PlayerTest>();
    static UnityEngine.UI.Image Icon => Find("DeviceIcon").GetComponent<UnityEngine.UI.Image>();

    /// <summary>
    /// Builds a one-binding override JSON. The action's first binding id is read from the
    /// Controls.inputactions asset beside the tests, so the override replaces that exact binding
    /// with the given path, e.g. Player/ToggleConsole moved to &lt;Keyboard&gt;/f1.
    /// </summary>
    string OverrideFor(string action, string path)
    {
        var asset = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Controls.inputactions")));
        var binding = asset.FindAction(action).bindings[0];
        return $"{{\"bindings\":[{{\"action\":\"{action}\",\"id\":\"{binding.id}\",\"path\":\"{path}\",\"interactions\":\"\",\"processors\":\"\"}}]}}";
    }

    [Fact]
    public void SavedOverridesAndVisualsAreSetUpAtStart()
    {
        // The override file is written into the data folder before Start, because startup is where
        // saved overrides are loaded and applied.
        StandIn.SetDataPath(dataPath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Settings"));
        IO.SaveToFile(new InputSaveFile { defautInputMap = OverrideFor("Player/ToggleConsole", "<Keyboard>/f1") });
        Start();

        Assert.Same(Player, ApplicationSettings.instance.focusedPlayerController);
        Assert.Equal("Keyboard&Mouse Icon", Icon.sprite.name);
        // Once the override has replaced the binding, the default console key no longer opens the
        // console; only the new key does.
        Press("backquote");
        Assert.False(Console.instance.showConsole);
        Press("f1");
        Assert.True(Console.instance.showConsole);
    }

    [Fact]
    public void PauseSwitchesToTheUiMapAndBack()
    {
        Start();
        Press("p");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("UI", PlayerInput.currentActionMap.name);
        // While paused the UI map is active, so the camera key leaves currentcam at 0, yet the
        // console key still opens the console.
        Press("e");
        Assert.Equal(0, Player.currentcam);
        Press("backquote");
        Assert.True(Console.instance.showConsole);

        Press("p");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Player", PlayerInput.currentActionMap.name);
        Press("e");
        Assert.Equal(1, Player.currentcam);
    }

    [Fact]
    public void RebindListensSkipsExcludedControlsCancelsAndSaves()
    {
        Start();
        // Escape cancels this first rebind, and the old binding still works a second later.
        Player.StartRebindProcess("ToggleConsole");
        Press("escape");
        Seconds(1);
        Press("backquote");
        Assert.True(Console.instance.showConsole);
        Press("backquote");

        Player.StartRebindProcess("ToggleConsole");
        // Mouse movement and p are ignored while listening, and the action stays disabled
        // throughout the rebind.
        StandIn.MoveMouse(new Vector2(10, 10));
        Press("p");
        Seconds(0.6f);
        Assert.False(PlayerInput.actions.FindAction("ToggleConsole").enabled);
        // Of two keys pressed 0.3 s apart, the later one, f3, wins, and the action stays disabled
        // until another 0.3 s has passed.
        Press("f2");
        Seconds(0.3f);
        Press("f3");
        Seconds(0.3f);
        Assert.False(PlayerInput.actions.FindAction("ToggleConsole").enabled);
        Seconds(0.3f);

        // The new path must reach both the in-memory save and Input.json on disk.
        Assert.Contains("<Keyboard>/f3", SaveControler.InputSave.defautInputMap);
        Assert.Contains("<Keyboard>/f3", File.ReadAllText(Path.Combine(dataPath, "Settings", "Input.json")));
        Press("f3");
        Assert.True(Console.instance.showConsole);

        Player.StartRebindProcess("Pause");
        Press("f4");
        Seconds(0.6f);
        // Every binding of Pause gets the new key, not only the first.
        Assert.All(PlayerInput.actions.FindAction("Player/Pause").bindings, b => Assert.Equal("<Keyboard>/f4", b.effectivePath));
    }

    [Fact]
    public void RebindTestAndRebindViewRebindTheirActions()
    {
        InputRebindUI view = null;
        // The view is built in the extras callback so that it exists as the scene starts; after a
        // left click, pressing g becomes the binding of Test/TEST.
        Start(() =>
        {
            view = new GameObject("Rebind View").AddComponent<InputRebindUI>();
            view.TargetUIGameObjcet = new GameObject("Rebind Panel");
            view.alwaysCloseIfSetActive = new UIView[0];
            var asset = Object.FindObjectOfType<PlayerInput>().actions;
            view.InputAction = InputActionReference.Create(asset.FindAction("Test/TEST"));
        });
        Press("<Mouse>/leftButton");
        Press("g");
        Seconds(0.6f);
        Assert.Equal("<Keyboard>/g", view.InputAction.action.bindings[0].effectivePath);

        // The rebind test points at the same action; after its own rebind, a second k fires the
        // action and logs both messages.
        var rebind = Object.FindObjectOfType<RebindTest>();
        Assert.Same(view.InputAction.action, rebind.focusedInputAction);
        rebind.StartRebindProcess();
        Press("k");
        Seconds(0.6f);
        Press("k");
        Assert.True(Logged("END REBIND TEST"));
        Assert.True(Logged("TEST WORKs"));
        Assert.Contains("<Keyboard>/k", File.ReadAllText(Path.Combine(dataPath, "Settings", "Input.json")));
    }

    [Fact]
    public void DeviceChangesRefreshTheVisuals()
    {
        Start();
        Press("<Gamepad>/buttonSouth");
        Assert.Equal("Gamepad", PlayerInput.currentControlScheme);
        Assert.Equal("Gamepad Icon", Icon.sprite.name);

        // Disconnecting greys the icon; after reconnecting, it stays grey for three frames and is
        // back at full colour within 0.1 s.
        StandIn.SetDeviceConnected("Gamepad", false);
        Assert.Equal(Color.gray.r, Icon.color.r);
        StandIn.SetDeviceConnected("Gamepad", true);
        Frames(3);
        Assert.Equal(Color.gray.r, Icon.color.r);
        Seconds(0.1f);
        Assert.Equal(1, Icon.color.r);

        // Calling OnControlsChanged directly does not restore a cleared sprite; only switching
        // back to the keyboard scheme does.
        Icon.sprite = null;
        Player.OnControlsChanged();
        Assert.Null(Icon.sprite);
        Press("w");
        Assert.Equal("Keyboard&Mouse Icon", Icon.sprite.name);
    }

    [Fact]
    public void ChangeMapSwitchesTheActiveMap()
    {
        Start();
        Player.ChangeMap("UI");
        Assert.Equal("UI", PlayerInput.currentActionMap.name);
        Assert.False(PlayerInput.actions.FindActionMap("Player").enabled);
    }

    [Fact]
    public void ConsoleKeysActOncePerPress()
    {
        Start();
        // Each key is held for five frames, and opening the console and running a command must
        // each log exactly once, not once per frame.
        StandIn.Press("backquote");
        Frames(5);
        StandIn.Release("backquote");
        Frames();
        Assert.Single(NewLogs, l => l.Contains("Console Open"));

        StandIn.Type("testcommand");
        Frames();
        StandIn.Press("enter");
        Frames(5);
        StandIn.Release("enter");
        Frames();
        Assert.Single(NewLogs, l => l.Contains("TEST LOG !!!!!!!"));
    }
}
