/*
 * Checks the settings save flow end to end. A first start writes a default Input.json,
 * LevelFile.dat and settings, and applies them to screen, mixer and logging; a settings file
 * written before Start is applied instead. saveAll and quitting write the live values, ResetSaves
 * restores the defaults, and IO round-trips each format into fresh objects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    string SettingsPath => Path.Combine(dataPath, "Settings", "Settings.xml");

    [Fact]
    public void FirstStartCreatesLoadsAndAppliesDefaults()
    {
        Start();

        var inputSave = JsonUtility.FromJson<InputSaveFile>(File.ReadAllText(Path.Combine(dataPath, "Settings", "Input.json")));
        // Default input has no overrides, so the saved map is an empty bindings list.
        Assert.Equal("{\"bindings\":[]}", inputSave.defautInputMap);
        Assert.True(File.Exists(Path.Combine(dataPath, "LevelFile.dat")));
        var loaded = IO.LoadFromFile(new ApplicationSettingsFile());
        Assert.Equal(1920, loaded.currentResolution.width);
        Assert.Equal(1, loaded.generalVolume);
        Assert.Equal(1920, Screen.currentResolution.width);
        // A general volume of 1 shows as 0 on the master mixer parameter.
        Assert.Equal(0, MixerValue("masterVol"), 3);
        Assert.False(AdwancedMonoBehavoir.useLoggerInScripts);
        Assert.True(Logged("Were Taken Default Settings"));
    }

    [Fact]
    public void EditedSettingsAreAppliedAtNextStart()
    {
        // Writing the settings before Start makes startup load them rather than create defaults,
        // which is why the default-file message must be absent.
        StandIn.SetDataPath(dataPath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Settings"));
        IO.SaveToFile(new ApplicationSettingsFile
        {
            isDebugMode = true,
            currentResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 },
            fullScreen = false,
            generalVolume = 0.5f,
            musicVolume = 0.25f,
            sfxVolume = 1,
            ambienceVolume = 1,
            uiVolume = 0.01f,
            globalSensitivity = 2
        });
        Start();

        Assert.True(AdwancedMonoBehavoir.useLoggerInScripts);
        Assert.Equal(720, Screen.height);
        Assert.False(Screen.fullScreen);
        // The saved volumes of 0.5, 0.25 and 0.01 are applied at startup and checked as the
        // master, music and ui mixer values.
        Assert.Equal(-11.44f, MixerValue("masterVol"), 2);
        Assert.Equal(-22.88f, MixerValue("musicVol"), 2);
        Assert.Equal(-114f, MixerValue("uiVol"), 2);
        Assert.Equal(2, CameraManager.instance.globalSensevity);
        Assert.False(Logged("Create Default Settings File"));
    }

    [Fact]
    public void SaveAllAndQuitWriteTheLiveValues()
    {
        Start();
        AudioManager.instance.SetMasterVolume(0.3f);
        CameraManager.instance.globalSensevity = 3;
        Screen.SetResolution(1280, 720, false, 60);
        // saveAll is typed into the console, so the console is opened first; the saved file must
        // hold the values changed just before.
        OpenConsole();
        Command("saveAll");

        var saved = IO.LoadFromFile(new ApplicationSettingsFile());
        Assert.Equal(0.3f, saved.generalVolume);
        Assert.Equal(3, saved.globalSensitivity);
        Assert.Equal(1280, saved.currentResolution.width);
        Assert.False(saved.fullScreen);

        AudioManager.instance.SetVolume(0.6f, MixingGroup.SFXGroup);
        AdwancedMonoBehavoir.useLoggerInScripts = true;
        // Quitting saves as well, picking up values changed after the last saveAll, such as the
        // SFX volume and the debug flag.
        StandIn.Quit();
        saved = IO.LoadFromFile(new ApplicationSettingsFile());
        Assert.Equal(0.6f, saved.sfxVolume);
        Assert.True(saved.isDebugMode);
    }

    [Fact]
    public void ResetSavesRecreatesAndAppliesDefaults()
    {
        Start();
        AudioManager.instance.SetMasterVolume(0.2f);
        SaveControler.SaveAll();
        // LevelFile.dat is deleted so that the test can see ResetSaves recreate it, along with
        // resetting both the saved and the live master volume to 1.
        File.Delete(Path.Combine(dataPath, "LevelFile.dat"));

        SaveControler.ResetSaves();

        Assert.Equal(1, IO.LoadFromFile(new ApplicationSettingsFile()).generalVolume);
        Assert.True(File.Exists(Path.Combine(dataPath, "LevelFile.dat")));
        Assert.Equal(1, AudioManager.instance.masterVolume);
    }

    [Fact]
    public void ResolutionListKeepsWideFastModes()
    {
        Start();

        // The available modes are narrowed to these two 60 Hz entries, named in "W X H : R Hz"
        // form.
        Assert.Equal(new[] { "1280 X 720 : 60 Hz", "1920 X 1080 : 60 Hz" }, ApplicationSettings.instance.resolutionsNames);
        Assert.Equal(new[] { 1280, 1920 }, ApplicationSettings.instance.resolutions.Select(r => r.width));
    }

    [Fact]
    public void IORoundTripsEachFormatIntoNewObjects()
    {
        StandIn.SetDataPath(dataPath);
        Directory.CreateDirectory(Path.Combine(dataPath, "Settings"));
        var level = new LevelFile { test1 = true };
        var input = new InputSaveFile { defautInputMap = "{\"bindings\":[]}" };
        var settings = new ApplicationSettingsFile { uiVolume = 0.7f, currentResolution = new Resolution { width = 800 } };
        IO.SaveToFile(level);
        IO.SaveToFile(input);
        IO.SaveToFile(settings);

        var loadedLevel = IO.LoadFromFile(new LevelFile());
        var loadedInput = IO.LoadFromFile(new InputSaveFile());
        // Loading into the very instance that was saved still returns a new object carrying the
        // saved values.
        var loadedSettings = IO.LoadFromFile(settings);
        Assert.True(loadedLevel.test1);
        Assert.Equal(input.defautInputMap, loadedInput.defautInputMap);
        Assert.NotSame(settings, loadedSettings);
        Assert.Equal(800, loadedSettings.currentResolution.width);
        Assert.Equal(0.7f, loadedSettings.uiVolume);
        // PathWithExtension and SerializatonTypeToString give the on-disk file name and the
        // extension for a format.
        Assert.EndsWith("LevelFile.dat", level.PathWithExtension());
        Assert.Equal(".json", IO.SerializatonTypeToString(SerializationType.Json));

        string lines = Path.Combine(dataPath, "lines.txt");
        IO.SaveArrayToTXT(lines, new[] { "one", "two" });
        Assert.Equal(new[] { "one", "two" }, IO.LoadArrayFromTXT(lines));
    }
}
