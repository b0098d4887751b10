/*
 * Shows the loading overlay with a message and an optional key; the one-argument Show passes a
 * null key. Both overloads initialise lazily and stop if the base refuses to show the window.
 */
using UnityEngine;

namespace ZENVINIA {
public class LoadingWindowControl : WindowControl
{
    private LoadingWindowView loadingWindowView;

    public void Show(string text = "LOADING...")
    {
        Init();
        if (!base.Show())
            return;

        loadingWindowView.Show(null, text);
    }

    public void Show(string key, string text)
    {
        Init();
        if (!base.Show())
            return;
        
        loadingWindowView.Show(key, text);
    }

    private void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        loadingWindowView = gameObject.GetComponent<LoadingWindowView>();
        isInitialized = true;
    }
}
}
