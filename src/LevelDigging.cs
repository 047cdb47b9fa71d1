/// <summary>
/// Digging levels, numbered from zero: Level1 is 0 and Level3 is 2.
/// </summary>
public enum LevelDigging
{
    Level1,
    Level2,
    Level3
}
