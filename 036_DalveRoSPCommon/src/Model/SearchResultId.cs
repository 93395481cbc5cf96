/*
 * Identifies one saved search result by its list, folder, plan and host. It is serialized through
 * its DataContract member names, while the URL helpers derived from ListRelativeUrl are kept out
 * of JSON. Create is where the display name and the key handed to the base class are built from
 * these parts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.Library.X;

using Newtonsoft.Json;

namespace DalveRo.SP.Common.Model {
    /// <summary>
    /// We need to make SearchResult value object serializable, so can't include anything being non .Net serializable;
    /// only primitive values can be included; either .Net primitives and user defined value objects;
    /// </summary>
    [DataContract]
    public sealed class SearchResultId : XIdBase, ISearchResultId {
        public SearchResultId() : this (string.Empty, string.Empty) {}
        [SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("ReSharper", "UnusedMember.Local" )]
        private SearchResultId(string name, string key) : base(name, key){}

        [JsonIgnore]
        public string WebRelativeUrl { get { return ListRelativeUrl.GetParentUrl(); } }
        [JsonIgnore]
        public string ListTitle { get { return ListRelativeUrl.GetLastUrlSegment(); } }
        [DataMember(Name = "list_url")]
        public string ListRelativeUrl { get; private set; }
        [DataMember(Name = "folder_url")]
        public string FolderRelativeUrl { get; private set; }

        [DataMember(Name = "plan_id")]
        public string PlanId { get; private set; }
        [DataMember(Name = "plan_name")]
        public string PlanName { get; private set; }
        [DataMember(Name = "host_id")]
        public SearchResultHostId HostId { get; private set; }
        public bool HasHostId { get { return HostId != SearchResultHostId.None; } }

        public bool MatchByPlanId(string planId) { return PlanId.Match(planId); }
        /// <summary>
        /// A copy keeps the list, folder, plan id and host and swaps only the plan name. Its key
        /// stays the same while its display name changes.
        /// </summary>
        public ISearchResultId Copy(string planName) { return Create(ListRelativeUrl, FolderRelativeUrl, PlanId, planName, HostId); }
        /// <summary>
        /// Ordering looks only at HostId, so results for different plans on the same host compare
        /// as equal.
        /// </summary>
        public int CompareTo(ISearchResultId other) { return Comparer<SearchResultHostId>.Default.Compare(HostId, other.HostId);}
        int IComparable.CompareTo(object obj) { return CompareTo(obj as ISearchResultId); }
        /// <summary>
        /// Head-id matching compares plan ids only, so any ISearchResultId with the same PlanId
        /// matches even when list, folder or host differ. An id of another type never matches.
        /// </summary>
        protected override bool _MatchByHeadIdCore(IXId xid) { var itemId = xid as ISearchResultId; return itemId != null && MatchByPlanId(itemId.PlanId);}

        public static ISearchResultId Create(string listRelativeUrl, string folderRelativeUrl, string planId, string planName, SearchResultHostId hostId) {
            var folderName = folderRelativeUrl.GetLastUrlSegment();
            var name = string.Format("{0} ({1})", folderName, planName);
            // For folder "/sites/a/Docs", plan id "p1" and a host whose enum value is 2, the key
            // is "/sites/a/Docs,p1,2". The name is the folder's last segment followed by the plan
            // name in parentheses.
            var key = string.Join(",", folderRelativeUrl, planId, (int)hostId);
            return new SearchResultId(name, key) { 
                ListRelativeUrl = listRelativeUrl, FolderRelativeUrl = folderRelativeUrl,
                PlanId = planId, PlanName = planName, HostId = hostId
            };
        }
    }
}
