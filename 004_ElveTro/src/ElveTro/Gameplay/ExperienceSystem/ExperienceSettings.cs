/*
 * Configures experience rewards: per-second rates for finishing under each star time, per-unit
 * rates for spent and stocked resources, fixed puzzle rewards, and per-level score caps. Init
 * turns the serialized cap array into the MaxLevels dictionary, which ExperienceSystem and
 * ExperienceUIView index by the current level's name.
 */
using System;
using System.Collections.Generic;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using UnityEngine;
using UnityEngine.Serialization;

namespace ElveTro.Gameplay.ExperienceSystem
{
    /// <summary>
    /// Caps for one level, keyed by levelKey. ExperienceSystem clamps each score component to its
    /// cap, and ExperienceUIView uses the caps as bar maximums.
    /// </summary>
    [Serializable]
    public class ExperienceLevelSettings
    {
        public string levelKey;
        public int maxTimeScore;
        public int maxStockScore;
        public int maxSpendScore;
    }
    
    public class ExperienceSettings : ScriptableObject, IContainerObjectInit
    {
        [Header("1 секунда (остаток до 3 звёзд)")]
        [SerializeField] public int expPerSecondFor3Star = 250;
        [Header("1 секунда (остаток до 2 звёзд)")]
        [SerializeField] public int expPerSecondFor2Star = 100;
        [Header("1 секунда (остаток до 1 звезды)")]
        [SerializeField] public int expPerSecondFor1Star = 50;
        [Header("1 единица использованного ресурса")]
        [SerializeField] public int expPerUsedUnit = 10;
        [Header("1 единица ресурса на складе")]
        [SerializeField] public int expPerLeftInStockUnit = 50;
        
        [Header("Награда за 3 звезды в головоломках")]
        [SerializeField] public int fixedPresentFor3Star = 30000;
        [Header("Награда за 2 звезды в головоломках")]
        [SerializeField] public int fixedPresentFor2Star = 20000;
        [Header("Награда за 1 звезду в головоломках")]
        [SerializeField] public int fixedPresentFor1Star = 10000;
        
        [Header("Максимальные уровни")]
        [SerializeField] private ExperienceLevelSettings[] levelsData;

        private Dictionary<string, ExperienceLevelSettings> _levelDataDic;

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        public Dictionary<string, ExperienceLevelSettings> MaxLevels
        {
            get { return _levelDataDic; }
        }
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated levelKey and ArgumentNullException
        /// on a null one. A null array leaves the dictionary empty, so every later cap lookup
        /// misses.
        /// </summary>
        public void Init()
        {
            
            _levelDataDic = new Dictionary<string, ExperienceLevelSettings>();
            
            if (levelsData != null)
            {
                foreach (var level in levelsData)
                {
                    _levelDataDic.Add(level.levelKey, level);
                }
            }
        }
    }
}
