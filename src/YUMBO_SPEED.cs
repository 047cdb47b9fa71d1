/// <summary>
/// Speed kinds, stored as SettingValue.kindSettingID, so every kind is above zero. The settings
/// names are aliases of the excavator's.
/// </summary>
public enum YUMBO_SPEED
{
    MOVE_SPEED = 1,
    ROTATE_SPEED,
    BIG_ARM_SPEED,
    SMALL_ARM_SPEED,
    SHOVEL_SPEED,
    GRAPPLE_SPEED,
    GRAPPLE_ROTATE_SPEED,
    DRIVING = MOVE_SPEED,
    BIG_ROTATE = ROTATE_SPEED,
    GRAPPLE = GRAPPLE_SPEED,
    BIG_ARM_UP = BIG_ARM_SPEED,
    BIG_ARM_DOWN = BIG_ARM_SPEED,
    SMALL_ARM_OPEN = SMALL_ARM_SPEED,
    SMALL_ARM_CLOSE = SMALL_ARM_SPEED
}
