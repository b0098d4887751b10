/*
 * Gives a string-keyed broadcast system with typed callbacks of zero to three arguments. Each
 * arity is a static class whose table comes from MessengerInternal.EventTable. Adding or removing
 * a listener first calls a MessengerInternal hook and then combines or subtracts the delegate
 * under that name. Broadcast calls the broadcasting hook, looks up the name and invokes the stored
 * delegate only when it has the matching Callback type. Otherwise it throws the signature
 * exception from MessengerInternal.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
    #region Internal variables

    /// <summary>
    /// Captured from MessengerInternal.EventTable when the class is initialized. The generic
    /// classes below each capture it the same way, once per closed type.
    /// </summary>
    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.EventTable;

    #endregion
    #region Public interface

    public static void AddListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The indexer read throws KeyNotFoundException for a missing name, so the entry must exist
        // once OnListenerAdding returns. Casting a null entry is allowed, and null + handler
        // yields just the handler.
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        // Delegate subtraction removes the last matching occurrence of handler. When none remain
        // the stored value becomes null, and OnListenerRemoved runs after the write.
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }


    // Invoke delegate
    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULTMODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        // A name that is absent invokes nothing in this method.
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback callback = d as Callback;
            if (callback != null)
            {
                callback();
            }
            else
            {
                // Reached whenever the stored value is not a parameterless Callback. That covers a
                // delegate registered under the same name by another arity, and also a null value.
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }


    #endregion
}
public static class Messenger<T>
{
    #region Internal variables

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.EventTable;

    #endregion
    #region Public interface

    public static void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // Same as the parameterless version. An entry holding a different delegate type makes the
        // cast throw InvalidCastException before anything is combined.
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }


    // Invoke delegate
    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULTMODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // The as-cast yields null for a stored delegate with other type arguments.
            // Broadcasting a name with the wrong T therefore reaches the throw instead of
            // invoking.
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }


    #endregion
}

public static class Messenger<T, U>
{
    #region Internal variables

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.EventTable;

    #endregion
    #region Public interface

    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The shared table holds all arities, so one event name should always be used with one
        // Callback signature.
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    // Invoke delegate
    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULTMODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Requires an exact match of both type arguments. For example, Callback<int, string>
            // stored under a name does not match a broadcast through Messenger<string, int>.
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }


    #endregion
}

public static class Messenger<T, U, V>
{
    #region Internal variables

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.EventTable;

    #endregion
    #region Public interface

    public static void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    // Invoke delegate
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULTMODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                // Arguments are passed in order to every combined handler. An exception from one
                // handler stops the handlers after it.
                callback(arg1, arg2, arg3);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }


    #endregion
}
