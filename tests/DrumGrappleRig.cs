/*
 * Builds in code the shared scene for the stage 3 and 4 tests. It makes a terrain slab, a hidden
 * alert panel, one text slot per DynamicTextName and an excavator body with its Animator layers,
 * clips, treads, probes and collider script. The constructor must run while a scene load is open,
 * so each component starts with its fields already set. Tests then read slots through Text and
 * feed input and contacts through the static Keys and Touch helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the stage 3 and 4 scenes share: the excavator "Yumbo" with its animator layers, treads,
/// sounds and collider script, boxes for the course, the alert panel and the text slots.
/// </summary>
public class DrumGrappleRig
{
    public Excavator ex;
    public Animator anim;
    public GUIComponent alert;
    public readonly Dictionary<DynamicTextName, Text> texts = new Dictionary<DynamicTextName, Text>();

    /// <summary>Call between EngineLoop.BeginSceneLoad and EndSceneLoad.</summary>
    public DrumGrappleRig(Vector3 yumboAt, float ground = 0f)
    {
        // Layer 8 is named "Terrain" first, so a lookup by name matches the slab set to 8 on the
        // next line.
        LayerMask.SetLayer("Terrain", 8);
        // A centre at ground - 0.5 with height 1 puts the top face at ground; for example, ground
        // 0 gives a slab from -1 to 0.
        Box("Terrain", new Vector3(yumboAt.x, ground - 0.5f, yumboAt.z), new Vector3(400f, 1f, 400f), "Terrain").layer = 8;
        alert = new GameObject("AlertDialog").AddComponent<GUIComponent>();
        alert.nameGUI = GUIName.AlertDialog;
        alert.gameObject.SetActive(false);
        foreach (DynamicTextName name in System.Enum.GetValues(typeof(DynamicTextName)))
        {
            Text text = new GameObject(name.ToString()).AddComponent<Text>();
            text.gameObject.AddComponent<DynamicText>().nameText = name;
            texts[name] = text;
        }

        GameObject body = Box("Yumbo", yumboAt, new Vector3(3f, 2f, 4f));
        body.AddComponent<Rigidbody>().isKinematic = true;
        body.AddComponent<AudioSource>();
        anim = body.AddComponent<Animator>();
        anim.AddLayer("BigArm", "BigArmSpeed", 1f, false);
        anim.AddLayer("SmallArm", "SmallArmSpeed", 1f, false);
        anim.AddLayer("Shovel", "ShovelSpeed", 1f, false);
        anim.AddLayer("GrappleOpen", "NewGrappleSpeed", 1f, false);
        ex = body.AddComponent<Excavator>();
        ex.clip = new AudioClip[8];
        // Eight mono clips of 44100 samples at 44100 Hz, each one second long.
        for (int i = 0; i < 8; i++) ex.clip[i] = AudioClip.Create("yumbo" + i, 44100, 1, 44100, false);
        // Here the textured tread and the tread pivot are one object, unlike ExcavatorScene, which
        // makes them separate.
        ex.TreadsL = ex.leftTread = Part(body, "TreadsL", new Vector3(-1.5f, 0f, 0f));
        ex.TreadsR = ex.rightTread = Part(body, "TreadsR", new Vector3(1.5f, 0f, 0f));
        ex.TreadsL.AddComponent<MeshRenderer>();
        ex.TreadsR.AddComponent<MeshRenderer>();
        // Probes sit at y -1, the bottom face of the 2-high box: one at the front middle and one
        // at each rear corner.
        ex.pointHigh1 = Part(body, "PointHigh1", new Vector3(0f, -1f, 2f));
        ex.pointHigh2 = Part(body, "PointHigh2", new Vector3(-1.5f, -1f, -2f));
        ex.pointHigh3 = Part(body, "PointHigh3", new Vector3(1.5f, -1f, -2f));
        body.AddComponent<YumboColliderScript>();
    }

    public string Text(DynamicTextName name) { return texts[name].text; }

    public static GameObject Part(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged", bool trigger = false, GameObject parent = null)
    {
        var go = new GameObject(name);
        // The position is set after parenting, so at is a world position whatever the parent.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = at;
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Passes trigger before phase, the order Physics.Touch takes.
    /// </summary>
    public static void Touch(GameObject a, GameObject b, string phase, bool trigger = true) { Physics.Touch(a, b, trigger, phase); }

    public static void Keys(bool down, params KeyCode[] keys) { foreach (KeyCode k in keys) Input.SetKey(k, down); }
}
