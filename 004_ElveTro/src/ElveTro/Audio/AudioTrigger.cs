/*
 * Re-raises sound requests through the EM event system with the sound id as payload, one event
 * type per action, so callers need no reference to AudioManager; the listeners of those events
 * decide what plays.
 */
using UnityEngine;

namespace ElveTro.Audio
{
    public class AudioTrigger : MonoBehaviour
    {
        public void PlaySound(string sound)
        {
            EM.Trigger(EventTypes.AudioTriggerPlaySound, sound);
        }

        public void PlaySpecialSoundLoop(string sound)
        {
            EM.Trigger(EventTypes.AudioTriggerPlaySpecialSoundLoop, sound);
        }

        public void PlaySpecialSoundNoLoop(string sound)
        {
            EM.Trigger(EventTypes.AudioTriggerPlaySpecialSoundNoLoop, sound);
        }

        public void StopSpecialSoundLoop(string sound)
        {
            EM.Trigger(EventTypes.AudioTriggerStopSpecialSoundLoop, sound);
        }
    }
}
