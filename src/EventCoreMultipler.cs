/*
 * Hands the Multipler field by reference to each listed EventCore that implements IEventMultiple,
 * and logs which items do and which do not. This runs once at Start when singleUpdate is set, and
 * otherwise every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventCoreMultipler : AdwancedMonoBehavoir
{
    public bool singleUpdate = true;
    [Range(0.01f, 3f)]
    public float Multipler = 1f;
    public List<EventCore> eventBehavoirs = new List<EventCore>();
    private void Start()
    {
        if (singleUpdate)
        {
            UpdateValues();
        }
    }
    private void Update()
    {
        if (!singleUpdate)
        {
            UpdateValues();
        }
    }
    private void UpdateValues()
    {
        foreach (EventCore item in eventBehavoirs)
        {
            if (item is IEventMultiple multipler)
            {
                // Passed by ref, so the implementer may rewrite Multipler, and later items in the
                // list see the new value.
                multipler.ChangeValue(ref Multipler);
                Logger.AddLog($"Changed value from: {item.gameObject.name}");
            }
            else
            {
                Logger.AddLog($"{item.gameObject.name} Don't have interface IEventMultipler!");
            }
        }
    }
}
