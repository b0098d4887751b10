using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music: one looping track at a time (0 menu, 2 extreme, 3 event modes, 4 the second
/// game), muted while the player has turned music off.
/// </summary>
public class BGSound : Singleton<BGSound>
{
    public List<AudioClip> Tracks;

    AudioSource source;

    void Awake()
    {
        Singleton<BGSound>.Me = this;
        source = GetComponent<AudioSource>();
        source.loop = true;
    }

    void Update()
    {
        source.mute = GUtility.Me.PProgress.IsMuteBackgroundMusic;
    }

    public void AudioPlayBG(int track)
    {
        if (track < 0 || track >= Tracks.Count)
        {
            return;
        }
        source.mute = GUtility.Me.PProgress.IsMuteBackgroundMusic;
        if (source.clip == Tracks[track] && source.isPlaying)
        {
            return;
        }
        source.clip = Tracks[track];
        source.Play();
    }

    /// <summary>
    /// Plays the current track again after something paused it.
    /// </summary>
    public void ResumeBGMusic()
    {
        if (source.clip != null && !source.isPlaying)
        {
            source.Play();
        }
    }
}
