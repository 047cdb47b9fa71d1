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

    }
}
