/*
 * Plays the game's audio from one scene singleton using four kinds of source: a music source and
 * an ambience source that fade out and back in when their clip changes, a fixed set of
 * special-sound slots handed out by clip, and a growing pool of sources for short sounds. Each
 * id-based call resolves its sound id to a clip through the AudioSettings asset, which OnAwake
 * initialises. Volumes come from the profile's AudioProfileData when a profile exists and are 0.3
 * otherwise. Fades run as TimeManager global actions that set the source volume from the progress
 * value p. Paused pool sources are tracked so PlaySound does not reuse them, and objects are
 * linked to the sources they started so the object-aware stop calls leave a source playing while
 * another registered object still uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Gameplay.ObjectSystem;

namespace ElveTro.Audio
{
    /// <summary>
    /// Описание класса, который отвечает за музыку, звуки и амбиент и т. д.
    /// </summary>
    public class AudioManager : SingleObjectInScene<AudioManager>
    {
        /// <summary>
        /// Id-to-clip table; every id-based play and stop call resolves its id here, so Init in
        /// OnAwake has to run first.
        /// </summary>
        [SerializeField] private Settings.AudioSettings settings;

        /// <summary>
        /// Number of pool sources created up front; PlaySound adds more when all are busy or
        /// paused, and nothing removes them again.
        /// </summary>
        [SerializeField] private int startSources = 8;

        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource ambienceSource;
        /// <summary>
        /// Fixed slots for special sounds; a slot counts as free when its clip is null, and the
        /// stop methods set it back to null to release it.
        /// </summary>
        [SerializeField] private AudioSource[] specialSoundSources;

        private List<AudioSource> audioSources = new List<AudioSource>();

        /// <summary>
        /// Links an object to the pool source PlaySound started for it; one object may appear
        /// several times and several objects may share one source.
        /// </summary>
        private LinkedList<(IObject, AudioSource)> objsToSounds = new LinkedList<(IObject, AudioSource)>();

        /// <summary>
        /// Objects that requested each busy special slot; StopSpecialSoundWithObject stops and
        /// frees the slot once no listed object is left active.
        /// </summary>
        private Dictionary<AudioSource, List<ObjectControl>> specialSoundSourceWithObjectControl = new Dictionary<AudioSource, List<ObjectControl>>();

        private Dictionary<AudioSource, List<ObjectControl>> pausedSpecialSoundSourceWithObjectControl = new Dictionary<AudioSource, List<ObjectControl>>();

        /// <summary>
        /// In Unity a paused source reports isPlaying false, so this list keeps PlaySound from
        /// taking it as idle; List.Remove drops one occurrence, so each pause needs its own resume.
        /// </summary>
        private List<AudioSource> pausedSources = new List<AudioSource>();

        /// <summary>
        /// Item2 holds the menuMusic flag of the latest PlayMusic call and Item1 the flag of the
        /// call before it.
        /// </summary>
        private (bool, bool) isMenuMusic = (false, false);

        /// <summary>
        /// Volume given to pool sources that PlaySound creates later; it is 0 until SetVolumeSounds
        /// sets it.
        /// </summary>
        private float currentSoundVolume = 0;

        protected override void OnAwake()
        {
            // Builds the lookup before anything can call PrepareClip.
            settings.Init();

            for (var i = 0; i < startSources; i++)
            {
                // Loop and playOnAwake are cleared so a pool source sounds only when PlaySound
                // starts it.
                var newSource = instance.gameObject.AddComponent<AudioSource>();
                newSource.loop = false;
                newSource.playOnAwake = false;
                audioSources.Add(newSource);
            }


            // Only forgets the object-to-source links used by StopSound; no source is stopped
            // here.
            EM.StartListening(EventTypes.StopSpecialSounds, () => { objsToSounds.Clear(); });
        }

        /// <summary>
        /// Проиграть клип амбиент
        /// </summary>
        public static void PlayAmbience(string audioId)
        {
            // Resolved before the null-source check; an unknown id gives a null clip and logs an
            // error.
            var clip = instance.PrepareClip(audioId);

            // Fallback when no profile exists; with a profile the ambience uses soundsVolume.
            var soundVolume = 0.3f;
            AudioProfileData data = null;
            if (ProfileManager.HasProfile)
            {
                data = ProfileManager.GetProfileData<AudioProfileData>();
                soundVolume = data.soundsVolume;
            }

            var source = instance.ambienceSource;
            if (source == null)
            {
                return;
            }

            // Nothing loaded: start at volume 0 and raise it over 5 seconds; the lambdas read
            // data.soundsVolume on every tick, so a profile change during the fade is picked up.
            if (source.clip == null)
            {
                source.volume = 0;
                source.clip = clip;
                source.loop = true;

                source.Play();

                if (data == null)
                    TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = 0.3f * p; });
                else
                    TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = data.soundsVolume * p; });
            }
            else
            {
                // Different clip: fade out over 0.7 seconds from the volume read above, then swap
                // the clip in the completion callback and fade in over 1 second. Example with
                // soundsVolume 0.6: at p 0.5 the fade-out sets 0.3, and at p 1 the fade-in sets
                // 0.6.
                if (source.clip != clip)
                {
                    TimeManager.PutTimeGlobalAction(0.7f,
                        (p) => { source.volume = soundVolume - soundVolume * p; }, () =>
                        {
                            source.clip = clip;
                            source.loop = true;
                            source.Play();
                            TimeManager.PutTimeGlobalAction(1f,
                                (p) => { source.volume = soundVolume * p; });
                        });
                }
                else
                {
                    // Same clip: restart it if stopped, and start a 5-second fade-in only when the
                    // volume is exactly 0; any other volume is kept.
                    if (!source.isPlaying)
                    {
                        source.Play();
                    }

                    if (source.volume == 0)
                    {
                        if (data == null)
                            TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = 0.3f * p; });
                        else
                            TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = data.soundsVolume * p; });
                    }
                }
            }
        }


        /// <summary>
        /// A slot already holding this clip is shared: the object joins its list without a restart
        /// or a loop change. Otherwise the first free slot is loaded and played; if every slot is
        /// busy the call does nothing and the object is not registered.
        /// </summary>
        public static void PlaySpecialSoundWithObject(ObjectControl obj, string audioId, bool _loop)
        {
            var clip = instance.PrepareClip(audioId);

            float soundVolume = 0.3f;
            if (ProfileManager.HasProfile)
            {
                soundVolume = ProfileManager.GetProfileData<AudioProfileData>().soundsVolume;
            }

            var findSource = instance.specialSoundSources.FirstOrDefault(x => x.clip == clip);

            // Unity's bool conversion of the source is false when it is null.
            if(findSource)
            {
                var specialSourcesDicCache = instance.specialSoundSourceWithObjectControl;
                // Each object is listed at most once per source.
                if (specialSourcesDicCache.ContainsKey(findSource))
                {
                    if (!specialSourcesDicCache[findSource].Contains(obj))
                        specialSourcesDicCache[findSource].Add(obj);
                }
                else
                {
                    specialSourcesDicCache.Add(findSource, new List<ObjectControl> { obj });
                }
            }
            else
            {
                var source = instance.specialSoundSources.FirstOrDefault(x => x.clip == null);
                if (source == null)
                {
                    return;
                }

                source.volume = soundVolume;
                source.clip = clip;
                source.loop = _loop;

                source.Play();

                var specialSourcesDicCache = instance.specialSoundSourceWithObjectControl;
                if (specialSourcesDicCache.ContainsKey(source))
                {
                    if (!specialSourcesDicCache[source].Contains(obj))
                        specialSourcesDicCache[source].Add(obj);
                }
                else
                {
                    specialSourcesDicCache.Add(source, new List<ObjectControl> { obj });
                }
            }            
        }

        /// <summary>
        /// Removes the object from the slot playing this clip and frees the slot only when no
        /// listed object is still non-null, active and enabled, so other users keep it playing. A
        /// slot with this clip but no list entry is left untouched.
        /// </summary>
        public static void StopSpecialSoundWithObject(ObjectControl obj, string audioId)
        {
            var clip = instance.PrepareClip(audioId);

            var source = instance.specialSoundSources.FirstOrDefault(x => x.clip == clip);

            if (source == null)
            {
                return;
            }

            var specialSourcesDicCache = instance.specialSoundSourceWithObjectControl;
            if (specialSourcesDicCache.ContainsKey(source))
            {
                if (specialSourcesDicCache[source].Contains(obj))
                    specialSourcesDicCache[source].Remove(obj);

                // Example: list [A, B], A is removed and B is disabled; the third count is 0, so
                // the slot is stopped, cleared and dropped from the dictionary.
                if (specialSourcesDicCache[source].Count() == 0 || specialSourcesDicCache[source].Where(x=>x!=null).Count()  == 0 || specialSourcesDicCache[source].Where(x => x != null && x.isActiveAndEnabled).Count() == 0)
                {
                    source.Stop();
                    // A null clip marks the slot free for the next clip == null search.
                    source.clip = null;

                    specialSourcesDicCache.Remove(source);
                }
            }
        }

        /// <summary>
        /// Plays without object tracking; if a slot already holds this clip nothing happens, so the
        /// sound is neither restarted nor given the new loop flag.
        /// </summary>
        public static void PlaySpecialSound(string audioId, bool _loop)
        {
            var clip = instance.PrepareClip(audioId);

            var soundVolume = 0.3f;
            if (ProfileManager.HasProfile)
            {
                soundVolume = ProfileManager.GetProfileData<AudioProfileData>().soundsVolume;
            }

            var findSource = instance.specialSoundSources.FirstOrDefault(x => x.clip == clip);

            if (!findSource)
            {
                var source = instance.specialSoundSources.FirstOrDefault(x => x.clip == null);
                if (source == null)
                {
                    return;
                }

                source.volume = soundVolume;
                source.clip = clip;
                source.loop = _loop;

                source.Play();
            }
        }

        /// <summary>
        /// Stops and frees the slot whatever objects PlaySpecialSoundWithObject registered on it.
        /// </summary>
        public static void StopSpecialSound(string audioId)
        {
            var clip = instance.PrepareClip(audioId);

            var source = instance.specialSoundSources.FirstOrDefault(x => x.clip == clip);

            if (source == null)
            {
                return;
            }
            source.Stop();
            source.clip = null;
        }

        /// <summary>
        /// A source with no clip counts as not playing.
        /// </summary>
        public static bool IsAmbientSourcePlaying()
        {
            if (instance.ambienceSource.clip == null)
            {
                return false;
            }
            return instance.ambienceSource.isPlaying;
        }

        /// <summary>
        /// Проиграть музыку
        /// </summary>
        public static void PlayMusic(AudioClip clip, bool loop = true, bool menuMusic = false)
        {
            instance.isMenuMusic = (instance.isMenuMusic.Item2, menuMusic);

            float musicVolume = 0.3f;
            AudioProfileData data = null;
            if (ProfileManager.HasProfile)
            {
                data = ProfileManager.GetProfileData<AudioProfileData>();
                musicVolume = data.musicVolume;
            }

            var source = instance.musicSource;
            // Same fade scheme as PlayAmbience but with musicVolume and the loop argument; an
            // unchanged clip is only restarted if stopped, with no fade-in even at volume 0.
            if (source.clip == null)
            {
                source.volume = 0;
                source.clip = clip;
                source.loop = loop;

                source.Play();
                if (data == null)
                    TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = 0.3f * p; });
                else
                    TimeManager.PutTimeGlobalAction(5f, (p) => { source.volume = data.musicVolume * p; });
            }
            else
            {
                if (source.clip != clip)
                {
                    TimeManager.PutTimeGlobalAction(0.7f,
                        (p) => { source.volume = musicVolume - musicVolume * p; }, () =>
                        {
                            source.clip = clip;
                            source.loop = loop;
                            source.Play();
                            TimeManager.PutTimeGlobalAction(1f, (p) => { source.volume = musicVolume * p; });
                        });
                }
                else
                {
                    if (!source.isPlaying)
                    {
                        source.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Raises only the music source to the profile's musicVolume over duration seconds; the 0.8
        /// factor of SetVolumeMusic is not applied, so musicVolume 0.5 gives 0.5 at p 1.
        /// </summary>
        public static void FadeIn(float duration)
        {
            float musicVolume = 0.3f;

            AudioProfileData data = null;
            if (ProfileManager.HasProfile)
            {
                data = ProfileManager.GetProfileData<AudioProfileData>();
                musicVolume = data.musicVolume;
            }

            var source = instance.musicSource;

            TimeManager.PutTimeGlobalAction(duration, (p) =>
            {
                source.volume = musicVolume * p;
            });
        }

        /// <summary>
        /// Mirror of FadeIn: the volume is musicVolume minus musicVolume times p, and the source is
        /// not stopped afterwards.
        /// </summary>
        public static void FadeOut(float duration)
        {
            float musicVolume = 0.3f;

            AudioProfileData data = null;
            if (ProfileManager.HasProfile)
            {
                data = ProfileManager.GetProfileData<AudioProfileData>();
                musicVolume = data.musicVolume;
            }

            var source = instance.musicSource;

            TimeManager.PutTimeGlobalAction(duration, (p) =>
            {
                source.volume = musicVolume - musicVolume * p;
            });
        }

        /// <summary>
        /// Requires a loaded ambience clip; returns the clip's asset name, not the sound id.
        /// </summary>
        public static string GetAmbienceName()
        {
            return instance.ambienceSource.clip.name;
        }

        /// <summary>
        /// Проиграть обычный звук с идентификатором. Идентификатор берется из скриптового объекта AudioSettings.
        /// </summary>
        public static void PlaySound(string audioId, IObject obj = null, bool loop = false)
        {
            // The object/source pair is completed once a source is chosen and stored only when an
            // object is given.
            var data = (obj, (AudioSource)null);

            var clip = instance.PrepareClip(audioId);

            AudioSource source;
            // Scans the pool in order: a source already playing this clip is restarted, and the
            // first idle, unpaused source takes the clip. Order matters: with pool [A idle, B
            // playing X], PlaySound(X) takes A at index 0, so X then plays on both.
            for (var i = 0; i < instance.audioSources.Count; i++)
            {
                source = instance.audioSources[i];

                if (source.isPlaying == true && source.clip == clip)
                {
                    // Stop then Play restarts the clip from its beginning on the same source.
                    source.Stop();
                    source.loop = loop;
                    source.Play();
                    if (obj != null)
                    {
                        data.Item2 = source;
                        instance.objsToSounds.AddLast(data);
                    }
                    return;
                }
                
                if (source.isPlaying == false && !instance.pausedSources.Contains(source))
                {
                    source.clip = clip;
                    source.loop = loop;
                    source.Play();
                    if (obj != null)
                    {
                        data.Item2 = source;
                        instance.objsToSounds.AddLast(data);
                    }
                    return;
                }
                
            }

            // All pool sources are busy or paused, so the pool grows by one at currentSoundVolume.
            source = instance.gameObject.AddComponent<AudioSource>();
            source.volume = instance.currentSoundVolume;
            source.loop = false;
            source.playOnAwake = false;

            instance.audioSources.Add(source);
            
            source.clip = clip;
            source.loop = loop;
            source.Play();
            if (obj != null)
            {
                data.Item2 = source;
                instance.objsToSounds.AddLast(data);
            }
        }

        /// <summary>
        /// Works on the first link for this object and removes only that link; the source is
        /// stopped only when no other object still holds it. With no link the default pair has a
        /// null source, so nothing is stopped.
        /// </summary>
        public static void StopSound(System.Object data)
        {
            // data is typed object, so == compares references.
            var objToSound = instance.objsToSounds.FirstOrDefault(x => x.Item1 == data);
            if (objToSound.Item2 != null && 
                !instance.objsToSounds.Any(x=>x.Item2 == objToSound.Item2 && x.Item1 != data))
            {
                objToSound.Item2.Stop();
            }
            instance.objsToSounds.Remove(objToSound);
        }

        /// <summary>
        /// Узнать, выключена ли музыка.
        /// </summary>
        public static bool IsMusicMuted()
        {
            return instance.musicSource.mute;
        }

        /// <summary>
        /// Выключает или включает музыку.
        /// </summary>
        /// <param name="mute">True - выключает, false - включает</param>
        public static void MuteMusic(bool mute)
        {
            instance.musicSource.mute = mute;
        }

        /// <summary>
        /// Прекращает амбиент, если передано true.
        /// </summary>
        /// <param name="stop">True - прекращает, false - ничего не делает</param>
        public static void StopAmbience(bool stop)
        {
            if (stop)
                instance.ambienceSource.Stop();
        }

        public static void StopAmbience()
        {
            instance.ambienceSource.Stop();
        }

        public static void PauseAmbience()
        {
            // The ambience source is not in the pool, so this entry does not change what PlaySound
            // picks.
            instance.pausedSources.Add(instance.ambienceSource);
            instance.ambienceSource.Pause();
        }

        public static void ResumeAmbience()
        {
            instance.pausedSources.Remove(instance.ambienceSource);
            instance.ambienceSource.UnPause();
        }

        /// <summary>
        /// Прекратить музыку.
        /// </summary>
        public static void StopMusic()
        {
            instance.musicSource.Stop();
        }

        public static void PauseMusic()
        {
            instance.musicSource.Pause();
        }

        public static void ResumeMusic()
        {
            instance.musicSource.UnPause();
        }

        public static void PauseSpecialSounds()
        {
            foreach (var si in instance.specialSoundSources)
            {
                instance.pausedSources.Add(si);
                si.Pause();
            }
        }

        public static void ResumeSpecialSounds()
        {
            foreach (var si in instance.specialSoundSources)
            {
                instance.pausedSources.Remove(si);
                si.UnPause();
            }
        }

        public static void StopSpecialSounds()
        {
            // Frees every slot; entries in specialSoundSourceWithObjectControl are left as they
            // are.
            foreach (var si in instance.specialSoundSources)
            {
                si.Stop();
                si.clip = null;
            }
        }

        /// <summary>
        /// Resumes the paused pooled sources where they stopped and frees them for PlaySound again.
        /// </summary>
        public static void ResumeSounds()
        {
            // Any exception from the loop is caught and ignored.
            try
            {
                for (var i = 0; i < instance.audioSources.Count; i++)
                {
                    instance.pausedSources.Remove(instance.audioSources[i]);
                    instance.audioSources[i].UnPause();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void PauseSounds()
        {
            // Every pool source is paused and listed, idle ones included, so PlaySound reuses none
            // of them until a resume and creates new sources instead.
            try
            {
                AudioSource si;
                for (var i = 0; i < instance.audioSources.Count; i++)
                {
                    si = instance.audioSources[i];
                    instance.pausedSources.Add(si);
                    si.Pause();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void UnPauseSounds()
        {
            try
            {
                AudioSource si;
                for (var i = 0; i < instance.audioSources.Count; i++)
                {
                    si = instance.audioSources[i];
                    instance.pausedSources.Remove(si);
                    si.UnPause();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// pausedSources is not cleared, so a source that was paused stays out of reuse until
        /// ResumeSounds or UnPauseSounds.
        /// </summary>
        public static void StopSounds()
        {
            try
            {
                for (var i = 0; i < instance.audioSources.Count; i++)
                {
                    instance.audioSources[i].Stop();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Also stored for pool sources that PlaySound creates later.
        /// </summary>
        public static void SetVolumeSounds(float volume)
        {
            instance.currentSoundVolume = volume;
            for (var i = 0; i < instance.audioSources.Count; i++)
            {
                instance.audioSources[i].volume = volume;
            }
        }

        public static void SetVolumeAmbient(float volume)
        {
            instance.ambienceSource.volume = volume;
        }

        public static void SetVolumeMusic(float volume)
        {
            // Music is set to 80% of the value: 0.5 gives 0.4.
            instance.musicSource.volume = volume * 0.8f;
        }

        public static void SetVolumeSpecialSounds(float volume)
        {
            foreach (var si in instance.specialSoundSources)
            {
                si.volume = volume;
            }
        }

        /// <summary>
        /// Returns the asset name of the clip mapped to id; an unknown id throws from the
        /// dictionary indexer instead of logging as PrepareClip does.
        /// </summary>
        public static string GetClipName(string id)
        {
            return instance.settings[id].name;
        }

        /// <summary>
        /// Returns null for an unknown id and logs an error unless the id is empty, so callers get
        /// a null clip instead of an exception.
        /// </summary>
        private AudioClip PrepareClip(string id)
        {
            if (!instance.settings.Contains(id))
            {
                if (id != "")
                    Debug.LogErrorFormat(
                        "Для {0} не найдена аудиозапись! Проверьте AudioSettings!",
                        id);
                return null;
            }

            return instance.settings[id];
        }
    }
}
