/// <summary>
/// Runs a subclass-defined action on an object through the Execute entry point.
/// </summary>
public abstract class Able
{
    protected abstract void ThisAble(object obj);
    protected internal void Execute(object obj)
    {
        ThisAble(obj);
    }

}
