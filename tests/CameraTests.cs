/*
 * Exercises the camera system in a running scene: how CameraManager initialises, updates and
 * resets its cores, key-driven cycling, brain blending, and the pan, top-down, first-person,
 * third-person and cinematic cores, plus their selection gizmos. Each test starts the scene
 * through Start, sometimes with a setup callback, then advances time with Frames or Seconds. It
 * then inspects CameraManager.instance's core list and Cinemachine brain. Switching goes either
 * through the manager or through PlayerTest.currentcam, and StopCycling turns that component off
 * when a test needs the core list to itself.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    /// <summary>
    /// Appends the name of every lifecycle and extension callback to calls, so a test can assert
    /// the exact order in which the manager drives one core.
    /// </summary>
    class HookedCamera : CameraCore, ICameraExtendBeforeUpdate, ICameraExtendAfterUpdate, ICameraExtendEndUpdateReset, ICameraExtendInitSingleUpdate
    {
        public readonly List<string> calls = new List<string>();
        public override void InitCamera() => calls.Add("Init");
        public override void ResetCamera() => calls.Add("Reset");
        public override bool UpdateCamera()
        {
            calls.Add("Update");
            return true;
        }
        public void BeforeUpdate() => calls.Add("Before");
        public void AfterUpdate() => calls.Add("After");
    }

    /// <summary>
    /// In the unmodified scene, Cores[1] is the pan core, [2] top-down, [3] first person, [4] third
    /// person and [5] cinematic, as the casts and activations below rely on.
    /// </summary>
    static List<CameraCore> Cores => CameraManager.instance.cameraCores;
    static CinemachineBrain Brain => CameraManager.instance.brain;

    static void StopCycling() => Object.FindObjectOfType<PlayerTest>().enabled = false;

    /// <summary>
    /// Waits 0.6 s after switching, longer than the 0.5 s blend measured in
    /// BrainBlendsToTheLiveCameraPose, so assertions see the settled pose.
    /// </summary>
    static void Activate(int id)
    {
        Object.FindObjectOfType<PlayerTest>().currentcam = id;
        Seconds(0.6f);
    }

    /// <summary>
    /// Compares by distance; the cinematic checks widen the default 0.01 tolerance to 0.5.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float tolerance = 0.01f) => (a - b).magnitude < tolerance;

    [Fact]
    public void ManagerInitialisesAllAndUpdatesOnlyTheActiveCore()
    {
        HookedCamera hooked = null;
        Start(() =>
        {
            StopCycling();
            // Inserted at index 0 so the manager treats it as the starting core; its
            // ignoreTimeScale setting is expected to reach the brain's m_IgnoreTimeScale.
            hooked = new GameObject("CM Hooked").AddComponent<HookedCamera>();
            hooked.CameraID = 99;
            hooked.cameraBrainSettings.ignoreTimeScale = true;
            Object.FindObjectOfType<CameraManager>().cameraCores.Insert(0, hooked);
        });

        // Initialisation gives Init, Reset and one Update; each of the two frames that follow adds
        // Before, Update, After and a closing Reset.
        Assert.Equal(new[] { "Init", "Reset", "Update", "Before", "Update", "After", "Reset", "Before", "Update", "After", "Reset" }, hooked.calls);
        Assert.True(Brain.m_IgnoreTimeScale);
        Assert.True(hooked.cam.enabled);
        Assert.False(Cores[1].cam.enabled);

        // ActivateCamera takes a CameraID, not an index, so the lookup in the last assertion goes
        // by CameraID; the outgoing core gets one more Reset and its virtual camera is disabled.
        CameraManager.instance.ActivateCamera(1);
        Frames();
        Assert.Equal("Reset", hooked.calls.Last());
        Assert.False(hooked.cam.enabled);
        Assert.Equal(Cores.Single(c => c.CameraID == 1).cam, Brain.ActiveVirtualCamera);
    }

    [Fact]
    public void EmptyCameraListWarnsAndRetries()
    {
        HookedCamera hooked = null;
        Start(() =>
        {
            StopCycling();
            // With the list emptied the manager only warns, and the hooked core, not yet in the
            // list, receives no calls.
            Object.FindObjectOfType<CameraManager>().cameraCores.Clear();
            hooked = new GameObject("CM Late").AddComponent<HookedCamera>();
        });
        Assert.True(Logged("Camera List Has Empty"));
        Assert.Empty(hooked.calls);

        // Once a core appears, the next frame initialises it: Init, Reset, Update.
        Cores.Add(hooked);
        Frames();
        Assert.Equal(new[] { "Init", "Reset", "Update" }, hooked.calls);
    }

    [Fact]
    public void NextAndPreviousKeysCycleAndWrap()
    {
        Start();
        // From the first core, q wraps back to the last; the two e presses then wrap to index 0
        // and move on to index 1.
        Press("q");
        Frames();
        Assert.Equal(Cores.Last().cam, Brain.ActiveVirtualCamera);
        Press("e");
        Press("e");
        Frames();
        Assert.Equal(Cores[1].cam, Brain.ActiveVirtualCamera);
        Assert.True(Cores[1].cam.enabled);
        Assert.False(Cores.Last().cam.enabled);
    }

    [Fact]
    public void BrainBlendsToTheLiveCameraPose()
    {
        Start();
        Assert.True(Near(new Vector3(0, 5, -10), Camera.main.transform.position));
        Press("e");
        // The blend starts on the same step as the key press and is finished 0.5 s later.
        Assert.True(Brain.IsBlending);
        Seconds(0.5f);

        Assert.False(Brain.IsBlending);
        Assert.True(Near(new Vector3(0, 0, -10), Camera.main.transform.position));
    }

    [Fact]
    public void PanCamerasMoveTheTargetWithinTheirLimits()
    {
        Start();
        var target = CameraManager.instance.defautTargetTransform;
        Activate(1);
        // Holding d for ten frames moves the target 2 units along x.
        StandIn.Press("d");
        Frames(10);
        StandIn.Release("d");
        Frames();
        Assert.Equal(2f, target.position.x, 2);
        // A mouse near the screen's top edge pans for 2 s, but y stops at 10, the same top edge
        // the gizmo test draws for this core.
        StandIn.MoveMouse(new Vector2(1000, 1078));
        Seconds(2);
        Assert.Equal(10f, target.position.y, 3);
        // Puts the mouse back so the later cores do not keep edge-panning.
        StandIn.MoveMouse(new Vector2(960, 540));

        Activate(2);
        var start = target.position;
        StandIn.Press("w");
        Frames(10);
        StandIn.Release("w");
        // Ten frames of w move the top-down target 1 unit in z and leave its height unchanged.
        Assert.Equal(1f, target.position.z - start.z, 2);
        Assert.Equal(start.y, target.position.y, 3);

        ((CameraTopDown)Cores[2]).useCameraMove = false;
        Frames();
        Assert.Equal(Find("Player").transform, Cores[2].cam.Follow);
    }

    [Fact]
    public void FirstPersonDrivesThePovAndLimitsLookAround()
    {
        Start();
        var camera = (CameraFirstPerson)Cores[3];
        var pov = camera.cam.GetCinemachineComponent<CinemachinePOV>();
        var model = Find("Model").transform;
        Activate(3);
        Assert.True(Near(new Vector3(0, 1.5f, 0), camera.transform.position));

        // Sensitivity 2 is expected to set the POV axis max speed to 600.
        CameraManager.instance.globalSensevity = 2;
        // A 10-pixel move from (960, 540) turns the axis by 10 degrees, and the model's yaw
        // catches up two frames later.
        StandIn.MoveMouse(new Vector2(970, 540));
        Frames();
        Assert.Equal(600, pov.m_HorizontalAxis.m_MaxSpeed);
        Assert.Equal(10f, pov.m_HorizontalAxis.Value, 2);
        Frames(2);
        Assert.Equal(10f, model.eulerAngles.y, 1);

        // While the right button is held the view looks around on its own: a large move is clamped
        // at 55 degrees and the model does not turn.
        StandIn.Press("<Mouse>/rightButton");
        Frames();
        StandIn.MoveMouse(new Vector2(1470, 540));
        Frames();
        Assert.Equal(55f, pov.m_HorizontalAxis.Value, 2);
        // Releasing snaps the axis back to the model's 10 degrees; a further 20-pixel move (1470
        // to 1490) then turns the model to 30.
        StandIn.Release("<Mouse>/rightButton");
        Frames(2);
        Assert.Equal(10f, pov.m_HorizontalAxis.Value, 2);
        Assert.Equal(10f, model.eulerAngles.y, 1);
        StandIn.MoveMouse(new Vector2(1490, 540));
        Frames(3);
        Assert.Equal(30f, model.eulerAngles.y, 1);
    }

    [Fact]
    public void ThirdPersonFollowsAndCentresItsOrigin()
    {
        Start();
        var player = Find("Player").transform;
        Activate(4);
        Assert.True(Near(new Vector3(0, 0, -6), Camera.main.transform.position));

        // A 30-pixel move over ten frames yaws the player 15 degrees; the camera stays 6 units
        // behind the player along its own view direction.
        StandIn.MoveMouse(new Vector2(990, 540));
        Frames(10);
        Assert.Equal(15f, player.eulerAngles.y, 1);
        Assert.True(Near(player.position - Camera.main.transform.forward * 6, Camera.main.transform.position));
        Assert.True(Camera.main.transform.forward.x > 0.2f);
        Assert.True(Near(Camera.main.transform.forward, Find("Billboard").transform.forward));
    }

    /// <summary>
    /// Starts the scene with a callback that edits "Shot A", then selects cinematic slot 5 directly
    /// instead of through Activate's wait; it returns the cinematic core's transform so callers can
    /// check which shot it sits at.
    /// </summary>
    Transform StartCinematic(System.Action<CameraCinematicData> shotA)
    {
        Start(() => shotA(Object.FindObjectsOfType<CameraCinematicData>().First(s => s.name == "Shot A")));
        Object.FindObjectOfType<PlayerTest>().currentcam = 5;
        Frames(2);
        return Cores[5].transform;
    }

    [Fact]
    public void CinematicChangesShotOnTimerRangeSightAndDetection()
    {
        var shotB = new Vector3(0, 3, 8);
        var camera = StartCinematic(shot => { });
        Assert.True(Near(new Vector3(8, 3, 0), camera.position, 0.5f));
        Assert.Equal(Find("Player").transform, Cores[5].cam.LookAt);
        // After 3 s the timer moves the camera from shot A (8, 3, 0) to shot B (0, 3, 8); leaving
        // and re-entering the core restarts it at A.
        Seconds(3);
        Assert.True(Near(shotB, camera.position, 0.5f));
        Activate(0);
        Object.FindObjectOfType<PlayerTest>().currentcam = 5;
        Frames(2);
        Assert.True(Near(new Vector3(8, 3, 0), camera.position, 0.5f));

        // A minimum distance of 9 rules out shot A, so the camera starts at B.
        camera = StartCinematic(shot => shot.minCameraDistance = 9);
        Assert.True(Near(shotB, camera.position, 0.5f));

        void Box(Vector3 position, float size)
        {
            var box = new GameObject("Box") { layer = 9 };
            box.AddComponent<BoxCollider>();
            box.transform.position = position;
            box.transform.localScale = Vector3.one * size;
        }
        // A layer-9 box at (4, 1.5, 0), halfway between shot A and the origin, blocks the line of
        // sight, so B is used; a box at (16, 6, 0), twice A's position and so beyond it, does not
        // block.
        camera = StartCinematic(shot => Box(new Vector3(4, 1.5f, 0), 1));
        Assert.True(Near(shotB, camera.position, 0.5f));
        camera = StartCinematic(shot => Box(new Vector3(16, 6, 0), 4));
        Assert.True(Near(new Vector3(8, 3, 0), camera.position, 0.5f));

        // A guard just above shot A, with nextCameraOnDetect set and a detectZone of 1, sends the
        // camera on to B.
        camera = StartCinematic(shot =>
        {
            shot.nextCameraOnDetect = true;
            shot.detectZone = 1;
            var guard = new GameObject("Guard") { layer = 9 };
            guard.AddComponent<SphereCollider>();
            guard.transform.position = new Vector3(8, 4.5f, 0);
        });
        Assert.True(Near(shotB, camera.position, 0.5f));
    }

    [Fact]
    public void GizmosDrawThePanLimitBox()
    {
        Start();
        var box = StandIn.DrawGizmosSelected(Cores[1].gameObject).ToList();
        // The pan core draws six lines with red 1 and green 0, the first being the top edge from x
        // -10 to 10 at y 10, and ends with a sphere at the origin.
        Assert.Equal(6, box.Count(g => g.kind == "Line" && g.color.r == 1 && g.color.g == 0));
        Assert.Equal((new Vector3(-10, 10, 0), new Vector3(10, 10, 0)), (box[0].from, box[0].to));
        Assert.Equal(("Sphere", Vector3.zero), (box.Last().kind, box.Last().from));

        var ground = StandIn.DrawGizmosSelected(Cores[2].gameObject).ToList();
        // The top-down core's first six gizmos lie at height 1, and the default core draws none.
        Assert.All(ground.Take(6), g => Assert.Equal(1, g.from.y));
        Assert.Empty(StandIn.DrawGizmosSelected(Cores[0].gameObject));
    }
}
