/*
 * Keeps owner and callback pairs per event id; PostEvent calls them in order, synchronously, with
 * the given parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each posted event at once to the listeners registered for its id; listeners whose
/// object is gone are dropped.
/// </summary>
public static class EventDispatcher
{
    private static readonly Dictionary<EventID, List<KeyValuePair<MonoBehaviour, Action<object>>>> listeners = new Dictionary<EventID, List<KeyValuePair<MonoBehaviour, Action<object>>>>();

    public static void RegisterListener(this MonoBehaviour owner, EventID eventID, Action<object> callback)
    {
        if (!listeners.ContainsKey(eventID))
        {
            listeners[eventID] = new List<KeyValuePair<MonoBehaviour, Action<object>>>();
        }
        // Registering the same pair twice makes it fire twice per post.
        listeners[eventID].Add(new KeyValuePair<MonoBehaviour, Action<object>>(owner, callback));
    }

    public static void PostEvent(this MonoBehaviour sender, EventID eventID, object param = null)
    {
        List<KeyValuePair<MonoBehaviour, Action<object>>> list;
        if (!listeners.TryGetValue(eventID, out list))
        {
            return;
        }
        // Owners that Unity has destroyed compare equal to null, so their callbacks are dropped
        // here instead of called.
        list.RemoveAll(listener => listener.Key == null);
        // A copy is walked, so a callback may register new listeners during dispatch without
        // breaking the loop.
        foreach (KeyValuePair<MonoBehaviour, Action<object>> listener in list.ToArray())
        {
            listener.Value(param);
        }
    }
}
