/*
 * Shows the achievements earned in a level on the result screen, one small icon at a time. The
 * list of achievement indices arrives through the achievement level-result event and is kept until
 * the next enable, when a coroutine instantiates up to four icons with a short pause between them.
 * Level unload destroys the created icons and clears the list, so the next result starts empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ElveTro.Gameplay.AchievementSystem.UI
{
    public class AchievementResultUIView : MonoBehaviour
    {
        [SerializeField] private AchievementItemMini achievementPrefab = null;
        [SerializeField] private RectTransform achievementsContent = null;
        /// <summary>
        /// Indices into AchievementSettings.Achievements; null until the first result event
        /// arrives.
        /// </summary>
        List<int> collectedAchievements;

        void Awake()
        {
            EM.StartListening(AchievementEventTypes.AchievementLevelResult, OnAchievementLevelResult);
            EM.StartListening(EventTypes.LevelUnloaded, OnLevelUnloaded);

        }

        private void OnLevelUnloaded()
        {
            // Passing true also collects icons under inactive children, so none survive the
            // unload.
            AchievementItemMini[] itms = GetComponentsInChildren<AchievementItemMini>(true);
            foreach (var item in itms)
            {
                Destroy(item.gameObject);
            }
            if(collectedAchievements != null)
                collectedAchievements.Clear();
        }
        void OnEnable()
        {
            // The icons are built on enable, so results that arrive while the view is already
            // enabled appear only on the next enable.
            if (collectedAchievements == null)
                return;
            if (collectedAchievements.Count > 0)
                StartCoroutine(ShowAchivments(collectedAchievements));
        }
        void OnAchievementLevelResult(object data)
        {
            if (data == null)
                return;
            // The payload must be a List<int>; a null payload keeps the previous list.
            collectedAchievements = (List<int>)data;
        }

        IEnumerator ShowAchivments(List<int> achievements)
        {
            var achievementDatas = SGContainer.Get<AchievementSettings>().Achievements;

            // Each shown icon waits 0.3 seconds, after an initial 0.3 seconds, so four icons take
            // about 1.5 seconds.
            yield return new WaitForSeconds(0.3f);
            // Only the first four entries are considered; with [2, 7, 9, 1, 5] and eight settings
            // entries, 9 is out of range and skipped with no delay, so three icons appear.
            var achievementsCount = achievements.Count > 4 ? 4 : achievements.Count;
            for (int i = 0; i < achievementsCount; i++)
            {
                if(achievements[i] < achievementDatas.Count)
                {
                    var itm = Instantiate(achievementPrefab, achievementsContent);
                    itm.Load(achievementDatas[achievements[i]].icon, achievementDatas[achievements[i]].Name);
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }
    }
}
