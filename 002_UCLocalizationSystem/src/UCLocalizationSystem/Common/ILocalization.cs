/*
 * Enumerations for sheet kinds and localization mode, plus a helper that maps each SheetTypes
 * value to its sheet class.
 */
using System;

namespace UCLocalizationSystem.Common
{
    public enum SheetTypes
    {
        Text = 0
    }
    public enum LocalizationMode
    {
        Runtime,
        OnlyBeforeLoadScene
    }
    public static class SheetTypesHelper
    {
        public static System.Collections.Generic.List<Type> GetSheetTypes(System.Collections.Generic.List<SheetTypes> sheetTypes)
        {
            var result = new System.Collections.Generic.List<Type>();
            for (int i = 0; i < sheetTypes.Count; i++)
            {
                var type = GetSheetType(sheetTypes[i]);
                // Values without a mapped class come back null from GetSheetType and are skipped,
                // so the result can be shorter than the input.
                if (type != null)
                    result.Add(type);
            }
            return result;
        }
        public static Type GetSheetType(SheetTypes sheetType)
        {
            switch (sheetType)
            {
                case SheetTypes.Text:
                    return typeof(TextSheet);
                default:
                    return null;
            }
        }
    }
}
