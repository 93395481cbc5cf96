using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Resman.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// Gives each ObjectItem a route back to its tree. Every request carries the tree's Id as
    /// Trigger, so replies can be matched to it. After Purge, any call throws.
    /// </summary>
    internal sealed class ObjectTreeProxy : IPurgeable
    {
        private ObjectTree fTree;

        public ObjectTreeProxy(ObjectTree tree)
        {
            fTree = tree;
        }

        public void Purge()
        {
            fTree = null;
        }

        public IImages Images => fTree.Images;

        public ObjectTreeMode Mode => fTree.Mode;

        public void FetchFolder(CmsId id, bool forced)
        {
            _Publisher.Publish(new FetchFolder { Trigger = fTree.Id, FolderId = id, IsForced = forced });
        }

        public void FetchVdm(CmsId id, bool current, bool forced)
        {
            _Publisher.Publish(new FetchVdm { Trigger = fTree.Id, VdmId = id, IsCurrent = current, IsForced = forced });
        }

        public void FetchDocument(CmsId id, bool current)
        {
            _Publisher.Publish(new FetchDocuments { Trigger = fTree.Id }.Add(id, current));
        }

        public void FetchMenu(CmsId id, bool insideVdm, bool busy)
        {
            _Publisher.Publish(new FetchActions { Trigger = fTree.Id, Ids = new[] { id }, InsideVdm = insideVdm, IsBusy = busy });
        }

        /// <summary>
        /// The tree keeps one selected item; the page shows the item in its list.
        /// </summary>
        public void NotifyItemChanged(ObjectItem item)
        {
            fTree.Select(item);
            _Publisher.Publish(new ItemChanged { Trigger = fTree.Id, Item = item });
        }

        public void NotifyItemSelected(ObjectItem item)
        {
            _Publisher.Publish(new ItemSelected { Trigger = fTree.Id, Item = item });
        }

        private IPublisher _Publisher => fTree.Publisher;
    }
}
