/*
 * Holds one row of the Gameplay/Magic sheet. Each serialized field is filled from the column named
 * in its GoogleSheetParam attribute, and the getters expose the fields. The icon getters resolve
 * their names through ImageBuffer, and the tooltip comes from Localization keyed by id. Init turns
 * the Params text into JsonParameters, which the magic processors take in their constructors.
 */
using System;
using UnityEngine;
using ElveTro.Common.Json;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;

namespace ElveTro.Gameplay.MagicSystem
{
    [Serializable]
    public class MagicData : IDictionaryItem
    {
        [SerializeField]
        [GoogleSheetParam("ID")]
        string id;
        [SerializeField]
        [GoogleSheetParam("Processor Type")]
        MagicProcessorTypes type;
        [SerializeField]
        [GoogleSheetParam("Time")]
        float time;
        [SerializeField]
        [GoogleSheetParam("Icon")]
        string sprite;
        [SerializeField]
        [GoogleSheetParam("Icon Disabled")]
        string spriteDisabled;
        [SerializeField]
        [GoogleSheetParam("Params")]
        string parameters;

        JsonParameters processorParameters;


        public string Id
        {
            get { return id; }
        }

        public MagicProcessorTypes Type
        {
            get { return type; }
        }

        public float Time
        {
            get { return time; }
        }

        /// <summary>
        /// The sprite is looked up on every read, not cached in this class.
        /// </summary>
        public Sprite Sprite
        {
            get { return ImageBuffer.GetSprite(sprite); }
        }

        public Sprite SpriteDisabled
        {
            get { return ImageBuffer.GetSprite(spriteDisabled); }
        }

        public string Tooltip
        {
            get { return Localization.Get(id); }
        }

        public JsonParameters Parameters
        {
            get { return processorParameters; }
        }


        public void Init()
        {
            // Parses again when an earlier parse did not load. An empty Params cell leaves
            // Parameters null, and processors that need parameters then throw ArgumentException.
            if (processorParameters == null || !processorParameters.IsLoaded)
            {
                if (!string.IsNullOrEmpty(parameters))
                    processorParameters = new JsonParameters(parameters);
            }
        }
    }
}
