/*
 * Drives the connector's editor-facing calls against a fresh site per test: signing in and out,
 * check-out, check-in, revert, fetch, creating from a template, importing and switching the link
 * mode. Most tests start from Open, so a session already exists and Documents/a.xml holds the v1
 * topic. Calls that can show a dialog go through app.OnMain, and app.Dialogs.User scripts what the
 * user does in that dialog. Each test then checks the server's side through CheckedOutTo, SiteFile
 * and ServerValue, and the connector's side through lock status and cached file paths.
 */
using System.IO;
using System.Linq;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Module.ControlPanel.Setting;
using DalveRo.SP.Module.Creation.Document.Core;
using DalveRo.SP.Module.Creation.Import.Core;
using DalveRo.SP.Display;
using DalveRo.SP.Module.Operation;
using Xunit;

namespace SP.Tests
{
    /// <summary>
    /// The editor's calls on the connector (010), through the client's controllers and dialogs
    /// (035) to the site: the operation dialog runs as its window runs it, the user's part is set
    /// per test.
    /// </summary>
    public class ConnectorTests
    {
        /// <summary>
        /// Seeds the document before logging in, so every test built on it starts signed in with
        /// a.xml at v1. Any data tuples go to the harness as they are; the template test passes its
        /// template.xml this way.
        /// </summary>
        static AppHarness Open(params System.Tuple<string, string>[] data)
        {
            var app = new AppHarness(data);
            app.Seed("Documents/a.xml", "<topic>v1</topic>");
            app.Login();
            return app;
        }

        [Fact]
        public void Login_SignsInWithTheEditorsCredentials_AndLogoutEndsTheSession()
        {
            using (var app = new AppHarness())
            {
                // Login status is 0 with no session and 1 once signed in, as the next asserts
                // show.
                Assert.Equal(0, app.Connector.GetLoginStatus());

                app.Login();
                Assert.Equal(1, app.Connector.GetLoginStatus());

                // OnMain takes a function with a result, so the void Logout is wrapped to return
                // 0.
                app.OnMain(() => { app.Connector.Logout(); return 0; });
                Assert.Equal(0, app.Connector.GetLoginStatus());
                // Logout makes the connector ask the editor to save and close its open documents,
                // and the harness records that call with its JSON argument.
                Assert.Contains("saveAndCloseOpenedDocuments {\"adapterState\":7}", app.Editor.Calls);
            }
        }

        [Fact]
        public void DoCheckOut_LocksTheDocument_AndTheConnectorReportsTheLock()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");

                // The "#t1" fragment survives check-out: the returned id is the one that was
                // passed in.
                Assert.Equal(id + "#t1", app.OnMain(() => app.Connector.DoCheckOut(id + "#t1", false)));

