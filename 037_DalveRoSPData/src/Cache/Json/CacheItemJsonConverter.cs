/*
 * Reads cache items through JsonCreationConverter, then passes each one the base folder given at
 * construction through InflateFilePath before returning it. One converter instance therefore
 * serves one base folder.
 */
using System;
using DalveRo.Library.Json;
using Newtonsoft.Json;
using DalveRo.SP.Data.Cache.Core;

namespace DalveRo.SP.Data.Cache.Json
{
    sealed class CacheItemJsonConverter : JsonCreationConverter<ICacheItem, CacheItem>
    {
        private readonly string fBaseFolder;
        private readonly string fSiteLocation;

        public CacheItemJsonConverter(string baseFolder, string siteLocation)
        {
            fBaseFolder = baseFolder;
            fSiteLocation = siteLocation;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var item = (CacheItem)base.ReadJson(reader, objectType, existingValue, serializer);
            // This runs after the base read, so the item's serialized fields are already filled
            // when its file path is inflated.
            item.InflateFilePath(fBaseFolder);

            return item;
        }
    }
}
