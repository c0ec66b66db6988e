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
    /// Keeps the type Global, registers this event with GlobalEvents under its own id and skips the
    /// base setup, so child triggers are not wired.
    /// </summary>
    protected override void InitEvent()
    {
        eventType = TypeEvent.Global;
        GlobalEvents.instance.CreateEvent(this, false);
    }
}
