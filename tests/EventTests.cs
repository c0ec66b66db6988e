/*
 * Tests the global event system: running events by id from the console, single and loop rules,
 * unknown ids, delayed runs, id allocation, trigger zones, and the multiplier chain. The nested
 * subclasses pass fixed ids 5, 6 and 7 to the base constructor and add optional interfaces.
 * Event<T> builds each event on a new GameObject with an empty UnityEvent, so listeners can be
 * attached before the scene runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EventTests : SceneTest
{
    class ExtraEvent : EventGlobalComponent, IEventAdditionalInvoke
    {
        public int extras;
        public ExtraEvent() : base(5) { }
        public void AdditionalInvoke() => extras++;
    }

    /// <summary>
    /// Keeps looping while runs is below 3; the test's listener raises runs, so the loop stops
    /// after three runs.
    /// </summary>
    class LoopEvent : EventGlobalComponent, IEventLoop
    {
        public int runs;
        public LoopEvent() : base(6) { }
        public bool isLoopEvent => runs < 3;
    }

    /// <summary>
    /// Declares no isLoopEvent of its own and is expected to run once per frame.
    /// </summary>
    class EndlessLoopEvent : EventGlobalComponent, IEventLoop
    {
        public EndlessLoopEvent() : base(7) { }
    }

    class Doubling : EventCore, IEventMultiple
    {
        public void ChangeValue(ref float value) => value *= 2;
    }

    static T Event<T>(string name) where T : EventCore
    {
        var core = new GameObject(name).AddComponent<T>();
        core.ThisEvent = new UnityEvent();
        return core;
    }

    [Fact]
    public void RunEventInvokesListenersAndFollowsSingleAndLoopRules()
    {
        ExtraEvent extra = null;
        LoopEvent loop = null;
        int endlessRuns = 0;
        Start(() =>
        {
            extra = Event<ExtraEvent>("Extra");
            loop = Event<LoopEvent>("Loop");
            loop.ThisEvent.AddListener(() => loop.runs++);
            Event<EndlessLoopEvent>("Endless").ThisEvent.AddListener(() => endlessRuns++);
        });
        OpenConsole();
        Command("runevent 1");
        Command("runevent 2");
        // Event 2 is a single event, so its second run logs nothing.
        Command("runevent 2");
        Command("runevent 5");
        Command("runevent 6");
        Command("runevent 7");
        // Taken after the commands, so the five frames that follow add exactly five endless runs.
        int runsBefore = endlessRuns;
        Frames(5);

        Assert.Equal(runsBefore + 5, endlessRuns);
        Assert.True(Logged("Global event 1 ran"));
        Assert.Single(NewLogs, l => l.Contains("Single event 2 ran"));
        Assert.Equal(1, extra.extras);
        Assert.Equal(3, loop.runs);
    }

    [Fact]
    public void UnknownIdIsLoggedInTheLoggerOnly()
    {
        Start();
        AdwancedMonoBehavoir.useLoggerInScripts = true;
        GlobalEvents.instance.ExecuteEvent(42);

        // The unknown id appears only in Logger's format, not as a Unity log string.
        Assert.True(Logged("with value 'can't find event on id: 42'"));
        Assert.False(Logged("Log String: can't find event"));
    }

    [Fact]
    public void TimedEventsWaitAndDropWithTheirOwner()
    {
        Start();
        GlobalEvents.instance.ExecuteEvent(1, 0.5f);
        Seconds(0.4f);
        Assert.False(Logged("Global event 1 ran"));
        Seconds(0.2f);
        Assert.True(Logged("Global event 1 ran"));

        // A negative delay runs the event on the next frame.
        GlobalEvents.instance.ExecuteEvent(2, -3f);
        Frames();
        Assert.True(Logged("Single event 2 ran"));

        GlobalEvents.instance.ExecuteEvent(1, 1f);
        // Destroying GlobalEvents drops the pending 1 s run, so only the earlier event 1 log
        // remains.
        Object.Destroy(GlobalEvents.instance);
        Seconds(1.5f);
        Assert.Single(NewLogs, l => l.Contains("Global event 1 ran"));
    }

    [Fact]
    public void CreateEventReportsDuplicatesAndGivesFreeIds()
    {
        Start();
        var duplicate = Event<EventGlobalComponent>("Duplicate");
        duplicate.eventID = 1;
        GlobalEvents.instance.CreateEvent(duplicate, false);
        var free = Event<EventGlobalComponent>("Free");
        // The scene already uses ids 1 and 2, so the first free id given is 3.
        GlobalEvents.instance.CreateEvent(free, true);

        Assert.True(Logged("event already exist id: 1"));
        Assert.Equal(3, free.eventID);
    }

    [Fact]
    public void TriggerZonesFireOnEnterInTheirOwnMode()
    {
        EventCore zone2D = null, misTyped = null;
        int entered2D = 0;
        Start(() =>
        {
            zone2D = Event<EventCore>("Zone 2D");
            zone2D.eventType = TypeEvent.Trriger;
            zone2D.ThisEvent.AddListener(() => entered2D++);
            zone2D.gameObject.AddComponent<EventTrigger>().eventMode = GraphicMode.M2D;
            zone2D.gameObject.AddComponent<BoxCollider>();
            misTyped = Event<EventCore>("Not Global");
            misTyped.eventType = TypeEvent.Global;
        });
        // The scene's own trigger zone fires once, between 0.5 s and 2 s after start.
        Seconds(0.5f);
        Assert.False(Logged("Trigger zone entered"));
        Seconds(1.5f);
        Assert.Single(NewLogs, l => l.Contains("Trigger zone entered"));

        var body = new GameObject("Body");
        body.transform.position = new Vector3(5, 0, 0);
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider2D>();
        body.AddComponent<Rigidbody2D>();
        // The body carries both 3D and 2D physics; the 2D-mode zone only fires once the body is
        // moved to the origin.
        Frames(2);
        Assert.Equal(0, entered2D);
        body.transform.position = Vector3.zero;
        Frames(2);
        Assert.Equal(1, entered2D);
        // An event marked Global that is not a global component is switched to Static.
        Assert.Equal(TypeEvent.Static, misTyped.eventType);
    }

    [Fact]
    public void MultiplierPassesItsValueThroughEachEvent()
    {
        EventCoreMultipler once = null, everyFrame = null;
        Start(() =>
        {
            var doubling = Event<Doubling>("Doubling");
            var plain = Event<EventCore>("Plain");
            once = new GameObject("Once").AddComponent<EventCoreMultipler>();
            once.eventBehavoirs.AddRange(new EventCore[] { doubling, doubling, plain });
            everyFrame = new GameObject("Every Frame").AddComponent<EventCoreMultipler>();
            everyFrame.singleUpdate = false;
            everyFrame.eventBehavoirs.Add(doubling);
        });
        float afterStart = everyFrame.Multipler;
        Frames();

        // Two Doublings give 4, and the plain event only logs that it lacks IEventMultipler; the
        // per-frame multiplier doubles again on each frame.
        Assert.Equal(4, once.Multipler);
        Assert.Equal(afterStart * 2, everyFrame.Multipler);
        Assert.True(Logged("Changed value from: Doubling"));
        Assert.True(Logged("Plain Don't have interface IEventMultipler!"));
    }
}
