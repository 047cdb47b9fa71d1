/*
 * Checks the MagicalFX effect components by building each scene in code and stepping frames, with
 * 50 frames to a second as the checked distances assume. Templates for spawned objects hang under
 * an inactive Prefabs root, so only their "(Clone)" copies run and are found by name. The first
 * test follows a moving, camera-shaking skill that dies into a spinning explosion that removes
 * itself. The second checks a caster laying out a centred row of wall pieces, and the third a
 * pushed debris piece and a drifting smoke puff.
 */
using MagicalFX;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    // A template as a scene keeps it: under an inactive root, so it neither runs nor is found; its copies are active.
    static GameObject Template(string name)
    {
        // Every template in a test shares the one root, and the root is made inactive again even
        // when it is found.
        GameObject root = GameObject.Find("Prefabs") ?? new GameObject("Prefabs");
        root.SetActive(false);
        var go = new GameObject(name);
        go.transform.SetParent(root.transform);
        return go;
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Compares by distance, so tolerance bounds the length of the difference, not each axis.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void SkillFliesShakesCameraThenDiesIntoSpinningExplosionThatFades()
    {
        EngineLoop.BeginSceneLoad();
        var cam = new GameObject("Main Camera").AddComponent<FX_Camera>();
        cam.transform.position = new Vector3(0f, 1f, -10f);
        GameObject explosion = Template("Explosion");
        explosion.AddComponent<FX_Rotation>().Speed = new Vector3(0f, 2f, 0f);
        explosion.AddComponent<FX_LifeTime>().LifeTime = 0.5f;
        var skill = new GameObject("Fireball");
        skill.AddComponent<Rigidbody>().useGravity = false;
        skill.AddComponent<FX_Mover>().Speed = 2f;
        skill.AddComponent<FX_ShakeCamera>().Power = new Vector3(0f, 0.5f, 0f);
        var scale = skill.AddComponent<FX_RandomScale>();
        scale.ScaleMin = 0.5f;
        var life = skill.AddComponent<FX_LifeTime>();
        life.LifeTime = 1f;
        life.SpawnAfterDead = explosion;
        EngineLoop.EndSceneLoad();

        // After one frame the shake has already moved the camera, and the random scale lies
        // between ScaleMin and 1.
        Frames(1);
        Assert.NotEqual(new Vector3(0f, 1f, -10f), cam.transform.position);
        Assert.InRange(skill.transform.localScale.x, 0.5f, 1f);

        // At 50 frames the skill still exists at its 1-second lifetime and has moved 2 × 1 = 2
        // along z. The shake has also settled back to within 0.01 of the start.
        Frames(49);
        Assert.True(skill != null);
        AssertNear(new Vector3(0f, 0f, 2f), skill.transform.position, 0.05f);
        AssertNear(new Vector3(0f, 1f, -10f), cam.transform.position, 0.01f);

        // Two more frames pass the lifetime: the skill is gone and its explosion copy stands where
        // it died, near z 2.
        Frames(2);
        Assert.True(skill == null);
        GameObject boom = GameObject.Find("Explosion(Clone)");
        Assert.NotNull(boom);
        Assert.InRange(boom.transform.position.z, 1.99f, 2.1f);
        float yaw = boom.transform.eulerAngles.y;
        Frames(10);
        // The expected 20-degree turn in 10 frames means Speed y 2 is applied per frame, not per
        // second.
        Assert.Equal(yaw + 20f, boom.transform.eulerAngles.y, 1);
        // Thirty frames after spawning, past the 0.5-second (25-frame) lifetime, the explosion is
        // gone.
        Frames(20);
        Assert.True(boom == null);
    }

    [Fact]
    public void RaisingWallSpawnsSkillRowCentredAhead()
    {
        EngineLoop.BeginSceneLoad();
        GameObject piece = Template("Piece");
        GameObject skill = Template("WallSkill");
        var spawner = skill.AddComponent<FX_SpawnDirection>();
        spawner.FX = piece;
        spawner.Number = 5;
        spawner.Frequency = 0f;
        var caster = new GameObject("Caster").AddComponent<RaisingWall>();
        caster.Skill = skill;
        EngineLoop.EndSceneLoad();

        Frames(1);
        // Five pieces spaced one apart and centred give offsets -2 to 2, so the row starts at -2.
        // The wall copy faces +x from that offset, 2 ahead.
        Assert.Equal(-2f, caster.Offset);
        GameObject wall = GameObject.Find("WallSkill(Clone)");
        AssertNear(new Vector3(-2f, 0f, 2f), wall.transform.position);
        AssertNear(Vector3.right, wall.transform.forward);
        var xs = new System.Collections.Generic.List<float>();
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            if (go.name == "Piece(Clone)") { Assert.Equal(2f, go.transform.position.z, 3); xs.Add(go.transform.position.x); }
        xs.Sort();
        Assert.Equal(new[] { -2f, -1f, 0f, 1f, 2f }, xs.ConvertAll(x => Mathf.Round(x)));
    }

    [Fact]
    public void DebrisFliesAlongRandomFacingAndSmokeDriftsWithinNoise()
    {
        EngineLoop.BeginSceneLoad();
        var debris = new GameObject("Debris");
        debris.AddComponent<FX_RandomRotation>().Rotation = new Vector3(0f, 90f, 0f);
        var body = debris.AddComponent<Rigidbody>();
        body.useGravity = false;
        debris.AddComponent<FX_AddForceForward>().Force = 300f;
        var smoke = new GameObject("Smoke").AddComponent<FX_MoverRandom>();
        smoke.Speed = 1f;
        smoke.Noise = new Vector3(0.5f, 0f, 0f);
        EngineLoop.EndSceneLoad();

        Frames(50);
        float yaw = debris.transform.eulerAngles.y;
        // eulerAngles wraps a negative yaw into 270 to 360, so a random yaw within ±90 can land on
        // either side.
        Assert.True(yaw <= 90f || yaw >= 270f, "yaw " + yaw);
        // The speed is still 6 after 50 gravity-free frames, so the push is expected once, not as
        // a steady force.
        Assert.Equal(6f, body.velocity.magnitude, 3);
        AssertNear(debris.transform.forward, body.velocity.normalized);
        // Speed 1 for one second gives z 1, and noise of 0.5 keeps x within ±0.5.
        Assert.Equal(1f, smoke.transform.position.z, 3);
        Assert.InRange(smoke.transform.position.x, -0.5f, 0.5f);
    }
}
