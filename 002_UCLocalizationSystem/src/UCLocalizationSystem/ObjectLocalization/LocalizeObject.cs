/*
 * Writes localized strings into arbitrary fields by reflection. Each LocalizedProperty pairs a
 * text key with a path of FieldStructureItem steps. LocalizeObject applies these paths to its
 * linked component and LocalizeScriptableObject applies them to itself; both read the text sheet's
 * current item from the container the observer passes in. FieldSetHelper walks the path one field
 * or element at a time and writes at the last step.
 */
namespace UCLocalizationSystem.ObjectLocalization
{
    using System;
    using System.Collections.Generic;
    using UCLocalizationSystem.Common;
    using UnityEngine;
    /// <summary>
    /// Scene component whose targets are fields of linkedCompnent, the component stored by the base
    /// class.
    /// </summary>
    public class LocalizeObject : LocalizeComponent
    {
        [SerializeField, HideInInspector]
        List<LocalizedProperty> properties;
        public override void Localize(DataContainer data)
        {
            var sheet = data.Get<TextSheet>();
            // Without a text sheet, a selected item or a property list there is nothing to apply,
            // and every field keeps its value.
            if (sheet == null)
                return;
            var rssItem = sheet.currentItem;
            if (sheet.currentItem == null)
                return;
            if (properties == null)
                return;
            for (int i = 0; i < properties.Count; i++)
            {
                string value;
                // Data builds the item's dictionary on first access if LoadCache has not already
                // done so.
                if (rssItem.Data.TryGetValue(properties[i].localizationKey, out value))
                {
                    FieldSetHelper.SetValue(linkedCompnent, properties[i].fieldStructureItems, value);
                }
                else
                {
                    // A missing key only warns; the field keeps its earlier text.
                    Debug.LogWarning(string.Format("Tag of localization is not found. Tag:{0}", properties[i].localizationKey));
                }
            }
        }
    }
    /// <summary>
    /// One step of a field path: the field name and, for an array or list field, the element index;
    /// a negative index means the field itself.
    /// </summary>
    [Serializable]
    public struct FieldStructureItem
    {
        public string name;
        public int index;
    }

    public class LocalizeScriptableObject : ScriptableObject, ILocalize
    {
        [HideInInspector]
        public List<LocalizedProperty> properties;
        /// <summary>
        /// Registers whenever the asset is enabled, which for a ScriptableObject includes being
        /// loaded, and the observer localizes it at once.
        /// </summary>
        protected void OnEnable()
        {
            LocalizeObserver.RegisterLocalize(this);
        }

        /// <summary>
        /// Unregisters before unloading so the observer stops calling into this asset.
        /// </summary>
        public void Dispose()
        {
            LocalizeObserver.UnregisterLocalize(this);
            Resources.UnloadAsset(this);
        }

        public void Localize(DataContainer data)
        {
            var sheet = data.Get<TextSheet>();
            if (sheet == null)
                return;
            var rssItem = sheet.currentItem;
            if (sheet.currentItem == null)
                return;
            if (properties == null)
                return;
            for (int i = 0; i < properties.Count; i++)
            {
                string value;
                if (rssItem.Data.TryGetValue(properties[i].localizationKey, out value))
                {
                    // Here the asset itself is the root of every field path.
                    FieldSetHelper.SetValue(this, properties[i].fieldStructureItems, value);
                }
                else
                {
                    Debug.LogWarning(string.Format("Tag of localization is not found for {0}.asset. Tag:{1}", name, properties[i].localizationKey));
                }
            }
        }
    }

    /// <summary>
    /// A text key and the field path it fills; the path must hold at least one step for SetValue.
    /// </summary>
    [Serializable]
    public class LocalizedProperty
    {
        public string localizationKey;
        public List<FieldStructureItem> fieldStructureItems;
    }

