// Stand-in for the native share sheet: the share is written to the log, nothing is posted.
using System;

public class ShareManager
{
    public static ShareManager Instance = new ShareManager();

    public void Share(int score)
    {
        Console.Error.WriteLine("[share] score " + score);
    }
}
