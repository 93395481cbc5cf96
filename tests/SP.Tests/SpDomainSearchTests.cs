/*
 * Builds search plans through ISearchPlanManager's builders, step by step as described on Plan. It
 * then saves the plans or runs them ad hoc and checks what the generated CAML finds in a seeded
 * library. Site seeds three XML documents, one of them in a subfolder, plus a folder named
 * alpha-notes; it starts from an empty plans file and expands the tree. Plan fills the builder and
 * leaves building to the caller, who picks Build for a saved plan or BuildAdhoc for a one-off. The
 * last two tests drive SearchPlanViewModel directly, dropping fields onto its lists and deleting
 * selected fields.
 */
using System.Linq;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Library.Profile.Core;
using DalveRo.Library.X;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Search.Core;
using DalveRo.Wpf.Library.DnD;
using Xunit;

namespace SP.Tests
{
    /// <summary>Search plans built as the search view builds them, turned into CAML and run on a library.</summary>
    public class SpDomainSearchTests
    {
        /// <summary>
        /// The file-name column that every plan here filters on and shows.
        /// </summary>
        static readonly IFieldInfo FileName = new FieldInfo("FileLeafRef", FieldType.String, "Name");

        static SpTestSite Site()
        {
            var site = new SpTestSite();
            site.Seed("Documents/alpha.xml");
            site.Seed("Documents/Guides/beta.xml");
            site.Seed("Documents/gamma.xml");
            site.Seed("Documents/alpha-notes/readme.txt");
            // A plans file with no plans, so SavedPlans starts out empty.
            site.SeedData("search.xml", "<Search><Version>1.0</Version><Plans/></Search>");
            site.Login();
            // The site location is acquired and the tree expanded before any plan refers to the
            // library.
            site.AcquireSiteLocation();
            site.Expand("");
            site.Expand("Documents");
            return site;
        }

        /// <summary>The search plan view's steps: meta, filters, fields, then the plan.</summary>
        static ISearchPlanManager Plan(SpTestSite site, string id, params (LogicOperator, string)[] nameFilters)
        {
            var manager = site.Resolve<ISearchPlanManager>();
            var builder = manager.SearchPlanBuilder;
            // The plan's library and folder are both the library root, searched recursively, not
            // shared, and limited to 100 rows. Build ends this step before the filters are
            // prepared.
            builder.SearchMetaBuilder.SetId(id).SetName("Names " + id).SetListRelativeUrl(site.ServerUrl("Documents"))
                .SetFolderRelativeUrl(site.ServerUrl("Documents")).SetRecursive(true).SetShared(false).SetRowLimit(100).Build();
            var filters = builder.SearchFiltersBuilder.Prepare();
            // Each tuple adds a "contains" filter on the file name, joined to the earlier filters
            // by its operator.
            foreach (var (combiner, text) in nameFilters) filters.AddFilter(combiner, FileName, SelectOperator.Contains, text);
            filters.Build();
            builder.SearchFieldsBuilder.Prepare().AddDisplayFields(new[] { FileName }).Build();
            return manager;
        }

