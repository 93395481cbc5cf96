/*
 * Wraps one stored web url with a weight equal to its number of slashes, so deeper urls rank
 * higher when several prefix the same relative url. The weight is computed in the constructor,
 * including when a value is read through CacheWebUrlSerializer, and is not stored.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.SP.Data.Cache.Json;

namespace DalveRo.SP.Data.Cache.Core
{
    [JsonConverter(typeof(CacheWebUrlSerializer))]
    sealed class CacheWebUrl
    {
        readonly int fWeight;

        public CacheWebUrl(string webUrl)
        {
            if (String.IsNullOrEmpty(webUrl))
            {
                throw new ArgumentNullException("webUrl");
            }

            Value = webUrl;
            fWeight = _CalculateWeight(webUrl);
        }

        [DataMember(Name = "web")]
        public string Value { get; private set; }

        public bool Match(string webUrl)
        {
            return Value.MatchIgnoreCase(webUrl);
        }

        public int Evaluate(string url)
        {
            // A null or empty url matches any entry and gets its weight. A url not starting with
            // Value, ignoring case, gets -1, which is below every real weight.
            if (!String.IsNullOrEmpty(url) && !url.StartsWithIgnoreCase(Value))
            {
                return -1;
            }

            return fWeight;
        }

        static int _CalculateWeight(string webUrl)
        {
            // "/" gets weight 0 instead of 1, which ranks it below one-level urls such as "/sites"
            // that also contain one slash.
            return webUrl == "/" ? 0 : webUrl.Where(ch => ch == '/').Count();
        }
    }
}
