/*
 * Stands in for a CMS object in tests. Its indexer reads a dictionary the test fills. Its Id is
 * built from ChronicleId, version 1 and Name, and it counts as a document only while BaseType is
 * File. Every other member is either settable or a fixed default, and its ancestry, rebase and
 * patch members do nothing.
 */
using System.Collections.Generic;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;

namespace SPO.Tests
{
    /// <summary>A CMS object with the few values the tests set; the rest are defaults.</summary>
    sealed class FakeObject : ICmsObject
    {
        /// <summary>
        /// Backs the indexer below, so tests set values by adding keys here.
        /// </summary>
        public Dictionary<string, string> Data { get; } = new Dictionary<string, string>();
        /// <summary>
        /// A key that was never added yields null instead of throwing.
        /// </summary>
        public string this[string key] => Data.TryGetValue(key, out var v) ? v : null;
        /// <summary>
        /// Built anew on each read, so changing ChronicleId or Name changes the Id.
        /// </summary>
        public CmsId Id => new CmsId(ChronicleId, 1, Name);
        public string ChronicleId { get; set; } = "{00000000-0000-0000-0000-000000000001}";
        public string Name { get; set; }
        public string DisplayName => Name;
        public CmsType BaseType { get; set; } = CmsType.File;
        public CmsLock Lock { get; set; }
        public string Version { get; set; } = "1.0";
        public string Format => null;
        public string FolderRelativeUrl { get; set; }
        public string ListId => null;
        public string WebId => null;
        public string WebRelativeUrl { get; set; }
        public string RootFolderRelativeUrl => null;
        public string ServerRelativeUrl { get; set; }
        public IEnumerable<NamedValue> Hints => null;
        /// <summary>
        /// Any BaseType other than File makes the object a container.
        /// </summary>
        public bool IsContainer => !IsDocument;
        public bool IsDocument => BaseType == CmsType.File;
        public bool IsEditable { get; set; }
        public bool IsReadOnly => false;
        public bool IsDraft => false;
        /// <summary>
        /// Reports no ancestry for any URL, and the three methods below leave the object as it is.
        /// </summary>
        public bool IsDescendantOf(string serverRelativeUrl) => false;
        public void Rebase(string oldRelUrl, string newRelUrl) { }
        public void PatchDeltaFrom(ICmsObject srcObj) { }
        public void PatchDiffFrom(ICmsObject newObj) { }
    }
}
