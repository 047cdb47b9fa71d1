/// <summary>
/// A person the machine can knock over.
/// </summary>
public interface IHumanNav
{
    void Falling();
}
