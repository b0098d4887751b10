/*
 * Avatar selection: ChooseAvatarWindowView hands the list and the current choice to
 * PlayerAvatarSubview, using the manager's chosen avatar when avatar is null. It shows "VS" and
 * the opponent's name only when challenged. PlayerAvatarSubview keeps an index into the list,
 * wraps it round with the next and previous buttons, and marks avatars that are not owned as
 * locked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// The avatar choice: the player's avatar picker and, when challenged, the opponent's name.
/// </summary>
public class ChooseAvatarWindowView : WindowView
{
    public PlayerAvatarSubview playerAvatarSubview;
    public TextMesh opponentText;

    public void Show(List<Avatar> avatars, Category category, Avatar avatar, bool isChallenged, string opponentName, Sprite opponentPicture)
    {
        playerAvatarSubview.Show(avatars, avatar ?? ZENVINIAManager.Instance.ChosenAvatar());
        opponentText.gameObject.SetActive(isChallenged);
        opponentText.text = isChallenged ? "VS " + opponentName : string.Empty;
    }
}

/// <summary>
/// Steps through the avatars; an avatar not owned shows as locked.
/// </summary>
public class PlayerAvatarSubview : MonoBehaviour
{
    public TextMesh avatarText;

    List<Avatar> avatars = new List<Avatar>();
    int selected;

    public void Show(List<Avatar> avatars, Avatar avatar)
    {
        this.avatars = avatars;
        // IndexOf gives -1 for an avatar not in the list, and Max turns that into the first entry.
        selected = Mathf.Max(0, avatars.IndexOf(avatar));
        Refresh();
    }

    public void NextButton()
    {
        // Wraps both ways: with 3 avatars, next from 2 gives 0, and previous from 0 gives (0 + 3 -
        // 1) % 3 = 2. An empty list throws here and in Refresh.
        selected = (selected + 1) % avatars.Count;
        Refresh();
    }

    public void PreviousButton()
    {
        selected = (selected + avatars.Count - 1) % avatars.Count;
        Refresh();
    }

    public Avatar GetSelectedAvatar()
    {
        return avatars[selected];
    }

    public bool IsSelectedAvatarOwned()
    {
        return avatars[selected].owned;
    }

    void Refresh()
    {
        avatarText.text = avatars[selected].name + (avatars[selected].owned ? string.Empty : " (LOCKED)");
    }
}
}
