/*
 * Holds an object's parameters in serialized form: an id, header names and one serialized list of
 * values. From these it lazily builds a name-to-value dictionary. LoadCache must run before the
 * indexer returns anything, and SetSerializedData marks the cache stale so the next LoadCache
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Json;

[System.Serializable]
public class ObjectData
{
  [SerializeField]
  string id;

  [SerializeField]
  List<string> headers;
  [SerializeField]
  string serializedParameters;

  Dictionary<string, object> paramters;

  public string Id => id;

  bool cacheIsLoaded;
  bool dataWasUpdated;

  public ObjectData(string id)
  {
    this.id = id;
  }

  public ObjectData()
  {

  }

  public void LoadCache()
  {
    // Skips the work only when a previous load succeeded and no new data has been set since.
    if (cacheIsLoaded == true && paramters != null && dataWasUpdated == false)
      return;

    paramters = new Dictionary<string, object>();

    var list = SerializeHelper.Deserialize<List<object>>(serializedParameters);
    
    if (list != null)
    {
      // Values are matched to headers by index. On a count mismatch the dictionary stays empty and
      // cacheIsLoaded stays false, so the next call tries again.
      if (list.Count != headers.Count)
      {
        Debug.LogError("Параметры ObjectData сломаны! Использованный id: " + id);
        return;
      }

      for (int i = 0; i < list.Count; i++)
      {
        // Deserialized numbers arrive as double or Int64 and are narrowed so callers can cast to
        // float or int; for example, 2.5 becomes 2.5f.
        if (list[i] is double)
          list[i] = Convert.ToSingle(list[i]);
        else
        if (list[i] is Int64)
          list[i] = Convert.ToInt32(list[i]);

        // Add throws on a repeated header name, so headers must be unique.
        paramters.Add(headers[i], list[i]);
      }
    }

    dataWasUpdated = false;
    cacheIsLoaded = true;
  }
  
  public object this[string key]
  {
    get
    {
      if (paramters != null && paramters.TryGetValue(key, out var value))
        return value;

      return null;
    }
    // Only replaces existing keys and ignores unknown ones; edits are lost when a later LoadCache
    // rebuilds from the serialized data.
    set
    {
      if (paramters != null && paramters.ContainsKey(key))
        paramters[key] = value;
    }
  }
  
  public void SetSerializedData(List<string> headers, string parameters)
  {
    this.headers = headers;
    serializedParameters = parameters;

    dataWasUpdated = true;
  }

  /// <summary>
  /// Copies only the serialized fields and shares the same headers list; the clone has no cache
  /// until its own LoadCache runs.
  /// </summary>
  public ObjectData GetClone()
  {
    return new ObjectData()
    {
      id = this.id,
      headers = this.headers,
      serializedParameters = this.serializedParameters
    };
  }
}
