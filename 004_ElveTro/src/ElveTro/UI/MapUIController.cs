/*
 * Builds the level map when the scene starts. It takes the level and puzzle settings from
 * SGContainer and the player's level and puzzle profile data, wraps them in one LevelItemData, and
 * hands that to the first level item, which prepares the rest of the map from there.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Level.Settings;
using ElveTro.Puzzle;

namespace ElveTro.UI
{
    public class MapUIController : MonoBehaviour, IUIController
    {
        [SerializeField] private LevelItemUIController firstItem;

        private void Start()
        {            
            UpdateLevelData();            
            // Raised after the level items are prepared, so listeners see the updated map.
            EM.Trigger(EventTypes.OnMapSceneLoaded);
            EM.Trigger(EventTypes.RefreshMapButton);
            
        }

        public void UpdateLevelData()
        {
            var levelSettings = SGContainer.Get<LevelSettings>();
            var levelStatistic = ProfileManager.GetProfileData<LevelProfileData>();            
            var puzzleSetting = SGContainer.Get<PuzzleSettings>();
            var puzzleProfileSetting = ProfileManager.GetProfileData< PuzzleProfileSettings >();
            firstItem.Prepare(new LevelItemData { levelSettings = levelSettings, levelsStatistics = levelStatistic, puzzleSettings = puzzleSetting, puzzleProfileSetting=puzzleProfileSetting });            
        }
    }
}
