using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The kit's scene singletons: the one instance placed in the scene, found on first use and found
/// again once it is destroyed.
/// </summary>
public static class ZENVINIASingleton<T> where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = Object.FindObjectOfType<T>();
            return instance;
        }
    }
}
}
