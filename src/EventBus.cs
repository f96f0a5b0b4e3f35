using System;
using System.Collections.Generic;

/// <summary>
/// Events are keyed by name; Post calls a copy of the handler list, so handlers may unsubscribe
/// while it runs.
/// </summary>
public static class EventBus
{
    private static readonly Dictionary<string, List<Action>> _handlers = new Dictionary<string, List<Action>>();

    public static void Subscribe(string eventName, Action handler)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
        {
            list = new List<Action>();
            _handlers[eventName] = list;
        }
        list.Add(handler);
    }

    public static void Unsubscribe(string eventName, Action handler)
    {
        if (_handlers.TryGetValue(eventName, out var list))
            list.Remove(handler);
    }

    public static void Post(string eventName)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
            return;

        foreach (var handler in list.ToArray())
            handler();
    }
}

public static class EventBus<T>
{
    private static readonly Dictionary<string, List<Action<T>>> _handlers = new Dictionary<string, List<Action<T>>>();

    public static void Subscribe(string eventName, Action<T> handler)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
        {
            list = new List<Action<T>>();
            _handlers[eventName] = list;
        }
        list.Add(handler);
    }

    public static void Unsubscribe(string eventName, Action<T> handler)
    {
        if (_handlers.TryGetValue(eventName, out var list))
            list.Remove(handler);
    }

    public static void Post(string eventName, T arg)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
            return;

        foreach (var handler in list.ToArray())
            handler(arg);
    }
}

public static class EventBus<T1, T2>
{
    private static readonly Dictionary<string, List<Action<T1, T2>>> _handlers = new Dictionary<string, List<Action<T1, T2>>>();

    public static void Subscribe(string eventName, Action<T1, T2> handler)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
        {
            list = new List<Action<T1, T2>>();
            _handlers[eventName] = list;
        }
        list.Add(handler);
    }

    public static void Unsubscribe(string eventName, Action<T1, T2> handler)
    {
        if (_handlers.TryGetValue(eventName, out var list))
            list.Remove(handler);
    }

    public static void Post(string eventName, T1 arg1, T2 arg2)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
            return;

        foreach (var handler in list.ToArray())
            handler(arg1, arg2);
    }
}
