using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes into the DynamicText slots of the active scene by name. Slots may sit in inactive panels,
/// so they are found by searching the scene, inactive objects included, when a name is first used.
/// </summary>
public static class TextManager
{
    private static readonly Dictionary<DynamicTextName, DynamicText> listText = new Dictionary<DynamicTextName, DynamicText>();

    /// <summary>
    /// A key of the language table shows in the current language, any other string as it is, and
    /// "null" blanks the text.
    /// </summary>
    public static void SetText(DynamicTextName nameText, string keyOrText)
    {
        DynamicText text;
        if (!listText.TryGetValue(nameText, out text) || text == null)
        {
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                foreach (DynamicText slot in root.GetComponentsInChildren<DynamicText>(true))
                    if (!listText.TryGetValue(slot.nameText, out text) || text == null)
                        listText[slot.nameText] = slot;
            listText.TryGetValue(nameText, out text);
        }
        if (text != null)
        {
            text.SetText(keyOrText);
        }
    }

    /// <summary>
    /// Shows every text set so far again, in the current language.
    /// </summary>
    public static void RefreshText()
    {
        foreach (DynamicText text in listText.Values)
            if (text != null)
                text.Refresh();
    }
}
