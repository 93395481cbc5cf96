/*
 * Json.NET converter that writes a VersionInfo as its "major.minor" string and reads it back
 * through VersionInfo's string constructor. A value that is not a VersionInfo writes nothing, and
 * because VersionInfo is sealed, CanConvert accepts only that type.
 */
namespace DalveRo.SP.Common.Json
{
    using System;
    using Model;
    using Newtonsoft.Json;


    // VersionInfoSerializer
    // - Prevent VersionInfo from auto formatting
    //    VersionInfo already mapped its value to strings
    public sealed class VersionInfoSerializer : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var version = value as VersionInfo;
            if (version == null)
            {
                return;
            }
            //
            serializer.Serialize(writer, version.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token gives a null string, which the constructor turns into 0.0; a non-string
            // token such as a number makes the cast throw InvalidCastException.
            return new VersionInfo((string)reader.Value);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof (VersionInfo).IsAssignableFrom(objectType);
        }
    }
}
