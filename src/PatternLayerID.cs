/// <summary>
/// none aliases None; JIS is the layout GetCommand falls back to.
/// </summary>
public enum PatternLayerID
{
    JIS,
    Komatsu,
    Custom,
    None,
    none = None
}
