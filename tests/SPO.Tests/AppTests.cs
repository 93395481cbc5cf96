using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.App.Revert;
using DalveRo.SPO.App.Scheme;
using DalveRo.SPO.App.Select;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.Common;
using DalveRo.SPO.Connector;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.WorkSet;
using Microsoft.SharePoint.Client;
using Xunit;

namespace SPO.Tests
{
    /// <summary>
    /// The use-case layer (040) as Runner wires it over the read and write sides: Router runs each
    /// command's saga, whose dialog is a <see cref="TestView"/>; the editor's connector (045) and
    /// author port (042) sit on the same bus.
    /// </summary>
    public class AppTests
    {
        [Fact]
        public void Adapter_FetchCheckOutAndRevert_GoOverTheBusAndReturnTheReplies()
        {
            using (var app = new AppStandIn())
            {
                var a = app.Children(app.Library)["a.xml"];
                var uid = a.ChronicleId;

                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                Assert.Equal(0, app.Adapter.GetLockStatus(uid));

                Assert.Equal(uid, app.Adapter.DoCheckOut(uid, true));
                Assert.Equal(-1, app.Adapter.GetLockStatus(uid));
                Assert.NotEqual(CheckOutType.None, app.File("a.xml").CheckOutType);
                Assert.Contains("replaceViewedDocuments", app.AuthorCalls);

                // The revert dialog asks first; confirmed, the check-out is undone.
                Assert.Equal(uid, app.Adapter.RevertCheckOut(uid));
                Assert.Equal(CheckOutType.None, app.File("a.xml").CheckOutType);
                Assert.Equal(0, app.Adapter.GetLockStatus(uid));
                Assert.Contains("closeDocumentsNotCached", app.AuthorCalls);
                Assert.Equal(3, app.View.Shown);
            }
        }

        [Fact]
        public void Adapter_CheckOutOfAFileAnotherUserHolds_GivesNoId_AndTheDialogShowsTheError()
        {
            using (var app = new AppStandIn())
            {
                var uid = app.Children(app.Library)["b.xml"].ChronicleId;
                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                using (var bob = app.Ctx("bob@tenant.example"))
                {
                    bob.Web.GetFileByServerRelativeUrl("/sites/s/Docs/b.xml").CheckOut();
                    bob.ExecuteQuery();
                }

                Assert.True(string.IsNullOrEmpty(app.Adapter.DoCheckOut(uid, true)));
                Assert.Equal(0, app.Adapter.GetLockStatus(uid));
                Assert.NotNull(app.View.State);
                Assert.Contains(app.View.Progress, line => line.Contains("bob"));
            }
        }

        [Fact]
        public void Router_RunsTheSagaOfAMenuAction_WhoseDialogGivesTheOperationItsInput()
        {
            using (var app = new AppStandIn())
            {
                var docs = app.Children(app.Library);
                app.View.Input = "renamed.xml";

                app.Run(new ExecuteAction("test", "Rename", app.Entry, docs["a.xml"].Id));
                Assert.Equal("a.xml", app.View.Prompt);
                Assert.NotNull(app.File("renamed.xml"));
                Assert.Null(app.File("a.xml"));
                Assert.Null(app.View.State);

                // A name already taken: the dialog stays open with the error, the file keeps its name.
                app.Run(new ExecuteAction("test", "Rename", app.Entry, docs["b.xml"].Id));
                Assert.NotNull(app.View.State);
                Assert.NotNull(app.File("b.xml"));
            }
        }

