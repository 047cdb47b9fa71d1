/*
 * Drives two joystick kinds with pointer events and checks the worker's movement and the stick
 * state frame by frame. The first test has a fixed stick walk a worker along the camera heading
 * until a wall on the Obstacle layer stops him. The second checks where a floating stick appears,
 * how drags map to its input vector, and that it hides on release.
 */
using UnityEngine;
using Xunit;

public class WalkingWorkerTests : ExcavatorScene
{
    [Fact]
    public void StickWalksTheWorkerTheWayTheCameraFacesUntilAnObstacle()
    {
        // Naming layer 9 Obstacle makes the mask given to the worker match the wall's layer.
        LayerMask.SetLayer("Obstacle", 9);
        EngineLoop.BeginSceneLoad();
        var view = new GameObject("WorkerCamera");
        // A yaw of 90 points the camera along +x; the 20° pitch must not tilt the worker, whose x
        // angle is asserted as 0.
        view.transform.rotation = Quaternion.Euler(20f, 90f, 0f);
        var worker = new GameObject("Worker") { tag = "Player" };
        Animator body = worker.AddComponent<Animator>();
        var control = worker.AddComponent<HumanPlayerConstraint>().GetComponent<HumanPlayerControl>();
        control.Cam = view;
        control.ConstraintLayer = LayerMask.GetMask("Obstacle");
        var wall = new GameObject("Wall") { layer = 9 };
        wall.AddComponent<BoxCollider>();
        wall.transform.position = new Vector3(4f, 1f, 0f);
        FixedJoystick stick = Rig(new GameObject("WalkStick").AddComponent<HumanPlayerJoystick>().GetComponent<FixedJoystick>());
        EngineLoop.EndSceneLoad();
        Frames(1);

        // Pushed fully up, the worker walks 5 a second along the camera's heading (+x here).
        stick.OnPointerDown(At(100, 300));
        // Ten frames at 5 a second reaching x 1 means each frame here counts 0.02 s.
        Frames(10);
        Assert.True(body.GetBool("IsMove"));
        Assert.Equal(1f, worker.transform.position.x, 3);
        Assert.Equal(0f, worker.transform.position.z, 3);
        Assert.Equal(0f, worker.transform.eulerAngles.x);

        // A step is refused once the wall (its face at x 3.5) is within two units ahead.
        Frames(20);
        // 3.5 − 2 leaves the worker stopped near 1.5, where 30 free frames would have reached x 3.
        Assert.InRange(worker.transform.position.x, 1.4f, 1.6f);
        stick.OnPointerUp(At(100, 300));
        Frames(1);
        Assert.False(body.GetBool("IsMove"));
    }

    [Fact]
    public void FloatingStickAppearsUnderTheFingerAndHidesOnRelease()
    {
        FloatingJoystick stick = Rig(Add<FloatingJoystick>("FloatingStick"));
        Frames(1);
        Assert.False(stick.background.gameObject.activeSelf);
        stick.OnPointerDown(At(600, 400));
        Assert.True(stick.background.gameObject.activeSelf);
        Assert.Equal(new Vector3(600, 400, 0), stick.background.position);
        stick.OnDrag(At(650, 400));
        // A 50 px drag giving 0.5 means the stick's full range is 100 px; the handle follows the
        // 50 px.
        Assert.Equal(new Vector2(0.5f, 0f), stick.inputVector);
        Assert.Equal(new Vector2(50f, 0f), stick.handle.anchoredPosition);
        stick.OnDrag(At(600, 100));
        // A 300 px drag downward clamps to −1 rather than −3.
        Assert.Equal(new Vector2(0f, -1f), stick.inputVector);
        stick.OnPointerUp(At(600, 100));
        Assert.False(stick.background.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, stick.inputVector);
    }
}
