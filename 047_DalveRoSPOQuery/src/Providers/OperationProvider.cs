/*
 * Turns user actions on CMS objects and sites, received from the message bus, into more specific
 * request messages, and publishes those in their place. ExecuteAction resolves its objects,
 * session and target container, then goes to one package builder chosen by action name. ActionDone
 * is always published afterwards, even when that builder throws. ExecuteSiteAction is dispatched
 * only when its entry id maps to a known site. Select and upload requests are forwarded only when
 * a session and an entry id can both be found. Packages are filled from the local document cache,
 * list schemes, query plans and the user's saved input defaults.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.View;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.Domain.Publish;
using DalveRo.SPO.Domain.Retract;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.MyFiles;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Domain.Clipboard;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Query.Clipboard;
using DalveRo.SPO.Query.Scheme;
using DalveRo.SPO.Query.Search;

namespace DalveRo.SPO.Query.Providers
{
    /// <summary>
    /// 操作提供器
    /// </summary>
    internal sealed class OperationProvider : ProviderBase
    {
        /// <summary>
        /// Local file cache keyed by object id: edit and view file paths and version stamps. Edit
        /// entries are dropped here for objects that are no longer editable.
        /// </summary>
        private Cache.IDocCache                 fCache;
        /// <summary>
        /// Per-site clipboard: Set stores a package and Find later looks it up by site for
        /// CopyHere, MoveHere and ViewClipboard.
        /// </summary>
        private IClipboard                      fClipboard;
        /// <summary>
        /// Used only for site, session and entry id lookups; object and parent lookups go through
        /// the inherited Depot member instead.
        /// </summary>
        private Depot.IObjectDepot              fDepot;
        /// <summary>
        /// Source of list schemes that supply versioning settings; when no scheme is found, each
        /// builder falls back to a default.
        /// </summary>
        private ISchemeDepot                    fScheme;
        /// <summary>
        /// Named query plans, looked up by RunSearchPlan actions.
        /// </summary>
        private IQueryDataDepot                 fQueryData;
        /// <summary>
        /// Saved user input attached to import, copy, move, create, export and properties messages.
        /// </summary>
        private Domain.UserData.IUserData       fUserData;

        public OperationProvider(IProviderServices services,
            Cache.IDocCache cache, IClipboard clipboard, Depot.IObjectDepot depot, 
            ISchemeDepot scheme, IQueryDataDepot querydata,
            Domain.UserData.IUserData userdata) : base(services)
        {
            fCache = cache;
            fClipboard = clipboard;
            fDepot = depot;
            fScheme = scheme;
            fQueryData = querydata;
            fUserData = userdata;
            // Subscribing last means every field is assigned before any handler can run.
            _Subscribe();
        }

        // Private
        //

        private void _Subscribe()
        {
            // Each Subscribe returns the bus, so the calls chain; the message type picks which
            // _Handle overload runs.
            PubSub.Subscribe<ExecuteAction>(_Handle)
                .Subscribe<ExecuteSiteAction>(_Handle)
                .Subscribe<CreateCheckinPackages>(_Handle)
                .Subscribe<RequestSelectDocument>(_Handle)
                .Subscribe<RequestSelectFolder>(_Handle)
                .Subscribe<RequestUpload>(_Handle);
        }

        // 处理"ExecuteAction"消息
        private void _Handle(Domain.Action.ExecuteAction e)
        {
            string                  action = e.Action;
            CmsId                   parentId = e.ParentId;
            IList<ICmsObject>       objs = e.Objects;
            ISession                session;

            // Objects carried by the message are used as they are; otherwise the ids are looked up
            // and ids that resolve to null are dropped, so the list can be shorter than ObjectIds
            // or even empty.
            objs = objs ?? Depot.Find(e.ObjectIds).Where(obj => obj != null).ToArray();

            // Prefers the session in the message and falls back to a lookup by entry id; several
            // builders read session.Site directly.
            session = e.Session ?? Depot.FindSession(e.EntryId);
            // The finally block makes every ExecuteAction produce ActionDone, even when the
            // builder throws; the exception still propagates afterwards.
            try
            {
                _Dispatch(action, objs, parentId, session, e);
            }
            finally
            {
                PubSub.Publish(new ActionDone(e, action));
            }
        }

        // 处理"ExecuteSiteAction"消息
        private void _Handle(ExecuteSiteAction e)
        {
            string                  action = e.Action;
            string                  entryid = e.EntryId;
            string                  worksetid = e.WorkSetId;
            object                  payload = e.Payload;
            CmsSite                 site;

            // Unknown entry ids are silently ignored, and unlike ExecuteAction no completion
            // message is sent.
            site = fDepot.FindSite(entryid);
            if (site != null)
            {
                _Dispatch(action, site, worksetid, payload, e);
            }
        }

        // 处理"CreateCheckinPackages"消息
        private void _Handle(CreateCheckinPackages e)
        {
            IEnumerable<CheckinPackage>             packages;

            // Uses the same builder as the Checkin action, so the packages carry cached edit paths
            // and list version schemes; the reply carries e as its source.
            packages = _CreateCheckinPackages(e.Objects);
            PubSub.Publish(new CheckinPackagesReady(e, packages));
        }

        // 处理"RequestSelectDocument"消息
        private void _Handle(RequestSelectDocument e)
        {
            // Looks the session up in the cache by chronicle id and falls back to the request's
            // own session; the folder and upload handlers have no such fallback.
            ISession            session = fCache.FindSession(e.ChronicleId) ?? e.Session;
            string              entryid = fDepot.FindEntryId(session?.Site);
            SelectDocument      sel;

            // Both a session and a non-empty entry id are required; otherwise nothing is published
            // and the request gets no reply.
            if ((session != null) && entryid.HasValue())
            {
                sel = new SelectDocument(e)
                {
                    Title = e.Title,
                    Session = session,
                    EntryIdHint = entryid
                };
                PubSub.Publish(sel);
            }
        }

        // 处理"RequestSelectFolder"消息
        private void _Handle(RequestSelectFolder e)
        {
            ISession            session = fCache.FindSession(e.ChronicleId);
            string              entryid = fDepot.FindEntryId(session?.Site);
            SelectFolder        sel;

            if ((session != null) && entryid.HasValue())
            {
                sel = new SelectFolder(e)
                {
                    Title = e.Title,
                    Session = session,
                    EntryIdHint = entryid
                };
                PubSub.Publish(sel);
            }
        }

        // 处理"RequestUpload"消息
        private void _Handle(RequestUpload e)
        {
            // Uses the document's chronicle id, so the upload goes to the site of the session
            // already cached for that document.
            ISession            session = fCache.FindSession(e.DocChronicleId);
            string              entryid = fDepot.FindEntryId(session?.Site);
            Upload              up;

            if ((session != null) && entryid.HasValue())
            {
                up = new Upload(e, e.Package, session, entryid);
                PubSub.Publish(up);
            }
        }

        // 根据指令决定操作种类
        private void _Dispatch(string action, IEnumerable<ICmsObject> objs, CmsId parentId, ISession session,
            ExecuteAction cmd)
        {
            // Only the first object decides the container. If it is a container it is the target
            // itself; if not, or if the list is empty, the parent is looked up by parentId
            // instead.
            ICmsObject                      obj = objs.FirstOrDefault();
            ICmsObject                      container = _FindContainer(obj, parentId);

            // Action names are matched exactly and are case-sensitive; a name that matches no case
            // and does not start with RunSearchPlan does nothing.
            switch (action)
            {
                case "Import":              _Import(container, session, cmd); break;
                case "View":                _View(objs, session, cmd); break;
                case "Edit":                _Edit(objs, session, cmd); break;
                case "Checkout":            _Checkout(objs, session, cmd); break;
                case "Checkin":             _Checkin(objs, session, cmd); break;
                case "Revert":              _Revert(objs, session, cmd); break;
                case "Publish":             _Publish(objs, session, cmd); break;
                case "Retract":             _Retract(objs, session, cmd); break;
                case "Rename":              _Rename(objs, session, cmd); break;
                case "Recycle":             _Recycle(objs, session, parentId, cmd); break;
                case "Delete":              _Delete(objs, session, parentId, cmd); break;
                // Only stores data and publishes nothing, so no source message is passed.
                case "AddToClipboard":      _AddToClipboard(objs, session, parentId); break;
                case "CopyHere":            _CopyHere(container, session, cmd); break;
                case "MoveHere":            _MoveHere(container, session, cmd); break;
                case "Properties":          _ShowProperties(objs, session, cmd); break;
                case "CreateFolder":        _CreateFolder(container, session, cmd); break;
                case "CreateDocument":      _CreateDocument(container, cmd.WorkSetId, session, cmd); break;
                // The property name passed here selects which value _CopyData extracts for each
                // object.
                case "CopyId":              _CopyData(objs, session, "UniqueId"); break;
                case "CopyPath":            _CopyData(objs, session, "ServerRelativeUrl"); break;
                case "CopyUrl":             _CopyData(objs, session, "Url"); break;
                case "Export":              _Export(objs, parentId, session, cmd); break;
                case "StartSearch":         _StartSearch(container, cmd.EntryId, session, cmd); break;

                default:
                    // The action string also carries the search arguments, separated by '|'. For
                    // example, "RunSearchPlan|Recent|true" gives the plan name Recent and the
                    // force flag true.
                    if (action.StartsWith("RunSearchPlan"))
                    {
                        IEnumerable<string>         args = _ParseArguments(action);

                        _RunSearchPlan(container, cmd.EntryId, session, args, cmd);
                    }
                    break;
            }
        }

        // 根据指令决定操作种类
        private void _Dispatch(string action, CmsSite site, string worksetId, object payload, Message src)
        {
            // Unknown site actions are ignored.
            switch (action)
            {
                case "RequestNewWorkSet":           _RequestNewWorkSet(site, worksetId, src); break;
                case "RequestOpenWorkSet":          _RequestOpenWorkSet(site, worksetId, src); break;
                // A payload that is not a string becomes a null FilePath.
                case "OpenRecentWorkSet":           _RequestOpenRecentWorkSet(site, worksetId, payload as string, src); break;
                case "RequestSaveWorkSetAs":        _RequestSaveWorkSetAs(site, worksetId, src); break;
                case "ViewMyFiles":                 _ViewMyFiles(site, src); break;
                case "ViewClipboard":               _ViewClipboard(site, src); break;
                case "ViewRecycleBin":              _ViewRecycleBin(site, src); break;
                case "ManageSchemes":               _ManageSchemes(site, src); break;
            }
        }

        // 导入
        private void _Import(ICmsObject container, ISession session, Message src)
        {
            ListScheme                      scheme;
            ImportPackage                   pkg;

            // Import needs a target container; without one nothing is published.
            if (container == null) { return; }

            // When no list scheme is found, both major and minor versioning default to enabled.
            scheme = fScheme.FindListScheme(container["ListId"]);
            pkg = new ImportPackage(container, session)
            {
                VersionEnabled = scheme?.VersionEnabled ?? true,
                MinorVersionEnabled = scheme?.MinorVersionEnabled ?? true
            };
            // Normalizes the shared import input in place before it travels with the message.
            fUserData.ImportInput.Normalize();
            PubSub.Publish(new Domain.Import.Import(src, pkg, fUserData.ImportInput));
        }

        // 查看
        private void _View(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            FetchFilePackage[]              pkgs;
            FetchFiles                      ff;

            // Collects the edit path, view path and version stamp for each object. A cached edit
            // path for an object that is no longer editable is removed and replaced by null, so
            // the view does not use an edit copy.
            pkgs = objs.Select(
                obj =>
                {
                    string                  epath, vpath;
                    int                     vstamp;

                    epath = fCache.EditFilePath(obj.Id);
                    vpath = fCache.ViewFilePath(obj.Id);
                    vstamp = fCache.VStamp(obj.Id);
                    if (!obj.IsEditable && epath.HasValue())
                    {
                        fCache.RemoveEditEntry(obj.ChronicleId);
                        epath = null;
                    }
                    return new FetchFilePackage(obj, epath, vpath, vstamp);
                }).ToArray();
            ff = new FetchFiles(src, pkgs, session);
            // ViewDocs is attached as the fetch's pending message rather than published; only
            // FetchFiles goes out now.
            ff.PendingMessage = new ViewDocs(ff);
            PubSub.Publish(ff);
        }

        // 编辑
        private void _Edit(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            IEnumerable<CheckoutPackage>    pkgs;

            pkgs = _CreateCheckoutPackages(objs);

            Checkout                    ck;

            ck = new Checkout(src, pkgs, session);
            // Edit is a checkout that carries EditDocs as its pending message; the plain Checkout
            // action publishes the same message without one.
            ck.PendingMessage = new EditDocs(ck);
            PubSub.Publish(ck);
        }

        // 签出
        private void _Checkout(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            IEnumerable<CheckoutPackage>    pkgs;

            pkgs = _CreateCheckoutPackages(objs);
            PubSub.Publish(new Checkout(src, pkgs, session));
        }

        // 签入
        private void _Checkin(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            IEnumerable<CheckinPackage>     pkgs;

            pkgs = _CreateCheckinPackages(objs);
            PubSub.Publish(new Checkin(src, pkgs, session));
        }

        // 撤消签出
        private void _Revert(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            RevertPackage[]                 pkgs;

            // Each revert package carries the edit path the cache reports for that object id.
            pkgs = (from obj in objs
                    let path = fCache.EditFilePath(obj.Id)
                    select new RevertPackage(obj, path)).ToArray();
            PubSub.Publish(new Revert(src, pkgs, session));
        }

        // 出版
        private void _Publish(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            PublishPackage[]                pkgs;

            // Publish packages carry only the object.
            pkgs = (from obj in objs
                    select new PublishPackage(obj)).ToArray();
            PubSub.Publish(new Publish(src, pkgs, session));
        }

        // 弃出
        private void _Retract(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            RetractPackage[]                pkgs;

            // Retract packages also carry only the object.
            pkgs = (from obj in objs
                    select new RetractPackage(obj)).ToArray();
            PubSub.Publish(new Retract(src, pkgs, session));
        }

        // 改名
        private void _Rename(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            RenamePackage                   pkg;

            // Only the first object is renamed. An empty list makes First throw
            // InvalidOperationException, which ActionDone still follows.
            pkg = new RenamePackage(objs.First());
            PubSub.Publish(new Rename(src, pkg, session));
        }

        // 回收
        private void _Recycle(IEnumerable<ICmsObject> objs, ISession session, CmsId parentId, Message src)
        {
            DeletePackage[]                 pkgs;

            // Recycle and Delete differ only in the flag given to DeletePackage, true here and
            // false in _Delete; both publish Delete with the parent id.
            pkgs = objs.Select(obj => new DeletePackage(obj, true)).ToArray();
            PubSub.Publish(new Delete(src, pkgs, session, parentId));
        }

        // 删除
        private void _Delete(IEnumerable<ICmsObject> objs, ISession session, CmsId parentId, Message src)
        {
            DeletePackage[]                 pkgs;

            pkgs = objs.Select(obj => new DeletePackage(obj, false)).ToArray();
            PubSub.Publish(new Delete(src, pkgs, session, parentId));
        }

        // 添加到剪切板
        private void _AddToClipboard(IEnumerable<ICmsObject> objs, ISession session, CmsId parentId)
        {
            ClipboardPackage                pkg;

            // Stores the objects with their parent id under the session's site, which replaces any
            // earlier package for that site if Set overwrites.
            pkg = new ClipboardPackage(objs, parentId, session.Site);
            fClipboard.Set(pkg);
        }

        // 复制到此
        private void _CopyHere(ICmsObject container, ISession session, Message src)
        {
            ClipboardPackage                cboard;

            // A missing target or an empty clipboard for this site ends the copy silently.
            if (container == null) { return; }

            cboard = fClipboard.Find(session.Site);
            if (cboard == null) { return; }

            CopyPackage[]                   pkgs;

            // Pairs every clipboard object with the container as its target; the clipboard itself
            // is left unchanged.
            pkgs = cboard.Objects.Select(obj => new CopyPackage(obj, container)).ToArray();

            CopyHere                        ch;

            ch = new CopyHere(src, pkgs, session, fUserData.CopyInput);
            PubSub.Publish(ch);
        }

        // 移动到此
        private void _MoveHere(ICmsObject container, ISession session, Message src)
        {
            ClipboardPackage                cboard;

            if (container == null) { return; }

            // Moving follows the same rules as copying: no container or no clipboard package for
            // the site means nothing is published.
            cboard = fClipboard.Find(session.Site);
            if (cboard == null) { return; }

            MovePackage[]                   pkgs;

            pkgs = cboard.Objects.Select(obj => new MovePackage(obj, container)).ToArray();

            MoveHere mh;

            mh = new MoveHere(src, pkgs, session, fUserData.MoveInput);
            PubSub.Publish(mh);
        }

        // 显示属性
        private void _ShowProperties(IEnumerable<ICmsObject> objs, ISession session, Message src)
        {
            // Only the first object is shown; an empty list makes First throw.
            PubSub.Publish(new ShowProperties(src, objs.First(), session) { Input = fUserData.MetadataInput });
        }

        // 创建文件夹
        private void _CreateFolder(ICmsObject container, ISession session, Message src)
        {
            CreateFolderPackage         pkg;
            CreateFolder                cf;

            if (container == null) { return; }

            // The package is always typed as a folder inside the resolved container.
            pkg = new CreateFolderPackage(container, CmsType.Folder);
            cf = new CreateFolder(src, pkg, session, fUserData.CreateInput);
            PubSub.Publish(cf);
        }

        // 创建文档
        private void _CreateDocument(ICmsObject container, string worksetId, ISession session, ExecuteAction src)
        {
            bool                            versioning;

            if (container == null) { return; }

            // Only major versioning is taken from the scheme (default true); unlike Import, no
            // minor version setting is passed.
            versioning = fScheme.FindListScheme(container.ListId)?.VersionEnabled ?? true;
            PubSub.Publish(
                new CreateFile(src,
                    new CreateFilePackage(container, worksetId, versioning),
                    src.EntryId, session, fUserData.CreateInput));
        }

        // 复制数据
        private void _CopyData(IEnumerable<ICmsObject> objs, ISession session, string name)
        {
            IEnumerable<string>             ss;

            // Yields one string per object: the chronicle id for UniqueId, the server-relative URL
            // for ServerRelativeUrl, a full URL built from the site for Url, and an empty string
            // for any other name.
            ss = from obj in objs
                 let value = (name == "UniqueId") ? obj.Id.ChronicleId :
                             (name == "ServerRelativeUrl") ? obj.ServerRelativeUrl :
                             (name == "Url") ? session.Site.ToUrl(obj.ServerRelativeUrl) :
                             string.Empty
                 select value;
            // The values are joined with ';' by JoinLines and put on the Windows clipboard as
            // text; WPF's Clipboard.SetText needs an STA thread.
            System.Windows.Clipboard.SetText(ss.ToArray().JoinLines(";"));
        }

        // 导出
        private void _Export(IEnumerable<ICmsObject> objs, CmsId parentId, ISession session, Message src)
        {
            ICmsObject                      container;

            // Export always uses the parent as its container and ignores _FindContainer, even when
            // the first object is itself a container.
            container = Depot.Find(parentId);
            PubSub.Publish(new Export(src, new ExportPackage(objs, container), fUserData.ExportInput, session));
        }

        // 启动搜索
        private void _StartSearch(ICmsObject container, string entryId, ISession session, Message src)
        {
            // A search needs a container; otherwise nothing is published.
            if (container != null)
            {
                PubSub.Publish(new StartSearch(src, container, entryId, session));
            }
        }

        // 执行搜索计划
        private void _RunSearchPlan(ICmsObject container, string entryId, ISession session,
            IEnumerable<string> args,
            Message src)
        {
            // The first argument is the plan name and the last is the force flag. With a single
            // argument, as in "RunSearchPlan|Recent", the name is also parsed as the flag;
            // TryParse fails, and force stays false.
            string                          name = args.First();
            bool                            force;
            IQueryPlan                      plan;

            bool.TryParse(args.Last(), out force);
            plan = fQueryData.FindPlan(name);
            // An unknown plan or a missing container ends the action without publishing anything.
            if ((plan == null) || (container == null)) { return; }

            // Template plans and forced runs open the search view with the plan preselected
            // instead of running the plan at once.
            if (plan.IsTemplate || force)
            {
                PubSub.Publish(new StartSearch(src, container, entryId, session) { PlanName = plan.Name });
                return;
            }

            SearchPackage                   pkg;

            // Otherwise the plan runs directly against the single resolved container.
            pkg = new SearchPackage
            {
                Containers = new[] { container },
                QueryPlan = plan,
                WhereTo = -1
            };
            // Publish returns the bus, so ShowTaskman goes out before StartSearchTask.
            PubSub.Publish(new ShowTaskman(src)).Publish(new StartSearchTask(src, pkg, session));
        }

        // 请求打开工作空间
        private void _RequestOpenWorkSet(CmsSite site, string worksetId, Message src)
        {
            // The new, open and save-as workset requests only forward the site and the workset id.
            PubSub.Publish(new RequestOpenWorkSet(src, site, worksetId));
        }

        // 请求另存工作空间
        private void _RequestSaveWorkSetAs(CmsSite site, string worksetId, Message src)
        {
            PubSub.Publish(new RequestSaveWorkSetAs(src, site, worksetId));
        }

        // 请求新的工作空间
        private void _RequestNewWorkSet(CmsSite site, string worksetId, Message src)
        {
            PubSub.Publish(new RequestNewWorkSet(src, site, worksetId));
        }

        // 请求打开最近的工作空间
        private void _RequestOpenRecentWorkSet(CmsSite site, string worksetId, string filepath, Message src)
        {
            // Opening a recent workset reuses RequestOpenWorkSet and adds the file path taken from
            // the payload.
            PubSub.Publish(new RequestOpenWorkSet(src, site, worksetId) { FilePath = filepath });
        }

        // 查看我的文件
        private void _ViewMyFiles(CmsSite site, Message src)
        {
            ISession                        session;

            // The session is looked up by site, and the message is published even when none is
            // found.
            session = fDepot.FindSession(site);
            PubSub.Publish(new ViewMyFiles(src, session));
        }

        // 查看剪切板
        private void _ViewClipboard(CmsSite site, Message src)
        {
            ClipboardPackage                cboard;

            // The clipboard package can be missing; ViewClipboard is still published so the view
            // can show an empty clipboard.
            cboard = fClipboard.Find(site);
            PubSub.Publish(new ViewClipboard(src, site, cboard));
        }

        // 查看回收站
        private void _ViewRecycleBin(CmsSite site, Message src)
        {
            ISession                        session;

            session = fDepot.FindSession(site);
            PubSub.Publish(new ViewRecycleBin(src, session));
        }

        // 管理模式
        private void _ManageSchemes(CmsSite site, Message src)
        {
            ISession                        session;
            ManageSchemesPackage            pkg;

            session = fDepot.FindSession(site);
            // Each list scheme's Data is boxed into an object array for the management package.
            pkg = new ManageSchemesPackage(fScheme.FindListSchemes(site).Select(sch => (object)sch.Data).ToArray());
            PubSub.Publish(new ManageSchemes(src, pkg, session));
        }

        // 获取此次操作的容器
        private ICmsObject _FindContainer(ICmsObject obj, CmsId parentId)
        {
            // For example, a folder selected with parent P returns the folder itself, while a
            // document in P returns the object for P.
            return ((obj != null) && obj.IsContainer) ? obj : Depot.Find(parentId);
        }

        // 生成签出请求
        private IEnumerable<CheckoutPackage> _CreateCheckoutPackages(IEnumerable<ICmsObject> objs)
        {
            // ToArray evaluates the local function now, so cache removals happen once, before
            // Checkout is built.
            return (from obj in objs
                    select _CreateCheckoutPackage(obj)).ToArray();

            CheckoutPackage _CreateCheckoutPackage(ICmsObject obj)
            {
                // Editable objects keep their cached edit path. For other objects the edit entry
                // is removed by chronicle id and the package gets a null path.
                if (obj.IsEditable)
                {
                    string          path = fCache.EditFilePath(obj.Id);

                    return new CheckoutPackage(obj, path);
                }
                else
                {
                    fCache.RemoveEditEntry(obj.ChronicleId);
                    return new CheckoutPackage(obj, null);
                }
            }
        }

        // 生成签入请求
        private IEnumerable<CheckinPackage> _CreateCheckinPackages(IEnumerable<ICmsObject> objs)
        {
            CheckinPackage[]            pkgs;

            // Each checkin package gets the edit path the cache reports for its object id.
            pkgs = (from obj in objs
                    let path = fCache.EditFilePath(obj.Id)
                    select new CheckinPackage(obj, path)).ToArray();
            // Sets each package's version scheme from the list scheme for its ListId, falling back
            // to Major when no scheme exists.
            pkgs.ForEach(
                pkg =>
                {
                    ListScheme              sch;

                    sch = fScheme.FindListScheme(pkg.ListId);
                    pkg.VersionScheme = (sch == null) ? Kit.Cms.CmsVersionScheme.Major : sch.VersionScheme;
                });
            return pkgs;
        }

        // 分析参数
        private IEnumerable<string> _ParseArguments(string action)
        {
            // Skips the first token, which is the action name itself, so only the arguments after
            // it are returned.
            return action.Tokenize('|').Skip(1).ToArray();
        }
    }
}
