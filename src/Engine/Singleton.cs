using UnityEngine;

/// <summary>
/// Base of the game's scene singletons. Me is set by the component itself (Awake or Start); while
/// it is unset or its object was destroyed, the first live instance in the scene is found.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T me;

    public static T Me
    {
        get
        {
            if (me == null)
            {
                me = FindObjectOfType<T>();
            }
            return me;
        }
        set
        {
            me = value;
        }
    }
}

/// <summary>
/// Singleton that nobody places in a scene: the first use creates its object, which is kept
/// across scene loads.
/// </summary>
public class SingletonAuto<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T me;

    public static T Me
    {
        get
        {
            if (me == null)
            {
                me = FindObjectOfType<T>();
                if (me == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    me = go.AddComponent<T>();
                }
            }
            return me;
        }
    }
}