                Assert.Equal(@"CONTOSO\alice", app.CheckedOutTo("Documents/a.xml"));
                // A lock held by the signed-in user reads as -1 here, while an unlocked document
                // reads as 0 in the check-in and revert tests.
                Assert.Equal(-1, app.Connector.GetLockStatus(id));
                Assert.Equal(@"CONTOSO\alice", app.OnMain(() => app.Connector.GetLockingAccount(id)));
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(app.OnMain(() => app.Connector.GetCachedFilePath(id, true))));
                // checked out already: answered from the edit cache, with no second dialog
                Assert.Equal(id, app.OnMain(() => app.Connector.DoCheckOut(id, false)));
                // Only the first check-out showed the operation dialog, so the list of shown
                // dialogs has exactly one entry.
                Assert.Single(app.Dialogs.Shown);
            }
        }

        [Fact]
        public void ResourceQueries_AnswerFromTheServer()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");

                // Unlike DoCheckOut, GetLatestResourceId drops the fragment and returns the bare
                // id.
                Assert.Equal(id, app.OnMain(() => app.Connector.GetLatestResourceId(id + "#t1")));
                Assert.Equal(1, app.OnMain(() => app.Connector.CanRetrieveResource(id)));
                // The same call answers 0 for a path that was never seeded.
                Assert.Equal(0, app.OnMain(() => app.Connector.CanRetrieveResource(app.Id("Documents/none.xml"))));
                Assert.Equal("a.xml", app.Connector.GetResourceName(id + "#t1"));
                // For a local path the connector has no record of, the lock-status task answers
                // lockStatus 0.
                Assert.Equal("{\"lockStatus\":0}", app.Connector.DoAction("{\"task\":\"--get-lock-status-by-path\",\"filepath\":\"/tmp/none.xml\"}"));
            }
        }

        [Fact]
        public void DoCheckIn_UploadsTheEditedCopy_WithTheVersionAndCommentOfTheForm()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");
                app.OnMain(() => app.Connector.DoCheckOut(id, false));
                // Changes the checked-out copy in the edit cache, so check-in has new content to
                // upload.
                File.WriteAllText(app.OnMain(() => app.Connector.GetCachedFilePath(id, true)), "<topic>v2</topic>");
                // Runs while the check-in dialog is open: the form must be visible, and accepting
                // it with a major version and a comment finishes the check-in.
                app.Dialogs.User = dialog =>
                {
                    var form = (CheckinViewModel)((IOperationViewModel)dialog).ViewManager.CheckinViewModel;
                    Assert.True(form.IsVisible);
                    form.VersionMode = VersionMode.Major;
                    form.Comment = "edited";
                    form.AcceptCommand.Execute(null);
                };

                Assert.Equal(id, app.OnMain(() => app.Connector.DoCheckIn(id, false)));

                Assert.Null(app.CheckedOutTo("Documents/a.xml"));
                Assert.Equal("<topic>v2</topic>", File.ReadAllText(app.SiteFile("Documents/a.xml")));
                // With Major chosen, the version string on the server becomes "2.0".
                Assert.Equal("2.0", app.ServerValue("Documents/a.xml", "_UIVersionString"));
                Assert.Equal(0, app.Connector.GetLockStatus(id));
            }
        }

        [Fact]
        public void RevertCheckOut_UnlocksTheDocumentAndDropsTheEditCopy()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");
                app.OnMain(() => app.Connector.DoCheckOut(id, false));

                Assert.Equal(id, app.OnMain(() => app.Connector.RevertCheckOut(id)));

                Assert.Null(app.CheckedOutTo("Documents/a.xml"));
                Assert.Equal(0, app.Connector.GetLockStatus(id));
                // Once the check-out is reverted, the edit cache has no copy and the path comes
                // back empty.
                Assert.Equal(string.Empty, app.OnMain(() => app.Connector.GetCachedFilePath(id, true)));
            }
        }

        [Fact]
        public void DoFetch_CachesAReadCopyWithoutLocking()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");

                Assert.Equal(id, app.OnMain(() => app.Connector.DoFetch(id, true, false)));

                Assert.Null(app.CheckedOutTo("Documents/a.xml"));
                // The read copy is found with false, where the checked-out copy in the other tests
                // is found with true.
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(app.OnMain(() => app.Connector.GetCachedFilePath(id, false))));
                // 1 means the fetched copy can be opened offline.
                Assert.Equal(1, app.Connector.DoesResourceExistOffline(id));
            }
        }
    
        [Fact]
        public void ShowChooserToCreate_MakesTheDocumentFromTheChosenTemplate_AndReturnsItsId()
        {
            // The template data lists one DITA item that points at
            // /sites/docs/Templates/topic.xml, which is seeded just below so creation has content
            // to copy.
            using (var app = Open(System.Tuple.Create("template.xml", "<Templates><Category Name='DITA'><Item Name='Topic'>" +
                "<ServerRelativeUrl>/sites/docs/Templates/topic.xml</ServerRelativeUrl></Item></Category></Templates>")))
            {
                app.Seed("Templates/topic.xml", "<topic>template</topic>");
                app.Dialogs.User = dialog =>
                {
                    var form = (NewDocumentViewModel)dialog;
                    app.Browse("Documents");
                    // no recent template is selected, so there is none to delete
                    Assert.False(form.TemplateSelector.DeleteRecentTemplateCommand.CanExecute(null));
                    form.TemplateSelector.SelectedTemplate = app.Resolve<ITemplateDomain>().FirstCategory.Items.Single();
                    form.SelectedContainerPath = "/sites/docs/Documents";
                    // The name is given without an extension; the asserts expect
                    // Documents/new.xml.
                    form.NewFileName = "new";
                    form.DocumentCommand.Execute(null);
                };

                // The chooser's result is a string list whose single item is the new document's
                // id.
                var chosen = (CoreStandIn.Strings)app.OnMain(() => app.Connector.ShowChooser(2, null, null, false));

                Assert.Equal(app.Id("Documents/new.xml"), chosen.Items.Single());
                Assert.Equal("<topic>template</topic>", File.ReadAllText(app.SiteFile("Documents/new.xml")));
            }
        }

        [Fact]
        public void DoImport_UploadsTheLocalFileWhereTheUserPutsIt_AndReturnsItsId()
        {
            using (var app = Open())
            {
                var local = Path.Combine(app.Root, "local.xml");
                File.WriteAllText(local, "<topic>local</topic>");
                app.Dialogs.User = dialog =>
                {
                    var form = (ImportDocumentViewModel)dialog;
                    app.Browse("Documents");
                    form.SelectedContainerPath = "/sites/docs/Documents";
                    // As with creation, "up" is expected on the site as up.xml.
                    form.NewFileName = "up";
                    form.UploadCommand.Execute(null);
                };

                // Passing only the local path is enough; the dialog picks the folder and the name.
                Assert.Equal(app.Id("Documents/up.xml"), app.OnMain(() => app.Connector.DoImport(local, null, null, null, null)));

                Assert.Equal("<topic>local</topic>", File.ReadAllText(app.SiteFile("Documents/up.xml")));
            }
        }

        [Fact]
        public void RefreshedSettings_ChangeHowTheConnectorWritesLinks()
        {
            using (var app = Open())
            {
                var id = app.Id("Documents/a.xml");
                // In the default mode, a link to a document from within itself is written as its
                // plain id.
                Assert.Equal(id, app.Connector.InternalizeResourceId(id, id));
                File.WriteAllText(app.ConfigFile, File.ReadAllText(app.ConfigFile).Replace("</CustomProperties>",
                    "<Property name='referenceMode' value='absoluteMode'/></CustomProperties>"));

                // the control panel's settings page, after the user has edited the file
                app.OnMain(() => { app.Resolve<IConfigSettingViewModel>().RefreshSettingCommand.Execute(null); return 0; });

                // After the settings page refreshes, the same link is written in absolute mode
                // with the /SharePoint prefix, without reconfiguring the connector directly.
                Assert.Equal("/SharePoint/Documents/a.xml", app.Connector.InternalizeResourceId(id, id));
                // Refreshing the settings leaves the session signed in.
                Assert.Equal(1, app.Connector.GetLoginStatus());
            }
        }
    }
}
