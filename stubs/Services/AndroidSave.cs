// Stand-in for the Android cloud-save plugin: no cloud exists, so a load never completes.
using System;

public static class AndroidSave
{
    public static event Action LoadCompleteHandler;
}
