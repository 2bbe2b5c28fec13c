/*
 * Loads the Objects sheet of the Gameplay spreadsheet, turns each row into an ObjectData and puts
 * the list into the container's ObjectSettings. It saves that asset when a saver is given. The
 * converter reads row 0 as headers. A type tag in parentheses in each header decides how that
 * column's cells are parsed, and the tag is stripped from the stored key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYROVIO.Common;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using UnityEngine;
using ElveTro.Common.Json;

public class ObjectSettingsDataLoader : IGoogleDataLoader
{
    public void Load(GoogleSheetsManager manager, ISheetSaver saver = null)
    {
        var configs = manager.LoadData("Gameplay", new ObjectSettingsDataConverter(),"Objects");
        var obj = SGContainer.Get<ObjectSettings>();
        (obj as ICollectionSet<ObjectData>)?.SetCollection(configs.ToList());

        saver?.Save(obj);
    }
}

public class ObjectSettingsDataConverter : IRowDataConverter<ObjectData>
{
    public IList<ObjectData> Convert(IList<IList<object>> table)
    {
        var result = new List<ObjectData>();
        var headers = table[0].Cast<string>().ToList();
        // Column 0 holds the object id, so header j describes the cell at index j + 1.
        headers.RemoveAt(0);


        for (int i = 1; i < table.Count; i++)
        {
            // Rows that are empty or have no id in the first cell are skipped.
            if (table[i].Count > 0 && table[i][0] != null)
            {
                var data = new ObjectData((string) table[i][0]);
                List<string> keys = new List<string>();
                List<object> objs = new List<object>();


                for (int j = 0; j < headers.Count; j++)
                {
                    var index = (j + 1);
                    // Short rows, blank cells and values the helper converts to null add no key.
                    if (index < table[i].Count && !string.IsNullOrEmpty(table[i][index].ToString()))
                    {
                        var obj = ValueConvertHelper.Convert(table[i][index].ToString(), StringToType(headers[j]));
                        if (obj != null)
                        {
                            // The lazy pattern removes every parenthesised part, so a header
                            // "Speed(float)" is stored as the key "Speed".
                            var newHeader = System.Text.RegularExpressions.Regex.Replace(headers[j], @"\(.*?\)", "");
                            keys.Add(newHeader);
                            objs.Add(obj);
                        }
                    }
                }

                // Keys and values stay in matching order, and the values are serialized as one
                // list.
                data.SetSerializedData(keys, SerializeHelper.Serialize(objs));

                result.Add(data);
            }
        }

        return result;
    }

    private Type StringToType(string header)
    {
        // Tags are checked in this order and the first match wins. Headers without a known tag are
        // read as string.
        if (header.Contains("(float)"))
        {
            return typeof(float);
        }
        else if (header.Contains("(resources)"))
        {
            return typeof(ObjectResources);
        }
        else if (header.Contains("(bool)"))
        {
            return typeof(bool);
        }
        else if (header.Contains("(l<string>)"))
        {
            return typeof(List<string>);
        }
        else if (header.Contains("(int)"))
        {
            return typeof(int);
        }

        return typeof(string);
    }

    public IList<IList<object>> Convert(IList<ObjectData> data)
    {
        throw new NotSupportedException();
    }
}
