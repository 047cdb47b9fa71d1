/*
 * Builds a VR player's head for tests and gazeable items to aim it at, setting their fields by
 * name through Inspector.Set. Each radial and each gazeable is created on an inactive object,
 * filled in, and only then switched on. Fire holds or releases the left mouse button through
 * Input.SetKey.
 */
using GardeLin;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// A VR player's head: the main camera with the fire input and the three radials under it, and
/// gazeable items, as the VR scenes set them up.
/// </summary>
public class VrRig
{
    public Camera camera;
    public CustomSelectionRadial custom;
    public ItselfSelectionRadial itself;
    public SimplestSelectionRadial simplest;
    public Image menuSection, soundSection, nullSection, targetSection;

    /// <summary>
    /// selectionDuration is written into m_SelectionDuration on each of the three radials.
    /// </summary>
    public VrRig(float selectionDuration = 1f)
    {
        var head = new GameObject("Head");
        head.tag = "MainCamera";
        camera = head.AddComponent<Camera>();
        head.AddComponent<VRInput>();
        custom = Radial<CustomSelectionRadial>(head, selectionDuration);
        menuSection = Section(custom, "MenuSection");
        // Only the menu section gets an Animator.
        menuSection.gameObject.AddComponent<Animator>();
        soundSection = Section(custom, "SoundSection");
        nullSection = Section(custom, "NullSection");
        // The three sections under the custom radial become its default, sound and null
        // selections.
        Inspector.Set(custom, "m_defaultSelection", menuSection);
        Inspector.Set(custom, "m_soundSelection", soundSection);
        Inspector.Set(custom, "m_nullSelection", nullSection);
        itself = Radial<ItselfSelectionRadial>(head, selectionDuration);
        itself.defaultSection = Section(itself, "Untargeted");
        targetSection = Section(itself, "WarningCircle");
        // The warning circle is tagged Target, unlike the untargeted default section.
        targetSection.gameObject.tag = "Target";
        simplest = Radial<SimplestSelectionRadial>(head, selectionDuration);
        // Walks only the head's direct children, which are exactly the three radials, switching
        // them on after their fields and sections are in place.
        foreach (Transform radial in head.transform) radial.gameObject.SetActive(true);
    }

    /// <summary>
    /// The object starts inactive, so Unity holds back the component's Awake and OnEnable until the
    /// constructor activates it, by which time the duration is set.
    /// </summary>
    static T Radial<T>(GameObject head, float duration) where T : DefaultSelectionRadial
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(head.transform);
        T radial = go.AddComponent<T>();
        Inspector.Set(radial, "m_SelectionDuration", duration);
        return radial;
    }

    /// <summary>
    /// An Image child of the radial; it stays active.
    /// </summary>
    static Image Section(Component radial, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(radial.transform);
        return go.AddComponent<Image>();
    }

    /// <summary>An item the gaze can rest on, whose ActiveGUIVR fires through the radial of KIND.</summary>
    public static ActiveGUIVR Gazeable(string name, KIND_SELECTION_RADIAL kind, bool continuous = false)
    {
        // Same inactive-then-activate order as the radials, so m_InteractiveItem and the kind are
        // set before the component wakes.
        var go = new GameObject(name);
        go.SetActive(false);
        ActiveGUIVR gui = go.AddComponent<ActiveGUIVR>();
        // The interactive item sits on the same object as the ActiveGUIVR.
        Inspector.Set(gui, "m_InteractiveItem", go.AddComponent<VRInteractiveItem>());
        gui.kind_selection = kind;
        gui.canWorkContinuously = continuous;
        go.SetActive(true);
        return gui;
    }

    /// <summary>
    /// Pass true to hold the button down and false to release it.
    /// </summary>
    public static void Fire(bool down) { Input.SetKey(KeyCode.Mouse0, down); }
}
