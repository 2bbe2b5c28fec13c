/*
 * Shows the experience result screen. On ExperienceResult it writes this run's three components
 * against the level caps, shows the previous record as progress bars, and writes the total. On
 * LevelUnloaded it resets the total counter to 0. The component writers and bars are optional and
 * are skipped when unassigned.
 */
using ElveTro.Common.UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Gameplay.ExperienceSystem
{
    public class ExperienceUIView : MonoBehaviour
    {
        [SerializeField] private IntWriter timeScoreWriter;
        [SerializeField] private IntWriter stockScoreWriter;
        [SerializeField] private IntWriter spendScoreWriter;
        
        /// <summary>
        /// Fill images for the previous record of each component, as a fraction of its cap.
        /// </summary>
        [SerializeField] private Image timeScoreLastProgress;
        [SerializeField] private Image stockScoreLastProgress;
        [SerializeField] private Image spendScoreLastProgress;
        
        [SerializeField] private IntWriter scoreWriter;
        
        void Awake()
        {
            EM.StartListening(ExperienceEventTypes.ExperienceResult, OnExperienceResult);
            EM.StartListening(EventTypes.LevelUnloaded, OnLevelUnloaded);
        }

        void OnLevelUnloaded()
        {
            if(scoreWriter != null)
            {
                scoreWriter.SetValue(0);
            }
        }

        /// <summary>
        /// Caps are looked up in MaxLevels by the current level's name, the same key PutLevelExp
        /// requires before it sends this event.
        /// </summary>
        void OnExperienceResult(object data)
        {
            ExperienceProfileData expData = (ExperienceProfileData) data;
            
            LevelExperience current = expData.currentLevelExp;
            LevelExperience last = expData.previousLevelExp;
            
            ExperienceLevelSettings setting = SGContainer.Get<ExperienceSettings>().MaxLevels[LoadManager.CurrentLevel];
            
            // After a first run, previousLevelExp is all zeros, so the bars show empty rather than
            // hidden. They are hidden only when the profile has no previous record.
            if (last != null)
            {
                if(timeScoreLastProgress != null) timeScoreLastProgress.enabled = true;
                if(stockScoreLastProgress != null) stockScoreLastProgress.enabled = true;
                if(spendScoreLastProgress != null) spendScoreLastProgress.enabled = true;
                
                // Fill is last value over cap: 4000 of 10000 gives 0.4. Image clamps fillAmount to
                // 0..1.
                if(timeScoreLastProgress != null) timeScoreLastProgress.fillAmount = (float)last.timeScore / setting.maxTimeScore;

                // A cap of zero or less shows a full bar instead of dividing by that cap.
                if (setting.maxStockScore > 0)
                {
                    if(stockScoreLastProgress != null) stockScoreLastProgress.fillAmount = (float)last.stockScore / setting.maxStockScore;
                }
                else
                {
                    if(stockScoreLastProgress != null) stockScoreLastProgress.fillAmount = 1f;
                }
                
                if (setting.maxSpendScore > 0)
                {
                    if(spendScoreLastProgress != null) spendScoreLastProgress.fillAmount = (float)last.spendScore / setting.maxSpendScore;
                }
                else
                {
                    if(spendScoreLastProgress != null) spendScoreLastProgress.fillAmount = 1f;
                }
            }
            else
            {
                if ( timeScoreLastProgress != null ) timeScoreLastProgress.enabled = false;
                if ( stockScoreLastProgress != null ) stockScoreLastProgress.enabled = false;
                if ( spendScoreLastProgress != null ) spendScoreLastProgress.enabled = false;
            }

            if ( timeScoreWriter != null)
                timeScoreWriter.SetValue(current.timeScore, setting.maxTimeScore);

            if ( setting.maxStockScore > 0 )
            {
                if ( stockScoreWriter != null )
                    stockScoreWriter.SetValue(current.stockScore, setting.maxStockScore);
            }
            else
            {
                // Counters follow the same rule: SetValue(1, 1) shows the component as full.
                if (stockScoreWriter != null) stockScoreWriter.SetValue(1, 1);
            }
            
            if ( setting.maxSpendScore > 0 )
            {
                if ( spendScoreWriter != null )
                    spendScoreWriter.SetValue(current.spendScore, setting.maxSpendScore);
            }
            else
            {
                if ( spendScoreWriter != null )
                    spendScoreWriter.SetValue(1, 1);                
            }
            
            // The total includes the uncapped Exp bonus, so it can exceed the sum of the caps.
            scoreWriter.SetValue(current.score);
        }
    }
}
