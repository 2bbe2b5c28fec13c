/*
 * Saved bonus module state under the name "Bonus": one-off flags, an experience level, lists of
 * ids, and granted bonuses, each with a state.
 */
using System.Collections.Generic;
using ElveTro.Common.Profile;

namespace ElveTro.Modules.Bonus.Settings {
    public class BonusProfileData : IProfileData {

        public List<string> speedUpProdaction = new List<string>();

        public bool isAliceSpeedUp;
        public bool isTweedleSpeedUp;
        public bool isAltairCandy;
        public bool isAltairWoods;
        public bool isAltairCoins;
        public bool isAliceSpeedUpActivate;
        public bool isUpgrade;

        /// <summary>
        /// Stays -1 until a level is stored.
        /// </summary>
        public int expLevel = -1;

        public List<Bonus> bonuses = new List<Bonus>();

        public List<string> obstaclesIds = new List<string>();

        public List<string> exchangersIds = new List<string>();
        // Интерфейсные методы
        public string ModuleName {
            get {
                return "Bonus";
            }
        }

        // Внутренние классы
        public class Bonus {
            /// <summary>
            /// State stored per bonus id.
            /// </summary>
            public enum BonusState {
                Gave,
                NotifiedOnMap,
                NotifiedOnBonuses,
            }

            public int id;
            public BonusState state;
        }
    }
}
