/*
 * Wraps Newtonsoft.Json to load and save JSON from files and strings. The file readers delegate to
 * the matching ReadText overload. Every Read, ReadText and ReadToDynamic call swallows exceptions
 * and falls back to null, an empty ExpandoObject or a fresh new T(). Write returns any failure as
 * an Exception value instead of throwing, while ToObject, ToString and ToFile let exceptions
 * propagate. Clone chains ToString and ReadText to make a copy through a JSON round trip.
 */
using System;
using System.Dynamic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.Kit.Extensions
{
    public static class Json
    {
        public static object Read(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                var json = File.ReadAllText(path);
                if (string.IsNullOrEmpty(json)) return null;
                // Without a target type the result is a JToken tree (JObject, JArray or JValue)
                // for the given text. Malformed text throws, lands in the catch below and gives
                // null.
                return JsonConvert.DeserializeObject(json);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static T Read<T>(string path) where T : class, new()
        {
            try
            {
                if (!File.Exists(path)) return new T();
                var json = File.ReadAllText(path);
                // Empty file text still reaches ReadText, which returns new T(), so callers get an
                // instance rather than null. The literal text null, however, deserializes to null.
                return ReadText<T>(json);
            }
            catch (Exception)
            {
            }
            return new T();
        }

        public static T ReadText<T>(string txt) where T : class, new()
        {
            try
            {
                if (string.IsNullOrEmpty(txt)) return new T();
                // TypeNameHandling.None ignores any $type entries in the text, so the type of the
                // result comes only from T.
                var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                return JsonConvert.DeserializeObject<T>(txt, settings);
            }
            catch (Exception)
            {
            }
            return new T();
        }

        public static T Read<T>(string path, JsonConverter converter) where T : class, new()
        {
            try
            {
                if (!File.Exists(path)) return new T();
                string json = File.ReadAllText(path);
                return ReadText<T>(json, converter);
            }
            catch (Exception)
            {
            }
            return new T();
        }

        public static T ReadText<T>(string txt, JsonConverter converter) where T : class, new()
        {
            try
            {
                if (string.IsNullOrEmpty(txt)) return new T();
                return JsonConvert.DeserializeObject<T>(txt, new[] { converter });
            }
            catch (Exception)
            {
            }
            return new T();
        }


        public static ExpandoObject ReadToDynamic(string path)
        {
            try
            {
                var json = File.ReadAllText(path);
                if (string.IsNullOrEmpty(json)) return null;
                var jobj = JsonConvert.DeserializeObject(json) as JObject;
                // Text whose top level is not an object, such as an array, makes the as-cast yield
                // null, so this returns null. Read or parse failures instead return an empty
                // ExpandoObject.
                return jobj?.ToObject<ExpandoObject>();
            }
            catch (Exception)
            {
            }
            return new ExpandoObject();
        }

        public static Exception Write(string path, object obj)
        {
            try
            {
                path.EnsureFile();
                var serializer = new JsonSerializer();
                // StreamWriter overwrites an existing file. The using blocks flush and close it
                // before null signals success.
                using (var sw = new StreamWriter(path))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;
                    serializer.Serialize(writer, obj);
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        public static T ToObject<T>(object obj)
        {
            return obj == null
                ? default(T)
                : JsonConvert.DeserializeObject<T>(obj.ToString());
        }

        public static string ToString(object obj)
        {
            return obj == null
                ? null
                : JsonConvert.SerializeObject(obj);
        }

        public static void ToFile(object obj, string path)
        {
            if (obj == null) return;
            var json = JsonConvert.SerializeObject(obj, Formatting.Indented);
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Only members the serializer writes survive the copy. A failing round trip yields new T()
        /// from ReadText.
        /// </summary>
        public static T Clone<T>(T obj) where T : class, new()
        {
            return obj == null ? default(T) : ReadText<T>(ToString(obj));
        }
    }
}
