/*
 * Carries out the site tree's operations by turning them into clipboard checks, site manager
 * queries, site operator refresh calls, or events published on the pub/sub bus. Several methods
 * publish a query event and read the answer back from the same event object: target web locations,
 * URL locations, profile names and whether children should load. CreateRootViewModel stores the
 * root node in fSiteViewNode, and the search methods pass that node as the source of their events,
 * so before it runs those events carry null. PasteIntoContainer gets its items from the clipboard,
 * and AddToClipboard fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.X;
using DalveRo.Library.Work;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Event;
using DalveRo.SP.Message;
using DalveRo.SP.UseCase;
using DalveRo.SP.Common.Model;
using DalveRo.SP.ViewModel;
using DalveRo.SP.UserData;
using DalveRo.SP.Domain.Site;

namespace DalveRo.SP.Shared.Site
{
    internal sealed class SiteService : ISiteService
    {
        readonly IXspServiceProvider fXspService;
        readonly IPubSub fPubSub;
        readonly IClipboardService fClipboard;
        readonly ISiteManager fSiteManager;
        readonly ISiteOperator fSiteOperator;
        readonly IUserDataManager fUserDataManager;
        readonly IShellService fShellService;
        readonly DalveRo.SP.Shared.Message.IMessageProvider fMessageProvider;

        /// <summary>
        /// Root node of the site tree, set by CreateRootViewModel and null until then.
        /// </summary>
        IXContainerViewModel fSiteViewNode = null;

        public SiteService(IXspServiceProvider xspProvider, IPubSub pubsub, IClipboardService clipboard, 
            ISiteManager siteManager, ISiteOperator siteOperator, IUserDataManager userDataManager, IShellService shellService, DalveRo.SP.Shared.Message.IMessageProvider messageProvider)
        {
            fXspService = xspProvider;
            fPubSub = pubsub;
            fClipboard = clipboard;
            fSiteManager = siteManager;
            fSiteOperator = siteOperator;
            fUserDataManager = userDataManager;
            fShellService = shellService;
            fMessageProvider = messageProvider;
        }

        // ISiteService

        public bool CanCopyHere
        {
            get
            {
                return fClipboard.CanCopy;
            }
        }

        public bool CanCopyHereAs
        {
            get
            {
                return fClipboard.CanCopyAs;
            }
        }

        /// <summary>
        /// Moving is allowed only when the clipboard permits a move and the clipboard's source
        /// location starts, ignoring case, with the first web location resolved for the target; for
        /// example, a source "siteA/lib/doc" under target location "siteA" passes, but under
        /// "siteB" it fails.
        /// </summary>
        public bool CanMoveHere(string toLocation)
        {
            if (!fClipboard.CanMove)
            {
                return false;
            }

            var evt = new QueryLocationRequestedEvent( /* from */ new string[] { toLocation });
            fPubSub.Publish(evt);

            // When no handler resolves a location, FirstOrDefault yields null and the move is
            // refused.
            var webLocation = evt.WebLocations.FirstOrDefault();
            if (string.IsNullOrEmpty(webLocation) ||
                !fClipboard.FromLocation.StartsWithIgnoreCase(webLocation))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs the clipboard's move-as flag as well as every CanMoveHere condition.
        /// </summary>
        public bool CanMoveHereAs(string toLocation)
        {
            if (!fClipboard.CanMoveAs)
            {
                return false;
            }

            return CanMoveHere(toLocation);
        }

        public void AddToClipboard(int actionKey, IEnumerable<IXIdPath> xIdPaths)
        {
            fClipboard.Add(actionKey, xIdPaths);
        }

        /// <summary>
        /// Each call builds a new root over a fresh UnitOfWork and replaces the stored root node.
        /// </summary>
        public IXContainerViewModel CreateRootViewModel(ISiteServiceProvider serviceProvider)
        {
            var siteData = fSiteManager.QuerySiteViewData();
            fSiteViewNode = new SpSiteViewModel( /* container */ new UnitOfWork(), siteData,
                /* xspProvider */ fXspService, serviceProvider);
            return fSiteViewNode;
        }

        /// <summary>
        /// Same request as RefreshContainer except for its High severity.
        /// </summary>
        public void LoadContainer(IXIdPath xIdPath, IWorkPackage workPackage, object source)
        {
            var request = _CreateRefreshEvent<RefreshContainerRequest>(xIdPath, workPackage, TaskSeverity.High,
                source);
            fSiteOperator.RefreshContainer(request);
        }

        public void RefreshContainer(IXIdPath xIdPath, IWorkPackage workPackage, object source)
        {
            var request = _CreateRefreshEvent<RefreshContainerRequest>(xIdPath, workPackage, TaskSeverity.Low,
                source);
            fSiteOperator.RefreshContainer(request);
        }

        public void RefreshNode(IXIdPath xIdPath, IWorkPackage workPackage, object source)
        {
            var request = _CreateRefreshEvent<RefreshNodeRequest>(xIdPath, workPackage, TaskSeverity.Low, source);
            fSiteOperator.RefreshNode(request);
        }

        public IXId QueryListId(IXIdPath xIdPath)
        {
            return fSiteManager.QueryListId(xIdPath);
        }

        /// <summary>
        /// Handlers may set LoadChildrenRequested on the event; that flag alone picks Load or
        /// NoLoad for the returned packet.
        /// </summary>
        public XContainerSelectionChangePacket NotifyContainerSelectionChanging(IXContainerViewModel container)
        {
            var evt = new ContainerSelectionChangingEvent(container);
            fPubSub.Publish(evt);

            return new XContainerSelectionChangePacket(evt.LoadChildrenRequested ? LoadRequestMode.Load 
                : LoadRequestMode.NoLoad);
        }

        /// <summary>
        /// The list id and profile name are looked up from the container's id path before the
        /// changed event is published.
        /// </summary>
        public void NotifyContainerSelectionChanged(IXContainerViewModel container)
        {
            var xIdPath = container.CreateIdPath();
            var listId = QueryListId(xIdPath);
            var profileName = _QueryProfileName(xIdPath);

            var evt = new ContainerSelectionChangedEvent(listId, container, profileName);
            fPubSub.Publish(evt);
        }

        public void CreateFolder(IXContainerViewModel container, string folderName)
        {
            _CreateFolder(container, folderName, ActionKey.CreateNewFolder);
        }

        public void CreateSubFolder(IXContainerViewModel container, string folderName)
        {
            _CreateFolder(container, folderName, ActionKey.CreateSubFolder);
        }

        /// <summary>
        /// The delete request carries a warning text built by the message provider for this path,
        /// along with the current user data.
        /// </summary>
        public void DeleteFolder(IXIdPath xIdPath)
        {
            fPubSub.Publish(new CommandRequestedEvent
                {
                    IdPaths = new IXIdPath[] { xIdPath },
                    ActionKey = ActionKey.DeleteFolder,
                    WarningMessage = fMessageProvider.CreateWarningMessage(xIdPath, ActionKey.DeleteFolder),
                    UserData = fUserDataManager.Data
                });
        }

        /// <summary>
        /// A new RenameNodeUseCase is built on each call, and it does the prompting, validation and
        /// publishing itself.
        /// </summary>
        public void RenameNode(IXNodeViewModel node, IXContainerViewModel container)
        {
            var useCase = new RenameNodeUseCase(fXspService, fPubSub, fShellService, fMessageProvider);
            useCase.Execute(node);
        }

        /// <summary>
        /// Differs from ShowSearchPlans only in marking the request as an ad hoc search.
        /// </summary>
        public void CreateSearch(IXIdPath xIdPath)
        {
            var listId = QueryListId(xIdPath);
            var request = new ManageSearchPlanRequest(listId, xIdPath);

            fPubSub.Publish( /* evt */ new ManageSearchPlansRequestedEvent(fSiteViewNode) {
                    ManageSearchPlansRequest = request,
                    AdhocSearch = true
                });
        }

        public void ShowSearchPlans(IXIdPath xIdPath)
        {
            var listId = QueryListId(xIdPath);
            var request = new ManageSearchPlanRequest(listId, xIdPath);

            fPubSub.Publish( /* evt */ new ManageSearchPlansRequestedEvent(fSiteViewNode) 
                { ManageSearchPlansRequest = request });
        }

        /// <summary>
        /// The plan runs against the path's anchor id, and the root node is passed as the event's
        /// source.
        /// </summary>
        public void RequestSearchPlan(string planId, SearchResultHostId hostId, IXIdPath xIdPath)
        {
            var listId = fSiteManager.QueryListId(xIdPath);

            fPubSub.Publish(new ExecuteSearchPlanRequestedEvent( /* listId */ listId, 
                /* assetId */ xIdPath.AnchorId, planId, fSiteViewNode, hostId));
        }

        /// <summary>
        /// The version mode is looked up for the single path before publishing, and the current
        /// user data travels with the request.
        /// </summary>
        public void ImportIntoContainer(IXIdPath xIdPath)
        {
            var idPaths = new IXIdPath[] { xIdPath };
            fPubSub.Publish(new CommandRequestedEvent
                {
                    ActionKey = ActionKey.ExportIntoDocLib,
                    IdPaths = idPaths,
                    VersionMode = fSiteManager.QueryVersionData(idPaths).VersionMode,
                    UserData = fUserDataManager.Data 
                });
        }

        /// <summary>
        /// Unlike the import, this request carries no version mode and no user data.
        /// </summary>
        public void ExportFromContainer(IXIdPath xIdPath)
        {
            fPubSub.Publish(new CommandRequestedEvent
                {
                    ActionKey = ActionKey.ExportFromDocLib,
                    IdPaths = new IXIdPath[] { xIdPath }
                });
        }

        public void CollapseAllRoots(IXNodeViewModel source)
        {
            fPubSub.Publish(new CollapseAllRootContainersRequestedEvent(source));
        }

        // Clipboard

        public void CopyLocation(IEnumerable<IXNodeViewModel> nodes)
        {
            // Each node's path is resolved to a URL location through the query event, and the
            // results are handed to the shell service's clipboard.
            var evt = new QueryLocationRequestedEvent(from: nodes.Select(n => n.Id.Path));
            fPubSub.Publish(evt);

            fShellService.PasteToClipboard(evt.UrlLocations);
        }

        /// <summary>
        /// Builds a command from the clipboard's items and source location, targeted at the given
        /// container, and sends it through the caller's publisher or the bus.
        /// </summary>
        public void PasteIntoContainer(IXNodeViewModel container, int actionKey, object source, Action<object> publisher)
        {
            try
            {
                var newName = string.Empty;
                // Only the two "as new folder" actions prompt for a name; any other action sends
                // an empty NewName.
                if (actionKey == ActionKey.PasteAsNewFolder || actionKey == ActionKey.MoveHereAsNewFolder)
                {
                    var title = fXspService.Display[NlsKey.InputTitleFolderName];
                    var message = fXspService.Display[NlsKey.InputMsgFolderName];
                    newName = fShellService.InputBox(message, title, defaultValue: "");
                    // A cancelled or empty input aborts the paste without publishing anything.
                    if (string.IsNullOrEmpty(newName))
                    {
                        return;
                    }
                }

                var evt = new CommandRequestedEvent
                {
                    IdPaths = fClipboard.IdPaths,
                    ActionKey = actionKey,
                    FromLocation = fClipboard.FromLocation,
                    ToLocation = container.Id.Path,
                    NewName = newName,
                    Source = source,
                    ParentIdPath = container.CreateIdPath()
                };

                _NotifyCommandRequest(evt, publisher);
            }
            finally
            {
                // Runs even after an early return or an exception, but only a plain MoveHere
                // clears the clipboard; MoveHereAsNewFolder and the paste actions leave it intact.
                if (actionKey == ActionKey.MoveHere)
                {
                    fClipboard.Reset();
                }
            }
        }

        // Privates

        T _CreateRefreshEvent<T>(IXIdPath xIdPath, IWorkPackage workPackage, TaskSeverity severity, object source)
            where T : class, IXNodeActionPackage, new()
        {
            // Every refresh request is keyed by the path's anchor id and carries the profile name
            // resolved for the full path.
            var request = new T
            {
                Id = xIdPath.AnchorId,
                WorkPackage = workPackage,
                ProfileName = _QueryProfileName(xIdPath),
                TaskSeverity = severity,
                Source = source
            };

            return request;
        }

        string _QueryProfileName(IXIdPath xIdPath)
        {
            var evt = new ProfileNameRequestedEvent(xIdPath);
            fPubSub.Publish(evt);

            // A profile name that no handler set comes back as an empty string.
            return evt.ProfileName ?? string.Empty;
        }

        void _CreateFolder(IXContainerViewModel container, string folderName, int actionKey)
        {
            // An empty folder name is dropped silently, with no event published.
            if (string.IsNullOrEmpty(folderName))
            {
                return;
            }

            // A name clash with an existing child is only flagged through DuplicateName; the
            // request is still published.
            fPubSub.Publish(/* evt */ new CommandRequestedEvent
                {
                    IdPaths = new IXIdPath[] { container.CreateIdPath() },
                    ActionKey = actionKey,
                    NewName = folderName,
                    DuplicateName = container.FindChildByName(folderName) != null
                });
        }

        void _NotifyCommandRequest(CommandRequestedEvent evt, Action<object> publisher)
        {
            // With no publisher supplied, the event goes to the service's own bus.
            if (publisher == null)
            {
                fPubSub.Publish(evt);
                return;
            }

            publisher(evt);
        }
    }
}
