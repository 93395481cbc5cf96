using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DalveRo.Library.Json
{
	/// <summary>
	/// Deserializes any T-assignable target as a new TClass, so interface-typed members can be
	/// read. Reading only; WriteJson is not usable.
	/// </summary>
	public class JsonCreationConverter<T, TClass> : JsonConverter
		where T : class where TClass : class, T, new()
	{
		private T Create( Type objectType, JObject jsonObject )
		{
      return new TClass() as T;
		}

		public override bool CanConvert( Type objectType )
		{
			return typeof( T ).IsAssignableFrom( objectType );
		}

		public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
		{
			if ( reader.TokenType == JsonToken.Null ) return null;
			// Load JObject from stream
			var jsonObject = JObject.Load( reader );
			// JObject.Load throws on other non-object tokens rather than returning null.
			if ( jsonObject == null ) return null;

			// Create target object based on JObject
			var target = Create( objectType, jsonObject );

			// Populate the object properties
			serializer.Populate( jsonObject.CreateReader(), target );

			return target;
		}

		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			throw new NotImplementedException();
		}
	}
}
