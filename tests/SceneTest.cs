/*
 * Shared test base: a per-test temporary data folder, scene start, fixed-step frame and time
 * helpers, presses and console commands, log checks, object lookup and mixer reads. Dispose clears
 * the scene and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own data folder and drives the demo scene through the stand-in host, as the
/// example does; the scene is cleared afterwards.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("scene-test").FullName;
    int logStart;

    protected void Start(Action extras = null)
    {
        // Recording the log count here lets NewLogs and Logged see only the lines written since
        // this start.
        logStart = Logger.logStack;
        DemoScene.Start(dataPath, extras);
        Frames(2);
    }

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++)
            StandIn.RunFrame(1f / DemoScene.FramesPerSecond);
    }

    /// <summary>
    /// Rounds up to whole frames: at 60 frames per second, 0.25 s runs 15 frames and 0.01 s still
    /// runs one.
    /// </summary>
    protected static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds * DemoScene.FramesPerSecond));

    /// <summary>
    /// Down and up fall on separate frames, and the release has been processed by the time this
    /// returns.
    /// </summary>
    protected static void Press(string control)
    {
        StandIn.Press(control);
        Frames();
        StandIn.Release(control);
        Frames();
    }

    protected static void Command(string line)
    {
        StandIn.Type(line);
        Frames();
        Press("enter");
    }

    protected static void OpenConsole()
    {
        if (!Console.instance.showConsole)
            Press("backquote");
    }

    protected List<string> NewLogs => Logger.getLogs.Skip(logStart).ToList();

    protected bool Logged(string text) => NewLogs.Any(line => line.Contains(text));

    protected static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    protected static float MixerValue(string parameter)
    {
        AudioManager.instance.AudioSoundCollection.BaseAudioMixer.GetFloat(parameter, out float value);
        return value;
    }

    public void Dispose()
    {
        StandIn.ClearScene();
        Directory.Delete(dataPath, true);
    }
}
