/*
 * Lets tree items reach their ObjectTree through a narrow surface. Requests for folders, VDMs,
 * documents and menu actions, and item-change notices, are published on the tree's bus with
 * Trigger set to the tree's Id, so replies can be matched back. Images and the publisher are read
 * from the tree on each call.
 */
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Select.Events;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeProxy : IPurgeable
    {
        private ObjectTree fTree;

        public ObjectTreeProxy(ObjectTree tree)
        {
            fTree = tree;
        }

        /// <summary>
        /// Calls after Purge have no tree to read Id, Images or Publisher from.
        /// </summary>
        public void Purge()
        {
            fTree = null;
        }

        public IImages Images
        {
            get { return fTree.Images; }
        }

        public bool ContainerOnly
        {
            get { return true; }
        }

        public void FetchFolder(CmsId id, bool forced)
        {
            _Publisher.Publish(new FetchFolder()
            {
                Trigger = fTree.Id,
                FolderId = id,
                IsForced = forced
            });
        }

        public void FetchVdm(CmsId id, bool current, bool forced)
        {
            _Publisher.Publish(new FetchVdm()
            {
                Trigger = fTree.Id,
                VdmId = id,
                IsCurrent = current,
                IsForced = forced
            });
        }

        public void FetchDocument(CmsId id, bool current)
        {
            // Wraps the single id in a FetchDocuments request through its Add method.
            _Publisher.Publish(new FetchDocuments() { Trigger = fTree.Id }.Add(id, current));
        }

        public void FetchMenu(CmsId id, ObjectItemState state)
        {
            // Only this one item's id is sent, with its VDM and busy flags taken from state.
            _Publisher.Publish(new FetchActions()
            {
                Trigger = fTree.Id,
                Ids = new[] { id },
                InsideVdm = state.InsideVdm,
                IsBusy = state.IsBusy
            });
        }

        public void NotifyItemChanged(ObjectItem item)
        {
            _Publisher.Publish(new ItemChanged()
            {
                Trigger = fTree.Id,
                Item = item
            });
        }

        private IPublisher _Publisher
        {
            get { return fTree.Publisher; }
        }
    }
}
