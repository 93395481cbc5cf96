using System;
using System.IO;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using Microsoft.SharePoint.Client;
using Xunit;

namespace SP.Tests
{
    /// <summary>The client as XspFactory.CreateApp starts it, and the jobs its panes start.</summary>
    public class AppTests
    {
        [Fact]
        public void StartedApp_HandsTheConnectorsActivationToTheEditor()
        {
            using (var app = new AppHarness())
            {
                Assert.Equal(app.Url + "/", app.Connector.SiteLocation);

                Assert.True(app.Connector.Activate());
                Assert.True(app.Connector.Deactivate());

                Assert.Equal(new[] { "activateAdapter", "deactivateAdapter" }, app.Editor.Calls);
            }
        }

        [Fact]
        public void DeleteFolder_FromTheTree_RemovesItAsTheUserChoosesInTheRecycleForm()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/Guides/intro.xml");
                app.Login();
                var guides = app.Browse("Documents/Guides");
                // the site view's inline forms
                var inline = app.Resolve<DalveRo.SP.Shared.Site.IInlineViewManager>();

                app.OnMain(() => { app.Resolve<ISiteService>().DeleteFolder(guides.CreateIdPath()); return 0; });
                var form = (RecycleViewModel)inline.RecycleViewModel;
                Assert.True(form.IsVisible);
                Assert.Equal(RemoveMode.Everywhere, form.RemoveMode);
                form.RemoveMode = RemoveMode.Delete;
                app.Await<CommandCompletedEvent>(() => form.AcceptCommand.Execute(null));

                Assert.False(Directory.Exists(app.SiteFile("Documents/Guides")));
                using (var context = new ClientContext(app.Url))
                {
                    var bin = context.Web.RecycleBin;
                    context.Load(bin);
                    context.ExecuteQuery();
                    Assert.Equal(0, bin.Count);
                }
                GC.KeepAlive(inline);
            }
        }
    }
}
