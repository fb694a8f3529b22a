/// <summary>
/// An object PoolerScript hands out and takes back: told when it enters and leaves the pool, and
/// asked whether it is free for reuse.
/// </summary>
public interface IPoolable
{
    void OnPoolEnter();
    void OnPoolExit();
    bool IsReady();
}
