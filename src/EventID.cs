/// <summary>
/// Ids that EventDispatcher keys listeners by; FinishedNotify opens the finish dialog.
/// </summary>
public enum EventID
{
    FinishedNotify,
    OnFallSoilSuccess,
    OnCallObiCollision
}
