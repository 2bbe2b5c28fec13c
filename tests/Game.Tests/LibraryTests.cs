using System.Collections.Generic;
using System.IO;
using ElveTro.Level.Settings;
using SYROVIO.Container;
using SYROVIO.Container.Exceptions;
using UCLocalizationSystem;
using UCLocalizationSystem.Common;
using UCLocalizationSystem.UITextLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TestItem : IDictionaryItem
    {
        public string id;
        public string Id => id;
    }
    public class TestHashDictionary : ContainerHashDictionary<TestItem> { }
    public class TestListDictionary : ContainerDictionary<TestItem> { }
    public class LocalizeCounter : MonoBehaviour
    {
        public int calls;
        public void Count() { calls++; }
    }

    public class LibraryTests : EngineTest
    {
        [Fact]
        public void Container_registers_its_assets_at_start_and_returns_them_by_exact_type()
        {
            EngineHost.Start();

            var levels = SGContainer.Get<LevelSettings>();
            Assert.Equal("LVL-01", levels.LevelDatas[0].key);
            Assert.Same(levels, SGContainer.Get(typeof(LevelSettings)));
            Assert.Contains(levels, SGContainer.GetListResources());
            Assert.Throws<ScriptableObjectNotFoundException>(() => SGContainer.Get(typeof(RuntimeData)));
        }

        [Fact]
        public void Container_dictionaries_find_items_by_id()
        {
            var items = new List<TestItem> { new TestItem { id = "a" }, new TestItem { id = "b" } };
            var hash = ScriptableObject.CreateInstance<TestHashDictionary>();
            hash.SetCollection(items);
            Assert.Null(hash.Get("b"));
            hash.Init();
            Assert.Same(items[1], hash.Get("b"));
            Assert.Null(hash.Get("c"));

            var list = ScriptableObject.CreateInstance<TestListDictionary>();
            list.SetCollection(items);
            list.SetCollection(null);
            Assert.Same(items[0], list.Get("a"));
        }

        [Fact]
        public void Localization_follows_the_language_and_relocalizes_registered_texts()
        {
            var go = new GameObject("label");
            var text = go.AddComponent<Text>();
            go.SetActive(false);
            var localize = go.AddComponent<LocalizeText>();
            Set(localize, "key", "ERROR");
            go.SetActive(true);

            LocalizeObserver.SetLanguage("English");
            Assert.Equal("Error", text.text);
            Assert.Equal("Error", Localization.Get("ERROR"));

            LocalizeObserver.SetLanguage("Russian");
            Assert.Equal("Ошибка", text.text);
            Assert.Equal("Ошибка", Localization.Get("ERROR"));
            Assert.Equal("Russian", PlayerPrefs.GetString("LANG_KEY"));
            Assert.Equal(new List<string> { "English", "Russian" }, Localization.Languages);
            Assert.Equal("Missing localization", Localization.Get("NO_SUCH_KEY"));
            Assert.Equal("Empty tag", Localization.Get(null));
        }

        [Fact]
        public void Localization_without_an_item_for_the_stored_language_keeps_the_texts_and_drops_callbacks_of_destroyed_objects()
        {
            // A first start: no sheet item chosen yet.
            Set(Resources.Load<TextSheet>("Localization/TextSheet"), "currentItem", null);
            var go = new GameObject("label");
            var text = go.AddComponent<Text>();
            text.text = "Label";
            go.SetActive(false);
            Set(go.AddComponent<LocalizeText>(), "key", "ERROR");
            go.SetActive(true);
            var counter = new GameObject("counter").AddComponent<LocalizeCounter>();
            Localization.OnLocalize(counter.Count);

            LocalizeObserver.SetLanguage("German");
            Assert.Equal("Label", text.text);
            Assert.Equal(1, counter.calls);

            Object.DestroyImmediate(counter.gameObject);
            LocalizeObserver.SetLanguage("Russian");
            Assert.Equal("Ошибка", text.text);
            Assert.Equal(1, counter.calls);
        }

        [Fact]
        public void Localization_picks_the_stored_language_when_its_item_is_the_first_in_the_sheet_folder()
        {
            var root = Path.Combine(SaveDir, "Resources");
            Directory.CreateDirectory(Path.Combine(root, "Localization", "TextSheet"));
            File.Copy(Path.Combine(Resources.Roots[0], "SettingsSheet.json"), Path.Combine(root, "SettingsSheet.json"));
            File.WriteAllText(Path.Combine(root, "Localization", "TextSheet", "TextSheetItem_German.json"),
                "{\"m_Script\": \"UCLocalizationSystem.Common.TextSheetItem\", \"languageKey\": \"German\", \"values\": [{\"Key\": \"ERROR\", \"Value\": \"Fehler\"}]}");
            Resources.Roots = new List<string> { root };
            PlayerPrefs.SetString("LANG_KEY", "German");

            var sheet = ScriptableObject.CreateInstance<TextSheet>();
            sheet.LoadCache();
            Assert.Equal("Fehler", sheet.GetValue("ERROR"));
        }

        [Fact]
        public void Curved_line_is_smoothed_and_red_from_the_blocked_point()
        {
            var go = new GameObject("path");
            var curved = go.AddComponent<CurvedLineRenderer>();
            curved.InitLine();
            var points = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0) };

            curved.GenerateLine(points, 1);

            var line = go.GetComponent<LineRenderer>();
            Assert.True(line.positionCount > points.Length);
            Assert.Equal(points[2], line.GetPosition(line.positionCount - 1));
            Assert.Equal(Color.white, line.colorGradient.Evaluate(0.2f));
            Assert.Equal(Color.red, line.colorGradient.Evaluate(0.8f));

            curved.GenerateLine(points, 0);
            Assert.Equal(Color.red, line.colorGradient.Evaluate(0.1f));
            curved.SetAlpha(0.5f);
            Assert.Equal(0.5f, line.colorGradient.Evaluate(0.5f).a, 3);
        }
    }
}
