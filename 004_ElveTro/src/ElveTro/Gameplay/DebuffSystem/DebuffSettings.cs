/*
 * Debuff definitions whose fields are tagged with GoogleSheet attributes for the "Debuff" sheet
 * under "Gameplay": an id, a processor type, a time and a raw Params string. OnItemInit runs Init
 * on each item it is given, which turns Params into JsonParameters.
 */
using System;
using UnityEngine;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using ElveTro.Common.Json;

namespace ElveTro.Gameplay.DebuffSystem
{
    [Serializable]
    public class DebuffData : IDictionaryItem
    {
        [SerializeField, GoogleSheetParam("ID")]
        private String id;

        [SerializeField, GoogleSheetParam("Processor Type")]
        private DebuffProcessorTypes type;

        [SerializeField, GoogleSheetParam("Time")]
        private float time;

        [SerializeField, GoogleSheetParam("Params")]
        private String parameters;

        private JsonParameters processorParameters;

        public String Id { get { return id; } }
        public DebuffProcessorTypes Type { get { return type; } }
        public float Time { get { return time; } }
        public JsonParameters Parameters { get { return processorParameters; } }

        /// <summary>
        /// Parses only when no loaded parameters exist yet, so repeated calls keep the first
        /// result. Parameters stays null when the Params string is null or empty.
        /// </summary>
        public void Init()
        {
            if (processorParameters == null || !processorParameters.IsLoaded)
                if (!String.IsNullOrEmpty(parameters))
                    processorParameters = new JsonParameters(parameters);
        }
    }

    [GoogleSheet("Gameplay", "Debuff")]
    public class DebuffSettings : ContainerHashDictionary<DebuffData>
    {
        protected override void OnItemInit(DebuffData item)
        {
            item.Init();
        }
    }
}
