/// <summary>
/// Radial selection kinds; Default is zero, the value of an unset field.
/// </summary>
public enum KIND_SELECTION_RADIAL
{
    Default,
    Itself,
    Simplest,
    Continuous
}
