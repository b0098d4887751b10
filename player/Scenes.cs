// The start's scene builder: loading scene NAME runs, in name order, every static method of Scenes named
// NAME_<Part> (one file per area: player/Scenes.<Area>.cs). Generic build helpers for those parts live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Internal;

public static partial class Scenes
{
    /// <summary>Builds scene sceneName from its parts (called by the engine on LoadLevel; Awake/OnEnable follow the
    /// whole build).</summary>
    public static void Build(string sceneName)
    {
        List<MethodInfo> parts = new List<MethodInfo>();
        foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (m.Name.StartsWith(sceneName + "_", StringComparison.Ordinal) && m.GetParameters().Length == 0)
            {
                parts.Add(m);
            }
        }
        parts.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
        foreach (MethodInfo m in parts)
        {
            try
            {
                m.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                Runtime.LogException(e.InnerException ?? e, "Scenes." + m.Name);
            }
        }
    }

    /// <summary>A new object under parent (null: a root) with the given components.</summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>A new object named name under parent holding a T; returns the T.</summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>Adds a T to an existing object.</summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>A child object showing text through a TextMesh.</summary>
    public static TextMesh Label(string name, Transform parent, string text = "")
    {
        TextMesh tm = Add<TextMesh>(name, parent);
        tm.text = text;
        return tm;
    }

    /// <summary>A child object showing a sprite (named spriteName) through a SpriteRenderer.</summary>
    public static SpriteRenderer SpriteObj(string name, Transform parent, string spriteName)
    {
        SpriteRenderer sr = Add<SpriteRenderer>(name, parent);
        sr.sprite = new UnityEngine.Sprite();
        sr.sprite.name = spriteName;
        return sr;
    }

    /// <summary>A prefab: an object outside the scene (never active there) to hand to Instantiate.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        Runtime.MarkAsset(go);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>Fills what Unity's inspector would leave set on the components under root (inactive ones too):
    /// each null serialized reference of type GameObject, or of an engine component (and of the MonoBehaviour types
    /// given in alsoFill), gets a new child object named after the field holding that component; null serialized
    /// arrays and lists become empty, null strings "", null [Serializable] objects new ones.</summary>
    public static void FillReferences(GameObject root, params Type[] alsoFill)
    {
        foreach (Component c in root.GetComponentsInChildren<Component>(true))
        {
            if (!(c is MonoBehaviour) || c.GetType().Namespace == "UnityEngine")
            {
                continue;
            }
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Runtime.Serialized(f) && f.GetCustomAttribute<HideInInspector>() == null)
                    {
                        object fill = FillValue(c, f, f.GetValue(c), alsoFill);
                        if (fill != null)
                        {
                            f.SetValue(c, fill);
                        }
                    }
                }
            }
        }
    }

    private static object FillValue(Component owner, FieldInfo f, object value, Type[] alsoFill)
    {
        Type type = f.FieldType;
        bool present = value is UnityEngine.Object o ? (bool)o : value != null;
        if (present)
        {
            return null;
        }
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (type == typeof(GameObject))
        {
            return Obj(f.Name, owner.transform);
        }
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform))
        {
            bool engineType = !typeof(MonoBehaviour).IsAssignableFrom(type);
            if (engineType || Array.Exists(alsoFill, a => a.IsAssignableFrom(type)))
            {
                return Obj(f.Name, owner.transform).AddComponent(type);
            }
            return null;
        }
        if (type == typeof(Transform))
        {
            return Obj(f.Name, owner.transform).transform;
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && Runtime.Marked(type)
            && !typeof(IEnumerable).IsAssignableFrom(type))
        {
            return Activator.CreateInstance(type, true);
        }
        return null;
    }
}
