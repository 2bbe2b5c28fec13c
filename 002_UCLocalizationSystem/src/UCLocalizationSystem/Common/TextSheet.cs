/*
 * Non-generic string versions of the sheet, item and entry types. LanguageSheet names its folder
 * after GetType().Name, so TextSheet items are loaded from "<runtime path>/TextSheet".
 */
using UnityEngine;
using System;

namespace UCLocalizationSystem.Common
{
    [Serializable]
    public class TextValue : LanguageValue<string>
    {
        public TextValue()
        {
        }

        public TextValue(string key, string value) : base(key, value)
        {
        }
    }
    [ExecuteInEditMode]
    public class TextSheet : LanguageSheet<string, TextSheetItem, TextValue>
    {
    }

    public class TextSheetItem : LanguageSheetItem<string, TextValue>
    {
    }
}
