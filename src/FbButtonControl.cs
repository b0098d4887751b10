/*
 * Keeps a pair of Facebook login and logout objects in step with the login state that
 * ZENVINIAHandler reports. A single button press logs in or out, depending on the current state.
 */
using UnityEngine;
using ZENVINIA;

public class FbButtonControl : MonoBehaviour
{
    public GameObject LogIn;
    public GameObject LogOut;

    void Awake()
    {
        // Sets the initial state first, then tracks later changes until this object is destroyed.
        SetLoggedIn(ZENVINIAHandler.IsLoggedInToFB());
        ZENVINIAHandler.LoggedIn += OnLoggedIn;
        ZENVINIAHandler.LoggedOut += OnLoggedOut;
    }

    void OnDestroy()
    {
        ZENVINIAHandler.LoggedIn -= OnLoggedIn;
        ZENVINIAHandler.LoggedOut -= OnLoggedOut;
    }

    void OnLoggedIn()
    {
        SetLoggedIn(true);
    }

    void OnLoggedOut()
    {
        SetLoggedIn(false);
    }

    /// <summary>
    /// Exactly one object is active: the login object while logged out, the logout object while
    /// logged in.
    /// </summary>
    void SetLoggedIn(bool loggedIn)
    {
        LogIn.SetActive(!loggedIn);
        LogOut.SetActive(loggedIn);
    }

    public void Button()
    {
        // The state is re-read on each press, so the button always does the opposite of the
        // current state.
        if (ZENVINIAHandler.IsLoggedInToFB())
        {
            ZENVINIAHandler.LogoutFromFB();
        }
        else
        {
            ZENVINIAHandler.LoginToFB();
        }
    }
}
