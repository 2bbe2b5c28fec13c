/*
 * Paths and keys shared by the loaders and the observer; the runtime path is derived anew from the
 * settings asset on every read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace UCLocalizationSystem.Consts
{
    public static class UCLocalizationConsts
    {
        public static string RESOURCES_RUNTIME_PATH
        {
            get
            {
                string resourcesPath = "/Resources/";
                var data = new UCLocalizationSystem.Common.DataLoader();
                var settings = data.LoadSettings(typeof(UCLocalizationSystem.Common.SettingsSheet)) as UCLocalizationSystem.Common.SettingsSheet;
                // Worked example: "/Resources/Localization/" has "/Resources/" at index 0, so its
                // first 11 characters are removed, leaving "Localization/". A folder without
                // "/Resources/" gives the Resources root.
                var index = settings.dataSheetsFolder.LastIndexOf(resourcesPath);
                if (index != -1)
                    return settings.dataSheetsFolder.Remove(0, index + resourcesPath.Length);
                return "";
            }
        }
        public const string LOCALIZE_SCRIPTABLE_SOURCE_FILE_NAME = "LocalizeObject_{0}";
        public static string LocalizeScriptableSourceFilePath
        {
            // The result keeps the {0} placeholder for string.Format to fill.
            get { return Path.Combine(RESOURCES_RUNTIME_PATH, LOCALIZE_SCRIPTABLE_SOURCE_FILE_NAME); }
        }
        /// <summary>
        /// Player-prefs key of the chosen language.
        /// </summary>
        public const string LANGUAGE_KEY = "LANG_KEY";
    }
}
