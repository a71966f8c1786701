/*
 * Keeps one lazily created hub holding a multicast Action<object> per EventsKey; handlers added
 * with AttachEvent and removed with DetachEvent run in the order attached whenever their key is
 * triggered.
 */
using System;
using System.Collections.Generic;

public enum EventsKey
{
    RefreshPlayerInfo,
    FreeCoinsReset,
    GiftVideoCompleted,
    GameMessgae
}

/// <summary>
/// The lobby's event hub: TriigerEvent calls each handler attached to the key with the data.
/// </summary>
public class EventsManage
{
    private static EventsManage instance;
    private Dictionary<EventsKey, Action<object>> events = new Dictionary<EventsKey, Action<object>>();

    public static EventsManage GetInstance()
    {
        if (instance == null) instance = new EventsManage();
        return instance;
    }

    public void AttachEvent(EventsKey key, Action<object> handler)
    {
        Action<object> handlers;
        events.TryGetValue(key, out handlers);
        // A new key gives null handlers, and null + handler is just handler; attaching the same
        // handler twice runs it twice.
        events[key] = handlers + handler;
    }

    public void DetachEvent(EventsKey key, Action<object> handler)
    {
        if (events.ContainsKey(key)) events[key] -= handler;
    }

    public void TriigerEvent(EventsKey key, object data)
    {
        Action<object> handlers;
        // Detaching the last handler leaves null under the key, hence the null check.
        if (events.TryGetValue(key, out handlers) && handlers != null) handlers(data);
    }
}
