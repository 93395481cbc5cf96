/*
 * Defines messages about fetched objects. ObjectFetchFailed is an ErrorMessage that holds the
 * affected ids and offers a first-id shortcut and a membership test. ObjectsUpdated carries a
 * CmsSyncResult, and WebUpdated passes its result and a from-cache flag to UpdatedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Fetch
{
    public sealed class ObjectFetchFailed : ErrorMessage
    {
        public ObjectFetchFailed(Message src, string msg, CmsId cid) : base(src, msg)
        {
            ObjectIds = new[] { cid };
            // cid must not be null, since ToString is called on it.
            LogData.target = cid.ToString();
        }

        public ObjectFetchFailed(Message src, string msg, IEnumerable<CmsId> cids) : base(src, msg)
        {
            ObjectIds = cids;
            LogData.target = cids.ToString();
        }

        public IEnumerable<CmsId> ObjectIds { get; }

        public CmsId ObjectId => ObjectIds.FirstOrDefault();

        /// <summary>
        /// Returns false rather than throwing when ObjectIds is null.
        /// </summary>
        public bool Has(CmsId cid) => ObjectIds?.Contains(cid) ?? false;
    }

    public sealed class ObjectsUpdated : Message
    {
        public ObjectsUpdated(Message src, CmsSyncResult result) : base(src)
        {
            SyncResult = result;
        }

        public CmsSyncResult SyncResult { get; }
    }

    public sealed class WebUpdated : UpdatedMessage
    {
        public WebUpdated(Message src, CmsSyncResult result, bool fromCache = false) : base(src, result, fromCache) {}
    }
}
