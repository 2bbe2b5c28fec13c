using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ElveTro;
using ElveTro.Common;
using ElveTro.Common.Bindings;
using ElveTro.Common.Events;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Gameplay;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CoreGameTests : EngineTest, IDisposable
    {
        // The UI scene is filled from its prefab, as the Player does.
        readonly Action<string> fillScene = s => { if (s == "UI") GameObject.Instantiate(Resources.Load<GameObject>("Scenes/UI")).name = "UI"; };

        public CoreGameTests()
        {
            // Tests load these scenes by name; the tooltip and splash tests replace this list with
            // their own before starting the host.
            EngineHost.BuildScenes = new[] { "UI", "Map", "LVL-01", "LVL-02", "SplashScreen" };
            EngineHost.SceneLoading += fillScene;
        }

        void IDisposable.Dispose()
        {
            EngineHost.SceneLoading -= fillScene;
            EngineHost.BuildScenes = new string[0];
            // SceneLoading is a static event on EngineHost, so the delegate is removed here rather
            // than left attached for the tests that follow.
            Dispose();
        }

        /// <summary>
        /// Counts OnUpdate calls so a test can tell whether the update system reached this
        /// behaviour on a frame.
        /// </summary>
        class Counter : UpdateBehaviour
        {
            public int updates;
            public override void OnUpdate(float deltaTime) => updates++;
        }

        /// <summary>
        /// Polls up to 200 times, 25 ms apart (about 5 s), then asserts once more, so a condition
        /// that never turns true fails the test instead of hanging it.
        /// </summary>
        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(25);
            Assert.True(done());
        }

        /// <summary>
        /// The build list from the constructor begins with UI; the three frames give the loaded
        /// scene's objects time to wake and start before any lookup by name.
        /// </summary>
        static void StartUI()
        {
            EngineHost.Start();
            Frames(3);
        }

        /// <summary>
        /// Click passes null event data, which the stub Button never reads. Shown relies on
        /// GameObject.Find no longer returning a dialog once it is hidden or destroyed.
        /// </summary>
        static void Click(string name) => GameObject.Find(name).GetComponent<Button>().OnPointerClick(null);
        static void Type(string name, string text) => GameObject.Find(name).GetComponent<InputField>().text = text;
        static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
        static bool Shown(string name) => GameObject.Find(name) != null;
        /// <summary>
        /// For "Ann" this gives Saves_Path/PROFILES/Ann.profile, the path the profile tests poll,
        /// read and copy.
        /// </summary>
        static string ProfileFile(string name) => Path.Combine(ProfileManager.Saves_Path, "PROFILES", name + ".profile");

        static void CreateProfile(string name)
        {
            _ = ProfileManager.HasProfile; // the menu asks first, which loads the profile manager
            ProfileManager.CreateNewProfile(name);
            // The file must exist and end with a closing brace, so a half-written JSON file does
            // not count as saved; TrimEnd lets a trailing newline through.
            WaitFor(() => File.Exists(ProfileFile(name)) && File.ReadAllText(ProfileFile(name)).TrimEnd().EndsWith("}"));
        }

        // Job 4
        [Fact]
        public void Inspector_event_helpers_meet_through_the_event_hub_by_EventTypes_name()
        {
            var go = new GameObject("helpers");
            // The object stays inactive while the private fields are set, so both components wake
            // with eventName and actions already in place.
            go.SetActive(false);
            var calls = new List<int>();
            var first = new UnityEvent();
            first.AddListener(() => calls.Add(1));
            var second = new UnityEvent();
            second.AddListener(() => calls.Add(2));
            var listener = go.AddComponent<EventTypesObjectListener>();
            Set(listener, "eventName", "ButtonClick");
            Set(listener, "actions", new[] { first, second });
            var trigger = go.AddComponent<EventTypesObjectTrigger>();
            Set(trigger, "eventName", "ButtonClick");
            go.SetActive(true);

            // Three triggers, yet the assertion expects the listener's actions to run just once,
            // in array order: 1 then 2.
            trigger.Trigger();
            trigger.Trigger();
            trigger.Trigger();

            Assert.Equal(new[] { 1, 2 }, calls);
        }

        // Job 5
        [Fact]
        public void Level_timers_wait_while_paused_global_timers_and_frame_updates_run_on()
        {
            var go = new GameObject("systems");
            go.AddComponent<TimeManager>();
            go.AddComponent<UpdateSystem>();
            go.AddComponent<UnityDispatcher>();
            var counter = go.AddComponent<Counter>();
            bool level = false, global = false, dispatched = false;
            // Both timers fall due after one second; the pause below must hold back only the level
            // timer.
            TimeManager.PutTimeAction(1f, () => level = true);
            TimeManager.PutTimeGlobalAction(1f, () => global = true);
            // The action is registered from another thread, which is joined before any frame, so
            // it must run during the frames stepped below.
            var worker = new Thread(() => UnityDispatcher.Register(() => dispatched = true));
            worker.Start();
            worker.Join();

            EM.Trigger(TimeEvents.Pause, true);
            Frames(60);
            Assert.True(global);
            Assert.False(level);
            Assert.True(dispatched);
            // More than 50 of the 60 paused frames must still reach Counter, so pausing does not
            // stop UpdateSystem.
            Assert.True(counter.updates > 50);

            EM.Trigger(TimeEvents.Pause, false);
            Frames(60);
            // Once unpaused, the held level timer must fire within the next 60 frames.
            Assert.True(level);
        }

        [Fact]
        public void Level_timers_are_dropped_when_the_scene_is_unloaded()
        {
            SceneManager.LoadScene("LVL-01");
            Frames(1);
            var go = new GameObject("systems");
            go.AddComponent<TimeManager>();
            // Only the TimeManager's object survives the load of Map; the level action must be
            // dropped along with LVL-01 even though its manager lives on, while the global one
            // still fires.
            UnityEngine.Object.DontDestroyOnLoad(go);
            bool level = false, global = false;
            TimeManager.PutTimeAction(0.5f, () => level = true);
            TimeManager.PutTimeGlobalAction(0.5f, () => global = true);

            SceneManager.LoadScene("Map");
            Frames(60);

            Assert.False(level);
            Assert.True(global);
        }

        [Fact]
        public void Frame_updates_skip_the_behaviours_of_inactive_objects()
        {
            new GameObject("systems").AddComponent<UpdateSystem>();
            var counter = new GameObject("counter").AddComponent<Counter>();
            Frames(3);
            // Updates counted before deactivation are kept; the three frames after must add none.
            counter.gameObject.SetActive(false);
            int updates = counter.updates;
            Frames(3);
            Assert.Equal(updates, counter.updates);
        }

        /// <summary>
        /// Appends each start pass's number to passes, so "123" means OnStart, OnStart2 and
        /// OnStart3 each ran once, in that order. OnStart also activates the enables object.
        /// </summary>
        class Starter : ObjectBehaviour
        {
            public GameObject enables;
            public string passes = "";
            public override void OnStart() { passes += 1; enables?.SetActive(true); }
            public override void OnStart2() => passes += 2;
            public override void OnStart3() => passes += 3;
        }

        [Fact]
        public void A_behaviour_enabled_by_a_start_pass_is_started_and_the_passes_go_on()
        {
            new GameObject("systems").AddComponent<ObjectBehaviourSystem>();
            var hidden = new GameObject("hidden");
            hidden.SetActive(false);
            var enabled = hidden.AddComponent<Starter>();
            var first = new GameObject("first").AddComponent<Starter>();
            first.enables = hidden;
            var second = new GameObject("second").AddComponent<Starter>();
            Frames(1);
            // hidden is activated during first's OnStart, yet its Starter must still get all three
            // passes, none repeated, within the same frame.
            Assert.Equal(new[] { "123", "123", "123" }, new[] { first.passes, second.passes, enabled.passes });
        }

        // Job 6
        [Fact]
        public void Bindings_installs_every_binding_so_an_open_dialog_pauses_the_level_timers()
        {
            var go = new GameObject("managers");
            go.AddComponent<TimeManager>();
            go.AddComponent<UIManager>();
            go.AddComponent<Bindings>();

            // Reflection over the assembly that declares Binding: every concrete subclass must be
            // on the managers object once Bindings has been added.
            foreach (var type in typeof(Binding).Assembly.GetTypes())
                if (type.IsSubclassOf(typeof(Binding)) && !type.IsAbstract)
                    Assert.Contains(go.GetComponents<Binding>(), b => b.GetType() == type);
            // One registered active UI must pause the level timers and unregistering it must
            // resume them, with no frame in between.
            UIManager.RegisterActiveUI(true);
            Assert.True(TimeManager.IsPaused);
            UIManager.RegisterActiveUI(false);
            Assert.False(TimeManager.IsPaused);
        }

        [Fact]
        public void Paused_animators_and_particles_stop_listening_when_destroyed()
        {
            var animated = new GameObject("animated", typeof(Animator));
            animated.AddComponent<PauseAnimatorOnGamePause>();
            var particles = new GameObject("particles", typeof(ParticleSystem));
            particles.AddComponent<PauseParticlesOnGamePause>();
            // The first frame lets both pause components start listening; the second lets Destroy
            // take effect, after which Pause and WinDialog must have no listeners left.
            Frames(1);
            UnityEngine.Object.Destroy(animated);
            UnityEngine.Object.Destroy(particles);
            Frames(1);
            Assert.Equal(0, Listeners(TimeEvents.Pause));
            Assert.Equal(0, Listeners(TimeEvents.WinDialog));
        }

        // Job 7
        [Fact]
        public void Profiles_are_saved_to_their_files_and_loaded_at_the_next_start()
        {
            int count = 0;
            // The ProfileCreated payload is read as an int; creating Ann as the first profile must
            // report 1.
            EM.StartListening(ProfileEventTypes.ProfileCreated, data => count = (int)data);
            CreateProfile("Ann");
            Assert.Equal(1, count);
            ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity = LevelComplexity.Hard;
            ProfileManager.Save();
            // levelComplexity is saved as a number, and Hard must appear in the JSON as 2.
            WaitFor(() => File.ReadAllText(ProfileFile("Ann")).Contains("\"levelComplexity\": 2"));
            Assert.True(File.Exists(Path.Combine(ProfileManager.Saves_Path, "GameSettings.profile")));
            Assert.Equal("Ann", PlayerPrefs.GetString("SELECTED_PROFILE"));

            // With the manager's object destroyed at once, the reads below can only pass if the
            // manager starts again from the saved files and the SELECTED_PROFILE preference.
            UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<ProfileManager>().gameObject);

            Assert.Equal("Ann", ProfileManager.SelectedProfileName);
            Assert.Equal(LevelComplexity.Hard, ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity);
        }

        // Job 7: saves of another main-profile version are cleared; the next start has no profile and lists none.
        [Fact]
        public void A_main_profile_of_another_version_starts_over_without_profiles()
        {
            CreateProfile("Ann");
            var main = Path.Combine(ProfileManager.Saves_Path, "GameSettings.profile");
            WaitFor(() => File.ReadAllText(main).Contains("\"version\": 3"));
            // The manager writes "version": 3; turning it into 2 leaves a main profile of another
            // version for the restart below.
            File.WriteAllText(main, File.ReadAllText(main).Replace("\"version\": 3", "\"version\": 2"));

            UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<ProfileManager>().gameObject);

            Assert.False(ProfileManager.HasProfile);
            Assert.Equal("NONE", PlayerPrefs.GetString("SELECTED_PROFILE", "NONE"));
            Assert.Empty(ProfileManager.GetProfileNames());
        }

        // Job 7: the backup a save keeps next to a profile is not a profile of its own.
        [Fact]
        public void A_backup_next_to_a_profile_is_not_listed_as_another_profile()
        {
            CreateProfile("Ann");
            File.Copy(ProfileFile("Ann"), ProfileFile("Ann") + "_backup");
            // GetProfiles must yield only Ann, although the folder also holds Ann.profile_backup.
            Assert.Equal(new[] { "Ann" }, Array.ConvertAll(ProfileManager.GetProfiles(), p => p.ProfileName));
        }

        // Job 8
        [Fact]
        public void First_start_asks_for_a_profile_then_the_game_mode_and_the_menu_shows_it()
        {
            StartUI();
            int training = 0;
            EM.StartListening(EventTypes.ShowComplexityTraining, () => training++);
            var dialog = UIManager.GetController<NewProfileDialog>();
            Assert.True(dialog.gameObject.activeSelf);
            // With no profile yet, the dialog is open and cannot be closed, so a name must be
            // entered.
            Assert.False(dialog.CanClose);

            Type("NameInputField", "Bob");
            Click("OkButton");
            // Thirty frames let the dialog finish closing before Shown checks it.
            Frames(30);
            Assert.False(Shown("NewProfileDialog"));
            Click("HardButton");
            Click("GameModeOkButton");
            Frames(30);

            Assert.False(Shown("GameModeDialog"));
            Assert.Equal(1, training);
            Assert.Equal("Bob", TextOf("ProfileName"));
            Assert.Equal(LevelComplexity.Hard, ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity);
            // After the Hard choice, the menu's game-mode image must carry the sprite named
            // "hard".
            Assert.Equal("hard", GameObject.Find("GameModeImage").GetComponent<Image>().sprite.name);
            WaitFor(() => File.Exists(ProfileFile("Bob")));

            // ApplicationExit must stop the host.
            UnityEngine.Object.FindObjectOfType<MainMenu>().ApplicationExit();
            Assert.False(EngineHost.IsRunning);
        }

        [Fact]
        public void A_taken_name_shows_the_error_a_name_of_forbidden_signs_cannot_be_confirmed_and_a_second_profile_skips_the_tutorial()
        {
            StartUI();
            // A space, # and ; make up the forbidden input; the button state is read straight
            // after typing, with no frame in between.
            Type("NameInputField", " #;");
            Assert.False(GameObject.Find("OkButton").GetComponent<Button>().interactable);

            // Bob is created behind the open dialog, so the typed Bob is taken: OK must show the
            // error box with the localized header and text and keep the new-profile dialog up.
            CreateProfile("Bob");
            Type("NameInputField", "Bob");
            Click("OkButton");
            Frames(5);

            Assert.Equal(string.Format(Localization.Get("PROFILE_ALREADY_EXISTS"), "Bob"), TextOf("MessageContent"));
            Assert.Equal(Localization.Get("ERROR"), TextOf("MessageHeader"));
            Assert.True(Shown("NewProfileDialog"));
            Assert.False(Shown("GameModeDialog"));

            // Only the first profile starts the game-mode tutorial.
            int training = 0;
            EM.StartListening(EventTypes.ShowComplexityTraining, () => training++);
            // Cid is a second, free name: the game-mode dialog must open at once, before any
            // frame, and the training event must not fire.
            Type("NameInputField", "Cid");
            Click("OkButton");
            Assert.True(Shown("GameModeDialog"));
            Assert.Equal(0, training);
        }

        // Job 13
        [Fact]
        public void Message_boxes_count_as_open_dialogs_and_answer_once()
        {
            CreateProfile("Ann");
            StartUI();
            // A profile exists, so the start opens no dialog and the count begins at 0.
            Assert.Equal(0, UIManager.CountActiveDialogs);
            int yes = 0, no = 0;

            MessageBox.ShowYesNo("Sure?", () => yes++, () => no++);
            Frames(2);
            Assert.Equal(1, UIManager.CountActiveDialogs);
            Assert.Equal("Sure?", TextOf("QuestionContent"));
            Assert.Equal(Localization.Get("Information"), TextOf("QuestionHeader"));
            Click("YesButton");
            Frames(30);

            // Yes must run only the yes action, once, and the closed box must no longer be
            // counted.
            Assert.Equal((1, 0), (yes, no));
            Assert.False(Shown("MessageYesNoDialog"));
            Assert.Equal(0, UIManager.CountActiveDialogs);
        }

        [Fact]
        public void A_second_close_during_the_fade_out_counts_the_dialog_closed_once()
        {
            CreateProfile("Ann");
            StartUI();
            MessageBox.ShowYesNo("Sure?", () => { }, () => { });
            // Two dialogs are open before the double click; the menu must be counted closed once,
            // leaving the message box's count of 1.
            UIManager.GetController<MenuDialog>().Show();
            Frames(2);
            Assert.Equal(2, UIManager.CountActiveDialogs);

            Click("MenuCloseButton");
            // The second click comes before any frame, while the first close is still under way.
            Click("MenuCloseButton");
            Frames(30);

            Assert.False(Shown("MenuDialog"));
            Assert.Equal(1, UIManager.CountActiveDialogs);
        }

        [Fact]
        public void Popup_restrictions_follow_the_scene_for_a_UI_manager_that_lives_on()
        {
            SceneManager.LoadScene("Map");
            Frames(1);
            Ui("MapEdge").AddComponent<UIOrbitRestriction>();
            UiManager();
            // The UIManager outlives the scene load; Map's restriction must go with its scene, and
            // the one added during the LVL-01 load must be the only one left.
            UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("UIManager"));
            Assert.Single(UIManager.OrbitRestrictions);
            UIOrbitRestriction edge = null;
            // The hook adds LevelEdge while LVL-01 loads and is removed right after that load.
            Action<string> level = s => edge = Ui("LevelEdge").AddComponent<UIOrbitRestriction>();
            EngineHost.SceneLoading += level;

            SceneManager.LoadScene("LVL-01");
            Frames(1);
            EngineHost.SceneLoading -= level;

            Assert.Same(edge, Assert.Single(UIManager.OrbitRestrictions));
        }

        // A tooltip as the scene holds it: active at load, its fields set before it wakes.
        static T Tip<T>(params object[] fields) where T : Component
        {
            var go = Ui(typeof(T).Name, null, false);
            go.AddComponent<CanvasGroup>();
            var tip = go.AddComponent<T>();
            // Fields come as name and value pairs: for ("icon", image, "count", text) the loop
            // sets icon, then count, while the object is still inactive.
            for (int i = 0; i < fields.Length; i += 2) Set(tip, (string)fields[i], fields[i + 1]);
            go.SetActive(true);
            return tip;
        }

        static Text Label(string name = "Text") => Ui(name).AddComponent<Text>();
        /// <summary>
        /// A UITextSizeFilter on an object of its own that also holds a Text.
        /// </summary>
        static UITextSizeFilter Filter() => Label().gameObject.AddComponent<UITextSizeFilter>();
        /// <summary>
        /// A resource item view whose count Text is moved under it, so Count finds it with
        /// GetComponentInChildren.
        /// </summary>
        static ElveTro.Gameplay.ResourceSystem.UI.UIResourceItemView Item()
        {
            var count = Label("Count");
            var item = Tip<ElveTro.Gameplay.ResourceSystem.UI.UIResourceItemView>("icon", Ui("Icon").AddComponent<Image>(), "count", count);
            count.transform.SetParent(item.transform, false);
            return item;
        }
        /// <summary>
        /// An item's count text, or null when the item is hidden; the asserts compare tuples of
        /// these such as ("3", null, "2", true).
        /// </summary>
        static string Count(Component item) => item.gameObject.activeSelf ? item.GetComponentInChildren<Text>().text : null;

        [Fact]
        public void Tooltips_show_text_or_resources_the_missing_ones_blink_once_and_an_open_dialog_hides_them()
        {
            // With an empty build list the host starts with no scene; the canvas, camera and
            // managers are built by hand.
            EngineHost.BuildScenes = new string[0];
            EngineHost.Start();
            UCLocalizationSystem.LocalizeObserver.SetLanguage("English");
            var canvas = Ui("MAIN_CANVAS");
            canvas.AddComponent<Canvas>();
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Resources").AddComponent<ElveTro.Gameplay.ResourceSystem.ResourceSystem>();
            UiManager();
            // The player starts with 5 wood.
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 5 } });
            Tip<TooltipText>("textSizeFilter", Filter(), "toolTip", Label(), "margin", new Vector2(10, 10));
            var arrow = Ui("Arrow");
            var needs = new[] { Item(), Item() };
            var gives = new[] { Item() };
            Tip<TooltipInfo>("toolTip", Label(), "textSizeFilter", Filter(), "arrowObj", arrow, "needs_items", needs, "gives_items", gives);
            var blinks = new List<object>();
            EM.StartListening(ElveTro.Gameplay.ResourceSystem.ResourceEventTypes.MissingResources, blinks.Add);

            TooltipText.ShowByScreen(new TooltipText.Data { tooltip = "Mill", transformData = new TooltipTransformData { centerPosition = new Vector3(100, 100) } });
            Assert.True(TooltipText.IsTooltipActive());
            Assert.Equal("Mill", TooltipText.GetTooltipText());
            var take = new ObjectResources { { "wood", 3 } };
            var data = new TooltipInfo.Data { callObject = arrow, takeResources = take, givesResources = new ObjectResources { { "gold", 2 } }, tooltip = "Mill" };
            TooltipInfo.ShowByScreen(data);
            // Taking 3 wood and giving 2 gold: the first need slot shows 3, the unused second is
            // hidden, the give slot shows 2 and the arrow is shown.
            Assert.Equal(("3", null, "2", true), (Count(needs[0]), Count(needs[1]), Count(gives[0]), arrow.activeSelf));

            // The cost becomes 8 wood and 1 gold against 5 wood held, so 3 wood and 1 gold are
            // missing; they appear under NEED_MORE with no gives and no arrow.
            take["wood"] = 8;
            take.Add("gold", 1);
            TooltipInfo.ShowMissingByWorld(data);
            Frames(1);
            Assert.Equal(Localization.Get("NEED_MORE"), TooltipInfo.GetTooltipText());
            Assert.Equal(("3", "1", null, false), (Count(needs[0]), Count(needs[1]), Count(gives[0]), arrow.activeSelf));
            // Adding 3 wood leaves only gold missing; by now exactly one MissingResources event
            // must have come, carrying 3 wood and 1 gold.
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 3 } });
            Assert.Single(blinks);
            Assert.Equal(new ObjectResources { { "wood", 3 }, { "gold", 1 } }, blinks[0]);
            // The last gold covers every need, so the tooltip must go back to Mill and its 2 gold
            // of gives.
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "gold", 1 } });
            Assert.Equal("Mill", TooltipInfo.GetTooltipText());
            Assert.Equal("2", Count(gives[0]));
            // With 8 wood held, a cost of 1 wood is already met, so the tooltip must show Well
            // itself with its need of 1.
            TooltipInfo.ShowMissingByWorld(new TooltipInfo.Data { callObject = arrow, takeResources = new ObjectResources { { "wood", 1 } }, tooltip = "Well" });
            Assert.Equal(("Well", "1"), (TooltipInfo.GetTooltipText(), Count(needs[0])));

            // An open dialog must hide both tooltips.
            UIManager.RegisterActiveUI(true);
            Assert.False(TooltipText.IsTooltipActive() || TooltipInfo.IsTooltipActive());
        }

        [Fact]
        public void A_missing_resources_tooltip_with_nothing_missing_shows_the_object_it_was_opened_for()
        {
            EngineHost.BuildScenes = new string[0];
            EngineHost.Start();
            UCLocalizationSystem.LocalizeObserver.SetLanguage("English");
            Ui("MAIN_CANVAS").AddComponent<Canvas>().GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Resources").AddComponent<ElveTro.Gameplay.ResourceSystem.ResourceSystem>();
            new GameObject("Cursor").AddComponent<CursorManager>();
            UiManager();
            Frames(1);
            ElveTro.Gameplay.ResourceSystem.ResourceSystem.PutResources(new ObjectResources { { "wood", 5 } });
            var needs = new[] { Item() };
            Tip<TooltipInfoRadialWithoutText>("toolTip", Label(), "textSizeFilter", Filter(), "arrowObj", Ui("Arrow"), "needs_items", needs, "gives_items", new[] { Item() });
            var well = new GameObject("Well");
            // Mill's tooltip opens first; Well's cost of 2 wood against 5 held leaves nothing
            // missing, so the tooltip must switch to Well with a need of 2.
            TooltipInfoRadialWithoutText.ShowByWorld(new TooltipInfoRadialWithoutText.Data { callObject = new GameObject("Mill"), takeResources = new ObjectResources { { "wood", 3 } }, tooltip = "Mill" });

            TooltipInfoRadialWithoutText.ShowMissingByWorld(new TooltipInfoRadialWithoutText.Data { callObject = well, takeResources = new ObjectResources { { "wood", 2 } }, tooltip = "Well" });

            Assert.Equal(("Well", "2"), (TooltipInfoRadialWithoutText.GetTooltipText(), Count(needs[0])));
            // Deactivate with Well's object must close the tooltip that was opened for it.
            TooltipInfoRadialWithoutText.Deactivate(well);
            Assert.False(TooltipInfoRadialWithoutText.IsTooltipActive());
        }

        [Fact]
        public void Radial_menu_sorts_and_answers_its_buttons_counters_and_bars_ease_to_their_values_and_page_tabs_switch()
        {
            Managers();
            var radial = Set(new GameObject("Radial").AddComponent<ElveTro.Common.UI.Controls.RadialMenuControl>(), "buttonPrefab",
                new GameObject("Button", typeof(SpriteRenderer)).AddComponent<ElveTro.Common.UI.Controls.RadialMenuButton>());
            var pressed = new List<string>();
            int closed = 0;
            radial.onClosed += () => closed++;
            // Each item records its icon and the value passed to onDown, so "upgradeFalse" means
            // upgrade was pressed and received false.
            ElveTro.Common.UI.Controls.RadialMenuItemData Item(string icon, bool on) =>
                new ElveTro.Common.UI.Controls.RadialMenuItemData { iconName = icon, checkInteractable = () => on, onDown = ok => pressed.Add(icon + ok) };
            radial.Init(new[] { Item("destroy", true), Item("upgrade", false) });
            radial.Show();
            var buttons = radial.GetComponentsInChildren<ElveTro.Common.UI.Controls.RadialMenuButton>();
            Assert.Equal(new[] { true, false }, Array.ConvertAll(buttons, b => b.transform.localPosition.x > 0)); // upgrade sorted first
            Frames(1);
            Input.SetMouseButton(0, true);
            // The first press must leave the menu open; the second, with the mouse button then
            // released, must close it and raise onClosed once.
            buttons[1].SendMessage("OnMouseDown");
            Frames(1);
            Assert.True(radial.gameObject.activeSelf);
            buttons[0].SendMessage("OnMouseDown");
            Input.SetMouseButton(0, false);
            Assert.Equal((false, 1), (radial.gameObject.activeSelf, closed));
            // Shown again, a press and release that hits no button closes it too: closed reaches 2
            // and pressed gains no entry.
            radial.Show();
            Frames(1);
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Assert.Equal((false, 2), (radial.gameObject.activeSelf, closed));
            Assert.Equal(new[] { "upgradeFalse", "destroyTrue" }, pressed);

            int done = 0;
            var score = Set(Ui("Score").AddComponent<Text>().gameObject.AddComponent<ElveTro.Common.UI.Controls.IntTextWriter>(), "speed", 5f);
            var time = Set(Ui("Time").AddComponent<Text>().gameObject.AddComponent<ElveTro.Common.UI.Controls.TimeTextWriter>(), "speed", 5f);
            var fill = Set(Ui("Fill").AddComponent<Image>().gameObject.AddComponent<ElveTro.Common.UI.Controls.IntProgressBarWriter>(), "speed", 5f);
            var rect = Ui("Rect");
            rect.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 10);
            var width = Set(rect.AddComponent<ElveTro.Common.UI.Controls.IntProgressBarRectWriter>(), "speed", 5f);
            var material = new Material(Shader.Find("UI/Default"));
            Set(Set(Set(Ui("Wave").AddComponent<ElveTro.Common.UI.Controls.WaveProgressBar>(), "mat", material), "Max", 10f), "value", 0.3f);
            Set(Ui("Blur").AddComponent<ElveTro.Common.UI.Controls.BluredProgressBar>(), "mat", material).Value = 1.5f;
            score.SetValue(100, () => done++);
            time.SetSeconds(125);
            fill.SetValue(2, 8);
            width.SetValue(3, 4);
            // The writers count towards their targets rather than jump, so right after SetValue
            // the score still reads 0.
            Assert.Equal("0", score.GetComponent<Text>().text);
            Frames(60);
            // After 60 frames: score 100 with its callback run once, 125 s written as 02:05, 2 of
            // 8 filling 0.25, and 3 of 4 of a 200 wide rect giving 150.
            Assert.Equal(("100", 1, "02:05", 0.25f, 150f), (score.GetComponent<Text>().text, done, time.GetComponent<Text>().text,
                fill.GetComponent<Image>().fillAmount, rect.GetComponent<RectTransform>().sizeDelta.x));
            // Both bars write to the shared material: the wave bar's 0.3 of Max 10 must come out
            // as _Value 3, the blurred bar's 1.5 as _Progress 1.
            Assert.Equal((3f, 1f), (material.GetFloat("_Value"), material.GetFloat("_Progress")));

            var tabs = new[] { Ui("Tab").AddComponent<Toggle>(), Ui("Tab").AddComponent<Toggle>(), Ui("Tab").AddComponent<Toggle>() };
            // The selector is activated only once its tabs and a fresh onPageChanged are in place.
            var selector = Set(Ui("Pages", null, false).AddComponent<PageSelectorControl>(), "items", tabs);
            var changed = new List<int>();
            selector.onPageChanged = new PageSelectorEvent();
            selector.onPageChanged.AddListener(changed.Add);
            selector.gameObject.SetActive(true);
            Frames(1);
            // The first click on the third tab selects page 2 and makes that tab non-interactable,
            // so the stub Toggle ignores the second click and only one change, to 2, is recorded.
            tabs[2].OnPointerClick(null);
            tabs[2].OnPointerClick(null);
            Assert.Equal((false, true, false), (tabs[0].isOn, tabs[2].isOn, tabs[2].interactable));
            // Two pages hide the third tab; reactivating the selector goes back to page 0,
            // recorded as the second change, with the first tab on and not interactable.
            selector.SetPageCount(2);
            selector.gameObject.SetActive(false);
            selector.gameObject.SetActive(true);
            Assert.Equal(new[] { 2, 0 }, changed);
            Assert.Equal((true, false, false, false), (tabs[0].isOn, tabs[0].interactable, tabs[2].isOn, tabs[2].gameObject.activeSelf));
        }

        // Survey build screens
        [Fact]
        public void A_clicked_screenshot_grows_into_its_inspector_pose_in_front()
        {
            Managers();
            var view = new GameObject("Maximized");
            view.transform.position = new Vector3(1, 2, -5);
            view.transform.localScale = new Vector3(3, 3, 1);
            view.SetActive(false);
            var thumbnail = new GameObject("Thumbnail", typeof(BoxCollider2D));
            thumbnail.SetActive(false);
            // The view is its own target, so after growing it must end at the position (1, 2, -5)
            // and scale (3, 3, 1) it was given.
            Set(thumbnail.AddComponent<ElveTro.Survey.ScreenShortController>(), "maximizeTransform", view.transform);
            thumbnail.SetActive(true);

            thumbnail.SendMessage("OnMouseDown");
            // 150 frames give the animation time to finish before the pose is compared.
            Frames(150);

            Assert.Equal((new Vector3(1, 2, -5), new Vector3(3, 3, 1)), (view.transform.position, view.transform.localScale));
        }

        // Job 14
        [Fact]
        public void Main_menu_plays_the_next_level()
        {
            CreateProfile("Ann");
            StartUI();
            Assert.Equal("Ann", TextOf("ProfileName"));

            Click("PlayButton");
            // After 120 frames the first level must be loaded, the main menu gone and nothing left
            // listening for LastProfileDeleted.
            Frames(120);

            Assert.Equal("LVL-01", LoadManager.CurrentLevel);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MainMenu>());
            Assert.Equal(0, Listeners(EventTypes.LastProfileDeleted));
        }

        [Fact]
        public void Focus_loss_opens_the_in_game_menu_whose_exit_goes_back_to_the_main_menu()
        {
            CreateProfile("Ann");
            StartUI();
            var menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
            new GameObject("focus").AddComponent<UIFocusApplicationChanged>();

            // Losing focus must open MenuDialog; Exit then asks a question whose Yes reloads the
            // UI scene with a new MainMenu.
            EngineHost.SetFocus(false);
            Frames(2);
            Assert.True(Shown("MenuDialog"));
            Click("ExitButton");
            Frames(2);
            Click("YesButton");
            Frames(120);

            Assert.Equal("UI", LoadManager.CurrentLevel);
            // Assert.False on the old menu goes through Unity's Object bool conversion, so it
            // passes only if that menu has been destroyed.
            Assert.False(menu);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
        }

        [Fact]
        public void Esc_opens_and_closes_the_in_game_menu_whose_help_restart_and_map_buttons_work()
        {
            CreateProfile("Ann");
            // The hook adds an inactive DirectoryDialog under MAIN_CANVAS on each load of UI,
            // including the reload after Restart, until it is removed at the end.
            Action<string> help = s => { if (s == "UI") Ui("DirectoryDialog", GameObject.Find("MAIN_CANVAS").transform, false).AddComponent<DirectoryDialog>(); };
            EngineHost.SceneLoading += help;
            StartUI();
            new GameObject("focus").AddComponent<UIFocusApplicationChanged>();
            // Holds Escape for one frame, releases it, then waits 30 frames for dialogs to finish
            // opening or closing.
            void Esc() { Input.SetKey(KeyCode.Escape, true); Frames(1); Input.SetKey(KeyCode.Escape, false); Frames(30); }

            Esc();
            Assert.True(Shown("MenuDialog"));
            Esc();
            // The second Esc must close the menu and leave no dialog counted.
            Assert.Equal((false, 0), (Shown("MenuDialog"), UIManager.CountActiveDialogs));
            Esc();
            Click("HelpButton");
            Frames(30);
            Assert.Equal((false, true), (Shown("MenuDialog"), Shown("DirectoryDialog")));
            Esc();  // a dialog closes on Esc
            Assert.Equal((false, 0), (Shown("DirectoryDialog"), UIManager.CountActiveDialogs));

            var menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
            // This Esc reopens the menu; Restart's Yes must reload the scene and replace the
            // MainMenu.
            Esc();
            Click("RestartButton");
            Frames(2);
            Assert.Equal(Localization.Get("RESTART_QUESTION"), TextOf("QuestionContent"));
            Click("YesButton");
            Frames(120);
            Assert.False(menu);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());

            // The menu is opened through its controller here instead of by Esc.
            UIManager.GetController<MenuDialog>().Show();
            Click("MapButton");
            Frames(2);
            Click("YesButton");
            Frames(120);
            EngineHost.SceneLoading -= help;
            Assert.Equal("Map", LoadManager.CurrentLevel);
        }

        // Job 15
        [Fact]
        public void Splash_leads_to_the_UI_scene_and_loads_show_the_load_window_until_the_scene_is_in()
        {
            EngineHost.BuildScenes = new[] { "SplashScreen", "UI", "Map" };
            CreateProfile("Ann");
            EngineHost.Start();
            // The splash images in StreamingAssets/logo, shown in order for their times, then the UI scene.
            var logo = Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath = Path.Combine(SaveDir, "StreamingAssets"), "logo")).FullName;
            // Two splashes of one second each; the 1x1 and 2x1 images let the asserts tell them
            // apart by texture width.
            File.WriteAllText(Path.Combine(logo, "splashes.txt"), "[{\"pic\":\"a.png\",\"time\":1},{\"pic\":\"b.png\",\"time\":1}]");
            File.WriteAllBytes(Path.Combine(logo, "a.png"), new Texture2D(1, 1).EncodeToPNG());
            File.WriteAllBytes(Path.Combine(logo, "b.png"), new Texture2D(2, 1).EncodeToPNG());
            var go = new GameObject("splash");
            go.SetActive(false);
            var image = new GameObject("custom").AddComponent<SpriteRenderer>();
            Set(Set(go.AddComponent<SplashScreenVariants>(), "objectCustom", image), "control", go.AddComponent<SplashScreenControl>());
            go.SetActive(true);
            // Ten frames of 0.1 s make one second: the first ten show a.png, the next ten b.png
            // while SplashScreen is still active, and the ten after that must reach UI.
            Frames(10, 0.1f);
            Assert.Equal(1, image.sprite.texture.width);
            Frames(10, 0.1f);
            Assert.Equal(2, image.sprite.texture.width);
            Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
            Frames(10, 0.1f);
            Assert.Equal("UI", SceneManager.GetActiveScene().name);
            string loaded = null;
            EM.StartListening(EventTypes.SceneLoaded, data => loaded = (string)data);

            // Three frames in, the load window must be showing while UI is still current; after
            // 120 more, Map must be current and SceneLoaded must have carried its name.
            LoadManager.Load("MapFromMenu");
            Frames(3);
            Assert.True(LoadWindow.IsDisplayed);
            Assert.Equal("UI", LoadManager.CurrentLevel);
            Frames(120);

            Assert.Equal("Map", LoadManager.CurrentLevel);
            Assert.Equal("Map", loaded);
        }

        [Fact]
        public void A_splash_folder_without_its_list_still_leads_to_the_UI_scene()
        {
            EngineHost.BuildScenes = new[] { "SplashScreen", "UI" };
            EngineHost.Start();
            // The logo folder exists but holds no splashes.txt; one second of frames must still
            // reach UI.
            Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath = Path.Combine(SaveDir, "StreamingAssets"), "logo"));
            var go = new GameObject("splash");
            go.SetActive(false);
            Set(Set(go.AddComponent<SplashScreenVariants>(), "objectCustom", new GameObject("custom").AddComponent<SpriteRenderer>()), "control", go.AddComponent<SplashScreenControl>());
            go.SetActive(true);
            Frames(10, 0.1f);

            Assert.Equal("UI", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void A_second_load_whose_scene_is_ready_at_once_still_fills_the_bar_and_lets_the_scene_in()
        {
            var go = Ui("LoadWindow", null, false);
            var bar = Ui("Bar").AddComponent<Image>();
            // Set returns its target, so the four field settings chain; three AudioSource objects
            // fill loadingSoundClips and opacityLayers starts empty.
            var window = Set(Set(Set(Set(go.AddComponent<LoadWindow>(), "loadingSoundClips", Array.ConvertAll(new int[3], i => new GameObject("Sound").AddComponent<AudioSource>())),
                "window", Ui("Window")), "progressBar", bar), "opacityLayers", new List<Image>());
            go.SetActive(true);
            int finished = 0;

            // As LoadManager.Load does, twice, with a scene already loaded to 0.9 at the start.
            for (int load = 1; load <= 2; load++)
            {
                window.InitProgress();
                window.onProgressFinished = () => finished++;
                window.SetProgress(0.9f);
                Frames(60);
                // Each load must raise onProgressFinished once more (1, then 2) and fill the bar
                // past 0.9; the second load runs after Hide, from a fresh InitProgress.
                Assert.Equal((load, true), (finished, bar.fillAmount > 0.9f));
                window.Hide();
            }
        }

        [Fact]
        public void Next_level_is_the_first_unfinished_one_else_the_last_and_none_after_the_last()
        {
            CreateProfile("Ann");
            EngineHost.Start();
            // With no results yet, the next level is the first one, LVL-01.
            Assert.Equal("LVL-01", LoadManager.NextOrLastLavel.key);

            SceneManager.LoadScene("LVL-01");
            Frames(1);
            // Three stars on LVL-01 make LVL-02 both the next-or-last level and the actual next
            // one, and the level is not a puzzle.
            ProfileManager.GetProfileData<LevelProfileData>().PutLevelResult(new LevelResult { levelKey = "LVL-01", stars = 3 });
            Assert.Equal("LVL-02", LoadManager.NextOrLastLavel.key);
            Assert.Equal("LVL-02", LoadManager.ActualNextLevel().key);
            Assert.False(LoadManager.IsPuzzle);

            LoadManager.Load("LVL-02");
            Frames(5);
            // Once LVL-02 has a result it is the last level: NextOrLastLavel stays on it and
            // ActualNextLevel must give null.
            ProfileManager.GetProfileData<LevelProfileData>().PutLevelResult(new LevelResult { levelKey = "LVL-02", stars = 1 });
            Assert.Equal("LVL-02", LoadManager.NextOrLastLavel.key);
            Assert.Null(LoadManager.ActualNextLevel());
        }
    }
}
