using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The panels of the active scene by name. Panels start inactive, so they are found by searching the
/// scene, inactive objects included, the first time a name is asked for; each found panel's Init
/// runs then, once.
/// </summary>
public static class GUIManager
{
    private static readonly Dictionary<GUIName, GUIControl> listGUI = new Dictionary<GUIName, GUIControl>();
    private static readonly HashSet<GUIControl> initGUI = new HashSet<GUIControl>();

    public static void ShowGUI(GUIName nameGUI)
    {
        GUIControl gui = GetGUI(nameGUI);
        if (gui != null)
        {
            gui.OnShow();
        }
    }

    public static void HideGUI(GUIName nameGUI)
    {
        GUIControl gui = GetGUI(nameGUI);
        if (gui != null)
        {
            gui.OnHide();
        }
    }

    /// <summary>
    /// Reads the panel itself, so a panel closed by anything else reads as closed.
    /// </summary>
    public static bool IsGUIActive(GUIName nameGUI)
    {
        GUIControl gui = GetGUI(nameGUI);
        return gui != null && gui.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Returns null when the active scene has no panel of that name.
    /// </summary>
    public static GUIControl GetGUI(GUIName nameGUI)
    {
        GUIControl gui;
        if (!listGUI.TryGetValue(nameGUI, out gui) || gui == null)
        {
            RegisterSceneGUI();
            listGUI.TryGetValue(nameGUI, out gui);
        }
        return gui != null ? gui : null;
    }

    /// <summary>
    /// Forgets the registered panels; a panel still alive is registered again when asked for, but
    /// its Init does not run twice.
    /// </summary>
    public static void CleanGUIManager()
    {
        listGUI.Clear();
        initGUI.RemoveWhere(gui => gui == null);
    }

    private static void RegisterSceneGUI()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (GUIControl gui in root.GetComponentsInChildren<GUIControl>(true))
            {
                GUIControl registered;
                // The first panel found under a name keeps it.
                if (!listGUI.TryGetValue(gui.NameGUI, out registered) || registered == null)
                {
                    listGUI[gui.NameGUI] = gui;
                    if (initGUI.Add(gui))
                        gui.Init();
                }
            }
        }
    }
}