        [Fact]
        public void Router_ASagaThatEndsWithoutItsOperation_IsDisposedQuietly_AndLeavesTheBus()
        {
            using (var app = new AppStandIn())
            {
                var docs = app.Children(app.Library);

                // Cancelled: the rename operation is never used, and the saga still ends cleanly.
                app.View.Cancels = true;
                app.Run(new ExecuteAction("test", "Rename", app.Entry, docs["a.xml"].Id));
                Assert.NotNull(app.File("a.xml"));

                // The cancelled saga is off the bus: the next rename's dialog gets each line once.
                (app.View.Cancels, app.View.Input) = (false, "renamed.xml");
                app.Run(new ExecuteAction("test", "Rename", app.Entry, docs["a.xml"].Id));
                Assert.NotNull(app.File("renamed.xml"));
                Assert.NotEmpty(app.View.Progress);
                Assert.Equal(app.View.Progress.Distinct(), app.View.Progress);
            }
        }

        [Fact]
        public void Adapter_DoCheckIn_AsksTheCheckinDialog_AndChecksInWithItsAnswer()
        {
            using (var app = new AppStandIn(port: false))
            {
                var uid = app.Children(app.Library)["a.xml"].ChronicleId;
                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                Assert.Equal(uid, app.Adapter.DoCheckOut(uid, true));
                System.IO.File.WriteAllText(app.Adapter.GetCachedFilePath(uid, true), "<topic>edited</topic>");
                app.View.Input = "from the dialog";

                string id = null;
                app.Sp.OnMain(() => id = app.Adapter.DoCheckIn(uid, false));

                Assert.Equal(uid, id);
                Assert.Equal("Check in a.xml", app.View.Title);
                var a = app.File("a.xml");
                Assert.Equal(CheckOutType.None, a.CheckOutType);
                Assert.Equal("from the dialog", a.CheckInComment);
                Assert.EndsWith(".0", (string)a.ListItemAllFields["_UIVersionString"]);
                Assert.Equal("<topic>edited</topic>", System.IO.File.ReadAllText(Path.Combine(app.Sp.SiteDir, "Docs", "a.xml")));
            }
        }

        [Fact]
        public void Adapter_DoCheckIn_Silent_GivesAMajorOnlyLibraryAMajorVersion()
        {
            using (var app = new AppStandIn(port: false))
            {
                // Docs keeps major versions only; the default mode of the settings is minor.
                var meta = Path.Combine(app.Sp.SiteDir, ".sp", "site.json");
                var json = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(meta));
                json["Lists"].Single(l => (string)l["Path"] == "Docs")["EnableMinorVersions"] = false;
                System.IO.File.WriteAllText(meta, json.ToString());
                var uid = app.Children(app.Library)["a.xml"].ChronicleId;
                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                Assert.Equal(uid, app.Adapter.DoCheckOut(uid, true));
                ((DalveRo.SPO.Domain.Settings.Settings)app.Scope.Resolve<DalveRo.SPO.Domain.Settings.ISettings>()).CheckinSilentEnabled = true;
                var sent = new List<CheckinPackage>();
                app.Sp.Bus.Subscribe<DalveRo.SPO.Domain.Checkin.Checkin>(e => sent.AddRange(e.Packages));

                // A silent check-in displays the dialog without initializing it: reset, it waits for the end.
                app.View.Initialize((Action)null, null);
                app.Sp.OnMain(() => app.Adapter.DoCheckIn(uid, false));

                Assert.Equal(CmsVersionMode.Major, sent.Single().VersionMode);
                Assert.Equal(CheckOutType.None, app.File("a.xml").CheckOutType);
            }
        }

        [Fact]
        public void Adapter_Chooser_OpensTheSelectAndUploadDialogsUnderTheirTitles()
        {
            using (var app = new AppStandIn())
            {
                var uid = app.Children(app.Library)["a.xml"].ChronicleId;
                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                var chosen = new List<string>();
                app.Adapter.SetCoreInstance(_Core(chosen));

                app.Adapter.ShowChooserWithContextEx(3, null, null, false, uid, null, null);
                Assert.Equal("Select a file", app.View.Title);

                dynamic locator = new ExpandoObject();
                locator.resourceID = Path.Combine(app.Dir, "Reusable Component Template.xml");
                app.Adapter.ShowChooserWithContextEx(2, null, null, false, uid, null, (object)locator);
                Assert.Equal("Create a reusable component", app.View.Title);
                // No work-set pane answers here, so neither dialog is shown and nothing is chosen.
                Assert.Empty(chosen);
            }
        }

