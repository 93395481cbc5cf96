using Microsoft.Practices.Unity;
using DalveRo.SP.View;

namespace DalveRo.SP.Search
{
    /// <summary>
    /// The dialog that hosts the search plan manager when it is opened on its own (ad-hoc search,
    /// managing saved searches).
    /// </summary>
    internal partial class SearchPlanManagerHostView : XMetroWindow
    {
        public SearchPlanManagerHostView()
        {
            InitializeComponent();
        }

        [Dependency("SearchPlanManagerView")]
        public object SearchPlanManagerView { private get; set; }

        protected override string _ViewNameCore { get { return "SearchPlanManagerHostView"; } }

        // The texts the hosted search plan manager binds, as the dashboard preloads them.
        protected override string[] _UxNamesToPreloadCore { get { return SearchPlanManagerViewResources.UxNamesToPreload; } }

        protected override void _InitializeControlsCore()
        {
            uxSearchPlanManager.Content = SearchPlanManagerView;
        }
    }
}
