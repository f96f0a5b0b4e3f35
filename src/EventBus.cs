/*
 * Name-keyed events with zero, one or two typed arguments. Each bus stores its handlers in
 * EventHandlers closed over its delegate type. Each closed generic class has its own static
 * dictionary, so the same name posted through EventBus and EventBus<string> reaches different
 * handlers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events are keyed by name; Post calls a copy of the handler list, so handlers may unsubscribe
/// while it runs.
/// </summary>
public static class EventBus
{
    public static void Subscribe(string eventName, Action handler) => EventHandlers<Action>.Add(eventName, handler);

    public static void Unsubscribe(string eventName, Action handler) => EventHandlers<Action>.Remove(eventName, handler);

    public static void Post(string eventName)
    {
        foreach (var handler in EventHandlers<Action>.Get(eventName))
            handler();
    }
}

public static class EventBus<T>
{
    public static void Subscribe(string eventName, Action<T> handler) => EventHandlers<Action<T>>.Add(eventName, handler);

    public static void Unsubscribe(string eventName, Action<T> handler) => EventHandlers<Action<T>>.Remove(eventName, handler);

    public static void Post(string eventName, T arg)
    {
        foreach (var handler in EventHandlers<Action<T>>.Get(eventName))
            handler(arg);
    }
}

public static class EventBus<T1, T2>
{
    public static void Subscribe(string eventName, Action<T1, T2> handler) => EventHandlers<Action<T1, T2>>.Add(eventName, handler);

    public static void Unsubscribe(string eventName, Action<T1, T2> handler) => EventHandlers<Action<T1, T2>>.Remove(eventName, handler);

    public static void Post(string eventName, T1 arg1, T2 arg2)
    {
        foreach (var handler in EventHandlers<Action<T1, T2>>.Get(eventName))
            handler(arg1, arg2);
    }
}

/// <summary>
/// The handler lists behind the three event buses, one table per handler type.
/// </summary>
internal static class EventHandlers<THandler> where THandler : Delegate
{
    private static readonly Dictionary<string, List<THandler>> _handlers = new Dictionary<string, List<THandler>>();

    /// <summary>
    /// Lists are created on first use and duplicates are kept, so a handler added twice runs twice
    /// per Post.
    /// </summary>
    public static void Add(string eventName, THandler handler)
    {
        if (!_handlers.TryGetValue(eventName, out var list))
        {
            list = new List<THandler>();
            _handlers[eventName] = list;
        }
        list.Add(handler);
    }

    /// <summary>
    /// List.Remove drops only the first matching delegate. An unknown name or handler is ignored,
    /// and emptied lists stay in the table.
    /// </summary>
    public static void Remove(string eventName, THandler handler)
    {
        if (_handlers.TryGetValue(eventName, out var list))
            list.Remove(handler);
    }

    /// <summary>
    /// An unknown name yields an empty array, so posting an event nobody subscribed to does
    /// nothing.
    /// </summary>
    public static THandler[] Get(string eventName) =>
        _handlers.TryGetValue(eventName, out var list) ? list.ToArray() : Array.Empty<THandler>();
}
