/// <summary>
/// Keys of the controller pattern lists; PS4 is used when none is stored.
/// </summary>
public enum ControllerID
{
    PS4,
    PS3,
    TAITO,
    Custom
}
