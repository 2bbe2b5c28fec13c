/*
 * Defines the per-level time table bound to a sheet through GoogleSheet and GoogleSheetParam. Each
 * row holds a level ID and, for Normal and Hard, a timeout, two star times and a Double time.
 * LevelTimesHelper fetches a row by the current level's name and picks one difficulty's values.
 * Properties expose the fields read-only.
 */
using System;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using UnityEngine;

namespace ElveTro.Gameplay.GameTimerSystem
{
    [GoogleSheet("Gameplay", "LevelTimes")]
    public class LevelTimeSettings : ContainerDictionary<LevelTimes>
    {

    }

    [Serializable]
    public class LevelTimes : IDictionaryItem
    {

        [SerializeField, GoogleSheetParam("ID")] 
        private string id;

        /// <summary>
        /// In ExperienceSystem these count as seconds: TimeOut pairs with the 1-star rate, Time1
        /// with the 2-star rate and Time2 with the 3-star rate.
        /// </summary>
        [SerializeField, GoogleSheetParam("Normal_TimeOut")] 
        private int normalTimeOut;

        [SerializeField, GoogleSheetParam("Normal_Time1")] 
        private int normalTime1;
        
        [SerializeField, GoogleSheetParam("Normal_Time2")] 
        private int normalTime2;

        [SerializeField, GoogleSheetParam("Hard_TimeOut")] 
        private int hardTimeOut;
        
        [SerializeField, GoogleSheetParam("Hard_Time1")] 
        private int hardTime1;
        
        [SerializeField, GoogleSheetParam("Hard_Time2")] 
        private int hardTime2;

        /// <summary>
        /// GetDoubleTime returns these; a zero passed to GameTimerView.InitTimer as doubleTime
        /// hides the double marker.
        /// </summary>
        [SerializeField, GoogleSheetParam( "Normal_Double" )] 
        private int normalDouble;
        
        [SerializeField, GoogleSheetParam( "Hard_Double" )] 
        private int hardDouble;

        public string Id
        {
            get { return id; }
        }

        public int NormalTimeOut
        {
            get { return normalTimeOut; }
        }

        public int NormalTime1
        {
            get { return normalTime1; }
        }

        public int NormalTime2
        {
            get { return normalTime2; }
        }

        public int HardTimeOut
        {
            get { return hardTimeOut; }
        }

        public int HardTime1
        {
            get { return hardTime1; }
        }

        public int HardTime2
        {
            get { return hardTime2; }
        }

        public int NormalDouble
        {
            get { return normalDouble; }
        }

        public int HardDouble
        {
            get { return hardDouble; }
        }
    }
}
