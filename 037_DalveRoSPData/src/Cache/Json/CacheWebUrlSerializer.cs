/*
 * Writes a CacheWebUrl as its bare url string and reads it back through the CacheWebUrl
 * constructor, which recomputes the weight.
 */
using System;
using Newtonsoft.Json;
using DalveRo.SP.Data.Cache.Core;

namespace DalveRo.SP.Data.Cache.Json
{
    public sealed class CacheWebUrlSerializer : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) 
        {
            var cw = value as CacheWebUrl;
            // The root url "/" is written like any other url, so it is restored from saved data.
            if (cw == null)
            {
                // A value that is not a CacheWebUrl writes nothing.
                return;
            }

            serializer.Serialize(writer, cw.Value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null or empty string makes the constructor throw ArgumentNullException, and a
            // non-string token fails the string cast.
            return new CacheWebUrl((string)reader.Value);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(CacheWebUrl).IsAssignableFrom(objectType);
        }
    }
}
