// Part of the document-server stand-in (the Renrilio.Garredex FS server can't be had): the
// repository's objects and types.
using System;
using System.Collections.Generic;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    /// <summary>
    /// What the repository refuses (an unknown object, a lock held by another user...); the
    /// services send it back as a fault.
    /// </summary>
    public sealed class RepositoryException : Exception
    {
        public RepositoryException(string message) : base(message)
        {
        }
    }

    public sealed class AttrDef
    {
        public AttrDef(string name, DataType type = DataType.STRING, bool repeating = false, string label = null, params string[] values)
        {
            Name = name;
            Type = type;
            Repeating = repeating;
            Label = label ?? name;
            Values = values.ToList();
        }

        public string Name { get; }
        public DataType Type { get; }
        public bool Repeating { get; }
        public string Label { get; }

        /// <summary>
        /// The values the schema service offers as value assistance.
        /// </summary>
        public List<string> Values { get; }
    }

    public sealed class TypeDef
    {
        public TypeDef(string name, string super, IEnumerable<AttrDef> attributes)
        {
            Name = name;
            Super = super;
            Attributes = attributes.ToList();
        }

        public string Name { get; }
        public string Super { get; }

        /// <summary>
        /// The type's own attributes; the inherited ones come from its super type.
        /// </summary>
        public List<AttrDef> Attributes { get; }
    }

    /// <summary>
    /// One repository object (a sysobject version, a user, a format, a relation...): attribute
    /// values as text (dates ISO 8601, booleans true/false), repeating ones in order, and the
    /// content file when it has content.
    /// </summary>
    public sealed class RepoObject
    {
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public string Id => Get("r_object_id");
        public string Type => Get("r_object_type");
        public string Name => Get("object_name");

        /// <summary>
        /// Path of the content file relative to the repository folder, or null.
        /// </summary>
        public string ContentFile { get; set; }

        public IEnumerable<string> Names => values.Keys;

        public string Get(string name)
        {
            return values.TryGetValue(name, out var list) && list.Count > 0 ? list[0] : null;
        }

        public IList<string> GetAll(string name)
        {
            return values.TryGetValue(name, out var list) ? list : (IList<string>)new string[0];
        }

        public bool Has(string name)
        {
            return values.ContainsKey(name);
        }

        public RepoObject Set(string name, params string[] list)
        {
            values[name] = list.ToList();
            return this;
        }

        public bool HasLabel(string label)
        {
            return GetAll("r_version_label").Contains(label);
        }

        public RepoObject Clone()
        {
            var copy = new RepoObject { ContentFile = ContentFile };
            foreach (var pair in values)
            {
                copy.values[pair.Key] = pair.Value.ToList();
            }
            return copy;
        }
    }
}
