/*
 * Holds a list of catalog entries, each linking a public identifier to a file path, and serializes
 * them to JSON under snake_case names.
 */
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalveRo
{
    internal sealed class XmlCatalog 
    {
        [JsonProperty("public_items")]
        public IEnumerable<PublicItem> PublicItems { get; set; } = new List<PublicItem>();

        public sealed class PublicItem
        {
            public PublicItem() { }
            /// <summary>
            /// Reads the publicId and uri attributes and resolves uri against catDir; Path.Combine
            /// returns uri unchanged when it is already rooted.
            /// </summary>
            public PublicItem(XElement elem, string catDir)
            {
                PublicId = elem.Attribute("publicId").Value;
                string uri = elem.Attribute("uri").Value;
                FilePath = Path.Combine(catDir, uri);
            }

            [JsonProperty("pub_id")]
            public string PublicId { get; set; }

            [JsonProperty("file_path")]
            public string FilePath { get; set; }
        }
    }
}
