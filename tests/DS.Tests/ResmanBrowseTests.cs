using System.Linq;
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Resman.Commands;
using DalveRo.DS.Resman.Docbase;
using DalveRo.DS.Resman.Events;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 034's repository tree below its views, fed by 033's providers on the stand-in. The folder
    /// page and its list can't be made under Mono (their menus hold WPF images), so the list's
    /// ZoomIn, ZoomOut and Sync reach the tree as the list publishes them.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class ResmanBrowseTests
    {
        private static ILifetimeScope Resman(QueryParts parts)
        {
            // As Resman's AppSite and Bootstrap register them, on the App's event aggregator.
            return parts.Container.BeginLifetimeScope(b =>
            {
                b.RegisterAggregateService<DalveRo.DS.Resman.IServices>();
                b.RegisterType<ObjectTree>();
            });
        }

        [Fact]
        public void TheTreeBrowsesTheCabinetsAndSyncFetchesAFolderAgain()
        {
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "a.xml", "<a/>");
                r.AddFolder("/Docs/Guides");
            }))
            using (var parts = new QueryParts(standIn))
            using (var scope = Resman(parts))
            {
                var tree = scope.Resolve<ObjectTree>();
                ItemChanged changed = null;
                parts.Bus.Subscribe<ItemChanged>(e => changed = e);

                parts.Login();
                Assert.Equal(new[] { "Docs", "Home" }, tree.Cabinets.Select(c => c.Name));
                Assert.Equal("/Home", tree.SelectedFolderPath);

                var docs = tree.Cabinets.First();
                parts.Await<FolderUpdated>(() => docs.IsSelected = true, e => e.SyncResult.ContainerId == docs.Id);
                Assert.Equal(new[] { "Guides", "a.xml" }, docs.Children.Select(c => c.Name));
                Assert.Same(docs, changed.Item);
                Assert.False(tree.Cabinets.Last().IsSelected);

                // A document added on the server shows only after Sync fetches the folder again.
                standIn.Repository.AddDocument("/Docs", "b.xml", "<b/>");
                parts.Await<FolderUpdated>(() => parts.Bus.Publish(new Sync { Item = docs }), e => e.SyncResult.ContainerId == docs.Id);
                Assert.Equal(new[] { "Guides", "a.xml", "b.xml" }, docs.Children.Select(c => c.Name));
                Assert.False(docs.IsBusy);
            }
        }

        [Fact]
        public void ZoomingInAndOutMovesTheSelectionButNotAboveTheCabinets()
        {
            using (var standIn = StandIn.Start(r => r.AddFolder("/Docs/Guides")))
            using (var parts = new QueryParts(standIn))
            using (var scope = Resman(parts))
            {
                var tree = scope.Resolve<ObjectTree>();
                parts.Login();
                var docs = tree.Cabinets.First();
                parts.Await<FolderUpdated>(() => docs.IsSelected = true, e => e.SyncResult.ContainerId == docs.Id);
                var guides = docs.Children.Single();

                parts.Await<FolderUpdated>(() => parts.Bus.Publish(new ZoomIn { IntoItem = guides }), e => e.SyncResult.ContainerId == guides.Id);
                Assert.Equal("/Docs/Guides", tree.SelectedFolderPath);
                Assert.True(docs.IsExpanded);

                parts.Bus.Publish(new ZoomOut { FromItem = guides });
                Assert.Equal("/Docs", tree.SelectedFolderPath);
                parts.Bus.Publish(new ZoomOut { FromItem = docs });
                Assert.Equal("/Docs", tree.SelectedFolderPath);
            }
        }
    }
}
