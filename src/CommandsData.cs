/*
 * Builds the console's command set. The constructor creates every command with its id,
 * description, usage format and delegate. It then replaces the shared static list with four base
 * commands and appends developer and test commands according to its two flags. The delegates reach
 * other systems through StaticMonoBehavoir<T>.instance (console, events, application settings,
 * audio, scenes) or through the private log and save helpers below. Because the list is static,
 * each new instance overwrites whatever an earlier CommandsBase instance left in it.
 */
using UnityEngine;

public sealed class CommandsData : CommandsBase
{
    /// <summary>
    /// These fields are static, so every construction reassigns all of them, and only the latest
    /// set stays reachable from the list.
    /// </summary>
    static Command HELP;
    static Command<int> RUNEVENT;
    static Command QUIT;
    static Command CHANGECONSOLEMODE;

    static Command TESTCOMMAND;
    static Command<int> TESTINTCOMMAND;
    static Command<int, int> TESTDINTCOMMAND;
    static Command<int, int, int> TESTTINTCOMMAND;
    static Command<int, int, int, int> TESTFINTCOMMAND;

    static Command RELOADALLSETTINGS;
    static Command RELOADCONSOLE;
    static Command SAVEALL;

    static Command<float> SETMASTERVOLUME;
    static Command<string> PLAYSOUND;
    static Command STOPALLSOUNDS;

    static Command<string> LOADSCENE;
    static Command<int> LOADSCENEID;
    static Command ENABLECHEATS;

    public CommandsData(bool useBaseTestCommands, bool useDeveloperCommand)
    {
        // Each run flips showHelp, so a second "help" hides the list again.
        HELP = new Command("help", "Shows all Commands", "help", () =>
        {
            StaticMonoBehavoir<Console>.instance.showHelp = !StaticMonoBehavoir<Console>.instance.showHelp;
        });
        // The id is passed unchanged to GlobalEvents, so any range check belongs to ExecuteEvent.
        RUNEVENT = new Command<int>("runevent", "Run an event Using an ID ", "runevent <id>", (int x) =>
        {
            StaticMonoBehavoir<GlobalEvents>.instance.ExecuteEvent(x);
        });
        QUIT = new Command("quit", "Close game", "quit", () =>
        {
            StaticMonoBehavoir<ApplicationSettings>.instance.QuitGame();
        });
        // The id "aimcheater" flips useCheats on each run. CommandsCheats reads that flag when it
        // is constructed.
        ENABLECHEATS = new Command("aimcheater", "I am cheater", "aimcheater", () =>
        {
            StaticMonoBehavoir<Console>.instance.useCheats = !StaticMonoBehavoir<Console>.instance.useCheats;
        });
        // These lambdas call instance methods, so they capture the CommandsData instance that
        // built them.
        TESTCOMMAND = new Command("testcommand", "Adding test log", "testcommand", () => TestLog());
        TESTINTCOMMAND = new Command<int>("testintcommand", "Adding test log int", "testintcommand <int>", (int x) =>
        {
            TestLogInt(x);
        });
        TESTDINTCOMMAND = new Command<int, int>("testdintcommand", "Adding test log DInt sum", "testdintcommand <int int>", (int x, int y) =>
        {
            TestLogDInt(x,y);
        });
        TESTTINTCOMMAND = new Command<int,int,int>("testtintcommand", "Adding test log TInt sum", "testtintcommand <int int int>", (int x, int y,int z) =>
        {
            TestLogTInt(x, y,z);
        });
        TESTFINTCOMMAND = new Command<int, int, int,int>("testfintcommand", "Adding test log FInt sum", "testfintcommand <int int int int>", (int x, int y, int z,int w) =>
        {
            TestLogFInt(x, y, z,w);
        });
        // Toggles between the two console modes: UI becomes GUI, and any other mode becomes UI.
        CHANGECONSOLEMODE = new Command("changeconsolemode", "converts to GUI or UI ", "changeconsolemode", () =>
        {
            if (StaticMonoBehavoir<Console>.instance.consoleMode == Console.ConsoleMode.UI)
            {
                StaticMonoBehavoir<Console>.instance.consoleMode = Console.ConsoleMode.GUI;
            }
            else
            {
                StaticMonoBehavoir<Console>.instance.consoleMode = Console.ConsoleMode.UI;
            }
        });
        // ReloadCommands is reachable from a command that is itself in the list being rebuilt.
        RELOADCONSOLE = new Command("reloadConsole", "reload all console commands", "reloadConsole", () =>
        {
            StaticMonoBehavoir<Console>.instance.ReloadCommands();
        });
        RELOADALLSETTINGS = new Command("reloadSettings", "reload all settings", "reloadSettings", () =>
        {
            ReloadAllSettings();
        });
        SAVEALL = new Command("saveAll", "save all settings", "saveAll", () =>
        {
            SaveAll();
        });

        // The float arrives already parsed and goes to SetMasterVolume unchanged.
        SETMASTERVOLUME = new Command<float>("setmastervolume", "set master volume", "setmastervolume <floatValue>", (float x) =>
        {
            StaticMonoBehavoir<AudioManager>.instance.SetMasterVolume(x);
        });
        PLAYSOUND = new Command<string>("playsound", "play target sound", "playsound <name>", (string x) =>
        {
            StaticMonoBehavoir<AudioManager>.instance.Play(x);
        });
        // Music is stopped before the other sounds, through two separate AudioManager calls.
        STOPALLSOUNDS = new Command("stopallsounds", "stop all sounds", "stopallsounds", () =>
        {
            StaticMonoBehavoir<AudioManager>.instance.StopAllMusic();
            StaticMonoBehavoir<AudioManager>.instance.StopAllSounds();
        });
        // Both scene commands call LoadLevel, one overload taking a name and the other a numeric
        // id.
        LOADSCENE = new Command<string>("loadscene", "load target scene by name", "loadscene <name>", (string x) =>
        {
            StaticMonoBehavoir<ScenesManager>.instance.LoadLevel(x);
        });
        LOADSCENEID = new Command<int>("loadsceneid", "load target scene by id", "loadsceneid <id>", (int x) =>
        {
            StaticMonoBehavoir<ScenesManager>.instance.LoadLevel(x);
        });

        // The list is replaced rather than cleared, so the four base commands always come first,
        // then developer commands, then test commands. With both flags false the list holds 4
        // entries; with both true it holds 4 + 9 + 5 = 18.
        commnadList = new System.Collections.Generic.List<object> { HELP, RUNEVENT, QUIT, ENABLECHEATS };
        // The flag values are logged before the list is extended, so the log shows which sets were
        // requested.
        Logger.AddLog($"Use Base Test Commands Value Is: {useBaseTestCommands}");
        Logger.AddLog($"Use Developer  Commands Value Is: {useDeveloperCommand}");
        // Developer commands cover console mode, reloading, saving, audio and scene loading.
        if (useDeveloperCommand)
        {
            commnadList.Add(CHANGECONSOLEMODE);
            commnadList.Add(RELOADCONSOLE);
            commnadList.Add(RELOADALLSETTINGS);
            commnadList.Add(SAVEALL);
            commnadList.Add(SETMASTERVOLUME);
            commnadList.Add(PLAYSOUND);
            commnadList.Add(STOPALLSOUNDS);
            commnadList.Add(LOADSCENE);
            commnadList.Add(LOADSCENEID);
        }
        // Test commands only write to Logger and change no game state.
        if (useBaseTestCommands)
        {
            commnadList.Add(TESTCOMMAND);
            commnadList.Add(TESTINTCOMMAND);
            commnadList.Add(TESTDINTCOMMAND);
            commnadList.Add(TESTTINTCOMMAND);
            commnadList.Add(TESTFINTCOMMAND);
        }
        
    }

