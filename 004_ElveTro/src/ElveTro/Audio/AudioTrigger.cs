using UnityEngine;

namespace ElveTro.Audio
{
    public class AudioTrigger : MonoBehaviour
    {
        public void PlaySound(string sound)
        {
            // Forwards to the event manager by id, so a listener decides what plays.
            EM.Trigger(EventsID.PlaySound, sound);
        }

        public void PlaySpecialSoundLoop(string sound)
        {
            EM.Trigger(EventsID.PlaySpecialSoundLoop, sound);
        }

        public void PlaySpecialSoundNoLoop(string sound)
        {
            EM.Trigger(EventsID.PlaySpecialSoundNoLoop, sound);
        }

        public void StopSpecialSoundLoop(string sound)
        {
            EM.Trigger(EventsID.StopSpecialSoundLoop, sound);
        }
    }
}
