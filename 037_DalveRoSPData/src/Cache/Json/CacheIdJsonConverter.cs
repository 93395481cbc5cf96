/*
 * Defines two Json.NET converters built on JsonCreationConverter; on read, they cast the base
 * result to CacheId and to SpGuidPath respectively.
 */
using System;
using DalveRo.Library.Json;
using Newtonsoft.Json;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Json
{
    sealed class CacheIdJsonConverter : JsonCreationConverter<ICacheId, CacheId>
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A result of any other type fails here with InvalidCastException during reading,
            // while a null result passes through as null.
            return (CacheId)base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }

    sealed class SpGuidPathJsonConverter : JsonCreationConverter<SpGuidPath, SpGuidPath>
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The same cast rule applies here for SpGuidPath.
            return (SpGuidPath)base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
