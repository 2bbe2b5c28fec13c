/*
 * Asset holding the language list that Localization.Languages returns and a list of prefabs,
 * loaded by type name from the runtime folder.
 */
using UnityEngine;
using UCLocalizationSystem;
using System.Collections.Generic;

namespace UCLocalizationSystem.Common
{

    public class RuntimeData : ScriptableObject
    {
        public List<string> languages = new List<string>();
        public List<GameObject> prefabs = new List<GameObject>();
    }
}