        static string[] Names(DalveRo.SP.Common.Message.IQueryListItemsResponse response)
        {
            Assert.False(response.HasError, response.Exception?.ToString());
            // Sorted, so the tests do not depend on the order in which the server returns rows.
            return response.Nodes.Select(n => n.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SavedPlan_IsStoredReloadedAndRun()
        {
            using (var site = Site())
            {
                var manager = Plan(site, "p1", (LogicOperator.And, "alpha"));
                manager.SearchPlanBuilder.Build(default(ISearchPlan));
                manager.Save();
                // The saved plan must be listed in SavedPlans after this event is published.
                site.Bus.Publish(new DalveRo.SP.Common.Event.DataConfigUpdatedEvent());

                Assert.Equal("Names p1", Assert.Single(manager.SavedPlans).Name);
                // Only alpha.xml matches. The alpha-notes folder contains the filter text but is
                // not a document, and readme.txt inside it does not contain "alpha".
                Assert.Equal(new[] { "alpha.xml" }, Names(site.Search("p1").Response));
            }
        }

        [Fact]
        public void AdhocPlan_RunsWithoutBeingSaved()
        {
            using (var site = Site())
            {
                var manager = Plan(site, "adhoc", (LogicOperator.And, "gamma"));
                manager.SearchPlanBuilder.BuildAdhoc(null);

                var found = site.Search("adhoc");

                // BuildAdhoc runs the plan but leaves SavedPlans empty.
                Assert.Empty(manager.SavedPlans);
                Assert.Equal(new[] { "gamma.xml" }, Names(found.Response));
                var shown = new System.Collections.Generic.List<IXNode>();
                // The results are also shown as children of the search history node that the
                // response's parent id path names.
                site.Resolve<ISearchHistoryManager>().FindNodeByIdPath(found.ParentIdPath).ForEachChild(shown.Add);
                Assert.Equal("gamma.xml", Assert.Single(shown).Name);
            }
        }

        [Fact]
        public void PlanCaml_OrsItsGroups_FindsDocumentsOnly_AndSearchesSubFolders()
        {
            using (var site = Site())
            {
                // The plan asks for alpha OR beta. beta.xml lies in Guides, so it is found only
                // because the plan searches subfolders.
                var manager = Plan(site, "or", (LogicOperator.And, "alpha"), (LogicOperator.Or, "beta"));
                manager.SearchPlanBuilder.BuildAdhoc(null);

                // alpha-notes is a folder: every group also asks for documents (FSObjType 0)
                Assert.Equal(new[] { "alpha.xml", "beta.xml" }, Names(site.Search("or").Response));
            }
        }

        /// <summary>
        /// The search plan view's lists hand a drop to their managers (DragDropBehavior) with a
        /// DragInfo of the list the drag came from; DragOver sets WPF's effects, not loadable here.
        /// </summary>
        static void DropOn(object manager, object data, object target, System.Collections.IEnumerable source) =>
            ((IDropTarget)manager).Drop(new DropInfo(data, target, new DragInfo(source)));

        /// <summary>
        /// A change monitor that ignores notifications; the view model needs one to be built.
        /// </summary>
        sealed class Monitor : IObjectModeMonitor
        {
            public void NotifyChange() { }
        }

        [Fact]
        public void SortFieldDroppedOnThePlan_OrdersTheQueryAndTheResults_AndShownFieldsMoveByDrop()
        {
            using (var site = Site())
            {
                // ".xml" matches the three XML documents but neither readme.txt nor the folder.
                var manager = Plan(site, "sorted", (LogicOperator.And, ".xml"));
                var stored = manager.SearchPlanBuilder.Build(default(ISearchPlan));
                // as the search plan manager makes the view model of a stored plan
                var plan = new SearchPlanViewModel(site.Resolve<IDisplayProfileManager>(), site.Resolve<ILogicOperatorProvider>(),
                    site.Resolve<ISelectOperatorProvider>(), new Monitor(), stored);
                var fields = plan.SearchFields;
                var name = fields.AllFields.Single(f => f.Name == "FileLeafRef");
                // Any field other than the file name serves as a second field to show.
                var title = fields.AllFields.First(f => f.Name != "FileLeafRef");

                // Dropping onto the order-by list with no target adds the field there, with the
                // list of all fields as the drag's source.
                DropOn(fields.OrderByFieldsManager, name, null, fields.AllFields);
                // The single order field is switched to descending.
                Assert.Single(fields.OrderByFields).IsAscending = false;
                // Commit writes the view model back through the manager, and the saved plan below
                // reflects it.
                plan.Commit(manager);

                Assert.Contains("<FieldRef Name=\"FileLeafRef\" Ascending=\"FALSE\"", Assert.Single(manager.SavedPlans).SearchFields.OrderByCaml);
                // The names are not sorted here, so the descending order gamma, beta, alpha must
                // come from the query itself.
                Assert.Equal(new[] { "gamma.xml", "beta.xml", "alpha.xml" }, site.Search("sorted").Response.Nodes.Select(n => n.Name));

                DropOn(fields.DisplayFieldsManager, title, null, fields.AllFields);
                var shown = fields.DisplayFields.ToArray();
                // Dropping the second shown field onto the first moves it in front of the first.
                DropOn(fields.DisplayFieldsManager, shown[1], shown[0], fields.DisplayFields);
                Assert.Equal(new[] { shown[1], shown[0] }, fields.DisplayFields);
            }
        }

        [Fact]
        public void ShownFieldsSelectedAndDeleted_LeaveThePlan()
        {
            using (var site = Site())
            {
                var manager = Plan(site, "trim", (LogicOperator.And, ".xml"));
                var plan = new SearchPlanViewModel(site.Resolve<IDisplayProfileManager>(), site.Resolve<ILogicOperatorProvider>(),
                    site.Resolve<ISelectOperatorProvider>(), new Monitor(), manager.SearchPlanBuilder.Build(default(ISearchPlan)));
                var shown = plan.SearchFields.DisplayFieldsManager;
                // Selects every shown field. ToList passes a separate list rather than the Fields
                // collection that the delete will empty.
                shown.SelectionChangedCommand.Execute(shown.Fields.ToList());

                // the view's Delete key; the wait keeps a hang from stopping the run
                Assert.True(System.Threading.Tasks.Task.Run(() => shown.DeleteCommand.Execute(null)).Wait(10000));
                // Every selected field has left the plan's shown fields.
                Assert.Empty(shown.Fields);
            }
        }
    }
}
