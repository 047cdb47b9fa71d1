/*
 * Tests scene props by running them in the engine loop: a mover, a spinner, a look-at, an animator
 * set up for walking, a prefab that attaches itself to a parent found by name, and a collider
 * switcher that reacts to terrain contact. A static log hook keeps every error-level message, and
 * the constructor clears it before each test. Each test can then require that no errors were
 * logged, or that exactly the expected ones were. LoadPrefab assigns the parent name and local
 * pose between BeginSceneLoad and EndSceneLoad, so the component's fields are already set when the
 * load ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScenePropsTests : GameTest
{
    /// <summary>
    /// Static because the log hook is static. xUnit builds a new instance for each test, so the
    /// instance constructor empties the list at the start of every test.
    /// </summary>
    static readonly List<string> errors = new List<string>();

    static ScenePropsTests()
    {
        // The hook is registered once per type. Only LogType.Error messages are stored; warnings,
        // asserts and exceptions use other LogType values, so they never reach the list.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
    }

    public ScenePropsTests() { errors.Clear(); }

    /// <summary>
    /// Compares by distance, with a tolerance of 0.001. Positions built from rotations seldom match
    /// exactly. The failure message shows both vectors.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
    }

    /// <summary>
    /// Builds a SetLocationPrefab named Mirror with local position (1, 2, 3) and a 45° yaw. All of
    /// its fields are set before EndSceneLoad. The callers control whether zero, one or several
    /// objects named parentName exist at that point.
    /// </summary>
    static SetLocationPrefab LoadPrefab(string parentName)
    {
        EngineLoop.BeginSceneLoad();
        var prop = new GameObject("Mirror").AddComponent<SetLocationPrefab>();
        prop.locationParentName = parentName;
        prop.transform.localPosition = new Vector3(1f, 2f, 3f);
        prop.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
        EngineLoop.EndSceneLoad();
        return prop;
    }

    [Fact]
    public void YardPropsMoveSpinFollowWalkAndSitUnderTheirParent()
    {
        // Cabin is created outside the load bracket, at x 10. The mirror loaded later is expected
        // under it: local (1, 2, 3) plus the cabin's 10 in x gives world (11, 2, 3), and the local
        // 45° yaw is kept.
        var cabin = new GameObject("Cabin");
        cabin.transform.position = new Vector3(10f, 0f, 0f);
        EngineLoop.BeginSceneLoad();
        var truck = new GameObject("Truck").AddComponent<move>();
        var fan = new GameObject("Fan").AddComponent<Rotate>();
        var watcher = new GameObject("Watcher").AddComponent<lookat>();
        watcher.transform.position = new Vector3(0f, 5f, -10f);
        watcher.target = truck.transform;
        var worker = new GameObject("Worker");
        Animator anim = worker.AddComponent<Animator>();
        worker.AddComponent<WalkMana>();
        EngineLoop.EndSceneLoad();
        SetLocationPrefab mirror = LoadPrefab("Cabin");

        // After 50 frames, the truck is expected at (0, 0, 5) and the fan at a yaw of 100. The
        // watcher should face the truck, and the worker's animator should hold Speed 0.5 with
        // Aiming false.
        Frames(50);
        AssertNear(new Vector3(0f, 0f, 5f), truck.transform.position);
        Assert.Equal(100f, fan.transform.eulerAngles.y, 2);
        AssertNear((truck.transform.position - watcher.transform.position).normalized, watcher.transform.forward);
        Assert.Equal(0.5f, anim.GetFloat("Speed"));
        Assert.False(anim.GetBool("Aiming"));
        Assert.Same(cabin.transform, mirror.transform.parent);
        AssertNear(new Vector3(11f, 2f, 3f), mirror.transform.position);
        Assert.Equal(45f, mirror.transform.localEulerAngles.y, 2);
        Assert.Empty(errors);
    }

    [Fact]
    public void SetLocationPrefabLogsErrorWhenParentNameIsMissingOrShared()
    {
        // No object named Cabin exists yet. The prop therefore stays at the scene root and logs
        // exactly one error.
        SetLocationPrefab prop = LoadPrefab("Cabin");
        Assert.Null(prop.transform.parent);
        Assert.Equal(new[] { "Parent's Prefab: Cabin isn't exist" }, errors);

        errors.Clear();
        // Two objects now carry the same name, so the lookup is ambiguous. The prop again stays
        // unparented, and a different message is logged.
        new GameObject("Cabin");
        new GameObject("Cabin");
        prop = LoadPrefab("Cabin");
        Assert.Null(prop.transform.parent);
        Assert.Equal(new[] { "You have more than 1 with this parent's name: Cabin" }, errors);
    }

    [Fact]
    public void CollidersTurnToTriggersOnlyWhileTouchingTerrain()
    {
        var bucket = new GameObject("Bucket");
        var box = bucket.AddComponent<BoxCollider>();
        var mesh = bucket.AddComponent<MeshCollider>();
        bucket.AddComponent<ChangeIsTriger>();
        var terrain = new GameObject("Terrain");
        terrain.tag = "Terrain";
        terrain.AddComponent<BoxCollider>();
        var rock = new GameObject("Rock");
        rock.AddComponent<BoxCollider>();
        // One frame lets the new components start before any contact is simulated.
        Frames(1);

        // A stay against an untagged rock leaves the colliders solid. Only the object tagged
        // Terrain is expected to switch them.
        Physics.Touch(bucket, rock, false, "stay");
        Assert.False(box.isTrigger);
        // Staying on Terrain turns the bucket's BoxCollider and its MeshCollider into triggers at
        // once.
        Physics.Touch(bucket, terrain, false, "stay");
        Assert.True(box.isTrigger);
        Assert.True(mesh.isTrigger);
        Physics.Touch(bucket, terrain, false, "exit");
        Assert.False(box.isTrigger);
        Assert.False(mesh.isTrigger);
        // Once a trigger, the bucket leaves the terrain as a trigger and turns solid again.
        Physics.Touch(bucket, terrain, false, "stay");
        // The third argument marks this exit as a trigger contact, which matches the bucket's
        // state at that moment.
        Physics.Touch(bucket, terrain, true, "exit");
        Assert.False(box.isTrigger);
        Assert.False(mesh.isTrigger);
    }
}
