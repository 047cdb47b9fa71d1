using UnityEngine;

/// <summary>
/// Base of every panel that GUIManager shows and hides by name. GUIManager calls Init once, before
/// the panel is first used.
/// </summary>
public abstract class GUIControl : MonoBehaviour
{
    public abstract GUIName NameGUI { get; }

    public abstract void Init();

    public virtual void OnShow()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnHide()
    {
        gameObject.SetActive(false);
    }
}