    private void TestLog()
    {
        Logger.AddLog("TEST LOG !!!!!!!");
    }
    private void TestLogInt(int val)
    {
        Logger.AddLog($"TEST LOG INT; {val}");
    }
    /// <summary>
    /// Adds the two values and logs the sum; for example, 2 and 3 log "2 + 3 = 5".
    /// </summary>
    private void TestLogDInt(int val1, int val2)
    {
        Logger.AddLog($"TEST LOG DINT: ADDON VALUE; {val1} + {val2} = {val1 + val2}");
    }
    private void TestLogTInt(int val1, int val2, int val3)
    {
        Logger.AddLog($"TEST LOG TINT: ADDON VALUE; {val1} + {val2} +  {val3} = {val1 + val2 + val3} ");
    }
    /// <summary>
    /// Four values are added the same way; for example, 1, 2, 3 and 4 log a sum of 10.
    /// </summary>
    private void TestLogFInt(int val1, int val2, int val3, int val4)
    {
        Logger.AddLog($"TEST LOG FINT: ADDON VALUE; {val1} + {val2} + {val3} + {val4} = {val1 + val2 + val3 + val4}");
    }
    /// <summary>
    /// The reload goes through SaveControler.LoadOrCreateOnStart, the same call named for start-up
    /// loading.
    /// </summary>
    private void ReloadAllSettings()
    {
        SaveControler.LoadOrCreateOnStart();
    }
    private void SaveAll()
    {
        SaveControler.SaveAll();
    }
}
