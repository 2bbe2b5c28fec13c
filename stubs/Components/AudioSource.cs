// Stand-in for UnityEngine's AudioSource: keeps clip, volume and flags; plays silently for the clip's length in real time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_Volume = 1f;
        bool playing, paused;
        float startedAt, pausedAt;

        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        // Sound is not slowed by timeScale, so the play time is measured in unscaled time.
        public bool isPlaying => playing && !paused && clip != null
            && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = paused = false;

        public void Pause()
        {
            if (!playing || paused)
                return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            startedAt += Time.unscaledTime - pausedAt;
        }
    }
}
