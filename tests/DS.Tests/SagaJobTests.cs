using System.IO;
using System.Linq;
using System.Text;
using Autofac;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Connect;
using DalveRo.DS.Create;
using DalveRo.DS.Delete;
using DalveRo.DS.Import;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 017's jobs as the program drives them: the command on the bus, App's Router and the job's
    /// saga, its dialog answered as the user would, the operation against the stand-in, the
    /// *Done event that closes the dialog.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class SagaJobTests
    {
        /// <summary>
        /// Besides the document, this seeds a template under /Templates, which the create test
        /// expects the new document's content to come from.
        /// </summary>
        private static StandIn Seed() => StandIn.Start(r =>
        {
            r.AddDocument("/Docs", "intro.xml", "<topic>v1</topic>");
            r.AddDocument("/Templates", "topic.xml", "<topic>template</topic>");
        });

        private static string Text(StandIn s, string path) => Encoding.UTF8.GetString(s.Repository.ReadContent(s.Repository.ByPath(path)));

        [Fact]
        public void ConnectAsksForTheServerThenLogsIn()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                // The subscription is made before Connect is published, so the event is caught
                // whenever it comes during the job.
                RepositoryConnected connected = null;
                app.Parts.Bus.Subscribe<RepositoryConnected>(e => connected = e);
                app.Dialogs.User = page =>
                {
                    if (page is ConnectPageModel connect)
                    {
                        connect.Location = standIn.Location;
                        connect.ConnectCommand.Execute(null);
                        return true;
                    }
                    if (page is LoginPageModel login && login.RepoName == StandIn.RepositoryName)
                    {
                        login.UserName = StandIn.User;
                        login.Password = StandIn.Password;
                        login.LoginCommand.Execute(null);
                        return true;
                    }
                    // Any other page is accepted, while a login page for another repository
                    // returns false and is left unanswered.
                    return !(page is LoginPageModel);
                };

                app.Parts.Bus.Publish(new Connect());

                // The user name comes from RepositoryConnected, and Match checks the connected
                // user against that same name.
                Assert.Equal(StandIn.User, connected.UserName);
                Assert.True(connected.User.Match(StandIn.User));
            }
        }

        [Fact]
        public void CheckoutBringsTheContentIntoTheLocalCache()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                // Login returns the Docs cabinet and Browse finds intro.xml in it, so the depot
                // holds the document before the command is published.
                var doc = app.Browse(app.Login("Docs"), "intro.xml");
                CheckoutDone done = null;
                // Keeps the first CheckoutDone among all pending events. The ?? stops a later
                // event from replacing it, and the as cast turns other event types into null.
                app.Parts.Bus.Subscribe<IPendingEvent>(e => done = done ?? e as CheckoutDone);

                app.Parts.Bus.Publish(new Checkout(new[] { new CheckoutPackage(doc) }));

                var file = done.Docs.Single().FilePath;
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(file));
                Assert.Equal(StandIn.User, standIn.Repository.ByPath("/Docs/intro.xml").Get("r_lock_owner"));
            }
        }

        [Fact]
        public void CreateMakesAFolderAndADocumentFromATemplate()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                var docs = app.Login("Docs");
                // The callback captures this variable. It is set before each Publish so that the
                // folder and the document each get their own name.
                var name = "";
                app.Dialogs.User = page =>
                {
                    var create = page as CreatePageModel;
                    // Pages other than the create page are accepted as they are.
                    if (create == null) return true;
                    // The schema the login started may still be arriving: wait for the type of this kind.
                    if (create.Type?.Value != (create.AsDocument ? "dm_document" : "dm_folder") || (create.AsDocument && create.Template == null)) return false;
                    create.Name = name;
                    create.CreateCommand.Execute(null);
                    return true;
                };

                // Both creates run one after the other with the same callback. The assertions show
                // that the first made the folder Drafts and the second made the document new.xml.
                name = "Drafts";
                app.Parts.Bus.Publish(new Create(new CreatePackage(docs, false)));
                name = "new.xml";
                app.Parts.Bus.Publish(new Create(new CreatePackage(docs, true)));

                Assert.True(standIn.Repository.IsFolder(standIn.Repository.ByPath("/Docs/Drafts")));
                // The new document's content equals the template's content.
                Assert.Equal("<topic>template</topic>", Text(standIn, "/Docs/new.xml"));
            }
        }

        [Fact]
        public void TheSelectSearchPageSearchesTheTypeItLoadedWithItsConditions()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                app.Login("Docs");
                // The page is resolved on its own, with no saga, to see how it behaves before and
                // after the type info arrives.
                var page = app.Resolve<DalveRo.DS.Select.SearchPageModel>();
                DalveRo.DS.Select.Commands.AdvSearch sent = null;
                app.Parts.Bus.Subscribe<DalveRo.DS.Select.Commands.AdvSearch>(e => sent = e);

                // Before any type info has come, a condition can't be added and a text search goes
                // out without a type.
                page.AddConditionCommand.Execute(null);
                Assert.Empty(page.Conditions);
                page.SearchText = "v1";
                page.AdvSearchCommand.Execute(null);
                Assert.Null(sent.ObjectType);

                // The saga hands the page the request; the page loads the types, then the chosen
                // type's info, which gives its first condition.
                app.Parts.Await<SchemaReady>(() => page.Handle(new DalveRo.DS.Select.Commands.RequestAdvSearch { Text = "v1", Where = "/Docs" }),
                    e => e.TypeInfo != null);
                // The loaded type's info gives exactly one condition, on object_name.
                var condition = page.Conditions.Single();
                Assert.Equal("object_name", condition.SelectedProperty.Name);

                // Searching now sends the loaded type together with the text from the request.
                page.AdvSearchCommand.Execute(null);

                Assert.Equal("dm_document", sent.ObjectType);
                Assert.Equal("v1", sent.Text);
            }
        }

        [Fact]
        public void DeleteRemovesTheDocumentTheUserConfirms()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                var docs = app.Login("Docs");
                var doc = app.Browse(docs, "intro.xml");
                // Runs the delete command on the confirmation page and accepts every other page.
                app.Dialogs.User = page =>
                {
                    (page as DeletePageModel)?.DeleteCommand.Execute(null);
                    return true;
                };

                // Besides the document, the package carries the folder's id as its parent.
                app.Parts.Bus.Publish(new Delete(new DeletePackage(doc, docs.Id)));

                Assert.Null(standIn.Repository.ByPath("/Docs/intro.xml"));
            }
        }

        [Fact]
        public void ImportCreatesTheChosenFilesInTheFolder()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                var docs = app.Login("Docs");
                // The file lies in the client's work folder, and Shell.Files answers the job's
                // file pick with it.
                var file = Path.Combine(app.Parts.Work, "guide.xml");
                File.WriteAllText(file, "<topic>guide</topic>");
                app.Shell.Files = new[] { file };
                app.Dialogs.User = page =>
                {
                    var import = page as ImportPageModel;
                    if (import == null) return true;
                    // Waits until the import page is ready before adding the picked files and
                    // importing.
                    if (!import.IsReady) return false;
                    import.AddCommand.Execute(null);
                    import.ImportCommand.Execute(null);
                    return true;
                };
                ImportDone done = null;
                app.Parts.Bus.Subscribe<ImportDone>(e => done = e);

                app.Parts.Bus.Publish(new Import(new ImportPackage(docs)));

                var created = standIn.Repository.ByPath("/Docs/guide.xml");
                Assert.Equal("<topic>guide</topic>", Text(standIn, "/Docs/guide.xml"));
                // The created object's content type is xml.
                Assert.Equal("xml", created.Get("a_content_type"));
                // ImportDone names the new object as the one to select.
                Assert.Equal(created.Id, done.IdToSelect.ObjectId);
            }
        }

        [Fact]
        public void TheImportDialogShowsOnlyItsOwnProgress()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                var docs = app.Login("Docs");
                // Progress from another saga, told apart by its Trigger, is published at two
                // moments: before the import dialog exists and while it is up.
                var other = new MessagePosted { Trigger = "OtherSaga_1", Message = "elsewhere" };
                // Another job's progress while an import saga is made but not started yet.
                using (var scope = app.Parts.Container.BeginLifetimeScope())
                {
                    // This import saga exists but has no job yet. The scope ends right after the
                    // message is published, so the saga ends with it.
                    scope.Resolve<ImportSaga>();
                    app.Parts.Bus.Publish(other);
                }

                // And while the import dialog is up.
                ImportViewModel dialog = null;
                string[] shown = null;
                app.Dialogs.User = page =>
                {
                    dialog = dialog ?? page as ImportViewModel;
                    var import = page as ImportPageModel;
                    if (import == null) return true;
                    if (!import.IsReady) return false;
                    // The message is published while the dialog is up. The progress messages are
                    // then read at once and the dialog is closed without importing.
                    app.Parts.Bus.Publish(other);
                    shown = dialog.ProgressPageModel.Messages.ToArray();
                    dialog.RaiseRequestClose();
                    return true;
                };
                app.Parts.Bus.Publish(new Import(new ImportPackage(docs)));

                // Neither publish shows in the dialog's progress messages.
                Assert.DoesNotContain("elsewhere", shown);
            }
        }

        [Fact]
        public void ExportFromThePaneAsksForTheFolderAndWritesThere()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                var doc = app.Browse(app.Login("Docs"), "intro.xml");
                // The export folder is made inside the client's work folder, like the imported
                // file.
                var folder = Directory.CreateDirectory(Path.Combine(app.Parts.Work, "export")).FullName;
                // The pane's menu item on its selection (033 OperationProvider publishes Export).
                ExecuteAction Export() => new ExecuteAction { Action = "Export", Ids = new[] { doc.Id }, Current = new[] { true } };

                // A cancelled folder pick ends the job before its dialog.
                app.Parts.Bus.Publish(Export());
                // Shell.Folder is not yet set here, so the pick is cancelled and Dialogs.Shown
                // stays 0.
                Assert.Equal(0, app.Dialogs.Shown);

                // This time the pick answers with the folder, and the export writes intro.xml
                // there under its object name.
                app.Shell.Folder = folder;
                app.Parts.Bus.Publish(Export());

                Assert.Equal("<topic>v1</topic>", File.ReadAllText(Path.Combine(folder, "intro.xml")));
            }
        }

        /// <summary>
        /// Every saga the Router starts, as it starts it: from a new scope of App's container.
        /// Check-in, My Files, select, cancel check-out and properties cannot show their dialogs
        /// under Mono (their pages hold WPF images), so this is where a registration they lack
        /// shows.
        /// </summary>
        [Fact]
        public void TheRouterFindsTheSagaOfEveryCommand()
        {
            // No seed is needed, because the test only resolves sagas.
            using (var standIn = StandIn.Start())
            using (var app = new AppParts(standIn))
            {
                // Fourteen saga types, one for each job the Router starts.
                foreach (var saga in new[] {
                    typeof(ConnectSaga), typeof(CreateSaga), typeof(ImportSaga), typeof(DeleteSaga), typeof(DalveRo.DS.Checkout.CheckoutSaga),
                    typeof(DalveRo.DS.Checkin.CheckinSaga), typeof(DalveRo.DS.CancelCheckout.CancelCheckoutSaga), typeof(DalveRo.DS.Select.SelectSaga),
                    typeof(DalveRo.DS.Fetch.FetchSaga), typeof(DalveRo.DS.Property.PropertySaga), typeof(DalveRo.DS.MyFiles.MyFilesSaga),
                    typeof(DalveRo.DS.Organize.OrganizeSaga), typeof(DalveRo.DS.Explore.ExploreSaga), typeof(DalveRo.DS.Export.ExportSaga) })
                {
                    // A fresh scope for each saga, as the Router makes one, disposed after each
                    // resolve so that nothing carries over to the next saga.
                    using (var scope = app.Parts.Container.BeginLifetimeScope())
                    {
                        // Resolve throws on a missing registration, so a saga that lacks one fails
                        // the test here.
                        Assert.NotNull(scope.Resolve(saga));
                    }
                }
            }
        }

        [Fact]
        public void FetchBringsTheObjectOnceTheDialogIsUp()
        {
            using (var standIn = Seed())
            using (var app = new AppParts(standIn))
            {
                // The document's object id, not its full CmsId, goes into the FetchPackage.
                var doc = app.Browse(app.Login("Docs"), "intro.xml");
                app.Dialogs.User = model =>
                {
                    // The fetch view starts the fetch once it is loaded.
                    (model as DalveRo.DS.Fetch.FetchViewModel)?.StartFetch();
                    return true;
                };
                // FetchDone carries the fetched object, and its Name shows the right document came
                // back.
                FetchDone done = null;
                app.Parts.Bus.Subscribe<FetchDone>(e => done = e);

                app.Parts.Bus.Publish(new Fetch(new[] { new FetchPackage(doc.Id.ObjectId, true) }));

                Assert.Equal("intro.xml", done.Object.Name);
            }
        }
    }
}
