/*
 * Inspector-configured button that forwards its release to the active ModeChooser according to its
 * type; pressing it does nothing.
 */
using UnityEngine;

public class ModeChooserButton : AbstractButtonScript
{
    public enum ModeChooserButtonType
    {
        NONE,
        SelectChar,     // select current mode/board
        TargetChar,      // to select diff mode/board , would be 1 or -1
        Leaderboards,
        ChangeBrawl,

    }
    public ModeChooserButtonType modeChooserType;
    public int intParam1;

    public override void ButtonDown()
    {
    }
    public override void ButtonUp()
    {
        if (isClickable)
        {
            // Only SelectChar, TargetChar and Leaderboards have actions; the other types fall
            // through. Leaderboards opens the brawl high-score view behind a blocking tint, and
            // only when a brawl is available.
            switch (modeChooserType)
            {
                case ModeChooserButtonType.SelectChar:
                    ModeChooser.instance.SelectMode();
                    break;

                case ModeChooserButtonType.TargetChar:
                    // intParam1 is the board step; 0 starts the centred board instead of moving.
                    ModeChooser.instance.TargetDeltaMode(intParam1);                    
                    break;

                case ModeChooserButtonType.Leaderboards:
                    if (BrawlsDataHandler.IsBrawlAvailable())
                    {
                        GUtility.Me.BlockingTint.AlphaTo(1f, 0.2f);
                        ButtonEventArgs e = new ButtonEventArgs();
                        e.Data = "brawl";
                        StartCoroutine(GUtility.Me.HighScore(e));
                    }
                    break;
                    
            }
        }
    }
}
