/*
 * Keeps one listener list per event name, created on the first add; dispatching calls that name's
 * listeners in the order they were added, and an unknown name does nothing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Delivers named events to the listeners added for that name.
/// </summary>
public class EventDispatcher
{
    private Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();

    public void AddEventListener(string name, Action listener)
    {
        if (!listeners.ContainsKey(name))
        {
            listeners.Add(name, new List<Action>());
        }
        // Adding the same listener twice makes it run twice; each Remove call drops one
        // occurrence.
        listeners[name].Add(listener);
    }

    public void RemoveEventListener(string name, Action listener)
    {
        if (listeners.ContainsKey(name))
        {
            listeners[name].Remove(listener);
        }
    }

    public void DispatchEvent(string name)
    {
        if (listeners.ContainsKey(name))
        {
            // Looping over a copy lets a listener add or remove listeners for this name
            // mid-dispatch; such changes apply from the next dispatch.
            foreach (var listener in listeners[name].ToArray())
            {
                listener();
            }
        }
    }
}
