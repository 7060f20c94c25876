// Stands in for JsonFx.Json (JsonFx 1.x), which no registry serves: only the calls the scripts
// make, handing the work on to Newtonsoft.Json. Public fields and properties are written under
// their own names and enums by their names, as JsonFx does; unknown members are skipped on read.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type, JsonWriter.Settings);
        }
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }
    }
}
