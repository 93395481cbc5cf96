/*
 * View model for a site node in the container tree. It forwards logger, image, localization and
 * help lookups to the injected service provider and exposes the site service from the site-service
 * provider, so the node can act as both providers for others. Loading, refreshing, selection and
 * collapse-all are delegated to the site service, passing this node or its id path. The offered
 * action keys and the icon depend on whether work is in progress.
 */
using DalveRo.SP.Common.Service;
using DalveRo.Library.X;
using DalveRo.Library.Work;
using DalveRo.Library.Model;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;
using System.Linq;
using System.Windows.Media.Imaging;
using DalveRo.Library.Log;

namespace DalveRo.SP.ViewModel
{
    sealed class SpSiteViewModel : XContainerViewModel, IXspServiceProvider, ISiteServiceProvider
    {
        public SpSiteViewModel(IUnitOfWork work, IXViewData viewData, IXspServiceProvider xspProvider, ISiteServiceProvider siteServiceProvider)
            : base(work, viewData)
        {
            fXspProvider = xspProvider;
            fSiteServiceProvider = siteServiceProvider;
        }

        public IXLogger Logger
        {
            get
            {
                return fXspProvider.Logger;
            }
        }

        public IImageService Images
        {
            get
            {
                return fXspProvider.Images;
            }
        }

        public IL10NService Display
        {
            get
            {
                return fXspProvider.Display;
            }
        }

        public IHelpService Help
        {
            get
            {
                return fXspProvider.Help;
            }
        }

        public ISiteService SiteService
        {
            get
            {
                return fSiteServiceProvider.SiteService;
            }
        }

        protected override BitmapImage _PrimaryIconCore()
        {
            // While work is in progress, the clock image replaces the icon named by the view
            // data's PrimaryIconKey.
            return !IsWorkInProgress
                ? _ImageService[ViewData.GetValue<ImageKey>("PrimaryIconKey")]
                : _ImageService[ImageKey.Clock];
        }

        protected override ActionKeySet _CandidateActionsCore()
        {
            ActionKeySet actionSet = base._CandidateActionsCore();

            if (IsWorkInProgress)
            {
                // A busy node offers key 10 in place of keys 13, 17 and 1100.
                actionSet.Add(10);
            }
            else
            {
                actionSet.Add(13);
                actionSet.Add(17);
                actionSet.Add(1100);
            }

            // Keys 35 and 40 are added only when the node is expanded and has at least one child
            // container, whether or not it is busy.
            if (IsExpanded && Containers.Any())
            {
                actionSet.Add(35);
                actionSet.Add(40);
            }

            return actionSet;
        }

        protected override bool _DoActionCore(int actionKey)
        {
            switch (actionKey)
            {
                // Key 39 collapses all roots through the site service and reports the key as
                // handled. Every other key goes to the base class.
                case 39:
                    SiteService.CollapseAllRoots(this);
                    return true;
                default:
                    return base._DoActionCore(actionKey);
            }
        }



        protected override ProcessMode _SelectCore()
        {
            // Listeners are told about the change before _SelectSelf runs, and they receive the
            // packet that _SelectSelf consumes.
            XContainerSelectionChangePacket packet = SiteService.NotifyContainerSelectionChanging(this);
            ProcessMode mode = _SelectSelf(packet);
            // The selection-changed notice is sent only when _SelectSelf reports background
            // processing. Any other mode returns without it.
            if (mode == ProcessMode.Background)
            {
                SiteService.NotifyContainerSelectionChanged(this);
            }

            return mode;
        }

        protected override void _LoadChildrenCore()
        {
            base._LoadChildrenCore();

            // The base load runs first. A child request is sent only when _StartWorkCore returns a
            // work package, and a null package means nothing is loaded.
            IWorkPackage workPackage = _StartWorkCore();
            if (workPackage != null)
            {
                SiteService.LoadContainer(CreateIdPath(), workPackage, this);
            }
        }

        protected override void _RefreshCore()
        {
            // As with loading, a null work package means no refresh request is sent.
            IWorkPackage workPackage = _StartWorkCore();
            if (workPackage != null)
            {
                SiteService.RefreshContainer(CreateIdPath(), workPackage, this);
            }
        }

        protected override int _CompareCore(IXNodeViewModel other)
        {
            // Returning 1 sorts a site after any node that is not a site. Two sites are ordered by
            // the base comparison.
            return other is SpSiteViewModel ? base._CompareCore(other) : 1;
        }

        private IImageService _ImageService
        {
            get
            {
                return fXspProvider.Images;
            }
        }

        private readonly IXspServiceProvider fXspProvider;
        private readonly ISiteServiceProvider fSiteServiceProvider;
    }
}
