// Stand-in for the Unity engine: AudioSource, ParticleSystem, Animator and WWW. Nothing is heard, shown or fetched;
// they keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;

        /// <summary>Plays from Play until Stop or Pause (clips have no length headless).</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    /// <summary>A headless particle system: it keeps its settings and play state.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public Color startColor = Color.white;
        public bool enableEmission = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    child.isPlaying = true;
                }
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
        }
    }

    /// <summary>Keeps the parameters set on it; no animation runs headless.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool b;
            return bools.TryGetValue(name, out b) && b;
        }
    }

    /// <summary>Web download: never reaches the network, so it ends at once with an error.</summary>
    public class WWW
    {
        public readonly string error = "No network access";
        public readonly byte[] bytes = new byte[0];

        public WWW(string url)
        {
        }
    }
}
