/*
 * Scores each level run and folds it into the saved experience profile. LevelLoaded starts a fresh
 * LevelExperience. Each EndUsing on an object that gives resources adds that object's Exp bonus
 * and spend score. LevelResult adds the time and stock scores and calls PutLevelExp. PutLevelExp
 * clamps the components to the level's caps, keeps the best value of each component and of the
 * total, and adds only the improvement to mainScore. It then sends ExperienceResult with the
 * profile and saves it. The run's record lives in currentLevelExp between these events, so
 * LevelLoaded has to come first.
 */
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.GameTimerSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

namespace ElveTro.Gameplay.ExperienceSystem
{
    public class ExperienceSystem : MonoBehaviour
    {
        /// <summary>
        /// Per-run record, replaced on each LevelLoaded and handed to the profile by PutLevelExp.
        /// </summary>
        private LevelExperience currentLevelExp;
        private int score;
        
        void Awake()
        {
            EM.StartListening(EventTypes.LevelLoaded, OnStartLevel);
            EM.StartListening(InteractableMechanicEventTypes.EndUsing, OnObjectEndUsing);
            EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);
        }

        void OnStartLevel(object data)
        {
            currentLevelExp = new LevelExperience();
            score = 0;
        }

        /// <summary>
        /// Only objects whose Give Resources is an ObjectResources count. spendScore adds the sum
        /// of its values times expPerUsedUnit: values 3 and 2 at rate 10 add 50. Exp counts only
        /// when it holds an int, since as int? yields null otherwise.
        /// </summary>
        void OnObjectEndUsing(object data)
        {
            ObjectControl control = (ObjectControl)data;
            ObjectResources objectResources = control.Params["Give Resources"] as ObjectResources;

            if (objectResources != null)
            {
                ExperienceSettings setting = SGContainer.Get<ExperienceSettings>();

                int sum = 0;
                foreach (int value in objectResources.Values)
                {
                    sum += value;
                }
                
                int? experience = control.Params["Exp"] as int?;
                if (experience.HasValue)
                {
                    currentLevelExp.score += experience.Value;
                }
                currentLevelExp.spendScore += sum * setting.expPerUsedUnit;
            }
        }
        
        
        void OnLevelResult(object data)
        {
            LevelResult result = (LevelResult) data;

            ExperienceSettings setting = SGContainer.Get<ExperienceSettings>();

            // Times come from the current level's row for the profile's difficulty. A missing row
            // or another difficulty gives all zeros, and then no time score is earned for a
            // non-negative result time.
            var levelTimes = LevelTimesHelper.GetTimesByComplexity(ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity);

            // Each threshold, truncated to whole seconds, pays its rate for every second finished
            // before it, and the three amounts add up; negative rates count as zero. With time2
            // 60, time1 90, timeout 120 and a result of 50, rates 250, 100 and 50 give 2500 + 4000
            // + 3500 = 10000.
            currentLevelExp.timeScore = 0;
            
            int i = (int) levelTimes.time2 - result.time;
            if (i > 0)
            {
                currentLevelExp.timeScore += (setting.expPerSecondFor3Star > 0 ? setting.expPerSecondFor3Star : 0) * i;
            }

            int i1 = (int) levelTimes.time1 - result.time;
            if (i1 > 0)
            {
                currentLevelExp.timeScore += (setting.expPerSecondFor2Star > 0 ? setting.expPerSecondFor2Star : 0) * i1;
            }

            int i2 = (int) levelTimes.timeout - result.time;
            if (i2 > 0)
            {
                currentLevelExp.timeScore += (setting.expPerSecondFor1Star > 0 ? setting.expPerSecondFor1Star : 0) * i2;
            }
            
            // Stock score counts every unit left in ResourceSystem.Resources: 4 units at rate 50
            // give 200.
            int k = 0;
            foreach (int value in ResourceSystem.ResourceSystem.Resources.Values)
            {
                k += value;
            }
            currentLevelExp.stockScore = k * setting.expPerLeftInStockUnit;
            
            PutLevelExp();
        }

