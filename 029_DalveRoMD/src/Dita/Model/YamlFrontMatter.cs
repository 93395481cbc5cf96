/*
 * Holds front matter values and writes them as DITA prolog content. Keys are stored as value
 * lists, except "id", which is kept apart in Id. Render writes the known keys as their dedicated
 * prolog elements in a fixed order and every other key as a data element. fKeys is the set of keys
 * that the data loop skips.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD.Dita.Model
{
    public sealed class YamlFrontMatter
    {
        /// <summary>
        /// Names of keys that get their own prolog element, filled from each element's LocalName,
        /// so a YAML key must equal that name to be recognised.
        /// </summary>
        private readonly HashSet<string> fKeys = new HashSet<string>();
        private readonly Dictionary<string, IEnumerable<string>> fMapping = new Dictionary<string, IEnumerable<string>>();

        public bool IsEmpty => !HasId && fMapping.Count == 0;

        public bool HasId => Id.HasValue();

        public string Id { get; private set; }

        public YamlFrontMatter()
        {
            fKeys.AddRange(new[]
            {
                Constants.TOPIC_AUTHOR.LocalName,
                Constants.TOPIC_SOURCE.LocalName,
                Constants.TOPIC_PUBLISHER.LocalName,
                Constants.TOPIC_PERMISSIONS.LocalName,
                Constants.TOPIC_AUDIENCE.LocalName,
                Constants.TOPIC_CATEGORY.LocalName,
                Constants.TOPIC_RESOURCEID.LocalName,
                Constants.TOPIC_KEYWORD.LocalName
            });
        }

        public void Add(string key, string value)
        {
            // "id" is held in Id rather than in the mapping; any other single value is stored as a
            // one-item list.
            if (key == "id")
            {
                Id = value;
            }
            else
            {
                Add(key, new[] { value });
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key is already present.
        /// </summary>
        public void Add(string key, IEnumerable<string> values) => fMapping.Add(key, values);

        public void Render(RenderOptions options, IWriter writer)
        {
            // _AdjustId must run before _Render, so a suppressed id is already moved out of Id and
            // into the skipped keys.
            _AdjustId(options);
            _Render(options, writer);
        }

        private void _Render(RenderOptions options, IWriter writer)
        {
            _Write(Constants.TOPIC_AUTHOR, writer);
            _Write(Constants.TOPIC_SOURCE, writer);
            _Write(Constants.TOPIC_PUBLISHER, writer);
            _Write(Constants.TOPIC_PERMISSIONS, "view", writer);

            // The metadata wrapper appears only when audience, category or keyword is present, so
            // no empty metadata element is written.
            if (fMapping.ContainsKey(Constants.TOPIC_AUDIENCE.LocalName)
                || fMapping.ContainsKey(Constants.TOPIC_CATEGORY.LocalName)
                || fMapping.ContainsKey(Constants.TOPIC_KEYWORD.LocalName))
            {
                writer.StartElement(Constants.TOPIC_METADATA, null);
                _Write(Constants.TOPIC_AUDIENCE, "audience", writer);
                _Write(Constants.TOPIC_CATEGORY, writer);
                if (fMapping.ContainsKey(Constants.TOPIC_KEYWORD.LocalName))
                {
                    writer.StartElement(Constants.TOPIC_KEYWORDS, null);
                    _Write(Constants.TOPIC_KEYWORD, writer);
                    writer.EndElement();
                }
                writer.EndElement();
            }

            _Write(Constants.TOPIC_RESOURCEID, "appid", writer);

            // The remaining keys become data elements sorted by key name, each carrying only the
            // first value of its list; e.g. keys "zeta" and "alpha" give alpha before zeta.
            foreach (var key in fMapping.Keys.Except(fKeys).Select(k => k).OrderBy(k => k))
            {
                var atts = new AttributesBuilder().Add("name", key).Add("value", fMapping[key].First()).Build();
                writer.StartElement(Constants.TOPIC_DATA.LocalName, atts);
                writer.EndElement();
            }
        }


        private void _AdjustId(RenderOptions options)
        {
            // With UseIdFromYaml off, the id moves into the mapping under a key added to fKeys,
            // which neither a prolog element nor the data loop reads. Id is then cleared, so HasId
            // turns false.
            if (!options.UseIdFromYaml && HasId)
            {
                fKeys.Add("id");
                fMapping.Add("id", new[] { Id });
                Id = null;
            }
        }

        private void _Write(DitaClass elem, IWriter writer)
        {
            if (fMapping.ContainsKey(elem.LocalName))
            {
                foreach (var value in fMapping[elem.LocalName])
                {
                    writer.StartElement(elem, null);
                    // A value for which HasValue is false still yields an empty element.
                    if (value.HasValue())
                    {
                        writer.WriteEscape(value);
                    }
                    writer.EndElement();
                }
            }
        }

        /// <summary>
        /// Writes each value as an attribute of an empty element; e.g. audience ["a","b"] yields
        /// two audience elements with audience attributes a and b.
        /// </summary>
        private void _Write(DitaClass elem, string att, IWriter writer)
        {
            if (fMapping.ContainsKey(elem.LocalName))
            {
                foreach (var value in fMapping[elem.LocalName])
                {
                    var atts = new AttributesBuilder().Add(att, value.ToString()).Build();
                    writer.StartElement(elem, atts);
                    writer.EndElement();
                }
            }
        }

    }
}
