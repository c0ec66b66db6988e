/*
 * Keeps a registry of EventGlobalComponent instances keyed by eventID and fires them by id, either
 * at once or after a delay in a coroutine. After firing, a looping event schedules its next run
 * and a single event is removed from the registry. An id that matches nothing is only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalEvents : StaticMonoBehavoir<GlobalEvents>
{
    private readonly List<EventGlobalComponent> events = new List<EventGlobalComponent>();
    public void CreateEvent(EventGlobalComponent eventComponent, bool useFreeID)
    {
        // A duplicate id is only reported; the component is still added below, and ExecuteEvent
        // then fires the first match in list order.
        foreach (EventGlobalComponent item in events)
        {
            if (item.eventID == eventComponent.eventID)
            {
                IDebuger.Print($"event already exist id: {item.eventID}");
                break;
            }
        }
        if (useFreeID)
        {
            // The first id from the list's count up that no event has.
            int freeID = events.Count;
            // Example: ids 0, 1 and 3 give a count of 3, which is taken, so the loop moves on and
            // assigns 4.
            while (events.Exists(item => item.eventID == freeID))
            {
                freeID++;
            }
            eventComponent.eventID = freeID;
            IDebuger.Print($"Created Event on ID {freeID}");
        }
        events.Add(eventComponent);
        IDebuger.Print("event added");
    }
    public void ExecuteEvent(int id)
    {
        foreach (EventGlobalComponent item in events)
        {
            if (item.eventID == id)
            {
                item.InvokeEvent();
                if (item is IEventLoop loopEvent)
                {
                    if (loopEvent.isLoopEvent)
                    {
                        // The next run waits a frame, so a loop that stays on does not overflow the
                        // stack.
                        ExecuteEvent(id, 0);
                    }
                }
                // A single event is removed after this run, so later calls with this id find
                // nothing.
                if (item is IEventSingle singleEvent)
                {
                    if (singleEvent.isSingleEvent)
                    {
                        events.Remove(item);
                        return;
                    }
                }
                return;
            }
        }
        IDebuger.Print(DebugType.Log, $"can't find event on id: {id}",true);
    }
    public void ExecuteEvent(int id, float timer)
    {
        StartCoroutine(ExecuteEventTimed(id, timer));
    }

    IEnumerator ExecuteEventTimed(int id, float timer)
    {
        float timerWait = 0;
        // A zero or negative timer gives no wait, but the original timer, not the clamped one, is
        // passed on to the next looped run.
        if (timer > 0)
        {
            timerWait = timer;
        }
        foreach (EventGlobalComponent item in events)
        {
            if (item.eventID == id)
            {
                // The wait starts only after a match is found, and the item invoked afterwards is
                // the one matched before the delay.
                yield return new WaitForSeconds(timerWait);
                item.InvokeEvent();
                if (item is IEventLoop loopEvent)
                {
                    if (loopEvent.isLoopEvent)
                    {
                        ExecuteEvent(id, timer);
                    }
                }
                if (item is IEventSingle singleEvent)
                {
                    if (singleEvent.isSingleEvent)
                    {
                        events.Remove(item);
                        yield break;
                    }
                }
                yield break;
            }
        }
        IDebuger.Print(DebugType.Log, $"can't find event on id: {id}", true);
        yield return null;
    }
}
