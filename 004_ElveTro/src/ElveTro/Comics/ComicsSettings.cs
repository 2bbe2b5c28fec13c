/*
 * Comics settings asset: piece lifetime, picture cap, per-location spawn chances, and unlock costs
 * per step shared by every page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SYROVIO.Container;
using UnityEngine.UI;

namespace ElveTro.Comics {
    public class ComicsSettings : ScriptableObject, IContainerObject {
        public int time;
        public int maxValue;

        public List<ComicsLocationList> Locations;

        /// <summary>
        /// Subtracts the costs of steps already bought on all pages from paintCount, then caps the
        /// rest at the cost of this page's current step. Example: costs {3,5,8}, steps {1,0,0} and
        /// paintCount 10 leave 7, so page 0 shows 5 and page 1 shows 3.
        /// </summary>
        public int GetActualPaintCountByUnlockedIndex(ComicsProfileData data, int pageIndex) {
            int countTo = 0;
            for (int i = 0; i < data.unlockedIndexs.Length; i++) {
                for (int j = 0; j < data.unlockedIndexs[i]; j++) {
                    countTo += pageCosts[j]; 
                }
            }

            int paintCount = data.paintCount - countTo;
            if (paintCount <= 0)
                return 0;

            
            // check overflow on collect
            int unlockedIndex = data.unlockedIndexs[pageIndex];

            if (paintCount <= pageCosts[unlockedIndex]) // "normal" branch
                return paintCount;
            else // overflow branch
                return pageCosts[unlockedIndex];
        }

        public int[] pageCosts = new int[3];
    }

    [System.Serializable]
    public class ComicsLocationList
    {
        public int chance;
        public int chanceIncrement;
    }
}
