/*
 * Base for converters where a subclass picks the concrete instance to create from the loaded
 * JObject. The serializer then fills that instance's properties from the same JSON. Writing is not
 * supported.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalveRo.Kit.Extensions
{
    /// <summary>
    /// Creates a concrete instance of a specific type from JSON
    /// </summary>
    /// <typeparam name="T">The base type to be converted</typeparam>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        #region Abstract Methods

        protected abstract T Create(Type objectType, JObject jObject);

        #endregion

        public override bool CanConvert(Type objectType)
        {
            // Only an exact match with T is accepted, so types derived from T are not handled by
            // this converter.
            return typeof(T) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var jObject = JObject.Load(reader);
                var target = Create(objectType, jObject);
                // Populate the object properties
                serializer.Populate(jObject.CreateReader(), target);
                return target;
            }
            catch (JsonReaderException)
            {
                // Only JsonReaderException, raised for malformed JSON, becomes null. Exceptions
                // from Create or Populate propagate.
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
