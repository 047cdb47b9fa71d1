/// <summary>
/// A panel shown and hidden under the name set in the scene.
/// </summary>
public class GUIComponent : GUIControl
{
    public GUIName nameGUI;

    public override GUIName NameGUI
    {
        get
        {
            return nameGUI;
        }
    }

    public override void Init()
    {
        // The stages post FinishedNotify when they end (true: finished, false: the machine fell).
        if (nameGUI == GUIName.FinishDialog)
            this.RegisterListener(EventID.FinishedNotify, param => OnShow());
    }
}
