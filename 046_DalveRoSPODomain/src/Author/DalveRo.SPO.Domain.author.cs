/*
 * Holds JSON payloads, which Newtonsoft.Json maps to snake-case names, and Message subclasses for
 * file and API work. ApiCheckin and ApiLoginDone fill their msg field from ApiKey in their
 * constructors. InvokeApi pairs a key and data with a Result that a receiver can set later.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using DalveRo.SPO.Domain.Action;

namespace DalveRo.SPO.Domain.Author
{
    public sealed class ApiCheckin
    {
        /// <summary>
        /// The setter lets deserialization overwrite this default msg value.
        /// </summary>
        public ApiCheckin() => Key = ApiKey.Checkin;

        [JsonProperty("filepaths")]
        public List<string> FilePaths { get; set; } = new List<string>();

        [JsonProperty("msg")]
        public string Key { get; set; }
    }

    public sealed class ApiCheckinResult
    {
        [JsonProperty("errors")]
        public List<string> Errors { get; set; } = new List<string>();
    }

    public sealed class ApiLoginDone
    {
        public ApiLoginDone() => Key = ApiKey.LoginDone;

        /// <summary>
        /// Key has no setter, so after construction it is always ApiKey.LoginDone.
        /// </summary>
        [JsonProperty("msg")]
        public string Key { get; }

        [JsonProperty("site_url")]
        public string SiteUrl { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("auth_type")]
        public string AuthType { get; set; }
    }

    public sealed class CheckFileSiteOrigin : Message
    {
        /// <summary>
        /// Uses the parameterless Message constructor, unlike DiscardDocs and InvokeApi, which take
        /// a source message.
        /// </summary>
        public CheckFileSiteOrigin(string siteUrl, string chronicleId)
        {
            SiteUrl = siteUrl;
            ChronicleId = chronicleId;
        }

        public string SiteUrl { get; }

        public string ChronicleId { get; }

        public bool FromSite { get; set; }
    }

    public sealed class DiscardDocs : Message
    {
        public DiscardDocs(Message src, IEnumerable<string> paths) : base(src)
        {
            FilePaths = paths;
            // Also records the paths in the inherited LogData.
            LogData.paths = paths;
        }

        public IEnumerable<string> FilePaths { get; }
    }

    public sealed class InvokeApi : Message
    {
        public InvokeApi(Message src, string key, object data) : base(src)
        {
            Key = key;
            Data = data;
        }

        public string Key { get; }

        public object Data { get; }

        public object Result { get; set; }
    }
}
