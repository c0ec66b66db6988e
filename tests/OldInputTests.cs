/*
 * Exercises the OldInputEvent wrapper, which answers old-style queries for named axes, buttons,
 * keys, mouse, touches and key combinations from simulated input. It then checks gameplay scripts
 * in the demo scene: lane changes, road modules, trees, an elevator and a walker on a sphere. Held
 * returns what a query reads on the frame a key goes down, then releases the key and runs one more
 * frame, so the next query starts from a released state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OldInputTests : SceneTest
{
    static OldInputEvent Events => OldInputEvent.instance;

    static T Held<T>(string key, Func<T> read)
    {
        StandIn.Press(key);
        Frames();
        T value = read();
        StandIn.Release(key);
        Frames();
        return value;
    }

    [Fact]
    public void NamedAxesReadTheirKeys()
    {
        Start();
        // d and leftArrow read +1 and -1 on the same axis. With the flag set, holding d into a
        // second frame reads 0, while the status query without the flag still reports Positive.
        Assert.Equal(1, Held("d", () => Events.GetAxisRaw("Horizontal")));
        Assert.Equal(-1, Held("leftArrow", () => Events.GetAxisRaw("Horizontal")));
        Assert.Equal(OldInputAxisRawStatus.Negative, Held("a", () => Events.GetAxisRawStatus("Horizontal", true)));
        StandIn.Press("d");
        Frames(2);
        Assert.Equal(0, Events.GetAxisRaw("Horizontal", true));
        Assert.Equal(OldInputAxisRawStatus.Positive, Events.GetAxisRawStatus("Horizontal"));
        StandIn.Release("d");

        // Edits to the live axis settings take effect at once: with invert on, rightArrow reads
        // -1, and with altNegativeKey cleared it reads 0.
        var axes = OldInputManager.instance.DefaultAxes.axes;
        axes[0].invert = true;
        Assert.Equal(-1, Held("rightArrow", () => Events.GetAxisRaw("Horizontal")));
        axes[0].altNegativeKey = KeyCode.None;
        Assert.Equal(0, Held("rightArrow", () => Events.GetAxisRaw("Horizontal")));
    }

    [Fact]
    public void ButtonsAndCombinations()
    {
        Start();
        // Down and held are both true on the press frame, and Up is true on the frame after
        // release, which Held has already run.
        Assert.True(Held("space", () => Events.GetButtonDown("Jump") && Events.GetButton("Jump")));
        Assert.True(Events.GetButtonUp("Jump"));
        Assert.False(Held("leftCtrl", () => Events.GetButton("Fire")));
        Assert.True(Held("<Mouse>/leftButton", () => Events.GetButton("Fire") && Events.GetMouseButtonDown(0)));

        StandIn.Press("space");
        StandIn.Press("<Mouse>/leftButton");
        Frames();
        // Both the KeyCode and the named-button combinations pass while all inputs are held. One
        // frame later, still held, the named form fails while GetMouseButton stays true.
        Assert.True(Events.InputCombination(new[] { KeyCode.Space, KeyCode.Mouse0 }));
        Assert.True(Events.InputCombination(new[] { "Jump", "Fire" }));
        Assert.False(Events.InputCombination(new[] { KeyCode.Space, KeyCode.A }));
        Frames();
        Assert.False(Events.InputCombination(new[] { "Jump", "Fire" }));
        Assert.True(Events.GetMouseButton(0));
    }

    [Fact]
    public void UnknownAxisIsLoggedAndReadsEmpty()
    {
        Start();
        // An unknown axis name reads 0 instead of throwing, and writes the logged message.
        Assert.Equal(0, Held("d", () => Events.GetAxisRaw("Strafe")));
        Assert.True(Logged("Input value, and that's a bad name  Request Name: Strafe"));
    }

    [Fact]
    public void KeysMouseWheelAndTouches()
    {
        Start();
        StandIn.Press("x");
        Frames();
        Assert.True(Events.GetKeyDown(KeyCode.X) && Events.GetKey(KeyCode.X) && Events.anyKey && Events.anyKeyDown);
        // GetCurrentKeyPressed and GetKeyDown report only on the press frame; on the next frame
        // they give None and false although the key is still held.
        Assert.Equal(KeyCode.X, Events.GetCurrentKeyPressed());
        Frames();
        Assert.False(Events.GetKeyDown(KeyCode.X));
        Assert.Equal(KeyCode.None, Events.GetCurrentKeyPressed());
        StandIn.Release("x");
        Frames();
        Assert.True(Events.GetKeyUp(KeyCode.X) && Events.anyKeyUp);
        Assert.False(Events.anyKey);

        // The move and the scroll land in the same frame; touches are set directly and are read
        // without running a frame.
        StandIn.MoveMouse(new Vector2(1060, 590));
        StandIn.Scroll(0.5f);
        Frames();
        Assert.Equal(new Vector3(1060, 590, 0), Events.mousePosition);
        Assert.Equal(10, Events.GetMouseX(), 3);
        Assert.Equal(5, Events.GetMouseY(), 3);
        Assert.Equal(0.5f, Events.GetMouseWheel());
        StandIn.SetTouches(new Touch { fingerId = 1, position = new Vector2(3, 4) });
        Assert.Equal(1, Events.TouchCount());
        Assert.Equal(new Vector2(3, 4), Events.GetTouch(0).position);

        // Key names are case-sensitive: F5 parses, while f5 throws ArgumentException.
        Assert.Equal(KeyCode.F5, Events.StringToKeyCode("F5"));
        Assert.Throws<ArgumentException>(() => Events.StringToKeyCode("f5"));
    }

    [Fact]
    public void RiderMovesBetweenLanesAndStopsAtTheEdges()
    {
        Start();
        var rider = Find("Rider").GetComponent<PlayerControler>();
        // Lanes are 3 units apart on z and the rider stops at the edges: the first left goes 99.5
        // → 96.5 and the second does nothing; then the rights go 96.5 → 99.5 → 102.5 and the third
        // does nothing.
        Assert.Equal(new Vector3(-3.5f, 1.75f, 99.5f), rider.transform.position);
        Press("leftArrow");
        Press("leftArrow");
        Assert.Equal(Position.Left, rider.positionState);
        Assert.Equal(96.5f, rider.transform.position.z, 3);
        Press("rightArrow");
        Press("rightArrow");
        Press("rightArrow");
        Assert.Equal(1, rider.state);
        Assert.Equal(102.5f, rider.transform.position.z, 3);
    }

    [Fact]
    public void GameplayPartsFollowTheirRules()
    {
        Start();
        var modules = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "RoadModule(Clone)").Select(t => t.position.x);
        Assert.Equal(new[] { 0f, -21f, -42f, -63f }, modules);
        var trees = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Tree(Clone)").ToList();
        Assert.Equal(10, trees.Count);
        // Ten trees lie on the ground within radius 20, and the spawner's DoIt is off after they
        // have spawned.
        Assert.All(trees, t => Assert.True(t.position.magnitude <= 20.001f && t.position.y == 0));
        Assert.False(Find("Forest").GetComponent<SpawnInCircle>().DoIt);

        var elevator = Find("Elevator").transform;
        Seconds(1);
        Assert.Equal(2, elevator.position.y, 1);
        Seconds(3);
        Assert.True(elevator.position.y <= 6.05f && elevator.position.y > 4);

        var walker = Find("Walker").transform;
        Assert.Equal(-89.5f, walker.position.y, 3);
        StandIn.Press("d");
        StandIn.Press("rightArrow");
        Seconds(0.5f);
        StandIn.Release("d");
        StandIn.Release("rightArrow");
        Frames();
        // The walker starts 10.5 above the sphere centre at (0,-100,0). After moving, it keeps
        // that distance, with its up along the radius and its forward perpendicular to it.
        Assert.Equal(10.5f, Vector3.Distance(walker.position, new Vector3(0, -100, 0)), 3);
        Assert.InRange(walker.position.x, 2, 3);
        Assert.Equal(0, Vector3.Dot(walker.forward, walker.up), 3);
        Assert.True(((walker.position - new Vector3(0, -100, 0)).normalized - walker.up).magnitude < 1e-3f);
        // modules is a deferred LINQ query, so Count runs it again on the live scene; lowering the
        // limit removes no module within one frame.
        ModuleSpawner.instance.maxModulesOnScene = 2;
        Frames();
        Assert.Equal(4, modules.Count());
    }
}
