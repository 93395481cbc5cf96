/*
 * Site pane of the dashboard: a selection flag, a read-only role, an inline view manager, the
 * container tree, the node list and the filter panel, plus help, view-search and cancel commands
 * and ShutDown.
 */
using System.Windows.Input;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Module.Dashboard.Site.Filter;
using DalveRo.SP.Shared.Site;

namespace DalveRo.SP.Module.Dashboard.Site
{
    internal interface ISiteViewModel
    {
        bool IsSelected { get; set; }
        DashboardRole Role { get; }
        IInlineViewManager ViewManager { get; }
        IContainerTreeViewModel ContainerCollection { get; }
        INodeListViewModel NodeCollection { get; }
        IFilterViewModel Filter { get; }

        ICommand HelpCommand { get; }
        ICommand ViewSearchCommand { get; }
        ICommand CancelCommand { get; }

        /// <summary>
        /// Setup is driven by the ShowDashboardRequestedEvent passed in.
        /// </summary>
        void Initialize(ShowDashboardRequestedEvent evt);

        void ShutDown();
    }
}
