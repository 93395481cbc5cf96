/*
 * Drives the whole client through AppHarness, which starts it against a local site whose files
 * live under app.Root, and checks the jobs its panes start from start to finish. A test seeds
 * files, logs in and browses to a node. It then either calls a service on the main thread through
 * OnMain or publishes a CommandRequestedEvent on the bus, as the panes do. Inline forms appear on
 * the view models that an IInlineViewManager exposes; the test fills them in and runs their
 * commands. Await blocks until the named event arrives and Pump waits until a condition holds, so
 * the server and disk can be checked afterwards.
 */
using System;
using System.IO;
using System.Linq;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using DalveRo.SP.Event;
using DalveRo.SP.Shared.Site;
using DalveRo.SP.View;
using Microsoft.SharePoint.Client;
using Xunit;
using File = System.IO.File;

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
                // The connector reports the site location as the site URL with a trailing slash.
                Assert.Equal(app.Url + "/", app.Connector.SiteLocation);

                // Activation and deactivation each return true, and the recorded calls show they
                // reach the editor in that order.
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
                // Browse returns the folder's node, whose id path the commands below address.
                var guides = app.Browse("Documents/Guides");
                // the site view's inline forms
                var inline = app.Resolve<DalveRo.SP.Shared.Site.IInlineViewManager>();

                // The service call runs on the main thread; the lambda returns 0 only because
                // OnMain takes a function with a result.
                app.OnMain(() => { app.Resolve<ISiteService>().DeleteFolder(guides.CreateIdPath()); return 0; });
                var form = (RecycleViewModel)inline.RecycleViewModel;
                Assert.True(form.IsVisible);
                // The recycle form opens with removal everywhere preselected, and switching to
                // Delete is the user's choice under test.
                Assert.Equal(RemoveMode.Everywhere, form.RemoveMode);
                form.RemoveMode = RemoveMode.Delete;
                // Blocks until the accepted command reports completion, so the disk and the server
                // can be checked right after.
                app.Await<CommandCompletedEvent>(() => form.AcceptCommand.Execute(null));

                Assert.False(Directory.Exists(app.SiteFile("Documents/Guides")));
                using (var context = new ClientContext(app.Url))
                {
                    var bin = context.Web.RecycleBin;
                    context.Load(bin);
                    context.ExecuteQuery();
                    // An empty recycle bin shows the folder was deleted outright, not moved to the
                    // bin.
                    Assert.Equal(0, bin.Count);
                }
                // Keeps the inline view manager reachable until this point, so the garbage
                // collector cannot reclaim it while its forms are still in use.
                GC.KeepAlive(inline);
            }
        }

        [Fact]
        public void MoveHere_MovesTheCutDocumentIntoTheFolder()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/a.xml");
                app.Seed("Documents/Guides/intro.xml");
                app.Login();
                var guides = app.Browse("Documents/Guides");
                var inline = app.Resolve<IInlineViewManager>();
                var site = app.Resolve<ISiteService>();
                // Marks the document as cut on the clipboard; the move request below reads its id
                // paths and source location back from the clipboard service.
                site.AddToClipboard(ActionKey.Cut, new[] { app.Node("Documents/a.xml").CreateIdPath() });
                // the folder offers "move here" and sends what SiteService.PasteIntoContainer sends
                Assert.True(site.CanMoveHere(guides.CreateIdPath().AnchorId.Path));
                var clipboard = app.Resolve<IClipboardService>();
                // The request carries the folder both as the target path and as the parent id
                // path.
                app.Await<CommandCompletedEvent>(() => app.Bus.Publish(new CommandRequestedEvent
                {
                    IdPaths = clipboard.IdPaths, ActionKey = ActionKey.MoveHere, FromLocation = clipboard.FromLocation,
                    ToLocation = guides.CreateIdPath().AnchorId.Path, ParentIdPath = guides.CreateIdPath()
                }));

                Assert.True(File.Exists(app.SiteFile("Documents/Guides/a.xml")));
                // The document must also leave its old place, so a copy alone fails the test.
                Assert.False(File.Exists(app.SiteFile("Documents/a.xml")));
                GC.KeepAlive(inline);
            }
        }

        [Fact]
        public void Properties_TypedValueEnablesSaveAndIsWrittenToTheServer()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/a.xml");
                app.Login();
                app.Browse("Documents");
                var inline = app.Resolve<IInlineViewManager>();

                // what the document list sends for Properties
                app.OnMain(() =>
                {
                    app.Bus.Publish(new CommandRequestedEvent { IdPaths = new[] { app.Node("Documents/a.xml").CreateIdPath() }, ActionKey = ActionKey.Properties });
                    return 0;
                });
                var form = (MetaDataViewModel)inline.MetaDataViewModel;
                // The properties load asynchronously, so the test waits until the Title field is
                // present before editing.
                app.Pump(() => form.EditableProperties.Any(p => p.Name == "Title"));
                form.EditCommand.Execute(null);
                var saveChanged = 0;
                // Subscribed before the value changes, so the notification raised by the edit is
                // counted.
                form.SaveCommand.CanExecuteChanged += (s, e) => saveChanged++;
                // the edit box writes each keystroke into the value it is bound to
                form.EditableProperties.Single(p => p.Name == "Title").ModifiedValue = "Intro";
                // Both must hold: the save command has to announce the change and also report that
                // it can run.
                Assert.True(saveChanged > 0 && form.SaveCommand.CanExecute(null));
                app.OnMain(() => { form.SaveCommand.Execute(null); return 0; });

                Func<object> title = () =>
                {
                    using (var context = new ClientContext(app.Url))
                    {
                        // The node id is a full URL, and its AbsolutePath is the server-relative
                        // URL that the client object model expects.
                        var item = context.Web.GetFileByServerRelativeUrl(new Uri(app.Id("Documents/a.xml")).AbsolutePath).ListItemAllFields;
                        context.Load(item);
                        context.ExecuteQuery();
                        return item["Title"];
                    }
                };
                // Queries the server again and again until the saved Title shows up. object.Equals
                // makes a null or non-string value compare false instead of throwing.
                app.Pump(() => Equals("Intro", title()));
            }
        }

        [Fact]
        public void ExportFolder_WritesItIntoTheFolderTheExportFormNames()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/Guides/intro.xml");
                app.Login();
                var guides = app.Browse("Documents/Guides");
                var inline = app.Resolve<IInlineViewManager>();
                // The export target is a fresh folder under the harness root, so the checked file
                // can only come from this export.
                var target = Directory.CreateDirectory(Path.Combine(app.Root, "out")).FullName;

                app.OnMain(() => { app.Resolve<ISiteService>().ExportFromContainer(guides.CreateIdPath()); return 0; });
                var form = (ExportInfoViewModel)inline.ExportInfoViewModel;
                Assert.True(form.IsVisible);
                form.LocalFolder = target;
                app.Await<CommandCompletedEvent>(() => form.AcceptCommand.Execute(null));

                // Exporting a folder recreates it by name inside the target and keeps the file's
                // content.
                Assert.Equal("<topic/>", File.ReadAllText(Path.Combine(target, "Guides", "intro.xml")));
            }
        }

        [Fact]
        public void ExportDocuments_WritesThemIntoTheFolderTheExportFormNames()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/a.xml");
                app.Login();
                app.Browse("Documents");
                var inline = app.Resolve<IInlineViewManager>();
                var target = Directory.CreateDirectory(Path.Combine(app.Root, "out")).FullName;

                // what the document list sends for its selection
                app.OnMain(() =>
                {
                    app.Bus.Publish(new CommandRequestedEvent { IdPaths = new[] { app.Node("Documents/a.xml").CreateIdPath() }, ActionKey = ActionKey.ExportFromDocument });
                    return 0;
                });
                var form = (ExportInfoViewModel)inline.ExportInfoViewModel;
                Assert.True(form.IsVisible);
                form.LocalFolder = target;
                app.Await<CommandCompletedEvent>(() => form.AcceptCommand.Execute(null));

                // Exported documents land directly in the target folder, without their library
                // folder.
                Assert.Equal("<topic/>", File.ReadAllText(Path.Combine(target, "a.xml")));
            }
        }

        [Fact]
        public void RecycleBin_RefreshFetchesTheBinAgain()
        {
            using (var app = new AppHarness())
            {
                // Collect records events of the given type published from now on. The last fetched
                // site gives the root web that the recycle bin action is addressed to.
                var sites = app.Collect<SiteFetchedEvent>();
                app.Login();
                var web = sites.Last().RootWeb;
                var inline = app.Resolve<IInlineViewManager>();
                var bin = (RecycleBinViewModel)inline.RecycleBinViewModel;
                var fetches = app.Collect<CommandAcceptedEvent>();
                var updates = app.Collect<RecycleBinUpdatedEvent>();
                // what the site node's "recycle bin" action sends; every open bin pane fetches once
                app.OnMain(() => { app.Bus.Publish(new CommandRequestedEvent { IdPaths = new[] { web.CreateIdPath() }, ActionKey = ActionKey.ShowRecycleBin }); return 0; });
                // Waits until at least one update has arrived and every accepted fetch has
                // produced its update, so no fetch is still running when refresh is tried.
                app.Pump(() => updates.Count > 0 && updates.Count == fetches.Count);
                Assert.True(bin.RefreshCommand.CanExecute(null));

                // Refresh must fetch the bin again and raise another update, and the command must
                // be enabled again afterwards.
                app.Await<RecycleBinUpdatedEvent>(() => bin.RefreshCommand.Execute(null));

                Assert.True(bin.RefreshCommand.CanExecute(null));
                GC.KeepAlive(inline);
            }
        }

        [Fact]
        public void UnreadableUserData_IsKeptWhenTheSettingsAreSaved()
        {
            using (var app = new AppHarness())
            {
                app.Login();
                var userData = app.Resolve<DalveRo.SP.UserData.IUserDataManager>();
                userData.Save();
                // The first save creates the settings file. It is then found anywhere below the
                // harness root and overwritten with text that cannot be parsed as JSON.
                var file = Directory.GetFiles(app.Root, "user.json", SearchOption.AllDirectories).Single();
                File.WriteAllText(file, "{ \"broken");

                // the next session reads the file at login, and saves at close
                app.OnMain(() => { app.Connector.Logout(); return 0; });
                app.Login();
                userData.Save();
                // Saving twice checks that a repeated save also leaves the unreadable file
                // untouched.
                userData.Save();

                Assert.Equal("{ \"broken", File.ReadAllText(file));
            }
        }

        [Fact]
        public void NewDocumentDialog_DeleteFolderCanBeConfirmedAfterAFolderWasCreated()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/Guides/intro.xml");
                app.Login();
                var guides = app.Browse("Documents/Guides");
                // the inline forms of the new-document and import dialogs
                var inline = app.Resolve<DalveRo.SP.Module.Creation.InlineView.IInlineViewManager>();
                // A folder is created first; the check is that the delete confirmation still opens
                // and can be accepted after that.
                app.Await<CommandCompletedEvent>(() => app.Bus.Publish(new CommandRequestedEvent { IdPaths = new[] { guides.CreateIdPath() }, ActionKey = ActionKey.CreateFolder, NewName = "Drafts" }));

                app.OnMain(() => { app.Bus.Publish(new CommandRequestedEvent { IdPaths = new[] { guides.CreateIdPath() }, ActionKey = ActionKey.DeleteFolder }); return 0; });

                Assert.True(inline.ConfirmationViewModel.IsVisible);
                Assert.True(inline.ConfirmationViewModel.AcceptCommand.CanExecute(null));
            }
        }

        [Fact]
        public void ShippedTexts_AnswerTheTextsOfTheSitePanelsAndWindows()
        {
            using (var app = new AppHarness())
            {
                app.Seed("Documents/Guides/intro.xml");
                app.Login();
                var guides = app.Browse("Documents/Guides");
                var inline = app.Resolve<IInlineViewManager>();
                var l10n = app.Resolve<IL10NService>();

                app.OnMain(() => { app.Resolve<ISiteService>().DeleteFolder(guides.CreateIdPath()); return 0; });
                // Deleting the folder fills the recycle form's message, which must contain the
                // folder's path.
                Assert.Contains(guides.CreateIdPath().AnchorId.Path, ((RecycleViewModel)inline.RecycleViewModel).Message);
                var panels = new object[]
                {
                    inline.CheckinViewModel, inline.PublishViewModel, inline.ConfirmationViewModel, inline.ExportInfoViewModel,
                    inline.ImportInfoViewModel, inline.MetaDataViewModel, inline.RecycleViewModel, inline.RecycleBinViewModel,
                    inline.ProgressViewModel, inline.ErrorInfoViewModel
                };
                // Reads every plain string property of every panel. Indexers are skipped because
                // GetValue without index arguments would throw for them.
                var texts = from panel in panels
                            from property in panel.GetType().GetProperties()
                            where property.PropertyType == typeof(string) && property.GetIndexParameters().Length == 0
                            select property.Name + "=" + property.GetValue(panel);
                // the windows' button tooltips (XMetroWindow) and the site tree's lock hints
                var keys = Enum.GetNames(typeof(AppButtonNames)).Select(name => "AppButtonTooltip_" + name)
                    .Concat(new[] { "LockedFile", "LockedByAnotherFile", "CheckedInNewFile" });
                // Any text whose value begins with two underscores fails the test. Each entry
                // reads "name=value", so the failure names the offending property or key.
                Assert.Empty(texts.Concat(keys.Select(key => key + "=" + l10n[key])).Where(text => text.Contains("=__")));
            }
        }
    }
}
