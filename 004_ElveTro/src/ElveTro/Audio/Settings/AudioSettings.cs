/*
 * Asset that maps sound ids to clips. Init builds the lookup from the serialized id/clip-name
 * entries, and Contains and the indexer read it, so Init must run before either. Example: entries
 * a→step and b→step both map to the clip named step.
 */
using System.Collections.Generic;
using System.Linq;
using SYROVIO.Container;
using UnityEngine;

namespace ElveTro.Audio.Settings
{
    public class AudioSettings : ScriptableObject, IContainerObject
    {
        [SerializeField] private AudioClip[] clips;
        [SerializeField] private List<AudioData> audioData;

        private Dictionary<string, AudioClip> _audioHashData;

        public void Init()
        {
            _audioHashData = new Dictionary<string, AudioClip>();
            var audioGroups = audioData.GroupBy(x => x.clip);

            foreach (var audioGroup in audioGroups)
            {
                // Clips are matched by asset name; entries whose clip name matches no clip are
                // skipped.
                var clip = clips.FirstOrDefault(x => x.name == audioGroup.Key);
                if (clip != null)
                {
                    foreach (var ag in audioGroup)
                    {
                        // An id that is already mapped keeps its first mapping.
                        if (!_audioHashData.ContainsKey(ag.id))
                        {
                            _audioHashData.Add(ag.id, clip);
                        }
                    }
                }
            }
        }

        public bool Contains(string key)
        {
            return _audioHashData.ContainsKey(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; PrepareClip checks Contains first.
        /// </summary>
        public AudioClip this[string key] => _audioHashData[key];
    }
}
