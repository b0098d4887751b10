// Stand-in for the Facebook sign-in service: the player is never signed in.
using System;
using System.Collections;

[Serializable]
public class FBUser
{
    public string ID = string.Empty;
    public string PhotoURL = string.Empty;
}

public class FBService
{
    public static FBService Me = new FBService();

    /// <summary>
    /// Checks the Facebook session; there is none, so it ends at once.
    /// </summary>
    public IEnumerator CheckFB()
    {
        yield break;
    }
}
