/*
 * Defines the messages around fetching: completion with IDs, errors and a path map; sync results
 * for added objects and updated containers; fetched data with its user; a container refresh; and a
 * root web entry request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;
using DalveRo.Log;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FetchDone : Message {
        /// <summary>
        /// Created empty with each message; it has no setter, so callers fill it but cannot replace
        /// it.
        /// </summary>
        public IDictionary<string, string> PathMap { get; } = new Dictionary<string, string>();
        public FetchDone(Message src, IEnumerable<string> chronicleIds) : base(src) => ChronicleIds = chronicleIds;
        /// <summary>
        /// First ID, or null when the list is null or empty; for example, ["a","b"] gives "a".
        /// </summary>
        public string ChronicleId => ChronicleIds?.FirstOrDefault();
        public IEnumerable<string> ChronicleIds { get; }
        public IEnumerable<Exception> Errors { get; set; }
        public bool IsEditing { get; set; }
        /// <summary>
        /// False when Errors is null, because null == false is false; true only when IsEmpty
        /// reports false.
        /// </summary>
        public bool HasError => Errors?.IsEmpty() == false;
    }

    public sealed class ObjectsAdded : Message {
        public ObjectsAdded(Message src, CmsSyncResult result) : base(src) { SyncResult = result; }
        public CmsSyncResult SyncResult { get; }
    }

    public sealed class ObjectsFetched : Message {
        public ObjectsFetched(Message src, IEnumerable<ICmsData> data, CmsUser user) : base(src) => (Data, User) = (data, user);
        public IEnumerable<ICmsData> Data { get; }
        public CmsUser User { get; }
    }
    public sealed class RefreshContainer : Message {
        /// <summary>
        /// TargetChildIds is null when omitted.
        /// </summary>
        public RefreshContainer(Message src, CmsId containerId, IEnumerable<string> targetChildIds = null) : base(src) {
            (ContainerId, TargetChildIds) = (containerId, targetChildIds);
        }
        public CmsId ContainerId { get; }
        public IEnumerable<string> TargetChildIds { get; }
    }
    public sealed class FetchRootWebEntry : Message {
        public FetchRootWebEntry(string src, string worksetId, ISession session) : base(src) { WorkSetId = worksetId; Session = session; }
        public string WorkSetId { get; }
        public ISession Session { get; }
    }
    public sealed class ContainerUpdated : UpdatedMessage {
        /// <summary>
        /// fromCache defaults to false and is passed with the result to UpdatedMessage.
        /// </summary>
        public ContainerUpdated(Message src, CmsSyncResult result, bool fromCache = false) : base(src, result, fromCache){ }

    }
}
