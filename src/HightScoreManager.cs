/// <summary>
/// Kept across scenes; the stages initialise it when they finish.
/// </summary>
public class HightScoreManager : Singleton<HightScoreManager>
{
    public void Init()
    {
    }
}
