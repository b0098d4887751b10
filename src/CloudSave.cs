/*
 * A singleton that survives scene loads and listens for plugin-ready, login and Android load
 * events. On plugin-ready and login it synchronizes AppleTVPrefs, and on pause or quit it pushes
 * game data through GUtility once Start has set the static isReady flag.
 */
using UnityEngine;

public class CloudSave : MonoBehaviour
{
	static CloudSave instance = null;

	public static CloudSave Instance
	{
		get { return instance; }
	}
    public static bool isReady;
    void OnDestroy()
	{
		// Removes the handlers that Start added to these static events, so the events do not keep
		// calling a destroyed object.
		PluginManager.PluginManagerIsReadyEvent -= PMReady;
		PluginManager.LoginInGCSuccessfullEvent -= HandleLoginInGCSuccessfullEvent;
		AndroidSave.LoadCompleteHandler -= CloudLoad;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Any second copy destroys itself, which keeps the first instance as the only one.
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
			
			instance = this;
	}

	void Start()
	{
		PluginManager.PluginManagerIsReadyEvent += PMReady;
		PluginManager.LoginInGCSuccessfullEvent += HandleLoginInGCSuccessfullEvent;
		AndroidSave.LoadCompleteHandler += CloudLoad;
		isReady = true;
	}

	/// <summary>
	/// Called when AndroidSave finishes loading, and it cancels every coroutine running on this
	/// component.
	/// </summary>
	public void CloudLoad ()
	{
		StopAllCoroutines ();
    }

	void HandleLoginInGCSuccessfullEvent ()
	{
        Debug.Log("CLOUD HandleLoginInGCSuccessfullEvent");
        AppleTVPrefs.Synchronize();
    }


	void PMReady ()
	{
        AppleTVPrefs.Synchronize();
	}

    void OnApplicationPause(bool pause)
    {
        // Data is pushed only once isReady is set in Start, after the progress was loaded; until
        // then pause and quit save nothing.
        if (isReady) { Singleton<GUtility>.Me.SetDataToiCould(); }
	}

	void OnApplicationQuit()
	{
        if (isReady) { Singleton<GUtility>.Me.SetDataToiCould(); }
	}
}
