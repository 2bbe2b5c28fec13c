/*
 * These tests drive the game's story and level-flow features through whole scenes: the opening
 * sequence of a level, the finish walk before the level result, comic paintings, puzzle subpieces,
 * minimap slices, the diary, dialogues, cutscenes, training hints and the guide. Each test calls
 * Level to start the engine, make a new profile and load a scene. It then builds the scene's
 * objects by hand, filling their private fields with Set, and calls Buffers after them so the UI
 * manager and level buffer find those objects. Frames then advances time, and the test checks
 * active states, texts, profile data or listener counts on the event hub. Static flags such as
 * ComicsManager.FirstPaintCollected outlive a single test, so the tests that depend on them reset
 * them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveTro.Comics;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Cutscene;
using ElveTro.Dialogues;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.AchievementSystem.UI;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.LevelResultSystem.UI;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.Minimap;
using ElveTro.PathFind;
using ElveTro.Puzzle;
using ElveTro.TrainingSystem;
using ElveTro.TrainingSystem.TrainingOnMapInvokers;
using ElveTro.UI;
using SYROVIO.DiarySystem;
using TMPro;
using UCLocalizationSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StoryTests : EngineTest
    {
        /// <summary>
        /// Creates a named UI object through Ui, optionally under a parent, and returns the new
        /// component of type T so callers can wire its fields or find it later by name.
        /// </summary>
        static T Add<T>(string name, Transform parent = null) where T : Component => Ui(name, parent).AddComponent<T>();

        // A level scene's start: a profile, the level loaded, the time and update managers.
        void Level(string level = "LVL-01")
        {
            EngineHost.Start();
            // Reading HasProfile here, before a profile is created, follows the same call order
            // the main menu uses.
            _ = ProfileManager.HasProfile; // the profile manager starts as the main menu finds it
            // The GUID in "N" format is 32 hex digits with no dashes, so each call creates a
            // profile under a different name. The counters asserted later, such as paintCount
            // reaching 1 after one click, start from this profile's values.
            ProfileManager.CreateNewProfile("tester" + Guid.NewGuid().ToString("N"));
            // English is chosen before the level loads, because the assertions compare against
            // English texts such as "Day 1".
            LocalizeObserver.SetLanguage("English");
            LoadManager.Load(level);
            // The loaded scene gets two frames before the managers are added to it.
            Frames(2);
            Managers();
            // Each level scene gets its own EventSystem alongside the managers.
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        // The UIManager and LevelBuffer find the scene's objects when they wake, so they come last.
        static void Buffers()
        {
            UiManager();
            // LevelBuffer.GetManager<DialogueManager>() is read through this buffer later, so a
            // DialogueManager must exist before this line runs.
            new GameObject("LevelBuffer").AddComponent<LevelBuffer>();
        }

        /// <summary>
        /// Builds a page selector whose toggles are its children, named Page0 up to Page(count-1)
        /// and stored in the private items array. Tests turn pages by setting a toggle's isOn, so
        /// count is the number of pages the UI offers: with count 3 there are Page0, Page1 and
        /// Page2.
        /// </summary>
        static PageSelectorControl Pages(Transform parent, int count)
        {
            var selector = Add<PageSelectorControl>("Pages", parent);
            selector.onPageChanged = new PageSelectorEvent();
            Set(selector, "items", Enumerable.Range(0, count).Select(i => Add<Toggle>("Page" + i, selector.transform)).ToArray());
            return selector;
        }

        /// <summary>
        /// Builds the painting object that ComicsManager receives as comicsPiecePrefab. Its child
        /// Effect is created inactive and becomes the destroyEffect; spawned copies of this
        /// painting are what the player clicks.
        /// </summary>
        static ComicsPiece PaintingPrefab()
        {
            var go = new GameObject("Painting");
            var piece = go.AddComponent<ComicsPiece>();
            Set(piece, "spriteRenderer", go.AddComponent<SpriteRenderer>());
            var effect = new GameObject("Effect");
            effect.SetActive(false);
            effect.transform.SetParent(go.transform);
            Set(piece, "onCollect", new UnityEvent());
            // Set's result has the same type as the piece passed in, so the filled ComicsPiece is
            // returned straight from this call.
            return Set(piece, "destroyEffect", effect);
        }

        /// <summary>
        /// The object stays inactive while pieceIndex, renderer, effect and event are filled. In
        /// Unity, components on an inactive object do not wake until it is activated, so the
        /// subpiece's start-up logic sees every field set. One of the tests relies on this: it
        /// expects an already collected index to remove itself on waking.
        /// </summary>
        static PuzzleSubpieceObject Subpiece(int index)
        {
            var go = new GameObject("Subpiece" + index);
            go.SetActive(false);
            var piece = go.AddComponent<PuzzleSubpieceObject>();
            Set(piece, "pieceIndex", index);
            Set(piece, "spriteRenderer", go.AddComponent<SpriteRenderer>());
            var effect = new GameObject("Effect");
            effect.SetActive(false);
            effect.transform.SetParent(go.transform);
            Set(piece, "destroyEffect", effect);
            Set(piece, "onCollected", new UnityEvent());
            go.SetActive(true);
            return piece;
        }

        /// <summary>
        /// Builds a training hint as an inactive child of the given parent, with trainingId equal
        /// to the object name. Tests assert it turns active when StartTraining is called with that
        /// id, and inactive again after its OK click.
        /// </summary>
        static TrainingCase Case(string id, Transform parent)
        {
            var go = new GameObject(id);
            go.SetActive(false);
            go.transform.SetParent(parent);
            var c = go.AddComponent<TrainingCase>();
            c.trainingId = id;
            c.startAction = new UnityEvent();
            c.afterAction = new UnityEvent();
            // The TextMeshPro child receives the localized hint text, which the tests read through
            // textObject.text.
            c.textObject = new GameObject("Text").AddComponent<TextMeshPro>();
            c.textObject.transform.SetParent(go.transform);
            // An empty array means closing this case chains to no further cases.
            c.linkedCases = new TrainingCase[0];
            // The OK child is found later by ClickOk through its TrainingOkButton component.
            var ok = new GameObject("OK", typeof(SpriteRenderer));
            ok.transform.SetParent(go.transform);
            ok.AddComponent<TrainingOkButton>();
            return c;
        }

        /// <summary>
        /// SendMessage calls OnMouseDown on every component of the OK object, as Unity would for a
        /// mouse press on it. This closes the hint without real input.
        /// </summary>
        static void ClickOk(TrainingCase c) => c.GetComponentInChildren<TrainingOkButton>().SendMessage("OnMouseDown");

        /// <summary>
        /// The button must be named "Close", because Click finds it by that name under the dialog.
        /// </summary>
        static Button Close(UIDialog dialog)
        {
            var close = Add<Button>("Close", dialog.transform);
            Set(dialog, "close", close);
            return close;
        }

        /// <summary>
        /// Two frames pass before the press so the dialog finishes showing, and twenty after it
        /// before the caller's next assertion about what follows the close.
        /// </summary>
        static void Click(UIDialog dialog)
        {
            Frames(2);
            dialog.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
            Frames(20);
        }

        /// <summary>
        /// Builds the LevelSetup while inactive so every start flag is in place before it wakes.
        /// The message tags come from the current level; for LVL-02 they are "LVL-02_start_header"
        /// and "LVL-02_start_message".
        /// </summary>
        LevelSetup Setup(DiaryStartType diary, bool cutscene, bool dialogue, bool message, bool tutorial)
        {
            var go = new GameObject("LevelSetup");
            go.SetActive(false);
            var setup = go.AddComponent<LevelSetup>();
            Set(setup, "startCutsceneOnStart", cutscene);
            Set(setup, "startDialogOnStart", dialogue);
            Set(setup, "startMessageOnStart", message);
            Set(setup, "startMessageHeaderTag", LoadManager.CurrentLevel + "_start_header");
            Set(setup, "startMessageTag", LoadManager.CurrentLevel + "_start_message");
            Set(setup, "startTutorialOnStart", tutorial);
            Set(setup, "diaryStartType", diary);
            // LevelSetup raises these three events, so each gets an empty UnityEvent to invoke.
            foreach (var e in new[] { "onLevelStart", "onShowWinDialog", "onRestart" })
                Set(setup, e, new UnityEvent());
            // The QuestSystem object is activated before the LevelSetup object, so it already
            // exists when LevelSetup wakes.
            var quests = new GameObject("Quests");
            quests.SetActive(false);
            quests.AddComponent<QuestSystem>();
            quests.SetActive(true);
            go.SetActive(true);
            return setup;
        }

        // Job 17
        [Fact]
        public void Job17_level_start_runs_cutscene_dialogue_message_start_window_diary_then_the_tutorial()
        {
            // LVL-02 is used because its texts are the ones asserted below, from "The path is
            // blocked by stones." to "Day 2".
            Level("LVL-02");
            var cutscene = CutsceneUi(out _, out var skip, out var start, out _);
            var dialogue = DialogueUi();
            var messageGo = Ui("MessageDialog", null, false);
            var message = messageGo.AddComponent<MessageDialog>();
            Set(message, "header", Add<Text>("Header", messageGo.transform));
            Set(message, "content", Add<Text>("Content", messageGo.transform));
            Close(message);
            var startGo = Ui("ClickToContinue", null, false);
            var startWindow = startGo.AddComponent<ClickToContinueDialog>();
            foreach (var f in new[] { "header", "dialogsText", "hintsText" })
                Set(startWindow, f, Add<Text>(f, startGo.transform));
            Set(startWindow, "tasksHeader", Add<TextMeshProUGUI>("Tasks", startGo.transform));
            foreach (var f in new[] { "enableHintsButton", "disableHintsButton", "enableDialogsButton", "disableDialogsButton" })
                Set(startWindow, f, Add<Button>(f, startGo.transform));
            Set(startWindow, "taskItemViews", new List<StartUITaskItemView>());
            Close(startWindow);
            var diary = Diary();
            new GameObject("Training").AddComponent<TrainingSystem>();
            var hint = Case("LVL-02_start", new GameObject("Cases").AddComponent<TrainingCases>().transform);
            // All four start steps are switched on, and AfterStartWindow defers the diary until
            // the start window closes. The expected order is cutscene, dialogue, message, start
            // window, diary, then the tutorial hint.
            Setup(DiaryStartType.AfterStartWindow, true, true, true, true);
            // Buffers runs after every dialog above exists, so the UI manager finds all of them.
            Buffers();
            Frames(3);

            Assert.True(cutscene.gameObject.activeSelf);
            // Skip jumps to the cutscene's Start button, and Start closes the cutscene, which lets
            // the dialogue begin.
            skip.onClick.Invoke();
            start.onClick.Invoke();
            Frames(2);
            Assert.Equal("The path is blocked by stones.", Said(dialogue, "Left"));
            var nextLine = dialogue.transform.Find("Next").GetComponent<Button>();
            // Each dialogue line gets fifteen frames before Next is pressed; the second press ends
            // the dialogue.
            Frames(15);
            nextLine.onClick.Invoke();
            Frames(15);
            nextLine.onClick.Invoke();
            Frames(20);
            Assert.True(messageGo.activeSelf);
            Assert.Equal("Clear the path of stones.", messageGo.transform.Find("Content").GetComponent<Text>().text);
            Click(message);
            Assert.True(startGo.activeSelf);
            // The start window header is checked against Localization.Get rather than a fixed
            // text, so the test does not depend on the level name's wording.
            Assert.Equal(Localization.Get("LVL-02-Name"), startGo.transform.Find("header").GetComponent<Text>().text);
            Click(startWindow);
            Assert.Equal("Day 2", diary.transform.Find("Day").GetComponent<TextMeshProUGUI>().text);
            // The hint stays hidden while the diary page is open; only closing the diary starts
            // the tutorial.
            Assert.False(hint.gameObject.activeSelf);
            Click(diary);
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal("Collect wood to clear the stones.", hint.textObject.text);
        }

        // The elf's base at one end of a road, the level's finish point at the other.
        static Character FinishRoad()
        {
            // One object carries the behaviour, action queue and character base systems that the
            // walk to the finish point uses.
            new GameObject("Level", typeof(ObjectBehaviourSystem), typeof(ActionQueue), typeof(CharacterBaseSystem));
            // The array values only set how many waypoints are made (two); each starts at the
            // origin until the second is moved.
            var road = new[] { 0f, 5f }.Select(x => new GameObject("wp").AddComponent<Waypoint>()).ToArray();
            road[1].transform.position = new Vector3(5, 0);
            // The second waypoint sits at (5, 0) and is the finish point the elf must reach.
            road[1].isFinishPoint = true;
            // The neighbour links are added both ways so a path can run in either direction along
            // the road.
            road[0].Neighbors.Add(road[1]);
            road[1].Neighbors.Add(road[0]);
            // Each waypoint gets an empty blockers list, so nothing stands in the way on the road.
            foreach (var w in road)
                w.blockers = new List<PathApproaches>();
            var home = new GameObject("base_elf");
            // The base stays inactive until its approach waypoint and characterId "elf" are set,
            // so its components wake with both in place.
            home.SetActive(false);
            Set(home.AddComponent<PathApproaches>(), "approaches", new List<Waypoint> { road[0] });
            Set(home.AddComponent<CharacterBase>(), "characterId", "elf");
            home.SetActive(true);
            var elf = new GameObject("elf");
            // The elf is built inactive in the same way. startOnBase places it on the base whose
            // characterId matches its id, and skinObject is its visual child.
            elf.SetActive(false);
            elf.AddComponent<WayAgent>();
            var skin = new GameObject("skin");
            skin.transform.SetParent(elf.transform);
            var character = Set(Set(Set(elf.AddComponent<Character>(), "id", "elf"), "startOnBase", true), "skinObject", skin);
            elf.SetActive(true);
            return character;
        }

        [Fact]
        public void Job17_at_the_level_result_the_workers_walk_to_the_finish_then_the_diary_page_comes_before_the_win_dialog()
        {
            Level("LVL-02");
            var elf = FinishRoad();
            var diary = Diary();
            var winGo = Ui("WinDialog", null, false);
            var win = winGo.AddComponent<WinDialog>();
            Add<Text>("Time", winGo.transform);
            Set(win, "timeWriter", winGo.transform.Find("Time").gameObject.AddComponent<TimeTextWriter>());
            Set(win, "stars", Enumerable.Range(0, 3).Select(i => Ui("Star" + i, winGo.transform)).ToArray());
            Set(win, "replay", Add<Button>("Replay", winGo.transform));
            Set(win, "map", Add<Button>("Map", winGo.transform));
            // The win dialog is active before the result, and the test expects it to be hidden
            // while the diary page is showing.
            winGo.SetActive(true);
            // BeforeWin puts the diary page between the workers' walk and the win dialog, and all
            // other start steps are off.
            Setup(DiaryStartType.BeforeWin, false, false, false, false);
            Buffers();
            Frames(2);

            LevelResult("LVL-02");
            // The diary page is not shown at once, because the worker first walks to the finish.
            Assert.False(diary.gameObject.activeSelf);
            Frames(60);
            // After sixty frames the elf stands on the finish waypoint at (5, 0), and only then
            // does the diary page show.
            Assert.Equal(new Vector2(5, 0), elf.Position);
            Assert.True(diary.gameObject.activeSelf);
            Assert.False(winGo.activeSelf);
            Click(diary);
            Assert.True(winGo.activeSelf);
        }

        [Fact]
        public void Level_result_with_a_finish_point_but_no_worker_to_walk_there_goes_on_to_the_diary_page()
        {
            Level("LVL-02");
            // There is a finish point but no Character or base, so nobody walks there.
            new GameObject("Level", typeof(ObjectBehaviourSystem), typeof(ActionQueue), typeof(CharacterBaseSystem));
            var finish = new GameObject("wp").AddComponent<Waypoint>();
            finish.isFinishPoint = true;
            finish.blockers = new List<PathApproaches>();
            var diary = Diary();
            Setup(DiaryStartType.BeforeWin, false, false, false, false);
            Buffers();
            Frames(2);

            // With no worker to wait for, two frames are enough for the diary page to appear.
            LevelResult("LVL-02");
            Frames(2);
            Assert.True(diary.gameObject.activeSelf);
        }

        [Fact]
        public void Leaving_a_level_takes_the_LevelSetup_listeners_off_the_event_hub()
        {
            Level("LVL-02");
            Setup(DiaryStartType.BeforeWin, false, false, false, false);
            Buffers();
            Frames(2);
            // Each of these six event ids has exactly one listener while LevelSetup is in the
            // scene.
            var ids = new[] { EventTypes.InitUI, EventTypes.GameModeChanged, CharacterEventTypes.CharactersFinished, EventTypes.EnableDebug, EventTypes.LevelRestart, EventTypes.DisableGameObjectsWithName };
            Assert.All(ids, id => Assert.Equal(1, Listeners(id)));

            // Loading another scene removes LevelSetup, and every one of the six listener counts
            // must drop to zero.
            LoadManager.Load("LVL-03");
            Frames(2);
            Assert.All(ids, id => Assert.Equal(0, Listeners(id)));
        }

        [Fact]
        public void Job17_on_LVL_01_the_skip_tutorial_window_comes_first_and_skipping_it_leaves_the_tutorial_out()
        {
            Level();
            // Hard complexity is set before the scene objects wake; under it, the skip-tutorial
            // window is expected on LVL-01.
            ProfileManager.GetProfileData<ElveTro.Gameplay.GameplayProfileData>().levelComplexity = ElveTro.Gameplay.LevelComplexity.Hard;
            var go = Ui("SkipTutorial", null, false);
            var window = go.AddComponent<SkipTutorialWindow>();
            Set(window, "header", Add<Text>("Header", go.transform));
            Set(window, "content", Add<Text>("Content", go.transform));
            Set(window, "skip", Add<Button>("Skip", go.transform));
            var diary = Diary();
            new GameObject("Training").AddComponent<TrainingSystem>();
            var hint = Case("LVL-01_start", new GameObject("Cases").AddComponent<TrainingCases>().transform);
            // Only the tutorial start flag is on, so the skip-tutorial window is the first thing
            // shown.
            Setup(DiaryStartType.AfterStartWindow, false, false, false, true);
            Buffers();
            Frames(3);

            Assert.True(go.activeSelf);
            Assert.Equal(Localization.Get("SKIP_TUTORIAL_MESSAGE"), go.transform.Find("Content").GetComponent<Text>().text);
            // Pressing Skip writes hints = false into the profile's CommonSettings, and the diary
            // still follows.
            go.transform.Find("Skip").GetComponent<Button>().onClick.Invoke();
            Frames(20);
            Assert.False(ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>().hints);
            Assert.Equal("Day 1", diary.transform.Find("Day").GetComponent<TextMeshProUGUI>().text);
            Click(diary);
            Assert.False(diary.gameObject.activeSelf);
            // After the diary closes, the hint stays hidden, because skipping turned hints off.
            Assert.False(hint.gameObject.activeSelf);
        }

        // Job 45
        [Fact]
        public void Job45_a_painting_spawns_in_the_level_is_clicked_pays_for_a_comics_page_step_and_the_third_page_pops_up_its_achievement()
        {
            Level();
            // FirstPaintCollected is static and outlives a test, so it is reset before the first
            // painting is collected.
            ComicsManager.FirstPaintCollected = false;
            var go = new GameObject("Comics");
            go.SetActive(false);
            var manager = go.AddComponent<ComicsManager>();
            // A single spawn position, an interval of 5 and a 100% chance make the spawned
            // painting appear at (3, 2, 0) within the three frames below.
            Set(manager, "positions", new List<Vector3> { new Vector3(3, 2, 0) });
            Set(manager, "timeInterval", 5f);
            Set(manager, "chancePercent", 100);
            Set(manager, "comicsPiecePrefab", PaintingPrefab());
            go.SetActive(true);
            Frames(3);

            var painting = go.GetComponentInChildren<ComicsPiece>();
            Assert.Equal(new Vector3(3, 2, 0), painting.transform.position);
            painting.SendMessage("OnMouseDown");
            Frames(1);
            // Unity's bool conversion of a destroyed object is false, so this checks that the
            // click destroyed the painting.
            Assert.False(painting);
            var data = ProfileManager.GetProfileData<ComicsProfileData>();
            Assert.Equal(1, data.paintCount);
            Assert.True(ComicsManager.FirstPaintCollected);

            // The comics screen UI is built inactive, and the profile already holds the one paint
            // collected above.
            var ui = Ui("ComicsUI", null, false);
            var controller = ui.AddComponent<ComicsUIController>();
            var paint = Add<Button>("Paint", ui.transform);
            var count = Add<Text>("Count", ui.transform);
            Set(controller, "pageSelector", Pages(ui.transform, 3));
            Set(controller, "paintPanel", paint.gameObject);
            Set(controller, "paintButton", paint);
            Set(controller, "paintCountText", count);
            ui.SetActive(true);
            var steps = Enumerable.Range(0, 6).Select(i => Ui("Step" + i, null, false).AddComponent<SpriteRenderer>()).ToArray();
            // Six step images are split into two pages of three: steps[0..2] belong to page 0 and
            // steps[3..5] to page 1.
            Set(new GameObject("ComicsPages").AddComponent<ComicsController>(), "pages", new List<PageData> { new PageData { images = steps.Take(3).ToArray() }, new PageData { images = steps.Skip(3).ToArray() } });
            var popup = Add<AchievementMenuPopup>("AchievementMenuPopup");
            popup.gameObject.AddComponent<CanvasGroup>();
            Set(popup, "achievementName", Add<Text>("Name", popup.transform));
            Set(popup, "icon", Add<Image>("Icon", popup.transform));
            UiManager();
            int sounds = 0;
            // The hub listener counts how often the achievement popup asks for its sound, which
            // must be once.
            EM.StartListening(EventTypes.AchievementMenuPlaySound, () => sounds++);
            Frames(1);
            // With one paint held, the counter reads 1/1 and the paint button is enabled. The
            // first step image of page 0 is visible.
            Assert.Equal("1/1", count.text);
            Assert.True(paint.interactable);
            Assert.True(steps[0].gameObject.activeSelf);

            // Painting spends the paint and advances page 0 to step 1. The counter becomes 0/2,
            // the button turns off, and only steps[1] of that page stays visible.
            paint.onClick.Invoke();
            Assert.Equal(1, data.unlockedIndexs[0]);
            Assert.Equal("0/2", count.text);
            Assert.False(paint.interactable);
            Assert.True(steps[1].gameObject.activeSelf);
            Assert.False(steps[0].gameObject.activeSelf);

            // Finishing the third page (two done before) gives the artist achievement in the menu popup.
            data.paintCount = 9;
            // Page 0 and page 2 are already finished at index 2, and page 1 stands at step 1. Two
            // painted pictures are already counted for the achievement.
            data.unlockedIndexs = new[] { 2, 1, 2 };
            ProfileManager.GetProfileData<AchievementProfileData>().picturesPaintedCount = 2;
            // Switching to page 1 shows its step 1, which is steps[3 + 1] = steps[4], and hides
            // page 0's image. With nine paints held, the counter reads 2/2.
            ui.transform.Find("Pages/Page1").GetComponent<Toggle>().isOn = true;
            Assert.True(steps[4].gameObject.activeSelf);
            Assert.False(steps[1].gameObject.activeSelf);
            Assert.Equal("2/2", count.text);
            // This paint moves page 1 to step 2 (steps[5]), its last image. That finishes a third
            // picture, and the Artist popup shows fully opaque.
            paint.onClick.Invoke();
            Frames(60);
            Assert.True(steps[5].gameObject.activeSelf);
            Assert.Equal("Artist", popup.transform.Find("Name").GetComponent<Text>().text);
            Assert.Same(ImageBuffer.GetSprite("achievements/a_artist"), popup.transform.Find("Icon").GetComponent<Image>().sprite);
            Assert.Equal(1f, popup.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(1, sounds);
            // Two hundred frames later the popup has faded back to alpha 0.
            Frames(200);
            Assert.Equal(0f, popup.GetComponent<CanvasGroup>().alpha);

            // Leaving the comics screen takes its page images off the event hub.
            LoadManager.Load("Map");
            Frames(2);
            // No listener on OnComicsChanged may remain once the comics scene is left for the Map.
            Assert.Equal(0, Listeners(EventTypes.OnComicsChanged));
        }

        PuzzleBarView PuzzleBar(out List<PuzzleItemBarView> slots)
        {
            // The bar is built inactive with five icon slots, normal and disabled images, a normal
            // bar and the three- and five-item totems. It is activated only once every field is
            // set.
            var go = Ui("PuzzleBar", null, false);
            var bar = go.AddComponent<PuzzleBarView>();
            slots = Enumerable.Range(0, 5).Select(i =>
            {
                var slot = Add<PuzzleItemBarView>("Slot" + i, go.transform);
                slot.icon = slot.gameObject.AddComponent<Image>();
                return slot;
            }).ToList();
            Set(bar, "puzzleView", slots);
            Set(bar, "normalPuzzle", Add<Image>("Normal", go.transform));
            Set(bar, "disabledPuzzle", Add<Image>("Disabled", go.transform));
            var normalBar = Add<PuzzleNormalBarView>("Bar", go.transform);
            var three = Add<PuzzleTotemBarView>("Totem3", go.transform);
            var five = Add<PuzzleTotemBarView>("Totem5", go.transform);
            Set(bar, "normalBarView", normalBar);
            Set(bar, "threeItemsTotem", three);
            Set(bar, "fiveItemsTotem", five);
            // The RectTransforms are stored separately from the views; the bar's anchored x is
            // checked after the result animation.
            Set(bar, "normalBarViewTransform", normalBar.GetComponent<RectTransform>());
            Set(bar, "threeItemsTotemTransform", three.GetComponent<RectTransform>());
            Set(bar, "fiveItemsTotemTransform", five.GetComponent<RectTransform>());
            go.SetActive(true);
            return bar;
        }

        /// <summary>
        /// Fires the level result on the event hub with the given level key and a default of three
        /// stars, as the end of a level would.
        /// </summary>
        static void LevelResult(string level, int stars = 3) =>
            EM.Trigger(LevelResultEventTypes.LevelResult, new LevelResult { levelKey = level, stars = stars });

        // Job 46
        [Fact]
        public void Job46_picked_up_subpieces_fill_the_level_end_puzzle_bar_and_raise_the_totem()
        {
            Level();
            // FirstPuzzleCollected is static, so it is reset before the first subpiece is picked
            // up.
            PuzzleController.FirstPuzzleCollected = false;
            var pieces = new[] { Subpiece(0), Subpiece(1), Subpiece(2) };
            var bar = PuzzleBar(out var slots);
            Buffers();
            Frames(2);

            foreach (var piece in pieces)
                piece.SendMessage("OnMouseDown");
            Frames(1);
            // All three clicked subpieces are destroyed, and their indexes 0, 1 and 2 are recorded
            // in that order.
            Assert.All(pieces, p => Assert.False(p));
            Assert.Equal(new[] { 0, 1, 2 }, ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>().collectPieces);
            Assert.True(PuzzleController.FirstPuzzleCollected);

            LevelResult("LVL-01");
            // At the level result each slot loads its sprite from Resources as
            // Puzzle/<level>_<index>; slot 2 here is Puzzle/LVL-01_2.
            Assert.Equal(Resources.Load<Sprite>("Puzzle/LVL-01_2"), slots[2].icon.sprite);
            // With all three subpieces of LVL-01 collected, puzzle 0 is added to the collected
            // puzzles, and the three-item totem shows.
            Assert.Contains(0, ProfileManager.GetProfileData<PuzzleProfileSettings>().collectPieces);
            Assert.True(bar.transform.Find("Totem3").gameObject.activeSelf);
            Frames(60);
            // After sixty frames the bar's anchored x is 95, compared to three decimal places.
            Assert.Equal(95f, bar.transform.Find("Bar").GetComponent<RectTransform>().anchoredPosition.x, 3);

            // The puzzle screen's hint and save buttons announce themselves.
            var heard = new List<int>();
            EM.StartListening(EventTypes.PuzzleHint, () => heard.Add(EventTypes.PuzzleHint));
            EM.StartListening(EventTypes.PuzzleSave, () => heard.Add(EventTypes.PuzzleSave));
            // A bare PuzzleUIController is enough to check that Hint and SavePuzzle each trigger
            // their own event, in call order.
            var puzzleUI = new GameObject("PuzzleUI").AddComponent<PuzzleUIController>();
            puzzleUI.Hint();
            puzzleUI.SavePuzzle();
            Assert.Equal(new[] { EventTypes.PuzzleHint, EventTypes.PuzzleSave }, heard);
        }

        [Fact]
        public void Puzzle_bar_greys_the_missing_subpieces_and_a_piece_collected_before_is_not_shown_again()
        {
            Level();
            // Index 1 is marked collected before the subpiece exists, so the subpiece removes
            // itself once it wakes.
            ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>().collectPieces.Add(1);
            var piece = Subpiece(1);
            PuzzleBar(out var slots);
            Buffers();
            Frames(2);
            Assert.False(piece);

            LevelResult("LVL-01");
            // A missing subpiece shows the _off variant of its sprite (Puzzle/LVL-01_0_off), while
            // a collected one shows the plain sprite.
            Assert.Equal(Resources.Load<Sprite>("Puzzle/LVL-01_0_off"), slots[0].icon.sprite);
            Assert.Equal(Resources.Load<Sprite>("Puzzle/LVL-01_1"), slots[1].icon.sprite);
            // Only subpiece 1 of three is collected, so no puzzle is added to the collected
            // puzzles.
            Assert.Empty(ProfileManager.GetProfileData<PuzzleProfileSettings>().collectPieces);
        }

        [Fact]
        public void Collected_puzzle_pieces_shown_only_without_hints_stop_listening_to_the_settings()
        {
            Level();
            ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>().hints = false;
            // Both the subpiece and the full PuzzleObject are visible only while hints are off,
            // and each listens to settings changes.
            var subpiece = Set(Subpiece(0), "showOnlyIfHintsDisabled", true);
            var go = new GameObject("Piece");
            var piece = go.AddComponent<PuzzleObject>();
            Set(piece, "spriteRenderer", go.AddComponent<SpriteRenderer>());
            Set(piece, "destroyEffect", new GameObject("Effect"));
            Set(piece, "onCollected", new UnityEvent());
            Set(piece, "showOnlyIfHintsDisabled", true);
            Buffers();
            Frames(2);
            // Exactly two listeners on the settings Changed event, one per piece.
            Assert.Equal(2, Listeners(ElveTro.Common.UserSettingsSystem.UserSettingsEventTypes.Changed));

            subpiece.SendMessage("OnMouseDown");
            piece.SendMessage("OnMouseDown");
            Frames(1);
            // Collecting both pieces removes both listeners.
            Assert.Equal(0, Listeners(ElveTro.Common.UserSettingsSystem.UserSettingsEventTypes.Changed));
        }

        // Job 47
        [Fact]
        public void Job47_stars_of_the_level_results_uncover_the_next_minimap_slice()
        {
            Level("Map");
            // One LVL-01 result with four stars is put in the profile before the minimap wakes.
            ProfileManager.GetProfileData<LevelProfileData>().PutLevelResult(new LevelResult { levelKey = "LVL-01", stars = 4 });
            var go = new GameObject("Minimap");
            go.SetActive(false);
            var minimap = go.AddComponent<MinimapNewController>();
            // Four slice images, so the fragment counter runs out of 4.
            var images = Enumerable.Range(0, 4).Select(i => new GameObject("Slice" + i).AddComponent<SpriteRenderer>()).ToArray();
            Set(minimap, "images", images);
            minimap.arrowAnimationsLevels = Enumerable.Range(0, 4).Select(i => new GameObject("Arrow" + i)).ToList();
            var fragments = new GameObject("Fragments").AddComponent<TextMeshPro>();
            var stars = new GameObject("Stars").AddComponent<TextMeshPro>();
            Set(minimap, "fragmentCounter", fragments);
            Set(minimap, "collectedStarsCounter", stars);
            // The star indicator swaps between the StarOff and StarOn sprites.
            var star = new GameObject("Star", typeof(SpriteRenderer)).AddComponent<SpriteSwap>();
            Set(star, "sprites", new[] { Resources.Load<Sprite>("Minimap/StarOff"), Resources.Load<Sprite>("Minimap/StarOn") });
            Set(minimap, "star", star);
            var open = new GameObject("Open").AddComponent<MinimapBuildupButton>();
            Set(open, "background", open.gameObject.AddComponent<SpriteRenderer>());
            open.onClick = new UnityEvent();
            Set(minimap, "minimapOpenButton", open);
            go.SetActive(true);
            Frames(2);
            // One slice counts as held, the star counter reads 3/3, and the open button is
            // enabled.
            Assert.Equal("1/4", fragments.text);
            Assert.Equal("3/3", stars.text);
            Assert.True(open.interactable);

            // OnMouseDown followed by OnMouseUpAsButton is what Unity sends for a click released
            // over the same object.
            open.SendMessage("OnMouseDown");
            open.SendMessage("OnMouseUpAsButton");
            var data = ProfileManager.GetProfileData<MinimapProfileSettings>();
            Assert.Equal(new[] { "0", "1" }, data.collectedSlices);
            // Opening slice 1 records usedStars as 3. The star counter drops from 3/3 to 1/3, the
            // four earned stars less the three used, and the button turns off.
            Assert.Equal(3, data.usedStars);
            Assert.Equal("2/4", fragments.text);
            Assert.Equal("1/3", stars.text);
            Assert.False(open.interactable);
            Assert.True(images[1].gameObject.activeSelf);
        }

        /// <summary>
        /// Adds a DiarySystem and an inactive diary dialog. Its Close, Day and Text children are
        /// found by name in the tests.
        /// </summary>
        DiaryDialog Diary()
        {
            new GameObject("Diary").AddComponent<DiarySystem>();
            var go = Ui("DiaryDialog", null, false);
            var dialog = go.AddComponent<DiaryDialog>();
            Set(dialog, "close", Add<Button>("Close", go.transform));
            Set(dialog, "dayLabel", Add<TextMeshProUGUI>("Day", go.transform));
            Set(dialog, "descriptionText", Add<TextMeshProUGUI>("Text", go.transform));
            Set(dialog, "onShow", new UnityEvent());
            return dialog;
        }

        // Job 48
        [Fact]
        public void Job48_the_level_diary_page_is_shown_localized_and_closing_it_goes_on()
        {
            Level();
            var dialog = Diary();
            Buffers();
            Frames(1);
            bool closed = false;

            // ShowPage takes the callback to run once the page is closed.
            DiarySystem.ShowPage(() => closed = true);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("Day 1", dialog.transform.Find("Day").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Today we reached the river.", dialog.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);

            Click(dialog);
            Assert.True(closed);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void Diary_without_a_page_for_the_level_goes_on_at_once_without_a_dialog()
        {
            Level("Map");
            var dialog = Diary();
            Buffers();
            bool closed = false;

            // The Map has no diary page, so the callback runs during ShowPage and the dialog never
            // opens.
            DiarySystem.ShowPage(() => closed = true);
            Assert.True(closed);
            Assert.False(dialog.gameObject.activeSelf);
        }

        DialogueUIController DialogueUi()
        {
            // Adds a DialogueManager and an inactive dialogue UI. Left and right lines are read
            // from the Left and Right texts, and Next is wired to ui.Next.
            new GameObject("Dialogues").AddComponent<DialogueManager>();
            var go = Ui("DialogueUI", null, false);
            var ui = go.AddComponent<DialogueUIController>();
            foreach (var f in new[] { "leftCharacter", "rightCharacter", "leftTextPanel", "rightTextPanel" })
                Set(ui, f, Add<Image>(f, go.transform));
            Set(ui, "leftText", Add<TextMeshProUGUI>("Left", go.transform));
            Set(ui, "rightText", Add<TextMeshProUGUI>("Right", go.transform));
            Add<Button>("Next", go.transform).onClick.AddListener(ui.Next);
            return ui;
        }

        /// <summary>
        /// Reads the line currently shown on the given side, either "Left" or "Right".
        /// </summary>
        static string Said(DialogueUIController ui, string side) => ui.transform.Find(side).GetComponent<TextMeshProUGUI>().text;

        // Job 49
        [Fact]
        public void Job49_a_level_dialogue_is_clicked_through_and_its_map_dialogue_plays_after_the_result()
        {
            Level();
            var ui = DialogueUi();
            var launcher = new GameObject("Launcher").AddComponent<DialogueLauncher>();
            // The launcher's blockId selects the dialogue block. onDialogClose counts how often it
            // reports the close, which must be once.
            Set(launcher, "blockId", "LVL-01_start");
            int closed = 0;
            var onClose = new UnityEvent();
            onClose.AddListener(() => closed++);
            Set(launcher, "onDialogClose", onClose);
            Buffers();
            var next = ui.transform.Find("Next").GetComponent<Button>();

            launcher.Show();
            Assert.True(ui.gameObject.activeSelf);
            Assert.Equal("The bridge is broken. We must fix it.", Said(ui, "Left"));
            // Each line gets fifteen frames before Next is pressed; the first press moves to the
            // right speaker's line.
            Frames(15);
            next.onClick.Invoke();
            Assert.Equal("Send the workers, I will help.", Said(ui, "Right"));
            Frames(15);
            next.onClick.Invoke();
            // The second Next ends the block. Twenty frames later the close event has run once and
            // the UI is hidden.
            Frames(20);
            Assert.Equal(1, closed);
            Assert.False(ui.gameObject.activeSelf);

            // The LVL-01 result is fired before leaving, so the map scene plays that level's map
            // dialogue.
            LevelResult("LVL-01");
            // The map is another scene, with its own DialogueManager.
            LoadManager.Load("MapFromMenu");
            Frames(2);
            ui = DialogueUi();
            Buffers();
            // DialogueOnMap starts the map dialogue for the last result within a frame of waking.
            new GameObject("DialogueOnMap").AddComponent<DialogueOnMap>();
            Frames(1);
            Assert.True(ui.gameObject.activeSelf);
            Assert.Equal("Well done! The way is open.", Said(ui, "Left"));
            Frames(15);
            // Skip ends the map dialogue at once, rather than stepping through it with Next.
            ui.Skip();
            Frames(20);
            Assert.False(ui.gameObject.activeSelf);

            // A level without a map block plays none.
            LevelResult("LVL-02");
            bool mapClosed = false;
            LevelBuffer.GetManager<DialogueManager>().StartMapDialog(() => mapClosed = true);
            Assert.True(mapClosed);
            Assert.False(ui.gameObject.activeSelf);
        }

        [Fact]
        public void Dialogues_switched_off_in_the_settings_go_on_at_once_without_showing()
        {
            Level();
            var ui = DialogueUi();
            Buffers();
            // disableDialogs is set after the scene is built, and ShowDialog reads it at call
            // time.
            ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>().disableDialogs = true;
            bool closed = false;

            LevelBuffer.GetManager<DialogueManager>().ShowDialog("LVL-01_start", () => closed = true);
            Assert.True(closed);
            Assert.False(ui.gameObject.activeSelf);
        }

        static CutsceneUIControl CutsceneUi(out Button next, out Button skip, out Button start, out Button previous)
        {
            // The two slides pair a localization key for their text with a sprite from
            // Resources/Cutscenes.
            var system = new GameObject("Cutscenes").AddComponent<CutsceneSystem>();
            Set(system, "slides", new List<SlideData>
            {
                new SlideData { description = "LVL-01_start_slide_0", image = Resources.Load<Sprite>("Cutscenes/1") },
                new SlideData { description = "LVL-01_start_slide_1", image = Resources.Load<Sprite>("Cutscenes/2") },
            });
            var go = Ui("Cutscene", null, false);
            var ui = go.AddComponent<CutsceneUIControl>();
            next = Add<Button>("Next", go.transform);
            previous = Add<Button>("Previous", go.transform);
            skip = Add<Button>("Skip", go.transform);
            start = Add<Button>("Start", go.transform);
            Set(ui, "nextButton", next);
            Set(ui, "previousButton", previous);
            // The Skip button is the one stored as finishButton, and the Start button as
            // startGameButton.
            Set(ui, "finishButton", skip);
            Set(ui, "startGameButton", start);
            Set(ui, "textLabel", Add<Text>("Text", go.transform));
            Set(ui, "cutsceneImage", Add<Image>("Image", go.transform));
            Set(ui, "changeImage", Add<Image>("Change", go.transform));
            Set(ui, "changeText", Add<Text>("ChangeText", go.transform));
            return ui;
        }

        // Job 50
        [Fact]
        public void Job50_a_cutscene_pages_forward_and_back_skips_to_the_start_button_and_reports_its_close()
        {
            Level();
            var ui = CutsceneUi(out var next, out var skip, out var start, out var previous);
            var go = ui.gameObject;
            Buffers();
            int closes = 0;
            EM.StartListening(CutsceneEventTypes.Close, () => closes++);
            var text = go.transform.Find("Text").GetComponent<Text>();

            // The cutscene opens on slide 0 for LVL-01_start.
            CutsceneSystem.Show("LVL-01_start", false, true);
            Frames(2);
            Assert.Equal("Long ago the elves lived by the rivers.", text.text);
            next.onClick.Invoke();
            // Twenty-five frames let the slide change finish before the text and image are read.
            Frames(25);
            Assert.Equal("Then the rivers ran dry.", text.text);
            Assert.Equal(Resources.Load<Sprite>("Cutscenes/2"), go.transform.Find("Image").GetComponent<Image>().sprite);
            previous.onClick.Invoke();
            Frames(25);
            Assert.Equal("Long ago the elves lived by the rivers.", text.text);

            // Skip hides Next and shows Start instead; the cutscene closes only when Start is
            // pressed.
            skip.onClick.Invoke();
            Assert.False(next.gameObject.activeSelf);
            Assert.True(start.gameObject.activeSelf);
            start.onClick.Invoke();
            Frames(20);
            // Start reports Close on the hub once, and the dialog is hidden twenty frames later.
            Assert.Equal(1, closes);
            Assert.False(go.activeSelf);
        }

        [Fact]
        public void The_win_button_plays_only_the_level_end_cutscene()
        {
            Level();
            var ui = CutsceneUi(out _, out _, out _, out _);
            // The slides are replaced by one start slide and one end slide, so the sprite shows
            // which of the two was played.
            Set(UnityEngine.Object.FindObjectOfType<CutsceneSystem>(), "slides", new List<SlideData>
            {
                new SlideData { description = "LVL-01_start_slide_0", image = Resources.Load<Sprite>("Cutscenes/1") },
                new SlideData { description = "LVL-01_end_slide_0", image = Resources.Load<Sprite>("Cutscenes/3") },
            });
            var play = Ui("CutscenePlay");
            play.AddComponent<Image>();
            play.AddComponent<Button>();
            play.AddComponent<CutsceneWinButtonPlay>();
            Buffers();
            Frames(1);

            // The win button must show the end slide's sprite, Cutscenes/3, and not the start
            // slide's.
            play.GetComponent<Button>().onClick.Invoke();
            Frames(2);
            Assert.Equal(Resources.Load<Sprite>("Cutscenes/3"), ui.transform.Find("Image").GetComponent<Image>().sprite);
        }

        [Fact]
        public void A_cutscene_asked_for_in_a_scene_without_the_cutscene_dialog_shows_nothing_and_does_not_throw()
        {
            Level();
            // Only the system exists; no cutscene UI is in the scene.
            new GameObject("Cutscenes").AddComponent<CutsceneSystem>();
            Buffers();
            Frames(1);

            // Neither call may throw: the test passes if both return.
            CutsceneSystem.Show("LVL-01_end", true, false);
            CutsceneSystem.ShowOnMap("LVL-01", true, true);
        }

        [Fact]
        public void A_cutscene_case_runs_its_after_action_once_when_closed_and_not_again_with_its_scene()
        {
            Level();
            var go = new GameObject("Cases");
            // The cases' parent is built inactive so both cases have their ids and events before
            // CutsceneCases wakes.
            go.SetActive(false);
            var cases = go.AddComponent<CutsceneCases>();
            int runs = 0;
            foreach (var id in new[] { "page0", "page1" })
            {
                var page = new GameObject(id);
                page.SetActive(false);
                page.transform.SetParent(go.transform);
                var c = page.AddComponent<CutsceneCase>();
                Set(c, "cutsceneId", id);
                c.afterAction = new UnityEvent();
                c.afterActionOnMap = new UnityEvent();
                // Only afterAction is counted, and it must run once across the show, the hide, the
                // second show and the scene change.
                c.afterAction.AddListener(() => runs++);
            }
            go.SetActive(true);
            Frames(1);

            // page0 shown, then hidden as the cutscene closes; page1 closed as its page is entered and
            // still shown as the scene goes.
            cases.Show("page0");
            // page0 is switched off by hand, as it would be when the cutscene closes.
            go.transform.Find("page0").gameObject.SetActive(false);
            cases.Hide("page1");
            cases.Show("page1");
            Assert.Equal(1, runs);
            // Loading the next scene destroys the cases, and runs must still be 1 after five
            // frames.
            LoadManager.Load("LVL-02");
            Frames(5);
            Assert.Equal(1, runs);
        }

        // Job 51
        [Fact]
        public void Job51_a_level_hint_shows_localized_closes_on_OK_and_shows_once_per_level()
        {
            Level();
            new GameObject("Training").AddComponent<TrainingSystem>();
            var cases = new GameObject("Cases").AddComponent<TrainingCases>();
            var hint = Case("LVL-01_start", cases.transform);
            int closes = 0, after = 0;
            EM.StartListening(EventTypes.CloseTraining, () => closes++);
            hint.afterAction.AddListener(() => after++);
            Frames(1);
            // The listener count is taken before the hint opens, and must be the same after it
            // closes.
            int listeners = Listeners(EventTypes.MinimapButtonClick);

            TrainingSystem.StartTraining("LVL-01_start");
            Assert.True(hint.gameObject.activeSelf);
            // The hint's text is the localized text of its id, LVL-01_start.
            Assert.Equal("Click the worker, then the bridge.", hint.textObject.text);

            ClickOk(hint);
            Assert.False(hint.gameObject.activeSelf);
            Assert.Equal(1, closes);
            Assert.Equal(listeners, Listeners(EventTypes.MinimapButtonClick));
            // A second StartTraining for the same id in the same level leaves the hint hidden.
            TrainingSystem.StartTraining("LVL-01_start");
            Assert.False(hint.gameObject.activeSelf);

            // The closed hint goes with the scene without running its follow-ups again.
            LoadManager.Load("LVL-02");
            // Five frames after the scene change, afterAction has still run only once.
            Frames(5);
            Assert.Equal(1, after);
        }

        [Fact]
        public void A_hint_closed_early_by_a_click_is_not_closed_again_by_its_timer()
        {
            Level();
            new GameObject("Training").AddComponent<TrainingSystem>();
            var cases = new GameObject("Cases").AddComponent<TrainingCases>();
            var hint = Case("LVL-01_start", cases.transform);
            // The hint may close after 2 seconds, after one click, or by its timer. Clicks are
            // blocked for the first 0.2 seconds.
            Set(hint, "delayToDisable", 2f);
            Set(hint, "clicksToClose", 1);
            Set(hint, "blockClickingTimer", true);
            Set(hint, "blockDuration", 0.2f);
            int after = 0;
            hint.afterAction.AddListener(() => after++);
            Frames(1);

            TrainingSystem.StartTraining("LVL-01_start");
            // Twenty frames pass before the press, and the mouse button is released in the next
            // frame.
            Frames(20);
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Assert.False(hint.gameObject.activeSelf);
            // The 120 frames after the click give the disable timer its chance to fire;
            // afterAction must still have run only once.
            Frames(120);
            Assert.Equal(1, after);
        }

        [Fact]
        public void A_hint_callback_for_a_case_gone_after_its_close_runs_at_once()
        {
            Level();
            new GameObject("Training").AddComponent<TrainingSystem>();
            var hint = Case("LVL-01_start", new GameObject("Cases").AddComponent<TrainingCases>().transform);
            Frames(1);
            TrainingSystem.StartTraining("LVL-01_start");
            // The case is closed once here, so it no longer runs for this level.
            ClickOk(hint);

            bool called = false;
            // For a case already closed, the callback runs during StartTraining itself.
            TrainingSystem.StartTraining("LVL-01_start", () => called = true);
            Assert.True(called);
        }

        [Fact]
        public void A_training_event_gone_with_its_scene_stops_listening()
        {
            Level();
            // The baseline count is taken before the TrainingEvent is added; after its scene goes,
            // the count must match it again.
            int listeners = Listeners(EventTypes.AfterSlideTraining);
            new GameObject("TrainingEvent").AddComponent<TrainingEvent>();
            Frames(1);
            LoadManager.Load("LVL-02");
            Frames(5);
            Assert.Equal(listeners, Listeners(EventTypes.AfterSlideTraining));
        }

        /// <summary>
        /// Builds the map tutorial chain under an inactive parent: case_map_5 carries the minimap
        /// invoker and case_map_3 the comics invoker. The map button's interactable state is
        /// switched by the chain. The parent is activated only after all of these exist, and
        /// Buffers follows.
        /// </summary>
        TraininngOnMap MapChain(out TrainingCase minimapHint, out Button mapButton)
        {
            new GameObject("Training").AddComponent<TrainingSystem>();
            new GameObject("Dialogues").AddComponent<DialogueManager>();
            var go = new GameObject("MapTraining");
            go.SetActive(false);
            go.AddComponent<TrainingCases>();
            minimapHint = Case("case_map_5", go.transform);
            minimapHint.gameObject.AddComponent<MinimapTrainingInvoker>();
            Case("case_map_3", go.transform).gameObject.AddComponent<ComicsTrainingInvoker>();
            var chain = go.AddComponent<TraininngOnMap>();
            mapButton = Add<Button>("MapButton");
            chain.buttonsForSwitchInteractable = new[] { mapButton };
            go.SetActive(true);
            Buffers();
            Frames(2);
            return chain;
        }

        [Fact]
        public void Job51_the_map_tutorial_chain_runs_after_the_map_loads_and_frees_the_map_buttons()
        {
            Level("Map");
            // FirstPaintCollected is reset because the comics step of the chain reads it.
            ComicsManager.FirstPaintCollected = false;
            MapChain(out var minimapHint, out var mapButton);

            // The chain starts only when OnMapSceneLoaded is fired; thirty frames later the
            // minimap hint is shown.
            EM.Trigger(EventTypes.OnMapSceneLoaded);
            Frames(30);
            Assert.True(minimapHint.gameObject.activeSelf);
            // While the hint shows, the map button is not interactable, and the profile already
            // marks the map training complete.
            Assert.False(mapButton.interactable);
            Assert.True(ProfileManager.GetProfileData<MinimapProfileSettings>().isTrainingOnMapComplite);

            // Closing the minimap hint with OK makes the map button interactable again.
            ClickOk(minimapHint);
            Assert.True(mapButton.interactable);
        }

        [Fact]
        public void Map_tutorial_chain_with_hints_switched_off_still_frees_the_map_buttons()
        {
            Level("Map");
            // With hints off, no hint is shown, but the chain must still leave the map button
            // interactable.
            ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>().hints = false;
            MapChain(out var minimapHint, out var mapButton);

            EM.Trigger(EventTypes.OnMapSceneLoaded);
            Frames(30);
            Assert.False(minimapHint.gameObject.activeSelf);
            Assert.True(mapButton.interactable);
        }

        [Fact]
        public void Job51_the_guide_opens_on_its_first_picture_and_pages_through_the_others()
        {
            Level();
            var go = Ui("Guide", null, false);
            var dialog = go.AddComponent<GuideUIDialog>();
            // Three page toggles are made, but only two pictures are given, so the third toggle
            // (Page2) is expected to be hidden.
            var selector = Pages(go.transform, 3);
            Set(dialog, "pageSelector", selector);
            Set(dialog, "image", Add<Image>("Picture", go.transform));
            Set(dialog, "hintButton", Add<Button>("Hint", go.transform));
            var controller = go.AddComponent<GuideUIController>();
            Set(controller, "guideDialog", dialog);
            var pictures = new List<Sprite> { Resources.Load<Sprite>("Guide/1"), Resources.Load<Sprite>("Guide/2") };
            // The GuideManager's images list is the order of the guide's pages: Guide/1 first,
            // then Guide/2.
            Set(new GameObject("GuideManager").AddComponent<GuideManager>(), "images", pictures);
            Buffers();
            int shown = 0;
            EM.StartListening(EventTypes.GuideShown, () => shown++);
            Frames(2);

            // The guide opens by itself within two frames and reports GuideShown once.
            Assert.True(go.activeSelf);
            Assert.Equal(1, shown);
            Assert.Equal(pictures[0], go.transform.Find("Picture").GetComponent<Image>().sprite);
            Assert.False(selector.transform.Find("Page2").gameObject.activeSelf);
            // Turning on the second toggle shows the second picture.
            selector.transform.Find("Page1").GetComponent<Toggle>().isOn = true;
            Assert.Equal(pictures[1], go.transform.Find("Picture").GetComponent<Image>().sprite);
        }
    }
}
