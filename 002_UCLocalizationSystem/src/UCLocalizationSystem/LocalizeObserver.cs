/*
 * Central refresh hub: one shared instance keeps the registered ILocalize objects, the OnLocalize
 * callbacks, and a lazily loaded DataContainer holding the text sheet and runtime data. A refresh
 * refills the sheet cache from the saved language, localizes each registered object, then runs the
 * callbacks. It runs on every scene load, on Localize and on SetLanguage. Apart from Init and
 * RegisterLocalize, every static entry does nothing or returns null until an instance exists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UCLocalizationSystem.Common;
using UCLocalizationSystem.Consts;
using System;

namespace UCLocalizationSystem
{
    /// <summary>
    /// Carries the language key passed to SetLanguage.
    /// </summary>
    public class ChangeLanguageEventArgs
    {
        public string languageKey;
    }
    public sealed class LocalizeObserver
    {
        public delegate void ChangeLanguageEventHandler(ChangeLanguageEventArgs args);
        /// <summary>
        /// Handlers added before Init are dropped, since there is no instance to hold them.
        /// </summary>
        public static event ChangeLanguageEventHandler OnLanguageChanged
        {
            add
            {
                if (_instance != null)
                    _instance.changeLanguageEventHandler += value;
            }
            remove
            {
                if (_instance != null)
                    _instance.changeLanguageEventHandler -= value;
            }
        }
        ChangeLanguageEventHandler changeLanguageEventHandler;
        static LocalizeObserver _instance;

        public static void Init()
        {
            // Later calls keep the existing instance, so Init makes the sceneLoaded subscription
            // only once.
            if (_instance == null)
                _instance = new LocalizeObserver();
        }

        /// <summary>
        /// A callback added twice runs twice; callbacks of destroyed objects are dropped.
        /// </summary>
        readonly List<ILocalize> localizeComponents = new List<ILocalize>();
        readonly List<Action> localizeActions = new List<Action>();
        DataContainer _dataContainer;

        public LocalizeObserver()
        {
            // Each loaded scene triggers a full refresh of everything registered.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        DataContainer dataContainer
        {
            get
            {
                // Loaded on first use and kept; the types come from GetContainerTypes, and the
                // sheet caches are first filled here.
                if (_dataContainer == null)
                {
                    _dataContainer = new DataLoader().LoadContainer(GetContainerTypes());
                    _dataContainer.Load();
                }
                return _dataContainer;
            }
        }
        public static DataContainer DataContainer
        {
            get
            {
                if (_instance == null)
                    return null;
                return _instance.dataContainer;
            }
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Localize();
        }
        Type[] GetContainerTypes()
        {
            var types = new Type[] {
                typeof(TextSheet),
                typeof(RuntimeData),
            };
            return types;
        }

        public static void RegisterLocalize(ILocalize localize)
        {
            if (_instance == null)
                Init();
            _instance.localizeComponents.Add(localize);
            // The object is localized at once with the current data, so it needn't wait for the
            // next refresh; registering it twice adds it twice.
            localize.Localize(DataContainer);
        }

        public static void UnregisterLocalize(ILocalize localize)
        {
            if (_instance == null)
                return;
            // Removes one occurrence only.
            _instance.localizeComponents.Remove(localize);
        }

        public void _Localize()
        {
            // Refilling the cache first lets a language written to player prefs reach the sheet
            // before any object reads it.
            dataContainer.Load();
            var sheet = dataContainer.Get<TextSheet>();
            if (sheet != null)
                sheet.hideFlags = HideFlags.HideAndDontSave;
            for (int i = 0; i < localizeComponents.Count; i++)
                localizeComponents[i].Localize(dataContainer);
            // Target is the object a delegate is bound to; static lambdas have a null Target and
            // are kept.
            localizeActions.RemoveAll(x => x.Target is UnityEngine.Object owner && owner == null);
            for (int i = 0; i < localizeActions.Count; i++)
                localizeActions[i].Invoke();
        }

        public static void Localize()
        {
            if (_instance != null)
            {
                _instance._Localize();
            }
        }

        public static void SetLanguage(string language)
        {
            if (_instance != null)
            {
                // Saved before the refresh because LanguageSheet.LoadCache reads the language from
                // player prefs; the event then fires after all objects show the new text.
                PlayerPrefs.SetString(UCLocalizationConsts.LANGUAGE_KEY, language);
                _instance._Localize();
                if (_instance.changeLanguageEventHandler != null)
                    _instance.changeLanguageEventHandler(new ChangeLanguageEventArgs() { languageKey = language });
            }
        }

        public static void OnLocalize(Action action)
        {
            if (_instance != null)
            {
                // Null actions, and calls made before Init, are ignored.
                if (action != null)
                    _instance.localizeActions.Add(action);
            }
        }
    }
}