        void PutLevelExp()
        {
            ExperienceProfileData expData = ProfileManager.GetProfileData<ExperienceProfileData>();
            
            currentLevelExp.levelKey = LoadManager.CurrentLevel;

            ExperienceSettings set = SGContainer.Get<ExperienceSettings>();
            // Without caps for this level it logs and returns, so no ExperienceResult is sent and
            // the profile is not saved.
            if ( !set.MaxLevels.ContainsKey(currentLevelExp.levelKey) )
            {
                Debug.LogError("Настройте максимальные уровни для системы опыта!");
                return;
            }
            
            ExperienceLevelSettings maxLevelSettings = set.MaxLevels[currentLevelExp.levelKey];
            // Each component is clamped to its cap here, so the values compared and added below
            // are at most their caps. The Exp bonus in score is not capped.
            if (currentLevelExp.timeScore > maxLevelSettings.maxTimeScore)
            {
                currentLevelExp.timeScore = maxLevelSettings.maxTimeScore;
            }

            if (currentLevelExp.stockScore > maxLevelSettings.maxStockScore)
            {
                currentLevelExp.stockScore = maxLevelSettings.maxStockScore;
            }

            if (currentLevelExp.spendScore > maxLevelSettings.maxSpendScore)
            {
                currentLevelExp.spendScore = maxLevelSettings.maxSpendScore;
            }
            
            LevelExperience diff;
            
            // A record for this level exists. The new run becomes currentLevelExp and the old
            // record becomes previousLevelExp, and each component of the old record is raised to
            // the new value where higher. When OnLevelLoaded found that record in levelsExp, these
            // raises update the saved best.
            if (expData.currentLevelExp != null)
            {
                diff = new LevelExperience();
                
                LevelExperience oldExp = expData.currentLevelExp;
                expData.currentLevelExp = currentLevelExp;
                expData.previousLevelExp = oldExp;
                
                // Gains over the old best, floored at 0.
                diff.timeScore = currentLevelExp.timeScore - oldExp.timeScore;
                if (diff.timeScore < 0) diff.timeScore = 0;
                
                diff.stockScore = currentLevelExp.stockScore - oldExp.stockScore;
                if (diff.stockScore < 0) diff.stockScore = 0;
                
                diff.spendScore = currentLevelExp.spendScore - oldExp.spendScore;
                if (diff.spendScore < 0) diff.spendScore = 0;
                
                if (currentLevelExp.timeScore > oldExp.timeScore)
                {
                    oldExp.timeScore = currentLevelExp.timeScore;
                }

                if (currentLevelExp.stockScore > oldExp.stockScore)
                {
                    oldExp.stockScore = currentLevelExp.stockScore;
                }

                if (currentLevelExp.spendScore > oldExp.spendScore)
                {
                    oldExp.spendScore = currentLevelExp.spendScore;
                }
            }
            else
            {
                // First result for this level: the run itself becomes the saved entry and the
                // previous record is all zeros. diff is that same object, so it ends with the full
                // score.
                diff = currentLevelExp;
                
                if (expData.levelsExp == null) expData.levelsExp = new System.Collections.Generic.List<LevelExperience>();
                expData.levelsExp.Add(currentLevelExp);
                expData.previousLevelExp = new LevelExperience();
                expData.currentLevelExp = currentLevelExp;
            }
            
            
            // score already holds the Exp bonus; adding the capped components completes it.
            // mainScore grows only by the improvement over the previous best, which is raised by it.
            currentLevelExp.score +=  currentLevelExp.timeScore + currentLevelExp.stockScore + currentLevelExp.spendScore;
            // With a best of 12000 and a new total of 15000, diff is 3000, the best becomes 15000
            // and mainScore grows by 3000. A later 10000 gives 0 and changes nothing, while a
            // first run of 12000 adds all 12000.
            diff.score = expData.currentLevelExp.score - expData.previousLevelExp.score;
            if (diff.score < 0) diff.score = 0;
            expData.previousLevelExp.score += diff.score;

            expData.mainScore += diff.score;
            
            // ExperienceUIView reads currentLevelExp and previousLevelExp from the profile, so
            // both are set before this event is sent.
            EM.Trigger(ExperienceEventTypes.ExperienceResult, expData);
            
            ProfileManager.Save();
        }
    }
}
