/// <summary>
/// Hooks a reusable object provides: OnObjectReuse when it is reused, and Destroy to end its use.
/// </summary>
public interface IReusable
{
    void OnObjectReuse();

    void Destroy();
}
