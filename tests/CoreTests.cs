/*
 * Covers the framework under the game: the DemoScene entry point driven by standard input,
 * singleton duplicates, exception logging, Logger formats, IDebuger.Print routing, instance
 * logging on enable, TestManager's scheduling of units, and the Utility and Able helpers. Most
 * tests start the scene and read logs; the entry-point test instead redirects System.Console to
 * feed input and capture output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : SceneTest
{
    [Fact]
    public void ExampleStartsRunsInputAndQuitsAtEndOfInput()
    {
        var output = new StringWriter();
        System.Console.SetOut(output);
        // Each input line is one action; once input runs out the program quits, which hasQuit
        // confirms.
        System.Console.SetIn(new StringReader("press backquote\ntestintcommand 7\nhelp\nwait 0.1\n"));
        DemoScene.Main(new[] { dataPath });
        // Restores a flushing standard output so later tests do not keep writing into the captured
        // writer.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });

        Assert.Contains("Console Open", output.ToString());
        Assert.Contains("TEST LOG INT; 7", output.ToString());
        Assert.Contains("help - Shows all Commands", output.ToString());
        Assert.True(StandIn.hasQuit);
        Assert.StartsWith("Log Date: ", File.ReadLines(Path.Combine(dataPath, "Logs.txt")).First());
    }

    [Fact]
    public void SecondSingletonSkipsOnAwakeAndDestroysItsObject()
    {
        CountingUnit unit = null;
        Start(() => unit = new GameObject("Unit").AddComponent<CountingUnit>());
        var first = TestManager.instance;
        var duplicate = new GameObject("Second Tests").AddComponent<TestManager>();
        Frames();

        // The duplicate does not replace the first instance, and its whole GameObject is
        // destroyed.
        Assert.Same(first, TestManager.instance);
        // Uses == rather than Assert.Null because a destroyed Unity object only compares equal to
        // null through UnityEngine.Object's overloaded operator.
        Assert.True(duplicate == null);
        Assert.Null(Find("Second Tests"));
        // The duplicate's startup does not initialise units a second time.
        Assert.Equal(1, unit.inits);
    }

    [Fact]
    public void ScriptExceptionsAreLoggedAndTheFrameGoesOn()
    {
        Start();
        // A VolumeControl on a bare object throws a NullReferenceException, which is logged with
        // type Exception while input in the same run still opens the console.
        new GameObject("Broken").AddComponent<VolumeControl>();
        Press("backquote");

        Assert.True(Logged("Log String: NullReferenceException"));
        Assert.Contains(NewLogs, l => l.Contains("NullReferenceException") && l.EndsWith("Log Type: Exception"));
        Assert.True(Logged("Console Open"));
    }

    [Fact]
    public void LoggerFormatsEntriesAndTakesUnityLogs()
    {
        Start();
        Logger.AddLog(new System.InvalidOperationException("broken"));
        Logger.AddLog(new AdvancedLogInfo { logName = "Stats", logInfo = "Round", infoAndValue = new[] { "hp: 3" } });
        Debug.LogWarning("careful");

        var logs = NewLogs;
        Assert.Contains(logs, l => l.EndsWith("- broken"));
        // An advanced entry is written as its name line, then "Round Current Date And Time:", then
        // the values indented inside braces.
        int name = logs.IndexOf("Stats");
        Assert.StartsWith("Round Current Date And Time:", logs[name + 1]);
        Assert.Equal(new[] { "{", "  hp: 3", "}" }, logs.Skip(name + 2).Take(3));
        Assert.Contains(logs, l => l.Contains("Log String: careful") && l.EndsWith("Log Type: Warning"));
    }

    [Fact]
    public void DebugerPrintFollowsHiddenAndLoggerFlag()
    {
        Start();
        int unityLogs = 0;
        // Counts only the two test messages, so other Unity logs in the scene do not change the
        // total.
        Application.logMessageReceived += (message, trace, type) => unityLogs += message == "quiet" || message == "loud" ? 1 : 0;

        AdwancedMonoBehavoir.useLoggerInScripts = true;
        // With the logger flag on and hidden set, the message goes to Logger only; with the flag
        // off it goes to Unity's log only, so exactly one Unity log is counted.
        IDebuger.Print(DebugType.Error, "quiet", true);
        AdwancedMonoBehavoir.useLoggerInScripts = false;
        IDebuger.Print(DebugType.Log, "loud");

        Assert.Equal(1, unityLogs);
        Assert.True(Logged("printed message type of 'Error' with value 'quiet'"));
        Assert.False(Logged("with value 'loud'"));
    }

    [Fact]
    public void NewInstancesAreLoggedAsOnEnableSays()
    {
        Start();
        AdwancedMonoBehavoir.useLoggerInScripts = true;
        SaveControler.ApplicationSettingsFile.isDebugMode = true;
        var debugged = new GameObject("Debugged").AddComponent<PlayerControler>();
        var settings = SaveControler.ApplicationSettingsFile;
        // Without a settings file the instance log also gives the GameObject's name; the settings
        // are put back straight after.
        SaveControler.ApplicationSettingsFile = null;
        var named = new GameObject("Named").AddComponent<TestCamera>();
        SaveControler.ApplicationSettingsFile = settings;

        Assert.True(Logged($"New object instance with id: '{debugged.instanceID}'"));
        Assert.True(Logged($"New object instance with id: '{named.instanceID}' and GameObject Name: 'Named'"));
    }

    /// <summary>
    /// Counts how often TestManager initialises and runs this unit.
    /// </summary>
    class CountingUnit : TestUnit, InitTestUnit
    {
        public int inits;
        public int runs;
        public void InitTest() => inits++;
        protected override void UpdateTest() => runs++;
    }

    [Fact]
    public void TestManagerRunsUnitsWhenTheirMethodSays()
    {
        CountingUnit awake = null, start = null, update = null;
        Start(() =>
        {
            awake = new GameObject("Awake Unit").AddComponent<CountingUnit>();
            start = new GameObject("Start Unit").AddComponent<CountingUnit>();
            start.updateMethodType = UpdateMethodTypeSimple.Start;
            update = new GameObject("Update Unit").AddComponent<CountingUnit>();
            update.updateMethodType = UpdateMethodTypeSimple.Update;
        });
        Frames(3);

        // Every unit is initialised once; the Awake and Start units run once, while the Update
        // unit runs every frame and has five runs by the check.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { awake.inits, start.inits, update.inits });
        Assert.Equal(1, awake.runs);
        Assert.Equal(1, start.runs);
        Assert.Equal(5, update.runs);
    }

    [Fact]
    public void TestSingletonQuitsThroughTheGameController()
    {
        Start(() => new GameObject("Quit Unit").AddComponent<TestSingleton>().updateMethodType = UpdateMethodTypeSimple.Start);

        Assert.True(StandIn.hasQuit);
    }

    /// <summary>
    /// Exposes the protected Execute and records what ThisAble receives.
    /// </summary>
    class Doubler : Able
    {
        public object seen;
        protected override void ThisAble(object obj) => seen = obj;
        public void Run(object obj) => Execute(obj);
    }

    [Fact]
    public void UtilityConvertsAndPicks()
    {
        Assert.Equal(new Vector2(-1, 0), Utility.DirectionToVector(Direction2D.left));
        Assert.Equal(new Vector3(0, 0, -0.5f), Utility.HalfCalculateDirection(Direction3D.backward));
        Assert.Equal(Direction3D.foward, Utility.VectorToDirection(new Vector3(0, 0, 1)));
        // The diagonal (0.3, 0.3) resolves to up.
        Assert.Equal(Direction2D.up, Utility.VectorToDirection(new Vector2(0.3f, 0.3f)));
        Assert.Equal(2, Utility.MixingGroupToInt(MixingGroup.SFXGroup));
        Assert.Equal(1, Utility.MixingGroupToInt(MixingGroup.Ui));
        Assert.False(Utility.RaycastHitToBool(new RaycastHit()));

        var box = new GameObject("Box");
        var collider = box.AddComponent<BoxCollider>();
        var empty = new GameObject("Empty");
        Assert.True(Utility.RaycastHitToBool(new RaycastHit { collider = collider }));
        // GetFromGameObjects keeps a null slot for an object lacking the component, while
        // TryGetFromGameObjects drops it.
        Assert.Equal(new BoxCollider[] { collider, null }, new[] { box, empty }.GetFromGameObjects<BoxCollider>());
        Assert.Equal(new[] { collider }, Utility.TryGetFromGameObjects<BoxCollider>(new[] { box, empty }));
        // Fifty random picks from two objects are expected to return both.
        Assert.Equal(2, Enumerable.Range(0, 50).Select(_ => Utility.RandomObject(new[] { box, empty })).Distinct().Count());

        var able = new Doubler();
        able.Run(4);
        Assert.Equal(4, able.seen);
    }
}
