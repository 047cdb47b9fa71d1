using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the safety stage scenes hold: the panels and text slots of the HUD, the excavator, workers
/// and plain boxes. Build between EngineLoop.BeginSceneLoad and EndSceneLoad, as a scene loads.
/// </summary>
public static class SafetyRig
{
    /// <summary>The settings and pad layouts, as the menu leaves them (the stage controllers make them when missing).</summary>
    public static void Settings()
    {
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
    }

    public static void Hud()
    {
        foreach (GUIName name in new[] { GUIName.AlertDialog, GUIName.SolutionBoard })
        {
            var panel = new GameObject(name.ToString());
            panel.SetActive(false);
            panel.AddComponent<GUIComponent>().nameGUI = name;
        }
        foreach (DynamicTextName name in new[] { DynamicTextName.Guide, DynamicTextName.InfoState, DynamicTextName.Alert, DynamicTextName.SolutionContent })
        {
            var slot = new GameObject(name.ToString());
            slot.AddComponent<Text>();
            slot.AddComponent<DynamicText>().nameText = name;
        }
    }

    /// <summary>True when the slot shows the text of key.</summary>
    public static bool Shows(DynamicTextName slot, string key)
    {
        return GameObject.Find(slot.ToString()).GetComponent<Text>().text == MenuManager.Instance.GetText(key);
    }

    public static bool Showing(GUIName panel) { return GUIManager.IsGUIActive(panel); }
    public static bool Alerted(string key) { return Showing(GUIName.AlertDialog) && Shows(DynamicTextName.Alert, key); }
    public static bool Solved(string key) { return Showing(GUIName.SolutionBoard) && Shows(DynamicTextName.SolutionContent, key); }
    public const string WorkerHit = "safetysim.stage6.alert_collision_worker";

    /// <summary>A plain object at pos (local to parent when one is given).</summary>
    public static GameObject Go(string name, Vector3 pos = default, bool active = true, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = pos;
        go.SetActive(active);
        return go;
    }

    public static GameObject Box(string name, Vector3 pos, float size = 1f, bool trigger = false, string tag = null)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        if (tag != null) go.tag = tag;
        return go;
    }

    public static AudioClip Clip(string name, float seconds = 1f) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }

    /// <summary>The excavator "Yumbo" with its arm layers, treads, sounds and a body collider; yaw 180 drives it toward +z.</summary>
    public static Excavator Yumbo(Vector3 pos, float yaw = 0f)
    {
        var go = Box("Yumbo", pos, 3f);
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        var anim = go.AddComponent<Animator>();
        foreach (string layer in new[] { "BigArm", "SmallArm", "Shovel", "GrappleOpen", "Rotate" })
            anim.AddLayer(layer, layer + "Speed", 1f, layer == "Rotate");
        go.AddComponent<AudioSource>();
        go.AddComponent<Rigidbody>().useGravity = false;
        var ex = go.AddComponent<Excavator>();
        ex.clip = new AudioClip[8];
        for (int i = 0; i < 8; i++) ex.clip[i] = Clip("yumbo" + i);
        ex.TreadsL = ex.leftTread = Go("TreadsL", new Vector3(-1f, 0f, 0f), true, go);
        ex.TreadsR = ex.rightTread = Go("TreadsR", new Vector3(1f, 0f, 0f), true, go);
        ex.TreadsL.AddComponent<MeshRenderer>();
        ex.TreadsR.AddComponent<MeshRenderer>();
        ex.pointHigh1 = ex.pointHigh2 = ex.pointHigh3 = Go("PointHigh", new Vector3(0f, 0.05f, 0f), true, go);
        LayerMask.SetLayer("Terrain", 8);
        Box("Ground", pos + new Vector3(0f, -50f, 0f), 100f).layer = 8;
        return ex;
    }

    /// <summary>A worker as the stages hold him: tagged Worker, a trigger body, a fall sound and the animator's six bools;
    /// the Working state plays one second.</summary>
    public static GameObject Worker(string name, Vector3 pos, params Type[] scripts)
    {
        var go = Box(name, pos, 1f, true, "Worker");
        go.SetActive(false);
        var anim = go.AddComponent<Animator>();
        foreach (string b in new[] { "IsMoving", "IsFalling", "IsWorking", "IsSitWorking", "IsUpHand", "IsWaveHand" })
            anim.AddParameter(b, AnimatorControllerParameterType.Bool);
        anim.AddTransition(0, "Working", "IsWorking");
        anim.AddTransition(0, "Idle", "IsWorking", false);
        go.AddComponent<AudioSource>().clip = Clip("scream");
        foreach (Type t in scripts) go.AddComponent(t);
        go.SetActive(true);
        return go;
    }

    /// <summary>Runs frames until done says so, at most max of them; false if it never did.</summary>
    public static bool Until(Func<bool> done, int max)
    {
        for (int i = 0; i < max; i++)
        {
            if (done()) return true;
            EngineLoop.RunFrame(0.02f);
        }
        return done();
    }

    public static bool Near(Vector3 a, Vector3 b, float tolerance = 0.01f) { return Vector3.Distance(a, b) < tolerance; }

    /// <summary>Holds the keys down (or lets them go).</summary>
    public static void Keys(bool down, params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) Input.SetKey(k, down);
    }
}
