/*
 * Keeps display profile collections per list and builds the field-value lists shown as a property
 * summary or as full properties. Collections are found either by list id, matched by head id, or
 * by list-relative path, ignoring case; updates and lookups of the shared dictionary take fLock.
 * The summary field names are read from the display manifest at construction and again whenever
 * configuration data changes; each reload also clears all collections. If the manifest lists no
 * summary fields, or does not exist, a built-in list of names is used.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Profile;
using DalveRo.Library.Profile.Core;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Profile
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class DisplayProfileManager : DataManagerBase, IDisplayProfileManager
    {
        public DisplayProfileManager(IXLogger logger, IPubSub pubsub, ISpDataConfig spDataConfig) : base(logger, pubsub, spDataConfig)
        {
            // Loading in the constructor means the summary field names are ready before any caller
            // asks for a summary.
            _Load();
        }

        /// <summary>
        /// Returns no values when the list has no collection or that collection has no fields
        /// profile.
        /// </summary>
        public IEnumerable<IFieldValue> CreatePropertiesSummary(IXId listId, IXData data)
        {
            var profile = FindFieldsProfile(listId);

            if (profile == null)
                return new IFieldValue[0];

            // Values come in the order of the summary name list, not of the data; a name is
            // skipped when the data lacks it or the fields profile does not know it.
            return fPropertiesSummaryFieldNames.Where(data.Keys.Contains)
                                               .Select(fieldName => new {fieldName, field = profile.FindField(fieldName)})
                                               .Where(b => b.field != null).Select(b => new FieldValue(b.field, data[b.fieldName])); 
        }

        /// <summary>
        /// Unlike the summary, every data key known to the fields profile is kept, sorted by
        /// display name.
        /// </summary>
        public IEnumerable<IFieldValue> CreateProperties(IXId listId, IXData data)
        {
            var profile = FindFieldsProfile(listId);

            if (profile == null)
                return new IFieldValue[0];

            return data.Keys.Select(fieldName => new { fieldName, field = profile.FindField(fieldName) })
                            .Where(b => b.field != null).Select(b => new FieldValue(b.field, data[b.fieldName]))
                            .OrderBy(f => f.DisplayName);
        }

        public IFieldsProfile FindFieldsProfile(IXId listId)
        {
            // Lookups use the id indexer, which matches by head id rather than by equality.
            var dc = this[listId];

            return dc == null
                ? null
                : dc.FieldsProfile;
        }

        public IFieldsProfile FindFieldsProfile(string listRelativeUrl)
        {
            var dc = this[listRelativeUrl];

            return dc == null
                ? null
                : dc.FieldsProfile;
        }

        /// <summary>
        /// Updates and the lookups in the indexers both access fProfiles under the lock.
        /// </summary>
        public void UpdateFieldsProfile(IXId listId, IFieldsProfile profile)
        {
            lock (fLock)
            {
                _FindOrCreateProfileCollection(listId).UpdateFieldsProfile(profile);
            }
        }

        public void AddOrUpdateDisplayProfile(IXId listId, IDisplayProfile profile)
        {
            lock (fLock)
            {
                _FindOrCreateProfileCollection(listId).AddOrUpdateDisplayProfile(profile);
            }
        }

        public IEnumerable<string> FindProfileNames(IXId listId)
        {
            lock (fLock)
            {
                // ToArray copies the names while the lock is held, so the caller never enumerates
                // the live dictionary keys.
                var dc = this[listId];

                return dc == null
                    ? new string[0]
                    : dc.ProfileNames.ToArray();
            }
        }

        public IProfileSelection SelectProfile(IXId listId, string profileName = null, IEnumerable<string> extraFieldNames = null)
        {
            lock (fLock)
            {
                var dc = this[listId];

                // A list with no collection gets the default selection with no fields and an empty
                // name.
                return dc == null
                    ? new DisplayProfileSelection()
                    : dc.SelectProfile(profileName, extraFieldNames);
            }
        }

        protected override void _ConfigDataCore()
        {
            // A reload clears every collection, so fields and display profiles registered earlier
            // must be added again.
            _Load();
        }

        private bool _ManifestExists { get { return File.Exists(_DisplayManifest); } }

        private string _DisplayManifest { get { return _SpDataConfig.DisplayManifest; } }

        /// <summary>
        /// Linear scan for the first key whose head id matches; with several matching keys, the
        /// first in dictionary enumeration wins.
        /// </summary>
        private DisplayProfileCollection this[IXId xid]
        {
            get
            {
                lock (fLock)
                {
                    var found = fProfiles.Keys.FirstOrDefault(id => id.MatchByHeadId(xid));

                    return found == null
                        ? null
                        : fProfiles[found];
                }
            }
        }

        private DisplayProfileCollection this[string listRelativeUrl]
        {
            get
            {
                lock (fLock)
                {
                    var found = fProfiles.Keys.FirstOrDefault(id => id.Path.MatchIgnoreCase(listRelativeUrl));

                    return found == null
                        ? null
                        : fProfiles[found];
                }
            }
        }

        private void _Reset()
        {
            lock (fLock)
            {
                fProfiles.Clear();
            }
            // The summary names are cleared outside the lock; only fProfiles is guarded by fLock.
            fPropertiesSummaryFieldNames.Clear();
        }

        private void _Load()
        {
            _Reset();
            // Without a manifest file no names are loaded and the built-in names below take over.
            if (_ManifestExists)
                _LoadManifest();
            _EnsureBuildInSummaryFieldNames();
        }

        private void _LoadManifest()
        {
            var doc = _DisplayManifest.LoadXml(_Logger);
            _InitializePropertiesSummaryFieldNames(doc);
        }

        private void _InitializePropertiesSummaryFieldNames(System.Xml.Linq.XNode doc)
        {
            // Only Field elements under Display/Properties/Summary/Default/Fields count; each
            // contributes its Name attribute.
            var summary = doc.XPathSelectElement("Display/Properties/Summary/Default/Fields");
            if (summary != null)
                fPropertiesSummaryFieldNames.AddRange(summary.Elements("Field").Select(f => f.AttrString("Name")));
        }

        private void _EnsureBuildInSummaryFieldNames()
        {
            // The built-in names are added only when the manifest supplied none, so a manifest
            // list fully replaces them.
            if (fPropertiesSummaryFieldNames.IsEmpty())
                fPropertiesSummaryFieldNames.AddRange(BuildInSummaryFieldNames);
        }

        /// <summary>
        /// Callers hold fLock here; the method touches fProfiles directly.
        /// </summary>
        private DisplayProfileCollection _FindOrCreateProfileCollection(IXId xid)
        {
            var found = fProfiles.Keys.FirstOrDefault(id => id.MatchByHeadId(xid));

            // A new collection is keyed by the given id, and later ids with the same head id find
            // it.
            if (found == null)
                fProfiles[xid] = new DisplayProfileCollection();

            // found is null exactly when the collection was just stored under xid.
            return fProfiles[found ?? xid];
        }

        // ReSharper disable once InconsistentNaming
        private static readonly string[] BuildInSummaryFieldNames = {"FileLeafRef", "_dlc_DocId", "Title", "File_x0020_Type", "__UIVersionString", "Created", "Author", "Modified", "Editor", "CheckoutUser"};

        /// <summary>
        /// Keys are list ids and are compared by head id through the scans above, not by dictionary
        /// hashing.
        /// </summary>
        private readonly IDictionary<IXId, DisplayProfileCollection> fProfiles = new Dictionary<IXId, DisplayProfileCollection>();
        private readonly object fLock = new object();
        private readonly List<string> fPropertiesSummaryFieldNames = new List<string>();
    }
}
