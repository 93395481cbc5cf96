using System;
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Packet
{
    /// <summary>
    /// A node's new view model and, for a container, the view models of its children.
    /// </summary>
    public sealed class XNodeViewModelPacket
    {
        public IXNodeViewModel ViewModel { get; set; }

        public IEnumerable<IXNodeViewModel> ViewModelCollection { get; set; }

        /// <summary>
        /// Keeps the children in the order given instead of the container's own order; can only
        /// be switched on.
        /// </summary>
        public bool BuildInSortDisabled { get; private set; }

        public void DisableBuildInSort()
        {
            BuildInSortDisabled = true;
        }
    }

    /// <summary>
    /// Changes to one container's children, with the factory that builds view models for the
    /// added and updated view data.
    /// </summary>
    public sealed class XNodeViewModelSyncPacket
    {
        public XNodeViewModelSyncPacket(INodeCollectionSyncResult syncResult, Func<IXViewData, IXNodeViewModel> factory)
        {
            SyncResult = syncResult;
            Factory = factory;
        }

        public INodeCollectionSyncResult SyncResult { get; private set; }

        public Func<IXViewData, IXNodeViewModel> Factory { get; private set; }
    }

    /// <summary>
    /// Changes to nodes anywhere below a root, with the factory for their view models.
    /// </summary>
    public sealed class XNodeViewModelCollectionSyncPacket
    {
        public XNodeViewModelCollectionSyncPacket(INodeCollectionSyncResult syncResult, Func<IXViewData, IXNodeViewModel> factory)
        {
            SyncResult = syncResult;
            Factory = factory;
        }

        public INodeCollectionSyncResult SyncResult { get; private set; }

        public Func<IXViewData, IXNodeViewModel> Factory { get; private set; }
    }

    /// <summary>
    /// Whether a container that becomes selected loads its children.
    /// </summary>
    public sealed class XContainerSelectionChangePacket
    {
        public XContainerSelectionChangePacket(LoadRequestMode loadRequestMode)
        {
            LoadRequestMode = loadRequestMode;
        }

        public LoadRequestMode LoadRequestMode { get; private set; }
    }
}
