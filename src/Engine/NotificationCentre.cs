using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using IxlaVel.Gaming.Engine.Notifications;

/// <summary>
/// Name-based messaging between the game's components. Posting a name calls, on every observer
/// registered for it, the observer's method of that same name (public or private), with the
/// notification data when the method takes one parameter. Methods returning IEnumerator are
/// started as coroutines. Destroyed observers are skipped and dropped.
/// </summary>
public class NotificationCentre : SingletonAuto<NotificationCentre>
{
    private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (observers.TryGetValue(name, out list))
        {
            list.Remove(observer);
        }
    }

    public void PostNotification(object sender, string name)
    {
        PostNotification(new Notification(sender, name));
    }

    public void PostNotification(Notification notification)
    {
        List<Component> list;
        if (!observers.TryGetValue(notification.Name, out list))
        {
            return;
        }
        // A copy, because handlers add and remove observers and post further notifications.
        foreach (Component observer in list.ToArray())
        {
            if (observer == null)
            {
                list.Remove(observer);
                continue;
            }
            if (!list.Contains(observer))
            {
                continue;
            }
            Dispatch(observer, notification);
        }
    }

    private void Dispatch(Component observer, Notification notification)
    {
        object[] args;
        MethodInfo method = FindHandler(observer.GetType(), notification.Name, notification.Data, out args);
        if (method == null)
        {
            return;
        }
        object result;
        try
        {
            result = method.Invoke(observer, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(notification.Name + ": " + e.InnerException);
            return;
        }
        IEnumerator routine = result as IEnumerator;
        if (routine != null)
        {
            MonoBehaviour behaviour = observer as MonoBehaviour;
            if (behaviour != null && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.StartCoroutine(routine);
            }
            else
            {
                StartCoroutine(routine);
            }
        }
    }

    /// <summary>
    /// With data: the one-parameter overload whose parameter takes it, else one callable without
    /// arguments. Without data: one callable without arguments, else a one-parameter overload
    /// given null.
    /// </summary>
    private static MethodInfo FindHandler(Type type, string name, object data, out object[] args)
    {
        MethodInfo withData = null;
        MethodInfo withNull = null;
        MethodInfo withoutArgs = null;
        for (Type t = type; t != null && withoutArgs == null && withData == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(MethodFlags | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && data != null && ps[0].ParameterType.IsInstanceOfType(data) && withData == null)
                {
                    withData = m;
                }
                if (ps.Length == 1 && !ps[0].ParameterType.IsValueType && !ps[0].IsOptional && withNull == null)
                {
                    withNull = m;
                }
                if (Array.TrueForAll(ps, p => p.IsOptional) && withoutArgs == null)
                {
                    withoutArgs = m;
                }
            }
        }
        if (withData != null)
        {
            args = new object[] { data };
            return withData;
        }
        if (withoutArgs != null)
        {
            ParameterInfo[] ps = withoutArgs.GetParameters();
            args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                args[i] = ps[i].DefaultValue;
            }
            return withoutArgs;
        }
        args = new object[] { null };
        return data == null ? withNull : null;
    }
}
