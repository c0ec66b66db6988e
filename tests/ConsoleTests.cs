/*
 * Drives the developer console through simulated keys and typed commands: opening and closing it,
 * recalling history, each built-in command's effect on the singletons, reloading commands and
 * settings, the GUI and UI render modes, view stacking, and scene loading. Each test starts the
 * scene; most open the console with OpenConsole, then send lines with Command. They check results
 * through Logged, NewLogs counts and the singletons' state.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ConsoleTests : SceneTest
{
    [Fact]
    public void ToggleTypeEnterAndRecallTheLastCommand()
    {
        Start();
        // Commands sent before the console opens do nothing.
        Command("testcommand");
        Assert.False(Logged("TEST LOG !!!!!!!"));

        Press("backquote");
        Assert.True(Logged("Console Open"));
        Command("testcommand");
        Assert.Single(NewLogs, l => l.Contains("TEST LOG !!!!!!!"));

        // The up arrow refills the field with the last command, and enter runs it again, giving a
        // second log line.
        Press("upArrow");
        Press("enter");
        Assert.Equal(2, NewLogs.Count(l => l.Contains("TEST LOG !!!!!!!")));
        Press("backquote");
        Assert.True(Logged("Console Closed"));
    }

    [Fact]
    public void CommandsActThroughTheSingletons()
    {
        Start();
        OpenConsole();
        Command("help");
        Assert.True(Console.instance.showHelp);
        Command("aimcheater");
        Assert.True(Console.instance.useCheats);
        Command("changeconsolemode");
        Assert.Equal(Console.ConsoleMode.UI, Console.instance.consoleMode);
        // Set back to GUI mode so the remaining commands take the same path as the rest of this
        // test.
        Console.instance.consoleMode = Console.ConsoleMode.GUI;
        Command("setmastervolume 0.5");
        Assert.Equal(-11.44f, MixerValue("masterVol"), 2);
        Command("playsound Click");
        // playsound leaves an object named after the sound, and stopallsounds removes it by the
        // next frame.
        Assert.NotNull(Find("Click"));
        Command("stopallsounds");
        Frames();
        Assert.Null(Find("Click"));
        Command("runevent 1");
        Assert.True(Logged("Global event 1 ran"));
        Command("testdintcommand 2 3");
        Assert.True(Logged("2 + 3 = 5"));
        Command("testtintcommand 1 2 3");
        Assert.True(Logged("1 + 2 +  3 = 6"));
        Command("testfintcommand 1 2 3 4");
        Assert.True(Logged("1 + 2 + 3 + 4 = 10"));
        Command("frobnicate");
        Assert.True(Logged("Wrong Command!. Try type 'help'!."));
        // A missing argument and a non-integer argument each log "Wrong Command!", as the unknown
        // command did, so three such lines are expected.
        Command("testintcommand");
        Command("testintcommand x");
        Assert.Equal(3, NewLogs.Count(l => l.Contains("Wrong Command!")));
        Command("testintcommand 4");
        Assert.True(Logged("TEST LOG INT; 4"));
        Command("quit");
        Assert.True(StandIn.hasQuit);
    }

    [Fact]
    public void ReloadCommandsRebuildTheListAndSettings()
    {
        Start();
        OpenConsole();
        // Counts how often the command list has been built so far, so the reload can be checked as
        // exactly one more build.
        int rebuilt = NewLogs.Count(l => l.Contains("Use Base Test Commands"));
        Command("reloadConsole");
        Assert.Equal(rebuilt + 1, NewLogs.Count(l => l.Contains("Use Base Test Commands")));

        // The settings file is edited on disk; reloadSettings applies its sensitivity to
        // CameraManager without rebuilding the command list.
        var edited = IO.LoadFromFile(new ApplicationSettingsFile());
        edited.globalSensitivity = 4;
        IO.SaveToFile(edited);
        Command("reloadSettings");
        Assert.Equal(4, CameraManager.instance.globalSensevity);
        Assert.Equal(rebuilt + 1, NewLogs.Count(l => l.Contains("Use Base Test Commands")));
        Assert.Contains(Console.instance.CommnadList.Cast<CommandBase>(), c => c.commandFormat == "loadsceneid <id>");
    }

    [Fact]
    public void GuiModeDrawsHelpLogsAndTheTypedField()
    {
        Start();
        OpenConsole();
        Command("help");
        // In GUI mode the typed text is shown in a single text field drawn at y 300, next to help
        // and log labels.
        StandIn.Type("test");
        Frames();

        Assert.Contains(StandIn.gui, g => g.kind == "Label" && g.text == "help - Shows all Commands");
        Assert.Contains(StandIn.gui, g => g.kind == "Label" && g.text.Contains("Console Open"));
        var field = StandIn.gui.Single(g => g.kind == "TextField");
        Assert.Equal("test", field.text);
        Assert.Equal(300, field.rect.y);
    }

    [Fact]
    public void UiModeShowsTheViewReadsItsFieldAndListsLines()
    {
        Start();
        // UI mode only shows its view while debug mode is on; turning debug mode off hides it by
        // the next frame.
        SaveControler.ApplicationSettingsFile.isDebugMode = true;
        OpenConsole();
        Command("changeconsolemode");
        var view = UIViewManager.GetView<ConsoleUI>();
        Assert.True(view.TargetUIGameObjcet.activeSelf);

        Command("testintcommand 5");
        Assert.True(Logged("TEST LOG INT; 5"));
        // Submitting clears the input field; the log panel is 440 high until help opens, then 220
        // after the panel has had 20 frames to settle.
        Assert.Equal("", view.inputField.text);
        Assert.Equal(440, view.commandInfoGameObject.GetComponent<RectTransform>().sizeDelta.y);
        Command("help");
        Frames(20);
        Assert.Equal(220, view.commandInfoGameObject.GetComponent<RectTransform>().sizeDelta.y);
        Assert.True(view.helpGameObject.activeSelf);
        // The help list holds one child per command, in list order, and the log list starts with
        // Logger's first entry.
        Assert.Equal(Console.instance.CommnadList.Count, view.helpUItext.childCount);
        Assert.Equal("help - Shows all Commands", view.helpUItext.GetChild(0).GetComponent<TMP_Text>().text);
        Assert.Equal(Logger.getLogs[0], view.commandUItext.GetChild(0).GetComponent<TMP_Text>().text);

        SaveControler.ApplicationSettingsFile.isDebugMode = false;
        Frames();
        Assert.False(view.TargetUIGameObjcet.activeSelf);
    }

    [Fact]
    public void ViewsShowHideAndStack()
    {
        Start();
        var console = UIViewManager.GetView<ConsoleUI>();
        var loadBar = UIViewManager.GetView<LoadBarUI>();
        UIViewManager.Show(console);
        // Showing the load bar closes the console while the bar's alwaysCloseIfSetActive list is
        // as the scene set it.
        UIViewManager.Show<LoadBarUI>(true);
        Assert.True(loadBar.TargetUIGameObjcet.activeSelf);
        Assert.False(console.TargetUIGameObjcet.activeSelf);

        // With that list emptied, the load bar leaves the console open, but showing the console
        // again still hides the load bar.
        loadBar.alwaysCloseIfSetActive = new UIView[0];
        UIViewManager.Show(console);
        UIViewManager.Show<LoadBarUI>(true);
        Assert.True(console.TargetUIGameObjcet.activeSelf);
        UIViewManager.Show(console);
        Assert.False(loadBar.TargetUIGameObjcet.activeSelf);
    }

    [Fact]
    public void LoadSceneShowsTheBarAndSwapsTheScene()
    {
        Start();
        OpenConsole();
        StandIn.Type("loadscene Level1");
        Frames();
        StandIn.Press("enter");
        Frames();
        var bar = UIViewManager.GetView<LoadBarUI>();
        Assert.True(bar.TargetUIGameObjcet.activeSelf);
        // Samples the progress bar over four frames, expecting it to step 0, 0.33, 0.67, 1 after
        // rounding.
        var progress = Enumerable.Range(0, 4).Select(_ =>
        {
            Frames();
            return bar.loadProgresBar.value;
        }).ToList();
        Assert.Equal(new[] { 0f, 0.33f, 0.67f, 1f }, progress.Select(p => (float)System.Math.Round(p, 2)));

        Assert.Equal("Level1", ScenesManager.LoadedScene.name);
        // The Demo scene's Road is gone and Level1's Floor is present, while a GameController and
        // a main camera still exist.
        Assert.Null(Find("Road"));
        Assert.NotNull(Find("Floor"));
        Assert.NotNull(Find("GameController"));
        Assert.NotNull(Camera.main);

        // Releases enter so the held key does not resubmit during the next command.
        StandIn.Release("enter");
        Command("loadsceneid 0");
        Seconds(0.2f);
        Assert.Equal(0, ScenesManager.LoadedScene.buildIndex);
        ScenesManager.instance.LoadLevelNotAsycchronously("Level1");
        Frames();
        Assert.Equal("Level1", ScenesManager.LoadedScene.name);
    }

    [Fact]
    public void UnknownSceneLogsAnErrorAndGoesOn()
    {
        Start();
        OpenConsole();
        // A bad scene name and a bad build index are each logged as errors, and the console goes
        // on to run the next command while Demo stays loaded.
        Command("loadscene Nowhere");
        Command("loadsceneid 9");
        Command("testcommand");

        Assert.True(Logged("Scene 'Nowhere' couldn't be loaded"));
        Assert.True(Logged("Invalid scene with build index 9"));
        Assert.True(Logged("TEST LOG !!!!!!!"));
        Assert.Equal("Demo", ScenesManager.LoadedScene.name);
    }
}
