/*
 * Holds the search plan being edited for an ad hoc search. CreateSearch picks its starting point,
 * and CommitSearch hands the selected plan back to the plan manager. Both act on SelectedSearch,
 * so CreateSearch must run first for a commit to do anything.
 */
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Message;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Search.Core
{
    internal sealed class AdhocSearchPlanManagerViewModel : ViewModelBase, 
                                                            IAdhocSearchPlanManagerViewModel,
                                                            IShutDown
    {
        private readonly ISearchPlanManager fSearchManager;

        public AdhocSearchPlanManagerViewModel(IXspServiceProvider xspProvider,
                                               IPrismServiceProvider prismProvider,
                                               ISearchPlanManager searchManager) : base(xspProvider,
                                                                                        prismProvider)
        {
            fSearchManager = searchManager;
        }

        public ISearchPlanViewModel SelectedSearch
        {
            get;
            private set;
        }

        public void CreateSearch(ManageSearchPlanRequest request,
                                 System.Func<ISearchPlan, ISearchPlanViewModel> factory,
                                 System.Func<ManageSearchPlanRequest, ISearchPlanViewModel> factory2)
        {
            var plan = fSearchManager.LastAdhocPlan;
            // Reuses the manager's last ad hoc plan, through factory and then Clone, only when
            // that plan exists and FromList accepts the request's OriginPath; otherwise factory2
            // builds a new view model from the request.
            SelectedSearch = (plan != null && plan.FromList(request.OriginPath)) ?
                                factory(plan).Clone() : factory2(request);
        }

        public void CommitSearch()
        {
            // Without a prior CreateSearch this does nothing.
            if (SelectedSearch != null)
            {
                SelectedSearch.CommitAdhoc(fSearchManager);
            }
        }
    }
}
