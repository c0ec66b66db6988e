using UnityEngine;

public class EventGlobalComponent : EventCore
{
    public int eventID = 0;

    public EventGlobalComponent(int eventID)
    {
        eventType = TypeEvent.Global;
        this.eventID = eventID;
    }
    /// <summary>
    /// Keeps the type Global and skips the base setup, so child triggers are not wired.
    /// </summary>
    protected override void InitEvent()
    {
        eventType = TypeEvent.Global;
    }
}
