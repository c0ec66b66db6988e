/*
 * Runs an inspector-set UnityEvent, then an extra call when the subclass implements
 * IEventAdditionalInvoke. On Start the event type is settled: only EventGlobalComponent may stay
 * Global, and the trigger type hands this event to every EventTrigger beneath it.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventCore : AdwancedMonoBehavoir
{
    public TypeEvent eventType;
    public UnityEvent ThisEvent;
    void Start()
    {
        InitEvent();
    }
    public void InvokeEvent()
    {
        ThisEvent.Invoke();
        if (this is IEventAdditionalInvoke call)
        {
            // this is not null and the implementation worked.
            call.AdditionalInvoke();
        }
    }
    protected virtual void InitEvent()
    {
        // Global is kept only for EventGlobalComponent; any other class falls back to Static,
        // which sets nothing up.
        if (this  is not EventGlobalComponent && eventType == TypeEvent.Global)
        {
            eventType = TypeEvent.Static;
        }
        switch (eventType)
        {
            case TypeEvent.Static:
                break;
            case TypeEvent.Trriger:
                EventTrigger[] triggers = GetComponentsInChildren<EventTrigger>();
                foreach (EventTrigger trigger in triggers)
                {
                    trigger.EventBehavoir = this;
                    trigger.InitTrigger();
                }
                break;
            default:
                break;
        }
    }
}
