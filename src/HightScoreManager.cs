/// <summary>
/// Kept across scenes; a stage's Awake initialises it when no settings store is loaded yet.
/// </summary>
public class HightScoreManager : Singleton<HightScoreManager>
{
    public void Init()
    {
    }
}
