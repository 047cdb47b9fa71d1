/*
 * Runs a BulldozerManager for whole frames under key and pad input. It checks where the body ends
 * up, that the tread texture scrolls, the animator layers' normalized times and the YumboDump run
 * counter in PlayerPrefs. LoadBulldozer builds the body, the animator layers, the controller
 * config and both treads inside one scene load, adding BulldozerManager last and giving it the
 * treads before the load ends. Each test then runs one frame before pressing anything.
 */
using System.IO;
using Bulldozer;
using UnityEngine;
using Xunit;

public class BulldozerManagerTests : GameTest
{
    GameObject treadsL, treadsR;
    Animator anim;

    // The bulldozer as its scene holds it: turned so that it drives (along its right) toward +z, a tread on either
    // side, an animator with the arm and blade layers (the blade layer, index 2, starts at its middle).
    BulldozerManager LoadBulldozer()
    {
        EngineLoop.BeginSceneLoad();
        var body = new GameObject("Bulldozer");
        body.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        anim = body.AddComponent<Animator>();
        anim.AddLayer("UpDownArm", "ArmSpeed", 1f, false);
        anim.AddLayer("BladeRotate", "BladeRotateSpeed", 1f, false);
        body.AddComponent<BulldozerCustomController>().controllerFileName = "BulldozerControllerConfig.json";
        treadsL = new GameObject("TreadsL");
        treadsL.transform.SetParent(body.transform);
        // Positions are set after parenting, so they are world positions: the treads sit 1 unit
        // either side of the line the body drives along.
        treadsL.transform.position = new Vector3(-1f, 0f, 0f);
        treadsL.AddComponent<MeshRenderer>();
        treadsR = new GameObject("TreadsR");
        treadsR.transform.SetParent(body.transform);
        treadsR.transform.position = new Vector3(1f, 0f, 0f);
        treadsR.AddComponent<MeshRenderer>();
        var bull = body.AddComponent<BulldozerManager>();
        bull.TreadsL = treadsL;
        bull.TreadsR = treadsR;
        EngineLoop.EndSceneLoad();
        return bull;
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    float LayerTime(string layer) { return anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex(layer)).normalizedTime; }

    [Fact]
    public void KeysDriveOnTreadsRaiseArmTurnBladeAndCountTheRun()
    {
        BulldozerManager bull = LoadBulldozer();
        Assert.True(File.Exists(Path.Combine(dataDir, "BulldozerControllerConfig.json")));
        Frames(1);
        Assert.Equal(0.5f, LayerTime("BladeRotate"), 2);

        Input.SetKey(KeyCode.R, true);
        Input.SetKey(KeyCode.Y, true);
        // Both treads forward for 50 frames move the body 1.75 along +z, which is 0.035 per frame.
        Frames(50);
        AssertNear(new Vector3(0f, 0f, 1.75f), bull.transform.position, 0.01f);
        Assert.NotEqual(0f, treadsL.GetComponent<Renderer>().material.mainTextureOffset.y);
        // The counter had no stored value, so one counted run gives 1.
        Assert.Equal(1, PlayerPrefs.GetInt("YumboDump"));
        Input.SetKey(KeyCode.R, false);
        Input.SetKey(KeyCode.Y, false);

        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.A, true);
        Frames(10);
        Assert.True(LayerTime("UpDownArm") > 0.5f);
        // A lowers the blade from its 0.5 start at 0.02 per frame (0.3 after 10 frames), so by 30
        // frames it would pass 0 and is held near it.
        Assert.Equal(0.3f, LayerTime("BladeRotate"), 2);
        Frames(20);
        Assert.Equal(1f, LayerTime("UpDownArm"));
        Assert.InRange(LayerTime("BladeRotate"), 0f, 0.01f);
        // The count is still 1 because driving on does not count another run.
        Assert.Equal(1, PlayerPrefs.GetInt("YumboDump"));
    }

    [Fact]
    public void PadCommandsDriveLikeKeysOpposingKeysCancelAndOneTreadPivots()
    {
        // A stored count of 4 shows that a run adds to the stored value, giving 5.
        PlayerPrefs.SetInt("YumboDump", 4);
        BulldozerManager bull = LoadBulldozer();
        Frames(1);

        // PS4 JIS: left tread forward is button 3, right tread forward button 14; arm up is axis 15 negative.
        Input.SetJoystickButton(3, true);
        Input.SetJoystickButton(14, true);
        Input.SetAxis("Axis 15", -1f);
        Frames(50);
        AssertNear(new Vector3(0f, 0f, 1.75f), bull.transform.position, 0.01f);
        Assert.Equal(1f, LayerTime("UpDownArm"));
        Assert.Equal(5, PlayerPrefs.GetInt("YumboDump"));
        // The pad button and axis set above are cleared before the key checks.
        Input.Clear();

        Vector3 at = bull.transform.position;
        Input.SetKey(KeyCode.R, true);
        // R and F together cancel out, so the body stays put and InDriveMode stays false.
        Input.SetKey(KeyCode.F, true);
        Frames(10);
        Assert.Equal(at, bull.transform.position);
        Assert.False(bull.InDriveMode);

        // The right tread alone turns the body about the left tread.
        Input.SetKey(KeyCode.F, false);
        Input.SetKey(KeyCode.R, false);
        Input.SetKey(KeyCode.Y, true);
        Vector3 pivot = treadsL.transform.position;
        float reach = (treadsR.transform.position - pivot).magnitude;
        Frames(50);
        Assert.NotEqual(at, bull.transform.position);
        Assert.Equal(pivot.x, treadsL.transform.position.x, 3);
        Assert.Equal(pivot.z, treadsL.transform.position.z, 3);
        Assert.Equal(reach, (treadsR.transform.position - pivot).magnitude, 3);
        // Starting at -90 (that is, 270), 50 frames of the right tread alone turn the body 7.5
        // degrees further at 0.15 per frame, giving 262.5.
        Assert.Equal(360f - 90f - 7.5f, bull.transform.eulerAngles.y, 1);
    }
}
