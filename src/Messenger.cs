/*
 * Keeps a global event table, keyed by string, of callbacks that take three arguments. Each key
 * holds one combined multicast delegate. AddListener appends a handler, RemoveListener detaches it
 * and drops the key once nothing remains, and Invoke calls every handler in the order they were
 * added. Each closed generic type has its own table, so handlers added with one set of argument
 * types are not reached by Invoke with another.
 */
using System.Collections.Generic;

public static class Messenger<T, U, W>
{
    public static void AddListener(string eventType, Callback<T, U, W> handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType))
            {
                eventTable.Add(eventType, null);
            }

            // Combining with the null placed above yields just the handler, so the first listener
            // needs no special case.
            eventTable[eventType] = (Callback<T, U, W>)eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, Callback<T, U, W> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback<T, U, W>)eventTable[eventType] - handler;

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }

    public static void Invoke(string eventType, T arg1, U arg2, W arg3)
    {
        // Invoke does nothing for an event with no listeners or when the stored delegate has
        // another type.
        if (eventTable.TryGetValue(eventType, out var stored) && stored is Callback<T, U, W> callback)
        {
            callback(arg1, arg2, arg3);
        }
    }

    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
}

// The same kind of table, each its own, for callbacks that take no arguments and two arguments.
public static class Messenger
{
    public static void AddListener(string eventType, Callback handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType))
            {
                eventTable.Add(eventType, null);
            }

            eventTable[eventType] = (Callback)eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback)eventTable[eventType] - handler;

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }

    public static void Invoke(string eventType)
    {
        if (eventTable.TryGetValue(eventType, out var stored) && stored is Callback callback)
        {
            callback();
        }
    }

    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType))
            {
                eventTable.Add(eventType, null);
            }

            eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }

    public static void Invoke(string eventType, T arg1, U arg2)
    {
        if (eventTable.TryGetValue(eventType, out var stored) && stored is Callback<T, U> callback)
        {
            callback(arg1, arg2);
        }
    }

    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
}
