/*
 * Controls the avatar picker shown before a challenge. Show records whether the player is the one
 * being challenged and the category, then passes every configured avatar, the category, a
 * preselected avatar and the opponent's name and picture to the view. PlayButton accepts an avatar
 * that is owned or unlocked by a watched video, then either starts the game or steps prompt
 * counters kept in ZENVINIAStatistics. PlayChallengeWithAvatar starts the game with the stored
 * category and an avatar.
 */
using UnityEngine;

namespace ZENVINIA {
public class ChooseAvatarWindowControl : WindowControl
{
    private ChooseAvatarWindowView chooseAvatarWindowView;

    bool isChallenged = false;

    /// <summary>
    /// Kept across shows; a Show with a null category leaves the previous one in place.
    /// </summary>
    Category chosenCategory = null;

    public void Show(Category category = null, Avatar avatar = null, bool isChallenged = false, string opponentName = null, Sprite opponentPicture = null)
    {
        Init();
        if (!base.Show())
            return;

        this.isChallenged = isChallenged;

        if (category != null)
            chosenCategory = category;

        chooseAvatarWindowView.Show(ConfigurationManager.GetAvatars(), category, avatar, isChallenged, opponentName, opponentPicture);
    }

    public void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        chooseAvatarWindowView = gameObject.GetComponent<ChooseAvatarWindowView>();

        isInitialized = true;
    }

    public void PlayChallengeWithAvatar(Avatar chosenAvatar = null)
    {
        // An avatar passed in takes precedence; otherwise the one selected in the view is used.
        ZENVINIAManager.Instance.PlayChallengeWithCategory(chosenCategory, chosenAvatar ?? chooseAvatarWindowView.playerAvatarSubview.GetSelectedAvatar());
    }

    public void PlayButton()
    {
        if (chooseAvatarWindowView.playerAvatarSubview.IsSelectedAvatarOwned() || AvatarForVideoManager.videoWatched)
        {
            // Clears the video unlock so that it covers only this press.
            AvatarForVideoManager.videoWatched = false;

			if (isChallenged)
			{
                // Compares positions in the configured avatar list. This branch applies when the
                // opponent's avatar sits later in the list than the player's selection, and only
                // if GetLowestUnavailableAvatarAboveOrEqualIfMaxGiven returns an avatar for the
                // opponent's id.
                if (ConfigurationManager.GetAvatars().IndexOf(ConfigurationManager.GetAvatar(ZENVINIAManager.Instance.opponentAvatar.avatarId)) > ConfigurationManager.GetAvatars().IndexOf(chooseAvatarWindowView.playerAvatarSubview.GetSelectedAvatar()))
                {
                    if (ConfigurationManager.GetLowestUnavailableAvatarAboveOrEqualIfMaxGiven(ZENVINIAManager.Instance.opponentAvatar.avatarId) != null)
                    {
                        ZENVINIAStatistics.promptChallengedCounter++;
                        // Counts qualifying presses. With an interval of 3, presses one and two
                        // start the game, and the third resets the counter to 0 and advances the
                        // free counter, which wraps to 0 at its own interval. An interval of 0 or
                        // less always starts the game.
                        if (ZENVINIAStatistics.promptChallengedInterval > 0 && ZENVINIAStatistics.promptChallengedCounter >= ZENVINIAStatistics.promptChallengedInterval)
                        {
                            ZENVINIAStatistics.promptChallengedCounter = 0;
                            ZENVINIAStatistics.promptChallengedFreeCounter++;
                            if (ZENVINIAStatistics.promptChallengedFreeCounter >= ZENVINIAStatistics.promptChallengedFreeInterval)
                            {
                                ZENVINIAStatistics.promptChallengedFreeCounter = 0;
                            }
                        }
                        else
                            PlayChallengeWithAvatar();
                    }
                    else
                        PlayChallengeWithAvatar();
                }
                else
                    PlayChallengeWithAvatar();
            }
            else if (ConfigurationManager.GetLowestUnavailableAvatarAboveGiven(chooseAvatarWindowView.playerAvatarSubview.GetSelectedAvatar().avatarId) != null)
            {
                // Uses the same counting for a challenging player when an unavailable avatar
                // exists above the selected one.
                ZENVINIAStatistics.promptChallengingCounter++;
                if (ZENVINIAStatistics.promptChallengingInterval > 0 && ZENVINIAStatistics.promptChallengingCounter >= ZENVINIAStatistics.promptChallengingInterval)
                {
                    ZENVINIAStatistics.promptChallengingCounter = 0;
                    ZENVINIAStatistics.promptChallengingFreeCounter ++;
                    if (ZENVINIAStatistics.promptChallengingFreeCounter >= ZENVINIAStatistics.promptChallengingFreeInterval)
                    {
                        ZENVINIAStatistics.promptChallengingFreeCounter = 0;
                    }
                }
                else
                    PlayChallengeWithAvatar();
            }
            else
                PlayChallengeWithAvatar();
        }
    }
}

}
