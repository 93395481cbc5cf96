/*
 * Holds the raw fields of a SharePoint object as an ordered list of string key/value pairs and
 * derives identity, type, URL and lock state from well-known field names. Add keeps the first
 * value stored for a key, and every derived property reads through _Get, which returns the first
 * matching entry or null. Rebase rewrites the URL fields in place after a move. PatchDeltaFrom
 * fills gaps in a draft from another CmsData, while PatchDiffFrom overwrites entries with fresher
 * values. A static counter records how many instances have been constructed.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.SharePoint;
using Newtonsoft.Json;

namespace DalveRo.SPO.Query.Depot
{
    using SP = SharePoint.SP;

    internal sealed class CmsData : ICmsData
    {
        #region Static Members

        /// <summary>
        /// Shared zero-length sequence for callers that need an empty result without allocating
        /// one.
        /// </summary>
        public static readonly IEnumerable<ICmsData> Empty = Enumerable.Empty<ICmsData>();

        /// <summary>
        /// Incremented by every constructor call and never decremented, so Dump reports the total
        /// number of instances created, not the number still alive.
        /// </summary>
        private static int fSeed = 0;

        public static string Dump() => $"{nameof(CmsData)}.Seed - {fSeed}";

        #endregion

        #region Fields

        /// <summary>
        /// Kept as a list rather than a dictionary, so each lookup scans it and takes the first
        /// entry whose Match accepts the key.
        /// </summary>
        private readonly List<KeyValue> fStorage = new List<KeyValue>();

        #endregion

        #region Construction

        public CmsData()
        {
            fSeed++;
        }

        #endregion

        #region ICmsData Implementation

        public string this[string key] => _Get(key);

        /// <summary>
        /// Falls back to "Id" only when "UniqueId" is absent, because _Get returns null for a
        /// missing key.
        /// </summary>
        [JsonIgnore]
        public string UniqueId => this["UniqueId"] ?? this["Id"];

        [JsonIgnore]
        public int VStamp => this["owshiddenversion"].ToInt(-1);

        /// <summary>
        /// The version comes from "owshiddenversion" through ToInt with -1 as its argument, and
        /// CmsId pairs it with UniqueId and Name.
        /// </summary>
        [JsonIgnore]
        public string Name => this["FileLeafRef"] ?? this["Title"];

        /// <summary>
        /// Unlike Name, this prefers Title and treats an empty Title like a missing one, so an item
        /// whose Title is "" shows its FileLeafRef.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                string title = this["Title"];
                if (!string.IsNullOrEmpty(title)) return title;

                return this["FileLeafRef"];
            }
        }

        /// <summary>
        /// Built anew on every read from the three derived properties, so it reflects any later
        /// patch of the underlying fields.
        /// </summary>
        [JsonIgnore]
        public CmsId Id => new CmsId(UniqueId, VStamp, Name);

        [JsonIgnore]
        public CmsType BaseType
        {
            // The checks run in a fixed order and the first hit wins: "RecycleBinEnabled" marks a
            // site; a "BaseType" field marks a library when it equals the DocumentLibrary enum
            // name and a list otherwise; then FSObjType "0" is a file, "2" is a site and "1" is a
            // folder, or a DocumentSet when its ContentTypeId starts with the document set prefix.
            // Anything else, including an object with none of these fields, is Other.
            get
            {
                // virtual object
                if (_Has("RecycleBinEnabled")) return CmsType.Site;

                // Library vs List
                if (_Has("BaseType"))
                {
                    return _Get("BaseType") == Microsoft.SharePoint.Client.BaseType.DocumentLibrary.ToString()
                        ? CmsType.Library 
                        : CmsType.List;
                }
                if (_Has("FSObjType"))
                {
                    string fsObjType = _Get("FSObjType");
                    if (fsObjType == 0.ToString()) return CmsType.File;
                    if (fsObjType == 1.ToString())
                    {
                        string ctId = _Get("ContentTypeId");
                        string htmlName = _Get("HTML_x0020_File_x0020_Type");

                        return ctId.StartsWithIgnoreCase(SP.DocumentSetContentTypeId)
                            ? CmsType.DocumentSet
                            : CmsType.Folder;
                    }
                    if (fsObjType == 2.ToString()) return CmsType.Site;
                }
                return CmsType.Other;
            }
        }

        /// <summary>
        /// Not derived from the fields: callers set it, and it gates PatchDeltaFrom.
        /// </summary>
        [JsonIgnore]
        public bool IsDraft { get; set; }

        /// <summary>
        /// Uses the first of the three URL fields that is present, so objects resolve through
        /// whichever of these fields they carry.
        /// </summary>
        [JsonIgnore]
        public string ServerRelativeUrl => this["ServerRelativeUrl"] ?? this["FileRef"] ?? this["RootFolder.ServerRelativeUrl"];

        /// <summary>
        /// Copies the pairs into a new dictionary on every read, and it is the content member that
        /// serialization writes, since the derived properties carry JsonIgnore.
        /// </summary>
        public object Data => fStorage.ToDictionary(kv => kv.Key, kv => kv.Value);

        /// <summary>
        /// Compares CheckoutUser with the user's Title without regard to case: no value means
        /// unlocked, and any other name means another user holds the item.
        /// </summary>
        public CmsLock GetLock(CmsUser user)
        {
            string value = this["CheckoutUser"];
            if (!value.HasValue()) return CmsLock.Unlocked;
            if (!value.MatchIgnoreCase(user.Title)) return CmsLock.LockedByAnother;

            return CmsLock.LockedByMe;
        }

        /// <summary>
        /// The new URL swaps the old prefix of the current ServerRelativeUrl for the new one. It is
        /// written to FileRef and ServerRelativeUrl where those entries exist, and FileDirRef
        /// becomes everything before the last slash, so "/sites/a/Docs/x.txt" gives
        /// "/sites/a/Docs".
        /// </summary>
        public void Rebase(string oldRelUrl, string newRelUrl)
        {
            var kvRef = _GetItem("FileRef");
            var kvRefDir = _GetItem("FileDirRef");

            string oldRef = ServerRelativeUrl;
            string newRef = oldRef.ReplaceUrlPrefix(oldRelUrl, newRelUrl);
            if (kvRef != null) kvRef.Value = newRef;
            var kvSrvUrl = _GetItem("ServerRelativeUrl");
            if (kvSrvUrl != null) kvSrvUrl.Value = newRef;

            if (kvRefDir != null)
            {
                int index = newRef.LastIndexOf("/");
                kvRefDir.Value = newRef.Substring(0, index);
            }
        }

        /// <summary>
        /// Only a draft takes this merge, and only from another CmsData. Keys already present keep
        /// their values, so the draft's own edits win and the source only supplies fields the draft
        /// lacks.
        /// </summary>
        public void PatchDeltaFrom(ICmsData srcData)
        {
            if (!IsDraft || srcData == null) return;
            var src = srcData as CmsData;
            if (src != null)
            {
                // merge raw list
                var patchSet = new List<KeyValue>();
                foreach (var srcItem in src.fStorage)
                {
                    string srcKey = srcItem.Key;
                    // Search hit-highlighting text belongs to a single query and is never copied
                    // into the draft.
                    if (srcKey == "HitHighlightedSummary") continue;
                    if (fStorage.FirstOrDefault(item => item.Key == srcKey) == null) patchSet.Add(srcItem);
                }
                fStorage.AddRange(patchSet);
            }
        }

        /// <summary>
        /// Each incoming entry replaces the existing entry with the exact same key and is appended
        /// at the end, so updated keys move to the tail of the list.
        /// </summary>
        public void PatchDiffFrom(ICmsData newData)
        {
            if (newData == null) return;
            var delta = newData as CmsData;
            if (delta != null)
            {
                var newSet = delta.fStorage;

                foreach (var newItem in newSet)
                {
                    var oldItem = fStorage.FirstOrDefault(item => item.Key == newItem.Key);
                    if (oldItem != null) fStorage.Remove(oldItem);

                    fStorage.Add(newItem);
                }

                // Removals are collected first because removing from fStorage while enumerating it
                // throws.
                var removeSet = new List<KeyValue>();
                foreach (var item in fStorage)
                {
                    // Keys missing from the new data normally survive, but CheckoutUser is
                    // dropped, so a fresh read without it clears a stale lock that GetLock would
                    // otherwise still report.
                    if (newSet.FirstOrDefault(newItem => newItem.Key == item.Key) != null) continue;
                    // manual reset
                    if (item.Key == "CheckoutUser") removeSet.Add(item);
                }
                foreach (var item in removeSet)
                {
                    fStorage.Remove(item);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A missing key throws, but a value that fails HasValue and a key already stored are both
        /// dropped silently, so the first value added for a key is the one that stays.
        /// </summary>
        public void Add(string key, object valObj)
        {
            if (!key.HasValue()) throw new System.ArgumentNullException(nameof(key));
            string value = valObj?.ToString();
            if (!value.HasValue()) return;
            if (_Has(key)) return;
            fStorage.Add(new KeyValue(key, value));
        }

        /// <summary>
        /// FirstOrDefault over the values yields null when no entry matches, and every ?? fallback
        /// above relies on that.
        /// </summary>
        private string _Get(string key) =>
            fStorage
                .Where(item => item.Match(key))
                .Select(item => item.Value)
                .FirstOrDefault();

        private KeyValue _GetItem(string key) =>
            fStorage.FirstOrDefault(item => item.Match(key));

        private bool _Has(string key) => _Get(key) != null;

        #endregion
    }
}
