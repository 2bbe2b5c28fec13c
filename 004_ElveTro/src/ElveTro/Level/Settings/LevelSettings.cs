/*
 * Editor-authored asset listing LevelData entries. Each entry's display name and description are
 * fetched from Localization using the entry key plus a suffix.
 */
using System.Collections.Generic;
using SYROVIO.Container;
using UnityEngine;

namespace ElveTro.Level.Settings
{
    public class LevelSettings : ScriptableObject, IContainerObject
    {
        public List<LevelData> LevelDatas => levelDatas;

        #region private fields

        [SerializeField]
        private List<LevelData> levelDatas = new List<LevelData>();
        #endregion

    }

    [System.Serializable]
    public class LevelData
    {
        /// <summary>
        /// Key "forest" looks up "forest-Name" and "forest-Decr".
        /// </summary>
        public string name => Localization.Get(key + "-Name");
        public string description => Localization.Get(key + "-Decr");

        public string key;
        public Sprite image;
        public Sprite image2;
    }
}
