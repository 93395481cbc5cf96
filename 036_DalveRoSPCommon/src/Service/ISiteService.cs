/*
 * Drives the site tree. It builds the root view model, loads and refreshes containers and nodes by
 * id path, creates, renames and deletes folders, starts searches and search plans, imports into
 * and exports from containers, and handles clipboard copy, move and paste.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Common.Service
{
    public interface ISiteService
    {
        IXContainerViewModel CreateRootViewModel(ISiteServiceProvider serviceProvider);
        /// <summary>
        /// Loading a container, refreshing it and refreshing one node each take the id path, a work
        /// package and the source object.
        /// </summary>
        void LoadContainer(IXIdPath xIdPath, IWorkPackage workPackage, object source);
        void RefreshContainer(IXIdPath xIdPath, IWorkPackage workPackage, object source);
        void RefreshNode(IXIdPath xIdPath, IWorkPackage workPackage, object source);
        /// <summary>
        /// Returns the list id for an id path.
        /// </summary>
        IXId QueryListId(IXIdPath xIdPath);
        XContainerSelectionChangePacket NotifyContainerSelectionChanging(IXContainerViewModel container);
        void NotifyContainerSelectionChanged(IXContainerViewModel container);
        void CreateFolder(IXContainerViewModel container, string name);
        void CreateSubFolder(IXContainerViewModel container, string name);
        void RenameNode(IXNodeViewModel node, IXContainerViewModel container);
        void DeleteFolder(IXIdPath xIdPath);
        void CreateSearch(IXIdPath xIdPath);
        void ShowSearchPlans(IXIdPath xIdPath);
        /// <summary>
        /// The host slot is a SearchResultHostId, whose names alias the same four slots or None.
        /// </summary>
        void RequestSearchPlan(string planId, SearchResultHostId hostId, IXIdPath xIdPath);
        void ImportIntoContainer(IXIdPath xIdPath);
        void ExportFromContainer(IXIdPath xIdPath);

        /// <summary>
        /// The copy checks are properties, but the move checks need the target location.
        /// </summary>
        bool CanCopyHere { get; }
        bool CanCopyHereAs { get; }
        bool CanMoveHere(string toLocation);
        bool CanMoveHereAs(string toLocation);
        /// <summary>
        /// The int action key here matches the key that IClipboardService records and that
        /// PasteIntoContainer takes.
        /// </summary>
        void AddToClipboard(int actionKey, IEnumerable<IXIdPath> xIdPaths);
        void CollapseAllRoots(IXNodeViewModel source);
        void CopyLocation(IEnumerable<IXNodeViewModel>  node);
        /// <summary>
        /// publisher is optional and defaults to null.
        /// </summary>
        void PasteIntoContainer(IXNodeViewModel container, int actionKey, object source, Action<object> publisher = null);
    }
}
