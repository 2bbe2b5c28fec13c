/*
 * Project settings asset, loaded from the Resources root by its type name, that holds the
 * localization mode, the prefab and scene path lists, and the data-sheet folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UCLocalizationSystem;

namespace UCLocalizationSystem.Common
{
    public class SettingsSheet : ScriptableObject
    {
        public LocalizationMode localizationMode;
        [SerializeField]
        List<string> _prefabPaths = new List<string>();
        /// <summary>
        /// Returns the serialized list itself, so callers that change it change the asset.
        /// </summary>
        public List<string> PrefabPaths
        {
            get
            {
                return _prefabPaths;
            }
        }
        [SerializeField]
        List<string> _scenePaths = new List<string>();
        public List<string> ScenePaths
        {
            get
            {
                return _scenePaths;
            }
        }
        /// <summary>
        /// Only the part after the last "/Resources/" is used as the Resources path, so this
        /// default yields "Localization/".
        /// </summary>
        public string dataSheetsFolder = "/Resources/Localization/";
    }
}
