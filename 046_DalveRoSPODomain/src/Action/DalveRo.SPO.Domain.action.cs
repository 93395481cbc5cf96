/*
 * Defines the Message subclasses used in the action flow. FetchActions names the object ids,
 * parent and entry whose actions are wanted. ActionsFetched carries action names for one base
 * type. ExecuteAction and ExecuteSiteAction carry one action name with its targets,
 * RequestExecuteAction wraps an ExecuteAction, and ActionDone carries just a name. Every
 * constructor hands its source, a Message or a string, to the Message base constructor, and action
 * names are plain strings that nothing here checks against ActionKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Domain.Action
{
    public sealed class ActionDone : Message
    {
        public ActionDone(Message src, string action) : base(src)
        {
            Action = action;
        }

        public string Action { get; }
    }

    public sealed class ActionsFetched : Message
    {
        public ActionsFetched(Message src, CmsType baseType, IEnumerable<string> actions) : base(src)
        {
            BaseType = baseType;
            // Actions keeps the given sequence without copying it, so a lazy query is re-run each
            // time the property is enumerated.
            Actions = actions;
        }

        public CmsType BaseType { get; }

        public IEnumerable<string> Actions { get; }

        /// <summary>
        /// IsBusy and QueryPlans are not set by the constructor, so they stay false and null until
        /// a receiver sets them.
        /// </summary>
        public bool IsBusy { get; set; }

        public IEnumerable<IQueryPlan> QueryPlans { get; set; }
    }

    public class ExecuteAction : Message
    {
        /// <summary>
        /// ObjectIds has an initializer, and that runs before any constructor body, so every
        /// overload can add to it; this one leaves it empty.
        /// </summary>
        public ExecuteAction(string src, string action, string eid) : base(src)
        {
            Action = action;
            EntryId = eid;
        }

        /// <summary>
        /// A null cid leaves ObjectIds empty rather than holding a null entry.
        /// </summary>
        public ExecuteAction(string src, string action, string eid, CmsId cid) : this(src, action, eid)
        {
            if (cid != null)
            {
                ObjectIds.Add(cid);
            }
        }

        /// <summary>
        /// Repeats the first overload's body because a Message source needs the other base
        /// constructor and can't chain to the string overload.
        /// </summary>
        public ExecuteAction(Message src, string action, string eid, CmsId cid) : base(src)
        {
            Action = action;
            EntryId = eid;
            if (cid != null)
            {
                ObjectIds.Add(cid);
            }
        }

        public ExecuteAction(string src, string action, string eid, IEnumerable<CmsId> cids) : this(src, action, eid)
        {
            ObjectIds.AddRange(cids);
        }

        public string Action { get; }

        public string EntryId { get; }

        public CmsId ParentId { get; set; }

        public IList<ICmsObject> Objects { get; set; }

        public IList<CmsId> ObjectIds { get; set; } = new List<CmsId>();

        public string WorkSetId { get; set; }

        public ISession Session { get; set; }
    }

    public sealed class ExecuteSiteAction : Message
    {
        public ExecuteSiteAction(string src, string action, string entryId, string worksetId) : base(src)
        {
            Action = action;
            EntryId = entryId;
            WorkSetId = worksetId;
        }

        public string Action { get; }

        public string EntryId { get; }

        public string WorkSetId { get; }

        public object Payload { get; set; }
    }

    public sealed class FetchActions : Message
    {
        public FetchActions(string src, CmsId objId, CmsId parentId, string entryId) : base(src)
        {
            // A null objId gives an empty sequence, so ObjectIds is non-null here; the list
            // overload below stores objIds as given, null included.
            ObjectIds = objId == null ? Enumerable.Empty<CmsId>() : new[] { objId };
            ParentId = parentId;
            EntryId = entryId;
        }

        public FetchActions(string src, IEnumerable<CmsId> objIds, CmsId parentId, string entryId) : base(src)
        {
            ObjectIds = objIds;
            ParentId = parentId;
            EntryId = entryId;
        }

        /// <summary>
        /// For objects outside any work set entry, such as search results in the task set.
        /// </summary>
        public FetchActions(string src, IEnumerable<CmsId> objIds) : this(src, objIds, null, null)
        {
        }

        /// <summary>
        /// Starts true, so it reads false only after a receiver sets it.
        /// </summary>
        public bool Succeeded { get; set; } = true;

        public IEnumerable<CmsId> ObjectIds { get; }

        public CmsId ParentId { get; }

        public string EntryId { get; }

        public bool IsBusy { get; set; }

        public bool IsBrowser { get; set; }

        public bool IsReadOnly { get; set; }
    }

    public sealed class RequestExecuteAction : Message
    {
        public RequestExecuteAction(Message src, ExecuteAction cmd) : base(src)
        {
            Command = cmd;
        }

        public ExecuteAction Command { get; }
    }
}
