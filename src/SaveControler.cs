/*
 * Keeps the application settings, input and level save files as shared static state. At start it
 * ensures the Settings folder exists, writes defaults for any missing file, then loads all three
 * and applies the settings through ApplicationSettings.instance. SaveAll first copies live
 * settings into the file object, then writes all three files. ResetSaves deletes the existing
 * files and repeats the start sequence, so every file returns to its defaults. Both loading and
 * saving call ApplicationSettings.instance, which must exist.
 */
using System.IO;
using UnityEngine;

public static class SaveControler
{
    #region Save Files

    public static ApplicationSettingsFile ApplicationSettingsFile = new ApplicationSettingsFile();
    public static InputSaveFile InputSave = new InputSaveFile();
    public static LevelFile LevelFile = new LevelFile();

    #endregion

    public static void ResetSaves()
    {
        var isFileOfSetting = File.Exists(ApplicationSettingsFile.PathWithExtension());
        var isInputFile = File.Exists(InputSave.PathWithExtension());
        var isLevelFile = File.Exists(LevelFile.PathWithExtension());

        if (isFileOfSetting)
        {
            File.Delete(ApplicationSettingsFile.PathWithExtension());
        }

        if (isInputFile)
        {
            File.Delete(InputSave.PathWithExtension());
        }
        
        if (isLevelFile)
        {
            File.Delete(LevelFile.PathWithExtension());
        }
        
        LoadOrCreateOnStart();
    }

    public static void LoadOrCreateOnStart()
    {
        // The settings and input files live in this folder; the level file sits directly in the
        // data folder.
        if (!Directory.Exists(Application.dataPath + "/Settings"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Settings");
        }

        var isFileOfSetting = File.Exists(ApplicationSettingsFile.PathWithExtension());
        var isInputFile = File.Exists(InputSave.PathWithExtension());
        var isLevelFile = File.Exists(LevelFile.PathWithExtension());

        if (isFileOfSetting == false)
        {
            Logger.AddLog("Create Default Settings File");
            // GetDefaut fills and returns the same object, so the cast only restores the concrete
            // type for saving.
            IO.SaveToFile((ApplicationSettingsFile) ApplicationSettingsFile.GetDefaut());
        }

        if (isInputFile == false)
        {
            Logger.AddLog("Create Default Input Settings File");
            IO.SaveToFile((InputSaveFile) InputSave.GetDefaut());
        }
        
        if (isLevelFile == false)
        {
            Logger.AddLog("Create Default LevelData File");
            IO.SaveToFile((LevelFile) LevelFile.GetDefaut());
        }

        ReloadAll();
    }

    private static void ReloadAll()
    {
        // The loaded objects replace the static fields, so earlier references to the old objects
        // become stale.
        ApplicationSettingsFile = IO.LoadFromFile(ApplicationSettingsFile);
        InputSave = IO.LoadFromFile(InputSave);
        LevelFile = IO.LoadFromFile(LevelFile);
        ApplicationSettings.instance.UpdateSettings();
    }

    public static void SaveAll()
    {
        // Without this snapshot, the settings file would be saved with the values loaded at start.
        ApplicationSettings.instance.SetSaveSettingsFile();
        IO.SaveToFile(ApplicationSettingsFile);
        IO.SaveToFile(InputSave);
        IO.SaveToFile(LevelFile);
    }
}
