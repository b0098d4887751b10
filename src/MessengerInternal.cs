/*
 * Shared registry behind the messenger: EventTable maps each event name to one combined delegate,
 * and these checks run around adds, removes and broadcasts. OnListenerAdding creates the entry and
 * rejects a delegate of another type before it is combined in. OnListenerRemoving requires the
 * entry and a matching type. OnListenerRemoved must follow it, because it reads the entry and
 * drops it once it is null. OnBroadcasting throws only in REQUIRE_LISTENER mode when the name has
 * no entry.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}

/// <summary>
/// The event table shared by every Messenger variant and its checks: one callback signature per
/// event name.
/// </summary>
public static class MessengerInternal
{
    /// <summary>
    /// An entry can hold null: OnListenerAdding inserts null so the caller can combine into it, and
    /// OnListenerRemoved deletes it once it is null again.
    /// </summary>
    public static readonly Dictionary<string, Delegate> EventTable = new Dictionary<string, Delegate>();
    /// <summary>
    /// Under this default, OnBroadcasting never throws, so broadcasting an event with no listeners
    /// passes.
    /// </summary>
    public static readonly MessengerMode DEFAULTMODE = MessengerMode.DONT_REQUIRE_LISTENER;

    public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        if (!EventTable.ContainsKey(eventType))
        {
            EventTable.Add(eventType, null);
        }
        Delegate d = EventTable[eventType];
        // Exact delegate types are compared, so Callback<int> and Callback<float> under one name
        // conflict, while an empty entry accepts any type.
        if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
        }
    }

    public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        if (!EventTable.ContainsKey(eventType))
        {
            throw new ListenerException(string.Format("Attempting to remove listener for type {0} but Messenger doesn't know about this event type.", eventType));
        }
        Delegate d = EventTable[eventType];
        if (d != null && d.GetType() != listenerBeingRemoved.GetType())
        {
            throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
        }
    }

    public static void OnListenerRemoved(string eventType)
    {
        // The dictionary indexer throws KeyNotFoundException when eventType has no entry, so this
        // belongs after a successful OnListenerRemoving.
        if (EventTable[eventType] == null)
        {
            EventTable.Remove(eventType);
        }
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        // Checks only that the key exists, so an entry still holding null counts as a listener.
        if (mode == MessengerMode.REQUIRE_LISTENER && !EventTable.ContainsKey(eventType))
        {
            throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
        }
    }

    /// <summary>
    /// Returns the exception without throwing it, leaving the throw to the caller.
    /// </summary>
    public static BroadcastException CreateBroadcastSignatureException(string eventType)
    {
        return new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", eventType));
    }

    public class BroadcastException : Exception
    {
        public BroadcastException(string msg) : base(msg)
        {
        }
    }

    public class ListenerException : Exception
    {
        public ListenerException(string msg) : base(msg)
        {
        }
    }
}