        [Fact]
        public void ManageSchemes_ShowsTheSiteLists_AndUpdateReadsTheirSchemesAgain()
        {
            using (var app = new AppStandIn())
            {
                app.Children(app.Library);
                var fields = Directory.CreateDirectory(Path.Combine(app.Dir, "listfields")).FullName;
                foreach (var file in Directory.GetFiles(fields)) System.IO.File.Delete(file);

                app.Sp.Bus.Publish(new ExecuteSiteAction("test", "ManageSchemes", app.Entry, null));

                var lists = app.View.Lists.Select(o => (string)o.GetType().GetProperty("RootFolderPath").GetValue(o));
                Assert.Contains("/sites/s/Docs", lists);
                Assert.Contains(app.View.Progress, line => line.Contains(app.SiteUrl));
                Assert.NotEmpty(Directory.GetFiles(fields));
            }
        }

        /// <summary>The editor's core as the chooser uses it: string lists and a selection result of one.</summary>
        static object _Core(List<string> chosen)
        {
            IDictionary<string, object> core = new ExpandoObject();
            core["createListOfStrings"] = (Func<object>)(() =>
            {
                IDictionary<string, object> list = new ExpandoObject();
                list["add"] = (Action<string>)chosen.Add;
                return list;
            });
            core["createSelectionBasicResult"] = (Func<object, object, object>)((roles, list) => list);
            return core;
        }
    }

    /// <summary>
    /// A dialog that the user answers at once: Display confirms with <see cref="Input"/> (and
    /// <see cref="Pick"/>, the object picked in a browser), or backs out when <see cref="Cancels"/>,
    /// as the dialog's page model does, and then, like a modal dialog, waits until the saga closes
    /// it or shows its final state. On the editor's thread it runs what is posted there meanwhile.
    /// </summary>
    sealed class TestView : IFetchView, IRevertView, IRenameView, ICheckinView, ISelectView, IUploadView, ISchemesView
    {
        readonly ManualResetEventSlim fDone = new ManualResetEventSlim();
        Action fConfirm, fCancel;

        public int Shown { get; private set; }
        public string Input { get; set; }
        public CmsId Pick { get; set; }
        public bool Cancels { get; set; }
        /// <summary>The bus the page models publish on.</summary>
        public IPubSub Bus { get; set; }
        public string Title { get; private set; }
        public string Prompt { get; private set; }
        public string State { get; private set; }
        public IEnumerable<object> Lists { get; private set; }
        public ConcurrentQueue<string> Progress { get; } = new ConcurrentQueue<string>();

        public void Initialize(string message, Action cancel) => _Reset(null, cancel);
        public void Initialize(Action revert, Action cancel) => _Reset(revert, cancel);
        public void Initialize(string name, Action<string> rename, Action cancel)
        {
            Prompt = name;
            _Reset(() => rename(Input), cancel);
        }

        /// <summary>As CheckinPageModel's check-in button: a major version with the comment typed.</summary>
        public void Initialize(CheckinViewData data)
        {
            Title = data.Title;
            _Reset(() => Bus.Publish(new CheckinReady(data.Source) { VersionMode = CmsVersionMode.Major, Comment = Input }), data.Cancel);
        }
        public void ShowCheckinPage() { }

        public void Initialize(object nls, SelectionMode mode, bool @readonly, Action<IEnumerable<CmsId>> select)
        {
            Title = ((dynamic)nls).Title;
            _Reset(() => select(new[] { Pick }));
        }
        public void Dispatch(object m) { }
        public void ShowProgressPage(string msg) => Progress.Enqueue(msg);
        public void ShowBrowserPage() { }

        /// <summary>As UploadPageModel: the picked folder and the typed name go into the package.</summary>
        public void InitializeUpload(UploadPackage pkg, Action upload, Action cancel)
        {
            Title = pkg.Title;
            _Reset(() => { pkg.ContainerId = Pick; pkg.FileName = Input; upload(); }, cancel);
        }
        public void ShowUploadPage(WorkSetFetched m) { }

        /// <summary>As ListSchemesPageModel: the lists are shown and Update runs the update action.</summary>
        public void InitializeListCache(ManageSchemesPackage pkg, Action update, Action close)
        {
            Lists = pkg.ListSchemesData;
            _Reset(update, close);
        }
        public void InitializeOutput(string msg, Action cancel) => Progress.Enqueue(msg);

        public void Display()
        {
            Shown++;
            (Cancels ? fCancel : fConfirm)?.Invoke();
            if (SynchronizationContext.Current is MainThread main) main.RunUntil(() => fDone.IsSet);
            else if (!fDone.Wait(TimeSpan.FromSeconds(20))) throw new TimeoutException("The dialog was never closed");
        }

        public void UpdateProgress(string msg, TextType type = TextType.Text) => Progress.Enqueue(msg);
        public void UpdateState(string state, Action close = null)
        {
            State = state ?? string.Empty;
            fDone.Set();
        }
        public void Close() => fDone.Set();
        public void Purge() { }

        void _Reset(Action confirm, Action cancel = null)
        {
            (fConfirm, fCancel, State) = (confirm, cancel, null);
            fDone.Reset();
        }
    }

    /// <summary>
    /// The read and write sides of <see cref="CommandStandIn"/>, with the App, Command, Author and
    /// Connector Bootstraps wired and resolved as Runner does, and an Adapter connected to a child
    /// scope as Runner.Connect does. The author object records the calls the port makes on it.
    /// The port's check-in preview shows a WPF message box, which cannot load under Mono: a
    /// check-in leaves the port out, as it answers when every document is saved and the editor's
    /// check-in API finds nothing (it answers neither message then).
    /// </summary>
    sealed class AppStandIn : IDisposable
    {
        public AppStandIn(bool port = true)
        {
            fCommand = new CommandStandIn();
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var env = new EnvData(HostEnv.Create(Path.Combine(Sp.AppDir, "host"), _Author()));
            Scope = Sp.Scope.BeginLifetimeScope(b =>
            {
                b.RegisterAggregateService<IServices>();
                b.Register(c => new Nls(env.NlsDir)).As<INls>().SingleInstance();
                DalveRo.SPO.App.Bootstrap.Wire(b, env);
                if (port) DalveRo.SPO.Author.Bootstrap.Wire(b, env);
                DalveRo.SPO.Command.Bootstrap.Wire(b, env);
                DalveRo.SPO.Connector.Bootstrap.Wire(b, env);
                b.RegisterInstance(View).As<IFetchView>().As<IRevertView>().As<IRenameView>()
                    .As<ICheckinView>().As<ISelectView>().As<IUploadView>().As<ISchemesView>();
            });
            DalveRo.SPO.App.Bootstrap.Resolve(Scope, env);
            if (port) DalveRo.SPO.Author.Bootstrap.Resolve(Scope, env);
            DalveRo.SPO.Connector.Bootstrap.Resolve(Scope, env);
            DalveRo.SPO.Command.Bootstrap.Resolve(Scope);
            Adapter = new Adapter();
            Adapter.Connect(Scope.BeginLifetimeScope(), null);
            View.Bus = Sp.Bus;
        }

        readonly CommandStandIn fCommand;
        public QueryStandIn Sp => fCommand.Sp;
        public ILifetimeScope Scope { get; }
        public Adapter Adapter { get; }
        public TestView View { get; } = new TestView();
        public ConcurrentQueue<string> AuthorCalls { get; } = new ConcurrentQueue<string>();
        public string Dir => Sp.AppDir;
        public string CacheDir => Path.Combine(Sp.AppDir, "cache");
        public string SiteUrl => Sp.SiteUrl;
        public ICmsObject Library => fCommand.Library;
        public string Entry => fCommand.Entry;

        public IDictionary<string, ICmsObject> Children(ICmsObject container) => fCommand.Children(container);
        public ClientContext Ctx(string user) => fCommand.Ctx(user);
        public Microsoft.SharePoint.Client.File File(string path) => fCommand.File(path);

        /// <summary>Publishes a command as the menus do; Router runs its saga before this returns.</summary>
        public void Run(ExecuteAction action) => Sp.Bus.Publish(action);

        object _Author()
        {
            IDictionary<string, object> author = new ExpandoObject();
            foreach (var name in new[] { "replaceViewedDocuments", "closeDocumentsNotCached" })
                author[name] = (Action<string>)(arg => AuthorCalls.Enqueue(name));
            return author;
        }

        public void Dispose()
        {
            // As in Runner, the App part lives as long as the container: Scope is left to it.
            Adapter.ShutDown();
            fCommand.Dispose();
        }
    }

    /// <summary>
    /// The env the editor hands to Runner.Initialize, over folders under <paramref name="dir"/>:
    /// the data files ship with 047, and the host's nls folder holds each prefix's texts of every
    /// part in one file.
    /// </summary>
    static class HostEnv
    {
        public static dynamic Create(string dir, object author = null)
        {
            string Dir(string name) => Directory.CreateDirectory(Path.Combine(dir, name)).FullName;
            string Path_(string name) => Path.Combine(dir, name);
            var nls = Dir("nls");
            foreach (var part in Directory.GetDirectories(Root, "0*_DalveRoSPO*").Where(d => Directory.Exists(Path.Combine(d, "nls"))))
                foreach (var file in Directory.GetFiles(Path.Combine(part, "nls")))
                    System.IO.File.AppendAllLines(Path.Combine(nls, Path.GetFileName(file)), System.IO.File.ReadAllLines(file));
            var data = Path.Combine(Root, "047_DalveRoSPOQuery", "data");
            System.IO.File.WriteAllText(Path_("xmlapp.xml"), "<Application/>");
            System.IO.File.WriteAllText(Path_("style.xaml"), "<ResourceDictionary xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"/>");
            System.IO.File.Copy(Path.Combine(data, "PropViewFields.xml"), Path_("PropViewFields.xml"));

            dynamic env = new ExpandoObject();
            env.DpiAware = false; env.OwnerHwnd = 0L; env.Author = author;
            env.StylePath = Path_("style.xaml"); env.NlsDir = nls;
            env.CmsLogPath = Path.Combine(Dir("log"), "spo.log"); env.CmsCfgPath = Path_("settings.json");
            env.CmsXmlAppPath = Path_("xmlapp.xml"); env.CmsTransferDir = Dir("transfer");
            env.CmsUserDataPath = Path_("userdata.json"); env.CmsCacheDir = Dir("cache");
            env.CmsDatDir = Dir("dat"); env.CmsWorkSetsDir = Dir("worksets"); env.CmsQueryPlansDir = Dir("plans");
            env.CmsQueryFieldsPath = Path.Combine(data, "QueryFields.xml");
            env.CmsPropViewFieldsPath = Path_("PropViewFields.xml");
            env.CmsViewHintFieldsPath = Path.Combine(data, "ViewHintFields.xml");
            env.CreationSchemePath = Path_("creation.json");
            env.CmsWebsPath = Path_("webs.json"); env.CmsListsPath = Path_("lists.json");
            env.CmsWebFieldsDir = Dir("webfields"); env.CmsListFieldsDir = Dir("listfields");
            env.CmsListCtsDir = Dir("listcts"); env.CmsListViewsDir = Dir("listviews");
            env.TemplateRecentPath = Path_("recent.json"); env.TemplateLocalDir = Dir("templates");
            env.TemplateRemotePath = Path_("remote.json");
            return env;
        }

        static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "040_DalveRoSPOApp"))) dir = dir.Parent;
                return dir.FullName;
            }
        }
    }
}
