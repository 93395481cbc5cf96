using System.Linq;
using Autofac;
using DalveRo.Kit.Cms;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Docbase;
using Xunit;

namespace SPO.Tests
{
    /// <summary>
    /// The docbase tree of 027 as its Bootstrap wires it: expanding an item publishes the fetch of
    /// its kind through the tree's proxy, and the reply, known by the proxy's id, fills the item the
    /// way ObjectTreeViewModel applies it (icons are left out: they need WPF).
    /// </summary>
    public class ViewTreeTests
    {
        [Fact]
        public void ExpandingWebLibraryFolder_AndRefreshingAFile_GoThroughTheProxyAndFillTheTree()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            using (var scope = sp.Scope.BeginLifetimeScope(b =>
            {
                DalveRo.SPO.View.Bootstrap.Wire(b, null);
                b.Register(c => new ObjectImages(null));
            }))
            {
                var root = (ObjectItem)scope.Resolve<IObjectItem>();
                var entry = sp.Ask<EntryFetched>(new FetchEntry(null, sp.Session()));
                // The entry tag as the tree view model adds it (an anonymous object there; it must be
                // readable through dynamic from 027, so an expando here).
                dynamic tag = new System.Dynamic.ExpandoObject();
                tag.EntryId = entry.EntryId;
                sp.OnMain(() => root.AddChild(entry.Container, (object)tag));
                var web = root.Children.Single();

                // The web's children came with the entry, so its fetch is answered from the cache.
                Apply(sp, sp.Ask<ContainerUpdated>(() => web.IsExpanded = true, root.IsSenderOf).SyncResult, web);
                var docs = web.Children.Single(c => c.Name == "Docs");
                Assert.False(web.IsBusy);

                Apply(sp, sp.Ask<ContainerUpdated>(() => docs.IsExpanded = true, root.IsSenderOf).SyncResult, docs);
                Assert.Equal(new[] { "a.xml", "b.xml", "Sub" }, docs.Children.Select(c => c.Name).OrderBy(n => n));

                // A later sync of the loaded library no longer lists b.xml: the tree drops it.
                var kept = docs.Children.Where(c => c.Name != "b.xml").Select(c => (ICmsObject)c.Data).ToArray();
                Apply(sp, new CmsSyncResult(kept, (ICmsObject)docs.Data), docs);
                Assert.Equal(new[] { "a.xml", "Sub" }, docs.Children.Select(c => c.Name).OrderBy(n => n));

                var sub = docs.Children.Single(c => c.Name == "Sub");
                Apply(sp, sp.Ask<ContainerUpdated>(() => sub.IsExpanded = true, root.IsSenderOf).SyncResult, sub);
                var inSub = sub.Children.Single();
                Assert.Equal("a.xml", inSub.Name);
                Assert.Equal(entry.EntryId, inSub.Entry["EntryId"]);

                // Another user checks the file out; refreshing it shows the new lock.
                using (var bob = new ClientContext(sp.SiteUrl) { Credentials = new SharePointOnlineCredentials("bob@tenant.example", "x".ToSecure()) })
                {
                    bob.Web.GetFileByServerRelativeUrl(inSub.ServerRelativeUrl).CheckOut();
                    bob.ExecuteQuery();
                }
                var file = sp.Ask<ObjectsUpdated>(() => inSub.Refresh(true), e => root.IsSenderOf(e) && e.SyncResult.FindUpdated(inSub.Id) != null);
                Assert.True(inSub.IsBusy);
                sp.OnMain(() => new ObjectTreeUpdater(file.SyncResult, null).Visit(inSub));
                Assert.False(inSub.IsBusy);
                Assert.Equal(CmsLock.OtLock, inSub.Lock);
            }
        }

        /// <summary>As ObjectTreeViewModel takes a container's reply: the container gets the new children.</summary>
        static void Apply(QueryStandIn sp, DalveRo.SPO.Domain.Cms.CmsSyncResult result, ObjectItem container)
        {
            sp.OnMain(() =>
            {
                var updater = new ObjectTreeUpdater(result, (obj, parent) => new ObjectItem(obj, parent as ObjectItem));
                updater.Visit(container);
                updater.SyncContainers();
            });
        }
    }
}
