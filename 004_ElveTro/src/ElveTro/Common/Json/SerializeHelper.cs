/*
 * Json.NET round-trip helpers using TypeNameHandling.Auto, so a value whose runtime type differs
 * from its declared type carries its type name and is rebuilt as that type. Serialize writes
 * indented text; Deserialize reads floats as double.
 */
using Newtonsoft.Json;

namespace ElveTro.Common.Json
{
  public static class SerializeHelper
  {
    public static string Serialize(object data)
    {
      JsonSerializerSettings settings = new JsonSerializerSettings
      {
        TypeNameHandling = TypeNameHandling.Auto
      };
      return JsonConvert.SerializeObject(data, Formatting.Indented, settings);
    }

    public static T Deserialize<T>(string data)
    {
      JsonSerializerSettings settings = new JsonSerializerSettings
      {
        TypeNameHandling = TypeNameHandling.Auto,
        FloatParseHandling = FloatParseHandling.Double
      };
      return JsonConvert.DeserializeObject<T>(data, settings);
    }
  }
}