    /// <summary>
    /// Reflection helpers that follow a FieldStructureItem path from a root object. Fields are
    /// looked up by name on the runtime type, public or not, instance or static. A private field
    /// declared only in a base class is not found there.
    /// </summary>
    public static class FieldSetHelper
    {
        /// <summary>
        /// Follows every step and casts the final object to T.
        /// </summary>
        public static T GetValue<T>(object sourceObj, List<FieldStructureItem> fieldStructureItems) where T : class
        {
            for (int i = 0; i < fieldStructureItems.Count; i++)
            {
                if (fieldStructureItems[i].index >= 0)
                {
                    sourceObj = GetFieldValueWithIndex(fieldStructureItems[i].name, sourceObj, fieldStructureItems[i].index);
                }
                else
                {
                    sourceObj = GetFieldValue(fieldStructureItems[i].name, sourceObj);
                }
            }
            return (T)sourceObj;
        }

        public static bool SetValue<T>(object sourceObj, List<FieldStructureItem> fieldStructureItems, T value) where T : class
                {
            // Walks all steps but the last to reach the object that owns the target field.
            // Example: steps (labels, 2) then (title, -1) read element 2 of the labels field, then
            // set that element's title field.
            for (int i = 0; i < fieldStructureItems.Count - 1; i++)
            {
                if (fieldStructureItems[i].index >= 0)
                {
                    sourceObj = GetFieldValueWithIndex(fieldStructureItems[i].name, sourceObj, fieldStructureItems[i].index);
                }
                else
                {
                    sourceObj = GetFieldValue(fieldStructureItems[i].name, sourceObj);
                }
            }
            var lastItem = fieldStructureItems[fieldStructureItems.Count - 1];
            if (lastItem.index >= 0)
            {
                return SetFieldValueWithIndex(lastItem.name, sourceObj, lastItem.index, value);
            }
            // Returns true only when the write happened.
            return SetFieldValue(lastItem.name, sourceObj, value);
        }

        static object GetFieldValue(string fieldName, object obj, System.Reflection.BindingFlags bindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
        {
            var field = obj.GetType().GetField(fieldName, bindings);
            if (field != null)
                return field.GetValue(obj);
            // A missing field yields null.
            return null;
        }
        static object GetFieldValueWithIndex(string fieldName, object obj, int index, System.Reflection.BindingFlags bindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
        {
            var field = obj.GetType().GetField(fieldName, bindings);
            if (field != null)
            {
                var fieldValue = field.GetValue(obj);
                // Arrays are indexed through an object[] view; other enumerable values are indexed
                // through IList.
                if (fieldValue.GetType().IsArray)
                    return ((object[])fieldValue)[index];
                if (fieldValue is System.Collections.IEnumerable)
                    return ((System.Collections.IList)fieldValue)[index];
            }
            // Null when the field is missing or is neither an array nor enumerable.
            return null;
        }

        /// <summary>
        /// Returns false instead of throwing when no field has that name.
        /// </summary>
        public static bool SetFieldValue(string fieldName, object obj, object value, bool includeAllBases = false, System.Reflection.BindingFlags bindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
        {
            var field = obj.GetType().GetField(fieldName, bindings);
            if (field != null)
            {
                field.SetValue(obj, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes one element of an array or list field; returns false when the field is missing or
        /// neither branch applies.
        /// </summary>
        public static bool SetFieldValueWithIndex(string fieldName, object obj, int index, object value, bool includeAllBases = false, System.Reflection.BindingFlags bindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
        {
            var field = obj.GetType().GetField(fieldName, bindings);
            if (field != null)
            {
                var fieldValue = field.GetValue(obj);
                if (fieldValue.GetType().IsArray)
                {
                    ((object[])fieldValue)[index] = value;
                    return true;
                }
                if (value is System.Collections.IEnumerable)
                {
                    ((System.Collections.IList)fieldValue)[index] = value;
                    return true;
                }
            }
            return false;
        }
    }
}
