/*
 * UI Text component that shows the string for one serialized key from the current text sheet item,
 * refreshed whenever the observer localizes.
 */
using UCLocalizationSystem.Common;
using UnityEngine.UI;

namespace UCLocalizationSystem.UITextLocalization
{
    [UnityEngine.RequireComponent(typeof(Text)), UnityEngine.AddComponentMenu("Localization/Text")]
    public class LocalizeText : LocalizeComponent
    {
        [UnityEngine.SerializeField]
        private string key;
        public override void Localize(DataContainer data)
        {
            if (string.IsNullOrEmpty(key))
                return;
            var text = GetComponent<Text>();
            var sheet = data.Get<TextSheet>();
            if (sheet == null || sheet.currentItem == null) return;
            // A key absent from the item leaves the text unchanged without a warning, while a
            // present key with an empty value shows a fixed placeholder.
            if (sheet.currentItem.Data.ContainsKey(key))
            {
                var value = sheet.currentItem.Data[key];
                if (string.IsNullOrEmpty(value))
                    text.text = "Missing localization!";
                else
                {
                    text.text = value;
                }
            }
        }
    }
}
