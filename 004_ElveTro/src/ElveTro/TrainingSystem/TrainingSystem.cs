/*
 * Scene-wide registry that shows training hints (TrainingCase objects) by id. Cases register and
 * unregister themselves. StartTraining runs a series of gates, and if all pass it activates the
 * case and records it as current. The gates check the hint setting, map-only cases, linked cases,
 * the linked object, Easy complexity, puzzle, comics and complexity progress, and ids already used
 * this level. Close hides the current case and raises CloseTraining; non-UI cases are also dropped
 * from the registry. Each level load clears the used list and hides every registered case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;


namespace ElveTro.TrainingSystem
{
    using Level;
    using Common.Profile;
    using Common.Helpers;
    using Base.Profile;
    using UI;
    using Gameplay;
    using Puzzle;
    using Common;
	using Common.Generic;
    using Minimap;
    using Comics;





    public class TrainingSystem : SingleObjectInScene<TrainingSystem>
    {
        private const float DELAY_BLOCK_CLICK = 0.5f;
        public static bool LevelSupportTraining = false;

        List<TrainingCase> cases = new List<TrainingCase>();
        /// <summary>
        /// Ids shown since the last level load; a repeat is blocked except for puzzle and comics
        /// cases.
        /// </summary>
        List<string> used = new List<string>();

        TrainingCase currentCase;
        string currentTrainingId;
        bool isTraining;
        bool canContinue;

        /// <summary>
        /// Calls made before the singleton exists are dropped, and a case already in the list is
        /// not added twice.
        /// </summary>
        public static void RegisterCase(TrainingCase c)
        {
            if (instance == null)
                return;

            if (!instance.cases.Contains(c))
                instance.cases.Add(c);
        }

        public static void UnregisterCase(TrainingCase c)
        {
            if (instance == null)
                return;

            if (instance.cases.Contains(c))
                instance.cases.Remove(c);
        }

        protected override void OnAwake()
        {
            // Disabling the component stops per-frame Unity callbacks; all work here comes from
            // static calls and events.
            this.enabled = false;

            EM.StartListening(EventTypes.LevelLoaded, OnLevelLoaded);

            EM.StartListening(EventTypes.StartLevel, () =>
            {
                LevelSupportTraining = false; //если была запущена игра, запрет на обучение
            });

            EM.StartListening(EventTypes.ShowComplexityTraining, ShowComplexityTraining);
        }

        private void OnLevelLoaded(object data)
        {
            currentTrainingId = "";
            if (used != null)
                used.Clear();

            // Destroyed cases compare equal to null in Unity, so they are pruned before the loop
            // touches gameObject.
            cases.RemoveAll(x => x == null);

            foreach (var item in cases)
            {
                item.gameObject.SetActive(false);
            }
        }

        public static void StartTraining(string id, Action action)
        {
            instance._StartTraining(id, action);
            // Logs the id after the attempt, whether or not the case was shown.
            Debug.Log(id);
        }

        /// <summary>
        /// The callback is added to the case's customAction before the checks run; when a gate
        /// keeps the hint hidden, or no such case is registered, it is taken off and run at once,
        /// so a chain waiting on it goes on.
        /// </summary>
        void _StartTraining(string id, Action action)
        {
            var c = cases.Find(x => x.TrainingId == id);
            if (action != null && c != null)
                c.customAction += action;
            _StartTraining(id);
            // E.g. with hints off the case stays inactive, so the callback is removed again and
            // runs at once.
            if (action != null && (c == null || !c.gameObject.activeSelf))
            {
                if (c != null)
                    c.customAction -= action;
                action();
            }
        }

        public static void StartTraining(string id)
        {
            instance._StartTraining(id);
        }

        public static void ShowComplexityTraining()
        {
            // Uses a fixed case id; the complexityTraining gate stops it once
            // CloseComplexityTraining has run.
            instance._StartTraining("case_main_menu-complexity");
        }

        public static void CloseComplexityTraining()
        {
            // Completion is stored in main data, not in a profile module, and is saved at once.
            var p = ProfileManager.GetMainData<TrainingMainData>();
            p.complexityTrainingCompleted = true;
            ProfileManager.Save();
        }

		public static void DisableTraining(string id)
		{
			instance._DisableTraining(id);
		}

		void _DisableTraining(string id)
		{
			var c = cases.Find(x => x.TrainingId == id);
            if (c != null)
				c.Disable(true);
		}

        void _StartTraining(string id)
        {
            var commonSettings = ProfileManager.GetProfileData<CommonSettings>();
            // With hints off, each request only raises CloseTraining and shows nothing.
            if (!commonSettings.hints)
            {
                EM.Trigger(EventTypes.CloseTraining);
                return;
            }
            var c = cases.Find(x => x.TrainingId == id);

            // Unknown or disabled ids do nothing.
            if(c != null && !c.disabled)
            {
                // mapOnly cases show only while the current level is named Map.
                if (LoadManager.CurrentLevel != "Map" && c.mapOnly)
                    return;

                // With disableIfActive any active linked case blocks this one; with
                // disableIfNotActive below, any inactive linked case blocks it.
                if (c.linkedCases.Length != 0 && c.disableIfActive)
                    foreach (var ch in c.linkedCases)
                        if (ch.gameObject.activeSelf == true)
                            return;

                if (c.linkedCases.Length != 0 &&
                    c.disableIfNotActive)
                    foreach (var ch in c.linkedCases)
                        if (ch.gameObject.activeSelf == false)
                            return;

                // A missing or inactive linked object calls Disable(true) on the case when
                // disableIfObjectNotActiveOrNull is set.
                if (!c.linkedGameObject || !c.linkedGameObject.activeSelf)
                    if (c.disableIfObjectNotActiveOrNull)
                    {
                        c.Disable(true);
                        return;
                    }


                // Cases with disableOnRelax are skipped on Easy complexity.
                if (c.disableOnRelax && ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity == LevelComplexity.Easy)
                    return;


                // The text uses the case's custom tag when that is set, otherwise the id itself as
                // the localization key.
                if (c.textObject != null)
					if (c.useCustomLocalizationTag)
						c.textObject.text = Localization.Get(c.customTag);
					else
						c.textObject.text = Localization.Get(id);

                // The puzzle hint shows only before any progress: complete piece 0 or any
                // collected subpiece stops it.
                if (c.puzzleTraining)
                {
                    var pCommon = ProfileManager.GetProfileData<PuzzleProfileSettings>();
                    var pSub= ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();
                    if (pCommon.collectPieces.Contains(0))
                        return;
                    if (pSub.collectPieces.Count!=0)
                        return;
                }
                // The comics hint shows only while paintCount is 0.
                if (c.comicsTraining)
                {
                    var comicsDate = ProfileManager.GetProfileData<ComicsProfileData>();
                    if (comicsDate.paintCount != 0)
                        return;
                }

                if (c.complexityTraining)
                {
                    var p = ProfileManager.GetMainData<TrainingMainData>();
                    if (p.complexityTrainingCompleted)
                        return;
                }

                // Puzzle and comics cases bypass the used check; their own progress gates limit
                // them instead.
                if (used.Contains(id) && !c.puzzleTraining && !c.comicsTraining)
                    return;
                

                used.Add(id);
                currentTrainingId = id;

                // BeforeTraining fires before the case object is activated.
                EM.Trigger(EventTypes.BeforeTraining);

                canContinue = false;
                isTraining = true;
                c.gameObject.SetActive(true);

                currentCase = c;
            }
        }

        public static bool CheckUsedId(string id)
        {
            return instance._CheckUsedId(id);
        }

        public bool _CheckUsedId(string id)
        {
            if (used.Contains(id))
                return true;
            return false;
        }

        /// <summary>
        /// Closes only when the id matches the current training and returns whether it did;
        /// TrainingUICase.Close calls this.
        /// </summary>
        public static bool CloseTraining(string trainingId)
        {
            if (instance.currentTrainingId == trainingId)
            {
                instance.Close();
                return true;
            }
            return false;
        }

        public static void CloseTraining()
        {
            instance.Close();
        }

        void Close()
        {
            isTraining = false;

            if (currentCase != null)
            {
                currentCase.gameObject.SetActive(false);
                
                // TrainingUICase instances stay registered and can show again; other cases are
                // dropped after one close.
                if (!(currentCase is TrainingUICase)) cases.Remove(currentCase);
            }

            EM.Trigger(EventTypes.CloseTraining);
        }

        void SetContinue()
        {
            canContinue = true;
        }
    }
}
