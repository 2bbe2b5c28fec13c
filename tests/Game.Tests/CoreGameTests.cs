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
            EngineHost.BuildScenes = new[] { "UI", "Map", "LVL-01", "LVL-02", "SplashScreen" };
            EngineHost.SceneLoading += fillScene;
        }

        void IDisposable.Dispose()
        {
            EngineHost.SceneLoading -= fillScene;
            EngineHost.BuildScenes = new string[0];
            Dispose();
        }

        class Counter : UpdateBehaviour
        {
            public int updates;
            public override void OnUpdate(float deltaTime) => updates++;
        }

        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(25);
            Assert.True(done());
        }

        static void StartUI()
        {
            EngineHost.Start();
            Frames(3);
        }

        static void Click(string name) => GameObject.Find(name).GetComponent<Button>().OnPointerClick(null);
        static void Type(string name, string text) => GameObject.Find(name).GetComponent<InputField>().text = text;
        static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
        static bool Shown(string name) => GameObject.Find(name) != null;
        static string ProfileFile(string name) => Path.Combine(ProfileManager.Saves_Path, "PROFILES", name + ".profile");

        static void CreateProfile(string name)
        {
            _ = ProfileManager.HasProfile; // the menu asks first, which loads the profile manager
            ProfileManager.CreateNewProfile(name);
            WaitFor(() => File.Exists(ProfileFile(name)) && File.ReadAllText(ProfileFile(name)).TrimEnd().EndsWith("}"));
        }

        // Job 4
        [Fact]
        public void Inspector_event_helpers_meet_through_the_event_hub_by_EventTypes_name()
        {
            var go = new GameObject("helpers");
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
            TimeManager.PutTimeAction(1f, () => level = true);
            TimeManager.PutTimeGlobalAction(1f, () => global = true);
            var worker = new Thread(() => UnityDispatcher.Register(() => dispatched = true));
            worker.Start();
            worker.Join();

            EM.Trigger(TimeEvents.Pause, true);
            Frames(60);
            Assert.True(global);
            Assert.False(level);
            Assert.True(dispatched);
            Assert.True(counter.updates > 50);

            EM.Trigger(TimeEvents.Pause, false);
            Frames(60);
            Assert.True(level);
        }

        [Fact]
        public void Level_timers_are_dropped_when_the_scene_is_unloaded()
        {
            SceneManager.LoadScene("LVL-01");
            Frames(1);
            var go = new GameObject("systems");
            go.AddComponent<TimeManager>();
            UnityEngine.Object.DontDestroyOnLoad(go);
            bool level = false, global = false;
            TimeManager.PutTimeAction(0.5f, () => level = true);
            TimeManager.PutTimeGlobalAction(0.5f, () => global = true);

            SceneManager.LoadScene("Map");
            Frames(60);

            Assert.False(level);
            Assert.True(global);
        }

        // Job 6
        [Fact]
        public void Bindings_installs_every_binding_so_an_open_dialog_pauses_the_level_timers()
        {
            var go = new GameObject("managers");
            go.AddComponent<TimeManager>();
            go.AddComponent<UIManager>();
            go.AddComponent<Bindings>();

            foreach (var type in typeof(Binding).Assembly.GetTypes())
                if (type.IsSubclassOf(typeof(Binding)) && !type.IsAbstract)
                    Assert.Contains(go.GetComponents<Binding>(), b => b.GetType() == type);
            UIManager.RegisterActiveUI(true);
            Assert.True(TimeManager.IsPaused);
            UIManager.RegisterActiveUI(false);
            Assert.False(TimeManager.IsPaused);
        }

        // Job 7
        [Fact]
        public void Profiles_are_saved_to_their_files_and_loaded_at_the_next_start()
        {
            int count = 0;
            EM.StartListening(ProfileEventTypes.ProfileCreated, data => count = (int)data);
            CreateProfile("Ann");
            Assert.Equal(1, count);
            ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity = LevelComplexity.Hard;
            ProfileManager.Save();
            WaitFor(() => File.ReadAllText(ProfileFile("Ann")).Contains("\"levelComplexity\": 2"));
            Assert.True(File.Exists(Path.Combine(ProfileManager.Saves_Path, "GameSettings.profile")));
            Assert.Equal("Ann", PlayerPrefs.GetString("SELECTED_PROFILE"));

            UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<ProfileManager>().gameObject);

            Assert.Equal("Ann", ProfileManager.SelectedProfileName);
            Assert.Equal(LevelComplexity.Hard, ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity);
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
            Assert.False(dialog.CanClose);

            Type("NameInputField", "Bob");
            Click("OkButton");
            Frames(30);
            Assert.False(Shown("NewProfileDialog"));
            Click("HardButton");
            Click("GameModeOkButton");
            Frames(30);

            Assert.False(Shown("GameModeDialog"));
            Assert.Equal(1, training);
            Assert.Equal("Bob", TextOf("ProfileName"));
            Assert.Equal(LevelComplexity.Hard, ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity);
            WaitFor(() => File.Exists(ProfileFile("Bob")));
        }

        [Fact]
        public void A_taken_name_shows_the_error_a_name_of_forbidden_signs_cannot_be_confirmed_and_a_second_profile_skips_the_tutorial()
        {
            StartUI();
            Type("NameInputField", " #;");
            Assert.False(GameObject.Find("OkButton").GetComponent<Button>().interactable);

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
            Assert.Equal(0, UIManager.CountActiveDialogs);
            int yes = 0, no = 0;

            MessageBox.ShowYesNo("Sure?", () => yes++, () => no++);
            Frames(2);
            Assert.Equal(1, UIManager.CountActiveDialogs);
            Assert.Equal("Sure?", TextOf("QuestionContent"));
            Assert.Equal(Localization.Get("Information"), TextOf("QuestionHeader"));
            Click("YesButton");
            Frames(30);

            Assert.Equal((1, 0), (yes, no));
            Assert.False(Shown("MessageYesNoDialog"));
            Assert.Equal(0, UIManager.CountActiveDialogs);
        }

        // Job 14
        [Fact]
        public void Main_menu_plays_the_next_level()
        {
            CreateProfile("Ann");
            StartUI();
            Assert.Equal("Ann", TextOf("ProfileName"));

            Click("PlayButton");
            Frames(120);

            Assert.Equal("LVL-01", LoadManager.CurrentLevel);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MainMenu>());
        }

        [Fact]
        public void Focus_loss_opens_the_in_game_menu_whose_exit_goes_back_to_the_main_menu()
        {
            CreateProfile("Ann");
            StartUI();
            var menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
            new GameObject("focus").AddComponent<UIFocusApplicationChanged>();

            EngineHost.SetFocus(false);
            Frames(2);
            Assert.True(Shown("MenuDialog"));
            Click("ExitButton");
            Frames(2);
            Click("YesButton");
            Frames(120);

            Assert.Equal("UI", LoadManager.CurrentLevel);
            Assert.False(menu);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
        }

        // Job 15
        [Fact]
        public void Splash_leads_to_the_UI_scene_and_loads_show_the_load_window_until_the_scene_is_in()
        {
            EngineHost.BuildScenes = new[] { "SplashScreen", "UI", "Map" };
            CreateProfile("Ann");
            EngineHost.Start();
            new GameObject("splash").AddComponent<SplashScreenControl>().DoStartCustom(0.5f);
            Frames(40);
            Assert.Equal("UI", SceneManager.GetActiveScene().name);
            string loaded = null;
            EM.StartListening(EventTypes.SceneLoaded, data => loaded = (string)data);

            LoadManager.Load("MapFromMenu");
            Frames(3);
            Assert.True(LoadWindow.IsDisplayed);
            Assert.Equal("UI", LoadManager.CurrentLevel);
            Frames(120);

            Assert.Equal("Map", LoadManager.CurrentLevel);
            Assert.Equal("Map", loaded);
        }

        [Fact]
        public void Next_level_is_the_first_unfinished_one_else_the_last_and_none_after_the_last()
        {
            CreateProfile("Ann");
            EngineHost.Start();
            Assert.Equal("LVL-01", LoadManager.NextOrLastLavel.key);

            SceneManager.LoadScene("LVL-01");
            Frames(1);
            ProfileManager.GetProfileData<LevelProfileData>().PutLevelResult(new LevelResult { levelKey = "LVL-01", stars = 3 });
            Assert.Equal("LVL-02", LoadManager.NextOrLastLavel.key);
            Assert.Equal("LVL-02", LoadManager.ActualNextLevel().key);
            Assert.False(LoadManager.IsPuzzle);

            LoadManager.Load("LVL-02");
            Frames(5);
            ProfileManager.GetProfileData<LevelProfileData>().PutLevelResult(new LevelResult { levelKey = "LVL-02", stars = 1 });
            Assert.Equal("LVL-02", LoadManager.NextOrLastLavel.key);
            Assert.Null(LoadManager.ActualNextLevel());
        }
    }
}
