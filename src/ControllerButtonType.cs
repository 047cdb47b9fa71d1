/// <summary>
/// Input kinds: a button, or the positive or negative side of an axis.
/// </summary>
public enum ControllerButtonType
{
    Button,
    AxisPositive,
    AxisNegative
}
