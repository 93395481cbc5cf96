/*
 * Thin Newtonsoft.Json wrappers that read a file into an untyped object, write an object as
 * indented JSON, and convert between values and strings.
 */
using System.IO;
using Newtonsoft.Json;


namespace DalveRo.DS.Common
{
    public static class Json
    {
        public static object Read(string path)
        {
            var data = File.ReadAllText(path);
            // An empty file gives null instead of being parsed.
            return string.IsNullOrEmpty(data) ? null : JsonConvert.DeserializeObject<object>(data);
        }
        public static void Write(string path, object obj)
        {
            var serializer = new JsonSerializer();
            using (var sw = new StreamWriter(path))
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Formatting.Indented;
                serializer.Serialize(writer, obj);
            }
        }
        public static T ToObject<T>(object obj)
        {
            // Converts by reparsing obj.ToString(), so obj must print as JSON, as the untyped
            // results of Read do.
            return obj == null ? default(T) : JsonConvert.DeserializeObject<T>(obj.ToString());
        }
        public static string ToString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
