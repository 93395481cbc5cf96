/*
 * Base for all SP tree nodes. It exposes values derived from the SpId (guid, version, url) and
 * from data fields (document id, lock status). Services are found by searching the node itself and
 * then its ancestors, so a node only reaches the data and event services while attached under a
 * node implementing them, such as SpSite. Request data is gathered by NavigateUpward: each node's
 * _VisitorCore reports itself, and the walk continues through visitor-aware parents. Refresh runs
 * the subclass's _FetchCore; the base fetch and visit do nothing.
 */
using System;

using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Visitor;
using DalveRo.SP.Data.Visitor.Core;

namespace DalveRo.SP.Data.Model
{
    internal class SpNode : XNode, ISpItem, ISpVisitorAware
    {
        protected SpNode(IXId xid, IXData data) : base(xid, data) { }

        public Guid Guid
        {
            get { return _SpId.Guid; }
        }

        public VersionInfo Version
        {
            get { return _SpId.Version; }
        }

        public virtual string RelativeWebUrl
        {
            get
            {
                var web = _FindAncestorByType<SpWeb>();
                // The nearest SpWeb ancestor supplies the url, and SpSite counts since it derives
                // from SpWeb. With no web ancestor the result is the empty string.
                return web == null ? string.Empty : web.RelativeWebUrl;
            }
        }

        public string RelativeUrl
        {
            get { return Id.Path; }
        }

        public string DocId
        {
            get { return Data["_dlc_DocId"]; }
        }

        public string UniqueName
        {
            get
            {
                // For example, with template "My_Doc_1-0{0}.docx", a node locked by me gives
                // "My_Doc_1-0.docx" and any other status gives "My_Doc_1-0_v.docx".
                var suffix = Data["LockStatus"].ToLockStatus() == XLockStatus.LockMe ? string.Empty : "_v";
                return string.Format(_SpId.KeyNameTemplate, suffix);
            }
        }

        public XLockStatus LockStatus
        {
            get { return Data["LockStatus"].ToLockStatus(); }
        }

        public bool IsLockedByMe
        {
            get { return LockStatus == XLockStatus.LockMe; }
        }

        public bool HasMyLock
        {
            get
            {
                var status = LockStatus;
                // A pending lock counts as mine, unlike IsLockedByMe.
                return status == XLockStatus.LockMe || status == XLockStatus.Pending;
            }
        }

        public void UpdateLockStatus()
        {
            // Data must be an SpData, or the cast throws.
            var data = (SpData)Data;
            // Only Pending is promoted to LockMe; every other status is left unchanged.
            if (data["LockStatus"].ToLockStatus() == XLockStatus.Pending)
            {
                data["LockStatus"] = XLockStatus.LockMe.ToString();
            }
        }

        public void NavigateUpward(ISpNodeVisitor visitor)
        {
            // The node reports itself before its ancestors, so a collector sees the chain from the
            // node upward. The walk stops at the first parent that is not ISpVisitorAware.
            _VisitorCore(visitor);
            var spVisitorAware = Parent as ISpVisitorAware;
            if (spVisitorAware != null)
            {
                spVisitorAware.NavigateUpward(visitor);
            }
        }

        protected virtual void _VisitorCore(ISpNodeVisitor visitor) { }

        public override IXViewData CreateViewDataForSelf()
        {
            return new SpViewData(Id, Data);
        }

        public override void Refresh(IXNodeActionPackage package)
        {
            // The base Refresh is not called; the whole refresh is the subclass fetch.
            _FetchCore(package);
        }

        protected override IXNodeData _CreateNodeDataCore()
        {
            // A fresh collector on each call keeps data from earlier requests out.
            var collector = new SpNodeDataCollector();
            NavigateUpward(collector);
            return collector.NodeData;
        }

        protected virtual void _FetchCore(IXNodeActionPackage package) { }

        protected Guid _FindGuidByType<T>() where T : SpNode
        {
            var spNode = _FindSelfOrAncestorByType<T>();
            // Guid.Empty stands for no matching node on the chain.
            return spNode != null ? spNode.Guid : Guid.Empty;
        }

        private SpId _SpId
        {
            // Id must be an SpId, or the cast throws.
            get { return (SpId)Id; }
        }

        protected IEventService _EventService
        {
            // Looked up on every access with no caching. A detached node finds none and gets null.
            get { return _FindSelfOrAncestorByType<IEventService>(); }
        }

        protected ISpDataService _SpDataService
        {
            get { return _FindSelfOrAncestorByType<ISpDataService>(); }
        }

        IXData ISpItem.Data
        {
            get { return Data; }
        }
    }
}
