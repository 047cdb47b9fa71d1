using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text slot that TextManager writes into under nameText, on a Text or a TextMesh Pro text of this
/// object. It keeps the key it was given, so it can be shown again when the language changes.
/// </summary>
public class DynamicText : MonoBehaviour
{
    public DynamicTextName nameText;
    private string keyOrText;

    public void SetText(string _keyOrText)
    {
        keyOrText = _keyOrText;
        Refresh();
    }

    public void Refresh()
    {
        if (keyOrText == null)
            return;
        string shown = keyOrText == "null" ? "" : MenuManager.Instance.GetText(keyOrText) ?? keyOrText;
        Text text = GetComponent<Text>();
        if (text != null)
            text.text = shown;
        TMP_Text textTM = GetComponent<TMP_Text>();
        if (textTM != null)
            textTM.text = shown;
    }
}
