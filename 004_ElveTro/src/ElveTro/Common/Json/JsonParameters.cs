/*
 * Flat key/value view of a JSON object. The constructor copies the top-level properties into a
 * dictionary: floats become float, integers become int, and anything else becomes the object
 * Json.NET produces. Get<T> reads a value back, converting between the numeric types when needed.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ElveTro.Common.Json
{
  [Serializable]
  public class JsonParameters
  {
    Dictionary<string, object> parameters;
    public bool IsLoaded => parameters != null;

    public JsonParameters(string source)
    {
      // Throws on text that is not a JSON object, so IsLoaded is true for every instance that gets
      // constructed.
      JObject data = JObject.Parse(source);
      parameters = new Dictionary<string, object>();
      object value = null;
      foreach(var pair in data)
      {
        // Empty keys are skipped, and the ContainsKey check keeps the first value stored under a
        // key.
        if(!string.IsNullOrEmpty(pair.Key) && !parameters.ContainsKey(pair.Key))
        {
          if(pair.Value.Type == JTokenType.Float)
           value =  pair.Value.ToObject<float>();
          else if(pair.Value.Type == JTokenType.Integer)
            value = pair.Value.ToObject<int>();
          else
            value = pair.Value.ToObject<object>();

          parameters.Add(pair.Key, value);
        }
      }
    }

    public T Get<T>(string key)
    {
      object obj = this[key];

      // Missing keys and JSON nulls both give default(T).
      if(obj == null)
        return default;

      // Get<int> on a stored 2.7f returns 3 through Convert.ToInt32 rounding, and Get<float> on 5
      // returns 5f; any other type is cast directly and throws on mismatch.
      if(typeof(T) == typeof(int) && !(obj is int))
        return (T)(object)Convert.ToInt32(obj);
      else if(typeof(T) == typeof(float) && !(obj is float))
        return (T)(object)Convert.ToSingle(obj);

      return (T)obj;
    }

    private object this[string key]
    {
      get
      {
        if(parameters.TryGetValue(key, out object output))
        {
          return output;
        }
        return null;
      }
    }
  }
}
