/*
 * These integration tests boot the engine and load level LVL-01 with a fresh profile. They build
 * by hand the gameplay and UI components a scene would hold, then step frames and check quests,
 * level results, the timer, the win and lose dialogs, experience, bonuses, debuffs, magic and
 * achievements. Every test begins with Level, then uses builders such as Quests, TimerView, Win,
 * Lose, MagicHud, Road or Wood, then calls UiManager, and only then advances frames. Components
 * are mostly added to an inactive object and filled through Set before activation, so their Awake
 * and OnEnable see the fields. Listener counts taken before and after a destroy or reload show
 * that components unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.DebuffSystem;
using ElveTro.Gameplay.AchievementSystem.UI;
using ElveTro.Gameplay.GameTimerSystem;
using ElveTro.Gameplay.GameTimerSystem.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.LevelResultSystem.UI;
using ElveTro.Gameplay.LoseSystem;
using ElveTro.Gameplay.LoseSystem.UI;
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Gameplay.MagicSystem.UI;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.Modules.Bonus.Settings;
using ElveTro.PathFind;
using ElveTro.UI;
using TMPro;
using UCLocalizationSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives real components through their events and frames. The static builders return
    /// the component a test needs, wired the way a scene object would be.
    /// </summary>
    public class GameplaySystemsTests : EngineTest
    {
        // What a level scene starts from: a profile, the level loaded, the time and update managers.
        void Level(LevelComplexity complexity = LevelComplexity.Normal)
        {
            // The engine has to run before the profile, localization or load managers are touched.
            EngineHost.Start();
            Assert.False(ProfileManager.HasProfile); // the profile manager starts as the main menu finds it
            // A new profile named tester gives every GetProfileData call below a store. Results,
            // experience, bonuses and achievements are all read back from it.
            ProfileManager.CreateNewProfile("tester");
            // Set before LVL-01 loads. The tests rely on per-complexity values: on Normal the
            // third star is lost past 180 s, on Hard the level is lost at 240 s, and on Easy the
            // timer view is hidden.
            ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity = complexity;
            // Several assertions compare localized strings with literal English such as Start and
            // Artist, so the language is fixed here.
            LocalizeObserver.SetLanguage("English");
            LoadManager.Load("LVL-01");
            // Two frames let the scene load finish before Managers runs on the loaded scene.
            Frames(2);
            Managers();
        }

        /// <summary>
        /// Builds one Quest per id and a QuestSystem on a single inactive object. Every Quest has
        /// its id before any component on the object wakes, and activation then starts them
        /// together. With no ids the object holds only the system.
        /// </summary>
        static QuestSystem Quests(params string[] ids)
        {
            var go = new GameObject("Quests");
            go.SetActive(false);
            foreach (var id in ids)
                Set(go.AddComponent<Quest>(), "id", id);
            var system = go.AddComponent<QuestSystem>();
            go.SetActive(true);
            return system;
        }

        /// <summary>
        /// Builds the HUD timer view with its progress bar, a star panel, two star marks and the
        /// object set as timeFreeze. All references are set while the object is inactive, so the
        /// view wakes with them in place.
        /// </summary>
        static GameTimerView TimerView()
        {
            var go = Ui("GameTimerView");
            go.SetActive(false);
            var view = go.AddComponent<GameTimerView>();
            // Set returns the component it was given, so the bar gets its UI/TimerBar material and
            // is handed to the view in one expression.
            Set(view, "progressBar", Set(Ui("Bar", go.transform).AddComponent<BluredProgressBar>(), "mat", Resources.Load<Material>("UI/TimerBar")));
            Set(view, "starPointsPanel", Ui("Stars", go.transform).GetComponent<RectTransform>());
            Set(view, "starPoint1", Ui("Star1", go.transform).GetComponent<RectTransform>());
            Set(view, "starPoint2", Ui("Star2", go.transform).GetComponent<RectTransform>());
            Set(view, "timeFreeze", Ui("Frost", go.transform));
            go.SetActive(true);
            return view;
        }

        /// <summary>
        /// Builds the win dialog with a time text writer, three star objects and replay and map
        /// buttons. Everything is filled in before the dialog object is activated.
        /// </summary>
        static WinDialog Win()
        {
            var go = Ui("WinDialog");
            go.SetActive(false);
            var dialog = go.AddComponent<WinDialog>();
            var time = Ui("Time", go.transform);
            // The writer shares the Time object with this Text.
            time.AddComponent<Text>();
            Set(dialog, "timeWriter", Set(time.AddComponent<TimeTextWriter>(), "speed", 20f));
            // Three star objects. Job38 checks that all of them are active after a three-star win.
            Set(dialog, "stars", Enumerable.Range(0, 3).Select(i => Ui("Star" + i, go.transform)).ToArray());
            Set(dialog, "replay", Button(go.transform));
            Set(dialog, "map", Button(go.transform));
            go.SetActive(true);
            return dialog;
        }

        /// <summary>
        /// Builds the lose dialog and sets its three private buttons by field name. The names are
        /// the ones Job39 reads back through reflection.
        /// </summary>
        static LoseDialog Lose()
        {
            var go = Ui("LoseDialog");
            go.SetActive(false);
            var dialog = go.AddComponent<LoseDialog>();
            foreach (var b in new[] { "mainMenu", "map", "replay" })
                Set(dialog, b, Button(go.transform));
            go.SetActive(true);
            return dialog;
        }

        // The scene's canvas, main camera, event system and text tooltip.
        static void TextTooltip()
        {
            // A canvas named MAIN_CANVAS, 800 by 600, for the tooltip to live in.
            Ui("MAIN_CANVAS").AddComponent<Canvas>().GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            // The MainCamera tag is what Camera.main looks for.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // An EventSystem so UI pointer handling has something to route through.
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            // Created inactive (the third argument is false), so TooltipText wakes only after its
            // label and size filter are set.
            var tip = Ui("TooltipText", null, false);
            tip.AddComponent<CanvasGroup>();
            var label = Ui("Label", tip.transform).AddComponent<Text>();
            // The same label serves as the toolTip text and carries the UITextSizeFilter used as
            // textSizeFilter.
            Set(Set(tip.AddComponent<TooltipText>(), "toolTip", label), "textSizeFilter", label.gameObject.AddComponent<UITextSizeFilter>());
            tip.SetActive(true);
        }

        /// <summary>
        /// LVL-01's result as stored in the profile. It stays null until the level has been won,
        /// which Job38 checks while one quest is still open.
        /// </summary>
        static LevelResult StoredResult() => ProfileManager.GetProfileData<LevelProfileData>().GetLevelResult("LVL-01");

        [Fact]
        public void Job37_quests_slide_into_the_HUD_list_count_collected_resources_and_strike_through_when_done()
        {
            // The list view exists before the quests, so it can pick them up when they start.
            Level();
            var list = Ui("QuestListView").AddComponent<QuestListView>();
            var go = new GameObject("Quests");
            go.SetActive(false);
            // A plain quest and a collect quest needing 5 wood sit on one inactive object with the
            // system. Both ids are therefore set before the system wakes.
            Set(go.AddComponent<Quest>(), "id", "repair");
            var wood = Set(Set(Set(go.AddComponent<CollectResourcesQuest>(), "id", "wood"), "resourceId", "wood"), "resourcesCount", 5);
            var system = go.AddComponent<QuestSystem>();
            go.SetActive(true);
            // The resource system and the collect listener let PutResources move the wood quest's
            // count.
            new GameObject("Resources", typeof(ElveTro.Gameplay.ResourceSystem.ResourceSystem), typeof(CollectResourcesLitener));
            UiManager();
            // Fifty frames let the list build and slide in its items.
            Frames(50);

            var views = list.GetComponentsInChildren<QuestItemView>();
            // Ordered so the check holds whatever order the items were created in.
            Assert.Equal(new[] { "repair", "wood" }, views.Select(v => v.linkedQuest.Id).OrderBy(x => x));
            var repair = views.Single(v => v.linkedQuest.Id == "repair");
            var woodView = (CollectResourcesQuestItemView)views.Single(v => v.linkedQuest == wood);
            // The plain quest's title is its level-qualified localization key.
            Assert.Equal(Localization.Get("LVL-01_repair"), repair.GetComponentInChildren<TextMeshProUGUI>().text);

            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 3 } });
            // Three of five wood have been collected.
            Assert.Equal("3/5", woodView.transform.Find("Count").GetComponent<TextMeshProUGUI>().text);
            system.CompleteQuest("repair");
            Assert.Contains("\u0336", repair.GetComponentInChildren<TextMeshProUGUI>().text);
            // Three more wood make 6. The quest completes, and its counter stops at
            // resourcesCount, so it reads 5/5 rather than 6/5.
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 3 } });
            Assert.Equal(Quest.States.Complete, wood.State);
            Assert.Equal("5/5", woodView.transform.Find("Count").GetComponent<TextMeshProUGUI>().text);
            // Sixty frames later the completed repair item has left the list.
            Frames(60);
            Assert.False(repair.gameObject.activeSelf);

            // Destroying the list must drop exactly one CollectResourcesQuestUpdate listener, the
            // one its collect item registered.
            var listening = Listeners(QuestEventTypes.CollectResourcesQuestUpdate);
            UnityEngine.Object.Destroy(list.gameObject);
            Frames(1);
            Assert.Equal(listening - 1, Listeners(QuestEventTypes.CollectResourcesQuestUpdate));
        }

        [Fact]
        public void Job38_completing_every_quest_wins_once_and_the_win_dialog_shows_the_stars_and_loads_map()
        {
            Level();
            // Two quests, so the first completion alone must not win the level.
            var system = Quests("a", "b");
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            TimerView();
            var win = Win();
            UiManager();
            // Ten frames of 1 s each pass before any quest is done. This becomes the stored time,
            // within 9 to 11 s.
            Frames(10, 1f);

            system.CompleteQuest("a");
            Assert.Null(StoredResult());
            system.CompleteQuest("b");
            // Checking again after the level has already been won must not count a second win, so
            // completeCount stays 1.
            QuestSystem.CheckComplete();

            var result = StoredResult();
            // Ten seconds is well before the first mark, so all three stars are kept.
            Assert.Equal(3, result.stars);
            Assert.InRange(result.time, 9, 11);
            Assert.Equal(1, result.completeCount);

            // Shown through UIManager's controller lookup, as the game does.
            UIManager.GetController<WinDialog>().Show();
            Frames(100);
            Assert.True(win.gameObject.activeSelf);
            // The stars array is private, so it is read through reflection.
            Assert.All((GameObject[])typeof(WinDialog).GetField("stars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(win), s => Assert.True(s.activeSelf));

            ((Button)typeof(WinDialog).GetField("map", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(win)).onClick.Invoke();
            // Two frames finish the Map load. The dialog is destroyed with the level scene, so
            // Unity's overloaded null check on win is true.
            Frames(2);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.True(win == null);
        }

        [Fact]
        public void Victory_fireworks_leave_no_level_result_listener_behind_when_the_level_goes()
        {
            Level();
            // The LevelResult listener count before the fireworks exist.
            int before = Listeners(LevelResultEventTypes.LevelResult);
            Set(new GameObject("Fireworks").AddComponent<VictoryFireworks>(), "obj", new GameObject("Sparks"));
            // One frame lets the fireworks subscribe before the scene is reloaded.
            Frames(1);
            LoadManager.Reload();
            Frames(2);
            // After the reload the count is back to its starting value, so the fireworks
            // unsubscribed when they were destroyed.
            Assert.Equal(before, Listeners(LevelResultEventTypes.LevelResult));
        }

        [Fact]
        public void A_replayed_level_counts_every_win_in_its_stored_result()
        {
            Level();
            // Each pass wins the level once. The reload at its end destroys the LevelResultSystem,
            // so a new one is created for every pass.
            for (int win = 1; win <= 2; win++)
            {
                new GameObject("LevelResult").AddComponent<LevelResultSystem>();
                Quests("a").CompleteQuest("a");
                // Worked: after the first win the result holds 1 complete and 0 played; after the
                // second it holds 2 complete and 1 played.
                Assert.Equal(win, StoredResult().completeCount);
                Assert.Equal(win - 1, StoredResult().playedCount); // the replays after the first win
                LoadManager.Reload();
                Frames(2);
                // Managers is run again after every load here, as Level does for the first load.
                Managers();
            }
        }

        [Fact]
        public void Job39_the_timer_lowers_the_stars_at_its_marks_and_stops_while_a_dialog_is_open()
        {
            Level();
            var system = Quests("a");
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            TimerView();
            var win = Win();
            UiManager();
            Frames(185, 1f); // past time2 (180) of LVL-01 on Normal: the third star is lost

            // Showing the dialog pauses the timer, so a paused time can be read right after.
            win.Show();
            var paused = GameTimerSystem.Time;
            // A hundred seconds of frames go by with the dialog open, and the timer does not move.
            Frames(100, 1f);
            Assert.Equal(paused, GameTimerSystem.Time);

            system.CompleteQuest("a");
            // The level ends at about 185 s, past the 180 s mark, so it scores two stars.
            Assert.Equal(2, StoredResult().stars);
            // The stored time is the time at the pause, with no credit for the 100 s the dialog
            // was open.
            Assert.InRange(StoredResult().time, 184, 187);
        }

        [Fact]
        public void A_game_mode_change_restarts_the_timer_and_a_dialog_still_stops_it()
        {
            Level();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            TimerView();
            var win = Win();
            UiManager();
            // Fifty seconds on the timer before the mode change.
            Frames(50, 1f);
            EM.Trigger(EventTypes.GameModeChanged); // as the game-mode dialog does
            // Counting restarts from zero, so 10 more seconds leave about 10 s on the timer, not
            // 60.
            Frames(10, 1f);
            win.Show();
            var paused = GameTimerSystem.Time;
            Assert.InRange(paused, 9, 11);
            // The restarted timer is still stopped while the dialog is open.
            Frames(10, 1f);
            Assert.Equal(paused, GameTimerSystem.Time);
        }

        [Fact]
        public void The_timer_view_leaves_no_magic_listeners_behind_when_its_scene_goes()
        {
            Level();
            // The four magic events the timer view listens to.
            var ids = new[] { MagicEventTypes.StartUsing, MagicEventTypes.EndUsing, MagicEventTypes.StartUsingByInvoker, MagicEventTypes.EndUsingByInvoker };
            // Listeners is passed as a method group, so before holds one count per id in the same
            // order.
            var before = ids.Select(Listeners).ToArray();
            TimerView();
            Frames(1);
            LoadManager.Reload();
            Frames(2);
            // The counts after the reload match the counts before, so the view unsubscribed from
            // all four events.
            Assert.Equal(before, ids.Select(Listeners).ToArray());
        }

        [Fact]
        public void Job39_on_hard_a_timeout_loses_the_level_and_the_lose_dialog_replays_it()
        {
            Level(LevelComplexity.Hard);
            Quests("a");
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            new GameObject("Lose").AddComponent<TimeoutLoseSystem>();
            TimerView();
            var lose = Lose();
            UiManager();
            // 230 s is still short of the 240 s Hard timeout, so the dialog stays hidden.
            Frames(230, 1f);
            Assert.False(lose.gameObject.activeSelf);
            // Twenty more seconds make 250 s, past the timeout, so the lose dialog is shown.
            Frames(20, 1f); // Hard timeout of LVL-01 is 240 s

            Assert.True(lose.gameObject.activeSelf);
            ((Button)typeof(LoseDialog).GetField("replay", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lose)).onClick.Invoke();
            // Replay unpauses the timer right away, before the scene reload finishes.
            Assert.False(GameTimerSystem.IsPaused);
            Frames(2);
            Assert.Equal("LVL-01", SceneManager.GetActiveScene().name);
            // The reload destroyed the old dialog, which Unity's null check reports.
            Assert.True(lose == null);

            // Each pass rebuilds the dialog in the freshly loaded scene and loses by sending Lose
            // directly, without waiting for the timeout.
            foreach (var (button, scene) in new[] { ("map", "Map"), ("mainMenu", "UI") }) // the main menu is the "UI" scene
            {
                lose = Lose();
                // UiManager is called again so the new dialog is found in the new scene.
                UiManager();
                EM.Trigger(LoseEventTypes.Lose);
                Assert.True(lose.gameObject.activeSelf);
                ((Button)typeof(LoseDialog).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lose)).onClick.Invoke();
                Frames(2);
                Assert.Equal(scene, SceneManager.GetActiveScene().name);
            }
        }

        // The level's scoring parts; LevelSetup announces the loaded level as here.
        void ScoredLevel()
        {
            // Resources, results, timer, experience and the timer view, as LVL-01 scores a win.
            new GameObject("Resources").AddComponent<ElveTro.Gameplay.ResourceSystem.ResourceSystem>();
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            new GameObject("Experience").AddComponent<ElveTro.Gameplay.ExperienceSystem.ExperienceSystem>();
            TimerView();
            UiManager();
            // Sent only after all these systems exist, so each of them receives the level.
            EM.Trigger((int)EventTypes.LevelLoaded, LoadManager.CurrentLevel);
            Frames(1);
            // Ten wood in stock when the level ends. Job42 counts them as 500.
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 10 } });
        }

        [Fact]
        public void Job42_the_level_scores_experience_from_time_and_stock_and_keeps_the_best()
        {
            Level();
            var system = Quests("a");
            ScoredLevel();
            // A hundred seconds of 1 s frames before the only quest is done.
            Frames(100, 1f);
            system.CompleteQuest("a");

            // 100 s of LVL-01 on Normal: 80*250 + 140*100 + 200*50 = 44000, capped at 40000; 10 wood in stock: 500.
            var exp = ProfileManager.GetProfileData<ElveTro.Gameplay.ExperienceSystem.ExperienceProfileData>();
            Assert.Equal(40500, exp.mainScore);
            // The level's time score is kept at its cap rather than the uncapped 44000.
            Assert.Equal(40000, exp.levelsExp.Single(x => x.levelKey == "LVL-01").timeScore);

            // Reload and build the level again. The exp reference read above is still checked
            // afterwards, so the same profile data object holds the new results.
            LoadManager.Reload();
            Frames(2);
            Managers();
            system = Quests("a");
            ScoredLevel();
            // 250 s is a slower run, and it scores only 3000 in total.
            Frames(250, 1f);
            system.CompleteQuest("a");

            // The slower run lowers nothing: mainScore stays 40500, previousLevelExp keeps the
            // best 40500, and only currentLevelExp shows this run's 3000.
            Assert.Equal(40500, exp.mainScore);
            Assert.Equal(40500, exp.previousLevelExp.score);
            Assert.Equal(3000, exp.currentLevelExp.score);
        }

        [Fact]
        public void A_replay_that_betters_the_level_score_adds_its_gain_to_the_experience_once()
        {
            Level();
            var exp = ProfileManager.GetProfileData<ElveTro.Gameplay.ExperienceSystem.ExperienceProfileData>();
            // Worked: 250 s scores 3000, which adds 3000. The first 100 s run scores 40500, which
            // betters the level by 37500 and brings the total to 40500. The second 100 s run only
            // equals the best, so it adds nothing.
            foreach (var seconds in new[] { 250, 100, 100 }) // 3000, then 40500 twice
            {
                var system = Quests("a");
                ScoredLevel();
                Frames(seconds, 1f);
                system.CompleteQuest("a");
                LoadManager.Reload();
                Frames(2);
                Managers();
            }
            // The total equals the best level score, so the repeated 40500 run was not added
            // again.
            Assert.Equal(40500, exp.mainScore);
            Assert.Equal(40500, exp.levelsExp.Single(x => x.levelKey == "LVL-01").score);
        }

        // The bonus screen's experience bar, inactive until shown.
        static (GameObject, Text) ExpBar()
        {
            var expBar = Ui("Exp");
            expBar.SetActive(false);
            var bonusUi = expBar.AddComponent<BonusUIController>();
            // The experience bar uses the UI/ExpBar material. Both references are set while the
            // bar is inactive.
            Set(bonusUi, "expProgressBar", Set(Ui("Bar", expBar.transform).AddComponent<BluredProgressBar>(), "mat", Resources.Load<Material>("UI/ExpBar")));
            // The text that shows score and threshold as in 16 000/30 000.
            var expText = Ui("Text", expBar.transform).AddComponent<Text>();
            Set(bonusUi, "expText", expText);
            return (expBar, expText);
        }

        [Fact]
        public void Job44_bonuses_are_given_by_experience_level_announced_on_the_map_and_shown_on_the_bonus_screen()
        {
            Level();
            // The score is set before BonusManager starts, so the bonuses are worked out from
            // 16000.
            ProfileManager.GetProfileData<ElveTro.Gameplay.ExperienceSystem.ExperienceProfileData>().mainScore = 16000;
            new GameObject("BonusManager").AddComponent<BonusManager>();
            var message = Ui("MessageDialog");
            message.SetActive(false);
            var dialog = message.AddComponent<MessageDialog>();
            Set(dialog, "header", Ui("Header", message.transform).AddComponent<Text>());
            Set(dialog, "content", Ui("Content", message.transform).AddComponent<Text>());
            var (expBar, expText) = ExpBar();
            // A LevelBuffer is present while the bonus UI starts.
            new GameObject("LevelBuffer").AddComponent<LevelBuffer>();
            UiManager();
            Frames(2);

            // The map controller tells the player about bonuses not yet announced. Here that is
            // bonus 1, shown through the message dialog.
            new GameObject("Map").AddComponent<BonusOnMapController>().ShowBonuses();

            var bonus = ProfileManager.GetProfileData<BonusProfileData>();
            // A score of 16000 grants bonus 1 and sets isAltairCandy on the profile.
            Assert.True(bonus.isAltairCandy);
            Assert.Equal(BonusProfileData.Bonus.BonusState.NotifiedOnMap, bonus.bonuses.Single(x => x.id == 1).state);
            Assert.True(message.activeSelf);
            Assert.Equal(Localization.Get("BONUS_1"), message.transform.Find("Content").GetComponent<Text>().text);

            // The bar fills its text when it is activated.
            expBar.SetActive(true);
            // 16000 out of the next threshold of 30000, with a space grouping the thousands.
            Assert.Equal("16 000/30 000", expText.text);

            // The bonus screen shows the item of the level reached, new once, with its description on hover.
            TextTooltip();
            int news = 0;
            // Three bonus items, each counting its onNew event in news.
            var items = Enumerable.Range(0, 3).Select(i =>
            {
                var onNew = new UnityEngine.Events.UnityEvent();
                onNew.AddListener(() => news++);
                return Set(new GameObject("Bonus" + i, typeof(SpriteRenderer)).AddComponent<BonusObjectController>(), "onNew", onNew);
            }).ToList();
            // The controller is given the items and sets up on its first frame.
            Set(new GameObject("Bonuses").AddComponent<BonusObjectsController>(), "items", items);
            Frames(1);
            // Only item index 1, the one for the level reached, is shown. It fires onNew once, and
            // the bonus moves on to NotifiedOnBonuses.
            Assert.Equal(new[] { false, true, false }, items.Select(x => x.gameObject.activeSelf));
            Assert.Equal(1, news);
            Assert.Equal(BonusProfileData.Bonus.BonusState.NotifiedOnBonuses, bonus.bonuses.Single(x => x.id == 1).state);
            // SendMessage stands in for the mouse entering the item's collider.
            items[1].SendMessage("OnMouseEnter");
            Assert.Equal(Localization.Get("BONUS_1"), TooltipText.GetTooltipText());
        }

        [Fact]
        public void Job44_the_bonus_screen_of_a_new_profile_shows_a_score_of_0()
        {
            Level();
            new GameObject("BonusManager").AddComponent<BonusManager>();
            var (expBar, expText) = ExpBar();
            new GameObject("LevelBuffer").AddComponent<LevelBuffer>();
            UiManager();
            Frames(2);

            expBar.SetActive(true);

            // A new profile has a score of 0, and the first threshold is 5000.
            Assert.Equal("0/5 000", expText.text);
        }

        [Fact]
        public void Job44_a_level_applies_the_profile_bonuses_to_elf_alice_and_a_listed_factory_but_LVL_G_0_does_not()
        {
            Level();
            var bonus = ProfileManager.GetProfileData<BonusProfileData>();
            // Both bonuses are set on the profile before any scene object exists, so they are
            // applied when the objects start.
            bonus.isAliceSpeedUp = true;
            bonus.speedUpProdaction.Add("factory_wood_lvl1");
            (Character, Character, Exchange) Scene()
            {
                new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem), typeof(ActionQueue), typeof(BonusManager));
                var workers = new[] { "elf_alice", "elf" }.Select(id =>
                {
                    // Each worker starts inactive, so its id and skin are set before its Character
                    // wakes.
                    var go = new GameObject(id, typeof(WayAgent), typeof(SpeedUpMagicListener));
                    go.SetActive(false);
                    Set(Set(go.AddComponent<Character>(), "id", id), "skinObject", new GameObject("skin"));
                    go.SetActive(true);
                    return go.GetComponent<Character>();
                }).ToList();
                var factory = new GameObject("factory_wood_lvl1");
                factory.SetActive(false);
                // The object id matches the entry added to speedUpProdaction.
                Set(factory.AddComponent<ObjectControl>(), "objectId", "factory_wood_lvl1");
                factory.AddComponent<PlayerActivationProcessor>();
                new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(factory.transform);
                factory.SetActive(true);
                // The Exchange is added after activation, and it is the component whose
                // RechargeTimeMultiplier is checked.
                return (workers[0], workers[1], factory.AddComponent<Exchange>());
            }
            var (alice, elf, mill) = Scene();
            // A speed-up magic that lasts 10 s, used below to stack on top of the bonus.
            var tower = Set(Set(new GameObject("MagicTower").AddComponent<MagicInvoker>(), "magicId", "MagicSpeedUp"), "time", 10f);
            Frames(1);
            // Only elf_alice gets the 1.5 bonus; the plain elf stays at 1.
            Assert.Equal(1.5f, alice.SpeedMultiplier);
            Assert.Equal(1f, elf.SpeedMultiplier);
            // The factory is on the list, so its recharge time is divided by 1.5 (about 0.667).
            Assert.Equal(1 / 1.5f, mill.RechargeTimeMultiplier);

            // A speed-up magic on top ends; the bonus stays, neither lost nor doubled.
            tower.Activate();
            // Worked: bonus 1.5 times magic 1.5 gives 2.25.
            Assert.Equal(2.25f, alice.SpeedMultiplier);
            Frames(11, 1f);
            // The magic's 10 s are over. Alice goes back to exactly the bonus's 1.5, neither
            // losing it nor keeping it doubled.
            Assert.Equal(1.5f, alice.SpeedMultiplier);

            // LVL_G-0 is loaded and the same objects are rebuilt there, with the same profile
            // bonuses still set.
            LoadManager.Load("LVL_G-0");
            Frames(2);
            Managers();
            (alice, _, mill) = Scene();
            Frames(1);
            // In LVL_G-0 neither bonus is applied.
            Assert.Equal(1f, alice.SpeedMultiplier);
            Assert.Equal(1f, mill.RechargeTimeMultiplier);
        }

        [Fact]
        public void On_easy_the_timer_is_hidden_but_still_counts_the_time_that_the_result_stores()
        {
            Level(LevelComplexity.Easy);
            var system = Quests("a");
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            // The view is kept so its hidden state on Easy can be checked.
            var view = TimerView();
            UiManager();
            Frames(200, 1f);
            system.CompleteQuest("a");

            Assert.False(view.gameObject.activeSelf);
            // The timer still counted the 200 s even though its view is hidden.
            Assert.InRange(StoredResult().time, 199, 201);
            // On Easy, 200 s still earns three stars, past the 180 s Normal mark.
            Assert.Equal(3, StoredResult().stars);
        }

        [Fact]
        public void Job41_a_debuff_slows_the_workers_for_its_time_and_the_production_debuff_shows_its_icon()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            // The worker hears both the slow-down debuff and the speed-up magic, so the two
            // multipliers combine on it.
            var worker = new GameObject("worker", typeof(WayAgent), typeof(SpeedDownDebuffListener), typeof(SpeedUpMagicListener)).GetComponent<WayAgent>();
            var factory = Factory();
            var hud = new GameObject("Hud");
            hud.SetActive(false);
            // The chained assignment gives icon the DebuffIcon object that the production icon
            // component toggles.
            var icon = hud.AddComponent<SpeedDownProductionIcon>().debuffIcon = Ui("DebuffIcon", hud.transform);
            hud.SetActive(true);
            // The slow lasts 20 s. The production debuff gets no time and so runs until
            // Deactivate.
            var slow = Set(Set(new GameObject("Slow").AddComponent<DebuffInvoker>(), "debuffId", "DebuffSpeedDown"), "time", 20f);
            var production = Set(new GameObject("Production").AddComponent<DebuffInvoker>(), "debuffId", "DebuffSpeedDownProduction");
            var tower = Set(new GameObject("MagicTower").AddComponent<MagicInvoker>(), "magicId", "MagicSpeedUp");
            Set(tower, "time", 10f);
            Frames(1);

            slow.Activate();
            production.Activate();
            tower.Activate();
            // Worked: the slow's 0.5 times the magic's 1.5 gives 0.75.
            Assert.Equal(0.75f, worker.AgentSpeedMultiplier);
            // The production debuff doubles the factory's recharge time.
            Assert.Equal(2f, factory.RechargeTimeMultiplier);
            Assert.True(icon.activeSelf);

            Frames(11, 1f);
            // After 11 s the 10 s magic is over, leaving only the slow's 0.5.
            Assert.Equal(0.5f, worker.AgentSpeedMultiplier);
            Frames(10, 1f);
            // At 21 s the 20 s slow is over too, and the worker is back to 1.
            Assert.Equal(1f, worker.AgentSpeedMultiplier);
            production.Deactivate();
            // Deactivating restores the recharge time and hides the icon.
            Assert.Equal(1f, factory.RechargeTimeMultiplier);
            Assert.False(icon.activeSelf);
        }

        [Fact]
        public void A_debuff_or_magic_invoked_again_before_its_time_is_up_ends_both_times()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var worker = new GameObject("worker", typeof(WayAgent), typeof(SpeedDownDebuffListener), typeof(SpeedUpMagicListener)).GetComponent<WayAgent>();
            var slow = Set(Set(new GameObject("Slow").AddComponent<DebuffInvoker>(), "debuffId", "DebuffSpeedDown"), "time", 20f);
            var tower = Set(Set(new GameObject("MagicTower").AddComponent<MagicInvoker>(), "magicId", "MagicSpeedUp"), "time", 10f);
            Frames(1);

            // Both are invoked at 0 s and again at 5 s. With the second timers, the slow would end
            // at 25 s and the magic at 15 s.
            slow.Activate();
            tower.Activate();
            Frames(5, 1f);
            slow.Activate();
            tower.Activate();
            Frames(30, 1f);
            // Thirty-five seconds in, both effects are gone: neither the first nor the second
            // invocation leaves its multiplier behind.
            Assert.Equal(1f, worker.AgentSpeedMultiplier);
        }

        // A gold exchange of ObjectSettings that a production debuff listens for.
        static Exchange Factory()
        {
            var go = new GameObject("exchange_gold");
            go.SetActive(false);
            Set(go.AddComponent<ObjectControl>(), "objectId", "exchange_gold");
            var exchange = go.AddComponent<Exchange>();
            // The listener's type is FACTORY, which is what production debuffs and magics reach.
            Set(go.AddComponent<DebuffObjectListener>(), "objectType", ObjectType.FACTORY);
            go.SetActive(true);
            return exchange;
        }

        [Fact]
        public void A_production_debuff_row_written_with_productionMultiplier_still_slows_production()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var factory = Factory();
            Frames(1);
            // The row names its value productionMultiplier, and the processor still reads it, as
            // 3.
            var debuff = new SpeedDownProductionProcessor(new ElveTro.Common.Json.JsonParameters("{\"productionMultiplier\": 3}"));
            // The processor is added and removed straight through ProcessorEventTypes, without any
            // invoker.
            EM.Trigger(ProcessorEventTypes.AddProcessor, debuff);
            // The factory's recharge time is multiplied by 3 while the debuff is present.
            Assert.Equal(3f, factory.RechargeTimeMultiplier);
            EM.Trigger(ProcessorEventTypes.RemoveProcessor, debuff);
            Assert.Equal(1f, factory.RechargeTimeMultiplier);
        }

        // The magic HUD with one offer slot, and the level's magic system offering MagicSpeedUp after 5 s.
        MagicUIProcessorSelector MagicHud()
        {
            var system = new GameObject("MagicSystem");
            system.SetActive(false);
            var magic = system.AddComponent<MagicSystem>();
            // A single offer interval: MagicSpeedUp becomes available at 5 s.
            Set(magic, "magicIntervals", new List<MagicInterval> { new MagicInterval { startTime = 5, magicIds = new List<string> { "MagicSpeedUp" } } });
            // An empty list, so no ability is left out of random picks.
            Set(magic, "excludeAbilitiesFromRandom", new string[0]);
            system.SetActive(true);

            var hud = Ui("MagicUI");
            hud.SetActive(false);
            var controller = hud.AddComponent<MagicUIController>();
            // The slot sits under an Abilities object, whose RectTransform becomes
            // magicAbilitiesTr below.
            var slot = Ui("Slot", Ui("Abilities", hud.transform).transform);
            // The slot is kept inactive until its selector has its images and animation.
            slot.SetActive(false);
            slot.AddComponent<Button>();
            var selector = slot.AddComponent<MagicUIProcessorSelector>();
            Set(selector, "image", Ui("Icon", slot.transform).AddComponent<Image>());
            Set(selector, "backgroundImage", Ui("Back", slot.transform).AddComponent<Image>());
            Set(selector, "suttersAnimation", slot.AddComponent<UnityEngine.Animation>());
            slot.SetActive(true);
            Set(controller, "progressBar", Set(Ui("Wave", hud.transform).AddComponent<WaveProgressBar>(), "mat", Resources.Load<Material>("UI/Wave")));
            Set(controller, "selectedAbilityTr", Ui("Selected", hud.transform).GetComponent<RectTransform>());
            Set(controller, "magicAbilitiesTr", slot.transform.parent.GetComponent<RectTransform>());
            Set(controller, "magicWarningAnimator", hud.AddComponent<Animator>());
            Set(controller, "tooltipPoint", Ui("Tooltip", hud.transform).GetComponent<RectTransform>());
            // The controller gets exactly this one selector as its ability list.
            Set(controller, "magicUIAbilities", new List<MagicUIProcessorSelector> { selector });
            hud.SetActive(true);
            return selector;
        }

        [Fact]
        public void Job40_an_offered_magic_cast_from_the_HUD_speeds_the_workers_up_for_its_time()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var worker = new GameObject("worker", typeof(WayAgent), typeof(SpeedUpMagicListener)).GetComponent<WayAgent>();
            var selector = MagicHud();
            UiManager();
            Frames(4, 1f);
            // At 4 s the offer is not ready and the button cannot be pressed.
            Assert.False(selector.GetComponent<Button>().interactable);
            Frames(2, 1f);
            // By 6 s the offer has passed its 5 s start and the slot holds MagicSpeedUp.
            Assert.True(selector.GetComponent<Button>().interactable);
            Assert.Equal("MagicSpeedUp", selector.MagicId);

            // Clicking the slot casts the offered magic at once.
            selector.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1.5f, worker.AgentSpeedMultiplier);
            Frames(19, 1f);
            // Still sped up 19 s after the cast.
            Assert.Equal(1.5f, worker.AgentSpeedMultiplier);
            Frames(2, 1f);
            // Back to 1 after 21 s, so the cast lasts between 19 and 21 s.
            Assert.Equal(1f, worker.AgentSpeedMultiplier);
        }

        [Fact]
        public void An_offer_taken_while_the_last_magic_slides_back_stays_selected_and_ends_on_time()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var worker = new GameObject("worker", typeof(WayAgent), typeof(SpeedUpMagicListener)).GetComponent<WayAgent>();
            var selector = MagicHud();
            // Replaces the interval list with two identical offers at 5 s, so a second offer
            // follows the first.
            Set(UnityEngine.Object.FindObjectOfType<MagicSystem>(), "magicIntervals", Enumerable.Range(0, 2).Select(i => new MagicInterval { startTime = 5, magicIds = new List<string> { "MagicSpeedUp" } }).ToList());
            UiManager();
            Frames(6, 1f);
            selector.GetComponent<Button>().onClick.Invoke();
            Frames(20, 1f); // the magic ends, its slot slides back for 1 s and the second offer shows at once
            Assert.True(selector.GetComponent<Button>().interactable);

            selector.GetComponent<Button>().onClick.Invoke();
            Frames(2, 1f);
            // The slot has moved under the object named Selected, so the second offer is in use
            // even though it was taken while the slot slid back.
            Assert.Equal("Selected", selector.transform.parent.name);
            Frames(20, 1f);
            // Twenty seconds later the second cast has ended as well.
            Assert.Equal(1f, worker.AgentSpeedMultiplier);
        }

        [Fact]
        public void Destroyed_magic_HUD_and_recovery_effect_stop_listening_for_offers()
        {
            Level();
            // The selector's parent is Abilities, whose parent is the MagicUI object.
            var hud = MagicHud().transform.parent.parent.gameObject;
            new GameObject("RecoveryEffect", typeof(ParticleSystem), typeof(MagicRecoveryEffect));
            Frames(1);
            // Exactly two StartRenewal listeners are present. Because destroying the HUD and the
            // effect leaves none, these two are theirs.
            Assert.Equal(2, Listeners(MagicEventTypes.StartRenewal));

            UnityEngine.Object.Destroy(hud);
            UnityEngine.Object.Destroy(GameObject.Find("RecoveryEffect"));
            Frames(1);
            Assert.Equal(0, Listeners(MagicEventTypes.StartRenewal));
        }

        [Fact]
        public void Resource_magics_read_the_resource_named_by_their_resources_parameter()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var factory = Factory();
            // A magic listener of type FACTORY lets resource magics reach this exchange.
            Set(factory.gameObject.AddComponent<ObjectMagicListener>(), "objectType", ObjectType.FACTORY);
            Frames(1);
            // The factory's Take Resources table. It takes 2 wood while no magic is on.
            var takes = (ObjectResources)factory.GetComponent<ObjectControl>().Params["Take Resources"];
            // The resources parameter names wood as the resource to disable.
            var magic = new DisableResourcesProcessor(new ElveTro.Common.Json.JsonParameters("{\"resources\": \"wood\"}"));
            EM.Trigger(ProcessorEventTypes.AddProcessor, magic);
            // While the magic is on, the factory takes no wood.
            Assert.Equal(0, takes["wood"]);
            EM.Trigger(ProcessorEventTypes.RemoveProcessor, magic);
            // Removing the magic restores the take of 2.
            Assert.Equal(2, takes["wood"]);

            new GameObject("Resources").AddComponent<ElveTro.Gameplay.ResourceSystem.ResourceSystem>();
            new GameObject("Bank").AddComponent<AddResourcesMagicListener>();
            Frames(1);
            // Adds 3 gold through the bank listener, read from the resources and count parameters.
            EM.Trigger(ProcessorEventTypes.AddProcessor, new AddResourcesProcessor(new ElveTro.Common.Json.JsonParameters("{\"resources\": \"gold\", \"count\": 3}")));
            Assert.True(ElveTro.Gameplay.ResourceSystem.ResourceSystem.CheckResources(new ObjectResources { { "gold", 3 } }));
        }

        [Fact]
        public void A_production_boost_pulses_the_building_and_eases_it_back_when_it_ends()
        {
            Level();
            new GameObject("Systems", typeof(ObjectBehaviourSystem), typeof(ProcessorSystem));
            var factory = Factory();
            Set(factory.gameObject.AddComponent<ObjectMagicListener>(), "objectType", ObjectType.FACTORY);
            var sprite = new GameObject("sprite");
            sprite.SetActive(false);
            sprite.transform.SetParent(factory.transform);
            // The pulse stays between 1.2 and 1.5 times size and scales only x and y.
            Set(Set(sprite.AddComponent<SpeedUpProductionEffect>(), "minMaxSize", new Vector2(1.2f, 1.5f)), "axis", new Vector3(1, 1, 0));
            sprite.SetActive(true);
            // A production boost that lasts 5 s.
            var tower = Set(Set(new GameObject("MagicTower").AddComponent<MagicInvoker>(), "magicId", "MagicSpeedUpProduction"), "time", 5f);
            Frames(1);

            tower.Activate();
            Frames(100);
            // A hundred frames in, the boost is still on and the scale is inside the pulse range.
            Assert.InRange(sprite.transform.localScale.x, 1.2f, 1.5f);
            Frames(400); // the boost ends after 5 s
            // Once eased back, the scale is within 0.16 of one.
            Assert.InRange((sprite.transform.localScale - Vector3.one).magnitude, 0f, 0.16f);
        }

        [Fact]
        public void Losing_the_level_clears_the_magic_offers()
        {
            Level(LevelComplexity.Hard);
            Quests("a");
            var selector = MagicHud();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            new GameObject("Lose").AddComponent<TimeoutLoseSystem>();
            TimerView();
            UiManager();
            Frames(6, 1f);
            // Six seconds in, the 5 s offer is ready.
            Assert.True(selector.isReady);

            Frames(240, 1f); // the Hard timeout of LVL-01
            // The timeout loss takes the offer back.
            Assert.False(selector.isReady);
            // The slot's icon fill is emptied.
            Assert.Equal(0f, selector.transform.Find("Icon").GetComponent<Image>().fillAmount);
        }

        [Fact]
        public void Job43_achievements_are_counted_popped_up_in_the_level_and_listed_with_the_result_with_tooltips()
        {
            Level();
            var system = Quests("a");
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            new GameObject("Timer").AddComponent<GameTimerSystem>();
            new GameObject("Achievements").AddComponent<ElveTro.Gameplay.AchievementSystem.AchievementSystem>();
            TimerView();
            // The in-level popup gets a CanvasGroup and its name and icon before it wakes.
            var popupGo = Ui("AchievementPopup", null);
            popupGo.SetActive(false);
            popupGo.AddComponent<CanvasGroup>();
            var popup = popupGo.AddComponent<AchievementPopop>();
            var name = Ui("Name", popupGo.transform).AddComponent<Text>();
            Set(popup, "achievementName", name);
            Set(popup, "icon", Ui("Icon", popupGo.transform).AddComponent<Image>());
            popupGo.SetActive(true);
            var resultGo = Ui("AchievementResult"); // on the win dialog, hidden until it shows
            // The result view wakes here and is then hidden until the win dialog would show it.
            var result = resultGo.AddComponent<AchievementResultUIView>();
            resultGo.SetActive(false);
            var mini = Ui("Mini"); // the prefab
            // The prefab's icon is an Image on its own object.
            Set(mini.AddComponent<AchievementItemMini>(), "icon", mini.AddComponent<Image>());
            // The view creates copies of this item under its own RectTransform.
            Set(result, "achievementPrefab", mini.GetComponent<AchievementItemMini>());
            Set(result, "achievementsContent", resultGo.GetComponent<RectTransform>());
            var tipGo = Ui("AchievementTooltip");
            tipGo.SetActive(false);
            tipGo.AddComponent<CanvasGroup>();
            var tip = tipGo.AddComponent<AchievementTooltip>();
            // The three text fields of the tooltip, each on a child named after the field.
            foreach (var f in new[] { "textName", "textDescription", "textCollect" })
                Set(tip, f, Ui(f, tipGo.transform).AddComponent<Text>());
            Set(tip, "iconImage", Ui("Icon", tipGo.transform).AddComponent<Image>());
            tipGo.SetActive(true);
            TextTooltip();
            // A showcase for the 1000-wood achievement, which this profile has not earned.
            var showcase = new GameObject("a_1000_wood");
            showcase.SetActive(false);
            var item = showcase.AddComponent<AchievementItemController>();
            item.achievementType = AchievenentTypes.a_1000_wood;
            Set(item, "spriteRenderer", showcase.AddComponent<SpriteRenderer>());
            showcase.SetActive(true);
            UiManager();
            int sounds = 0;
            // Counts AchievementReceived events, which stand for the achievement sound.
            EM.StartListening(EventTypes.AchievementReceived, () => sounds++);
            Frames(1);

            EM.Trigger(EventTypes.StartLevel); // as LevelSetup starts the level
            Frames(20);
            // Starting the level earns a_start, stored as 27.
            Assert.Contains(27, ProfileManager.GetProfileData<AchievementProfileData>().collected);
            Assert.Equal(Localization.Get("a_start"), name.text);
            Assert.Equal("Start", name.text);
            // One achievement earned means one event.
            Assert.Equal(1, sounds);

            Frames(10, 1f);
            system.CompleteQuest("a");
            // Activating the view lists this level's achievements.
            resultGo.SetActive(true);
            Frames(50);
            var shown = resultGo.GetComponentsInChildren<AchievementItemMini>();
            // Only a_start was earned, so only one item is listed.
            Assert.Single(shown);
            Assert.Same(ImageBuffer.GetSprite("achievements/a_start"), shown[0].GetComponent<Image>().sprite);
            Assert.NotNull(shown[0].GetComponent<Image>().sprite);
            // Pointer handlers are called directly with null event data.
            shown[0].OnPointerEnter(null);
            Assert.Equal("Start", TooltipText.GetTooltipText());
            shown[0].OnPointerExit(null);
            // Leaving hides the tooltip.
            Assert.False(TooltipText.IsTooltipActive());

            // A showcase item not yet earned is dimmed, and hovering it tells the progress.
            Assert.Equal(0.5f, showcase.GetComponent<SpriteRenderer>().color.a);
            showcase.SendMessage("OnMouseEnter");
            Assert.True(tipGo.activeSelf);
            Assert.Equal(Localization.Get("a_1000_wood"), tipGo.transform.Find("textName").GetComponent<Text>().text);
            // Progress reads 0 of 1000 wood.
            Assert.Equal("0/1000", tipGo.transform.Find("textCollect").GetComponent<Text>().text);
            // Not yet earned, so the tooltip uses the -off icon.
            Assert.Same(ImageBuffer.GetSprite("achievements/a_1000_wood-off"), tipGo.transform.Find("Icon").GetComponent<Image>().sprite);
            showcase.SendMessage("OnMouseExit");
            Assert.False(tipGo.activeSelf);
        }

        [Fact]
        public void The_level_result_lists_only_the_achievements_earned_in_that_level()
        {
            Level();
            var achievements = new GameObject("Achievements");
            achievements.AddComponent<ElveTro.Gameplay.AchievementSystem.AchievementSystem>();
            UnityEngine.Object.DontDestroyOnLoad(achievements); // it counts over the session
            List<int> listed = null;
            // Keeps the achievement list sent with the latest level result.
            EM.StartListening(AchievementEventTypes.AchievementLevelResult, data => listed = (List<int>)data);
            foreach (var level in new[] { "LVL-01", "LVL-02" })
            {
                LoadManager.Load(level);
                Frames(2);
                Managers();
                new GameObject("LevelResult").AddComponent<LevelResultSystem>();
                var system = Quests("a");
                Frames(1);
                // Starting LVL-02 earns nothing new, because a_start was already collected in this
                // session.
                EM.Trigger(EventTypes.StartLevel); // as LevelSetup starts the level; the first gives a_start (27)
                system.CompleteQuest("a");
                // LVL-01's list contains 27, and LVL-02's does not.
                Assert.Equal(level == "LVL-01", listed != null && listed.Contains(27));
            }
        }

        [Fact]
        public void Magic_cast_by_an_invoker_earns_the_300_magic_achievement_at_300_uses()
        {
            Level();
            new GameObject("Achievements").AddComponent<ElveTro.Gameplay.AchievementSystem.AchievementSystem>();
            new GameObject("Processors", typeof(ProcessorSystem));
            var tower = Set(new GameObject("MagicTower").AddComponent<MagicInvoker>(), "magicId", "MagicSpeedUp");
            Frames(1);
            var collected = ProfileManager.GetProfileData<AchievementProfileData>().collected;
            // Worked: 49 plus this one use makes 50, short of 300.
            ProfileManager.GetProfileData<ElveTro.Gameplay.MagicSystem.Profile.MagicStatistics>().magicUseCount = 49;
            tower.Activate();
            tower.Deactivate();
            Assert.DoesNotContain((int)AchievenentTypes.a_300_magic, collected);
            // 299 plus the next use makes 300, which earns the achievement on Activate.
            ProfileManager.GetProfileData<ElveTro.Gameplay.MagicSystem.Profile.MagicStatistics>().magicUseCount = 299;
            tower.Activate();
            Assert.Contains((int)AchievenentTypes.a_300_magic, collected);
        }

        [Fact]
        public void A_menu_achievement_queued_while_one_shows_waits_for_it()
        {
            Level();
            var popup = Ui("AchievementMenuPopup");
            popup.AddComponent<CanvasGroup>();
            var menu = popup.AddComponent<AchievementMenuPopup>();
            var name = Ui("Name", popup.transform).AddComponent<Text>();
            Set(menu, "achievementName", name);
            Set(menu, "icon", Ui("Icon", popup.transform).AddComponent<Image>());
            UiManager();
            Frames(1);

            UIManager.GetController<AchievementMenuPopup>().OnNewAchievment((int)AchievenentTypes.a_artist); // as the comics page does
            Frames(60);
            // A second achievement arrives while the first is still showing.
            UIManager.GetController<AchievementMenuPopup>().OnNewAchievment((int)AchievenentTypes.a_junior_collector);
            Assert.Equal(1f, popup.GetComponent<CanvasGroup>().alpha);
            // The first achievement stays fully visible and is not replaced.
            Assert.Equal("Artist", name.text);
            Frames(150); // its 3 s and the fade, then the next
            Assert.Equal(Localization.Get("a_junior_collector"), name.text);
        }

        // As a level lays it out: a road 0..5 with a door point above each end, the elves' base at 0
        // with one elf, and the named spot at 5 (left inactive for the caller to fill).
        static GameObject Road(string spot)
        {
            new GameObject("Level", typeof(ObjectBehaviourSystem), typeof(ActionQueue), typeof(CharacterBaseSystem),
                typeof(ElveTro.Gameplay.ResourceSystem.ResourceSystem), typeof(PathRendererPool));
            // The two ends of the road, 5 apart on x.
            var road = new[] { Point(0, 0), Point(5, 0) };
            Link(road[0], road[1]);
            foreach (var w in road)
                Link(w, Point(w.transform.position.x, 2));
            GameObject home = null, place = null;
            // Worked: on the first pass, home is null and place is base_elf. On the second pass,
            // home becomes base_elf and place becomes the named spot, so both are known after the
            // loop.
            foreach (var (way, name) in new[] { (road[0], "base_elf"), (road[1], spot) })
            {
                home = place;
                place = new GameObject(name);
                place.SetActive(false);
                // Each place sits 2 above its road point and approaches from that point.
                place.transform.position = way.transform.position + new Vector3(0, 2);
                Set(place.AddComponent<PathApproaches>(), "approaches", new List<Waypoint> { way });
                place.AddComponent<NeighborObject>();
            }
            Set(home.AddComponent<CharacterBase>(), "characterId", "elf");
            home.SetActive(true);
            // The spot and the base list each other as neighbours. Job41 reads the base back as
            // the spot's first neighbour.
            place.GetComponent<NeighborObject>().Neighbors.Add(home.GetComponent<NeighborObject>());
            home.GetComponent<NeighborObject>().Neighbors.Add(place.GetComponent<NeighborObject>());
            var elf = new GameObject("elf");
            elf.transform.SetParent(new GameObject("Elves").transform);
            elf.SetActive(false);
            elf.AddComponent<WayAgent>();
            var skin = new GameObject("skin");
            skin.transform.SetParent(elf.transform);
            // The one elf starts on the base with index 1.
            Set(Set(Set(Set(elf.AddComponent<Character>(), "id", "elf"), "index", 1), "startOnBase", true), "skinObject", skin);
            elf.SetActive(true);
            return place;
        }

        // The wood an elf collects at the end of the road, left inactive for its quest trigger.
        static GameObject Wood()
        {
            var wood = Road("resource_wood");
            Set(wood.AddComponent<ObjectControl>(), "objectId", "resource_wood");
            // An activation processor and a Collect mechanic, so the wood is used through a
            // character.
            wood.AddComponent<CharacterActivationProcessor>();
            wood.AddComponent<Collect>();
            // Clicking the template child is what Job37 uses to send an elf to the wood.
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(wood.transform);
            new GameObject("tooltip", typeof(TooltipIndicator)).transform.SetParent(wood.transform);
            return wood;
        }

        static Waypoint Point(float x, float y)
        {
            var w = new GameObject("wp").AddComponent<Waypoint>();
            w.transform.position = new Vector3(x, y);
            // An empty list, so blockers is never null.
            w.blockers = new List<PathApproaches>();
            return w;
        }

        static void Link(Waypoint a, Waypoint b)
        {
            // Both directions are added. Linking the same pair twice adds them twice.
            a.Neighbors.Add(b);
            b.Neighbors.Add(a);
        }

        [Fact]
        public void Job37_using_an_object_completes_its_quest_and_the_HUD_hint_points_at_the_object()
        {
            Level();
            var list = Ui("QuestListView").AddComponent<QuestListView>();
            Quests("wood");
            var wood = Wood();
            // Using the wood sets the wood quest to Complete.
            Set(Set(wood.AddComponent<QuestTrigger>(), "questId", "wood"), "newState", Quest.States.Complete);
            var indicator = new GameObject("QuestIndicator");
            indicator.SetActive(false);
            indicator.transform.SetParent(wood.transform);
            var hint = new GameObject("hint");
            hint.transform.SetParent(indicator.transform);
            // The indicator is added while inactive, so helpIndicator is set before it wakes.
            indicator.AddComponent<QuestIndicator>();
            Set(indicator.GetComponent<QuestIndicator>(), "helpIndicator", hint);
            indicator.SetActive(true);
            wood.SetActive(true);
            new GameObject("LevelResult").AddComponent<LevelResultSystem>();
            UiManager();
            Frames(50);

            // The indicator took the quest id from its parent object.
            Assert.Equal("wood", indicator.GetComponent<QuestIndicator>().questId);
            Assert.False(hint.activeSelf);
            var item = list.GetComponentInChildren<QuestItemView>();
            // Hovering the quest item shows the hint over the wood.
            item.OnPointerEnter(null);
            Assert.True(hint.activeSelf);
            Frames(100);
            item.OnPointerExit(null);
            // Leaving the item hides the hint again.
            Assert.False(hint.activeSelf);
            item.OnPointerEnter(null);
            Frames(75); // the first hover's 3 s are over, the second's are not
            Assert.True(hint.activeSelf);
            Frames(100);
            Assert.False(hint.activeSelf);

            // Clicking the template sends the elf to the wood. The 300 frames give the use time to
            // finish.
            wood.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseDown");
            Frames(300);
            Assert.Equal(Quest.States.Complete, QuestSystem.GetQuest("wood").State);
            // The completed quest hides its indicator.
            Assert.False(indicator.activeSelf);
            // The only quest is done, so the level's result is stored.
            Assert.NotNull(StoredResult());

            // Destroying the wood must drop exactly one QuestPointerEnter listener.
            var listening = Listeners(QuestEventTypes.QuestPointerEnter);
            UnityEngine.Object.Destroy(wood);
            Frames(1);
            Assert.Equal(listening - 1, Listeners(QuestEventTypes.QuestPointerEnter));
        }

        [Fact]
        public void Job37_a_partial_quest_counts_each_use_runs_its_milestone_and_completes_at_its_last_part()
        {
            Level();
            var list = Ui("QuestListView").AddComponent<QuestListView>();
            var go = new GameObject("Quests");
            go.SetActive(false);
            // A partial quest in two parts.
            var logs = Set(Set(go.AddComponent<PartialQuest>(), "id", "logs"), "numberOfParts", 2);
            go.AddComponent<QuestSystem>();
            go.SetActive(true);
            var wood = Wood();
            // multipleTrigger lets the same wood count toward the quest again.
            Set(Set(wood.AddComponent<PartialQuestTrigger>(), "questId", "logs"), "multipleTrigger", true);
            int milestones = 0;
            var milestone = new UnityEngine.Events.UnityEvent();
            milestone.AddListener(() => milestones++);
            // The milestone fires when the first part is done.
            Set(Set(Set(new GameObject("Milestone").AddComponent<PartialQuestListener>(), "questId", "logs"), "countToAction", 1), "onActionComplete", milestone);
            wood.SetActive(true);
            UiManager();
            Frames(50);
            var count = list.GetComponentInChildren<PartialQuestItemView>().transform.Find("Counter/Count").GetComponent<TextMeshProUGUI>();

            wood.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseDown");
            Frames(300);
            // The first use finishes part one and fires the milestone once.
            Assert.Equal(1, milestones);
            Assert.Equal("1/2", count.text);
            // One of two parts done, so the quest is still Active.
            Assert.Equal(Quest.States.Active, logs.State);

            wood.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseDown");
            Frames(300);
            Assert.Equal(Quest.States.Complete, logs.State);
            Assert.Equal("2/2", count.text);
            // The second use completes the quest without firing the milestone again.
            Assert.Equal(1, milestones);
        }

        [Fact]
        public void Job41_the_bonus_worker_magic_adds_a_worker_who_leaves_when_it_ends()
        {
            Level();
            new GameObject("Processors", typeof(ProcessorSystem));
            var place = Road("spot");
            // The spot's only neighbour is the elves' base.
            var home = place.GetComponent<NeighborObject>().Neighbors[0].gameObject;
            // The base listens for the bonus-worker magic.
            home.AddComponent<ObjectMagicListener>();
            var bonus = new GameObject("bonus elf");
            bonus.SetActive(false);
            bonus.AddComponent<WayAgent>();
            new GameObject("skin").transform.SetParent(bonus.transform);
            // A second elf with index 4, marked isBonusCharacter, starting on the base.
            var helper = Set(Set(Set(Set(Set(bonus.AddComponent<Character>(), "id", "elf"), "index", 4), "startOnBase", true), "skinObject", bonus.transform.GetChild(0).gameObject), "isBonusCharacter", true);
            // Parented with the road's elf so it sits among the elves.
            bonus.transform.SetParent(GameObject.Find("elf").transform.parent);
            var invoker = Set(new GameObject("BonusMagic").AddComponent<MagicInvoker>(), "magicId", "MagicBonusWorker");
            Set(invoker, "bonusCharacter", helper);
            Set(invoker, "onReachBaseAction", new UnityEngine.Events.UnityEvent());
            Frames(2);
            // Only the road's elf is a ready worker before the magic.
            Assert.Single(ActionQueue.Workers, w => w.IsReady);

            invoker.Activate();
            Frames(2);
            Assert.True(bonus.activeSelf);
            // The magic activates the bonus elf, and it becomes a second ready worker.
            Assert.Equal(2, ActionQueue.Workers.Count(w => w.IsReady));

            invoker.Deactivate();
            Frames(2);
            Assert.False(bonus.activeSelf);
            // Ending the magic deactivates the bonus elf and leaves one ready worker.
            Assert.Single(ActionQueue.Workers, w => w.IsReady);

            // Destroying the invoker must drop exactly one ReachBaseBonusCharacter listener.
            var listening = Listeners(EventTypes.ReachBaseBonusCharacter);
            UnityEngine.Object.Destroy(invoker.gameObject);
            Frames(1);
            Assert.Equal(listening - 1, Listeners(EventTypes.ReachBaseBonusCharacter));
        }
    }
}
