using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects the game plays; the inspector list Clips is indexed by SFXType.
/// </summary>
public enum SFXType
{
    MainMenuModeBoardMove,
    Coin,
    PointsCounter,
    HighScore,
    SelectTiles1,
    MoveTiles,
    DestinationTiles,
    WrongMove,
    MergeTiles,
    NumberAppearOnBoard,
    NumberFlyginToScore,
    Effect256,
    FrameAppear,
    GameOverSound,
    GameOverClassic,
    GameOverExtreme,
    LockBlockCreateBoard,
    LockBlockExit,
    LockBlockGameOver
}

/// <summary>
/// Plays sound effects through the AudioSource beside it, silent while the player has muted sound.
/// </summary>
public class SFX : Singleton<SFX>
{
    public List<AudioClip> Clips;

    AudioSource source;

    void Awake()
    {
        Singleton<SFX>.Me = this;
        source = GetComponent<AudioSource>();
    }

    public void AudioPlaySFX(SFXType type, bool isLoop = false)
    {
        int index = (int)type;
        if (GUtility.Me.PProgress.IsMute || index >= Clips.Count || Clips[index] == null)
        {
            return;
        }
        if (isLoop)
        {
            source.clip = Clips[index];
            source.loop = true;
            source.Play();
        }
        else
        {
            source.PlayOneShot(Clips[index]);
        }
    }
}
