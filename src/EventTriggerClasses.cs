using UnityEngine;

/// <summary>
/// The default members return true, so implementing IEventSingle or IEventLoop is enough on its own
/// to turn the behaviour on.
/// </summary>
public interface IEventSingle
{
    bool isSingleEvent { get { return true; } }
}
public interface IEventLoop
{
   bool isLoopEvent { get { return true; } }
}
public class EventTrigger : AdwancedMonoBehavoir
{
    [Header("Basic")]
    public GraphicMode eventMode = GraphicMode.M3D;
    private EventCore eventBehavoir = null;
    public EventCore EventBehavoir { get => eventBehavoir; set => eventBehavoir = value; }
    /// <summary>
    /// Adds a new trigger collider on every call, so plain colliders entering it fire the enter
    /// callback. eventMode picks 3D or 2D, and only the matching enter callback fires.
    /// </summary>
    internal protected virtual void InitTrigger()
    {
        if (eventMode == GraphicMode.M3D)
        {
            gameObject.AddComponent<BoxCollider>().isTrigger = true;
        }
        else
        {
            gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
    }
    void OnEventBehavoir()
    {
        EventBehavoir.InvokeEvent();
    }
    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (eventMode == GraphicMode.M2D)
            OnEventBehavoir();
    }
    public virtual void OnTriggerEnter(Collider collision)
    {
        if (eventMode == GraphicMode.M3D)
            OnEventBehavoir();
    }
}
