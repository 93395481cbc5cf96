/*
 * Moves a set of SharePoint files and folders into a target folder, one package per item. The
 * packages run in parallel, and a single MoveDone event is published on the main thread once they
 * finish. StartProcess records the shared state: message, session, site, target container and
 * overwrite flag. Each parallel _Move opens its own client context, picks a destination name,
 * moves the item by the route that fits it, and adds what it produced to the concurrent bags.
 * _DoneMove then hands those bags, copied to arrays, to the published event.
 */
using Autofac.Features.Indexed;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.SPO.App.Organize;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.App;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.SharePoint;
using Microsoft.SharePoint.Client;
using System.Linq.Expressions;

namespace DalveRo.SPO.Command
{
    internal sealed class Move : OperationBase, IMove, IPurgeable
    {
        /// <summary>
        /// Localized texts for the Organize area, read by member name and formatted with the item's
        /// URL.
        /// </summary>
        private dynamic fNls;

        private Message         fMessage;
        private ISession        fSession;
        private CmsSite         fSite;
        private ICmsObject      fContainer;
        private bool            fOverwrite;
        /// <summary>
        /// Objects whose move reached the end without an exception; a package that throws is left
        /// out.
        /// </summary>
        private ConcurrentBag<ICmsObject>   fMovedMap = new ConcurrentBag<ICmsObject>();
        private ConcurrentBag<string>       fChronicleIds = new ConcurrentBag<string>();
        /// <summary>
        /// Old-to-new server-relative URL pairs, published as RebaseMap.
        /// </summary>
        private ConcurrentBag<KeyValue>     fRebaseMap = new ConcurrentBag<KeyValue>();
        private ConcurrentBag<ICmsData>     fDataMap = new ConcurrentBag<ICmsData>();

        public Move(IOperationServices services) : base(services)
        {
            fNls = L10N.Create("Organize");
        }

        #region IMove

        public void StartProcess(Message src, IEnumerable<MovePackage> pkgs, ISession session, MoveInput input)
        {
            fMessage = src;
            fSession = session;
            fSite = session.Site;
            fOverwrite = input.OverwriteEnabled;
            // Taken from the first package only, and an empty pkgs throws here before any work
            // starts. Notifications and the reopening of the destination web in _MoveFolder and
            // _MoveFileToWeb use it, so all packages are expected to share it.
            fContainer = pkgs.First().Container;

            _Notify(String.Format(fNls.MoveTo, fContainer.FolderRelativeUrl));

            // Each package runs _Move with the shared session; when all are done, _DoneMove
            // continues on the main thread.
            Domain.Parallel.Execute(pkgs, session, (pkg, sess) => _Move((MovePackage)pkg, (ISession)sess))
                .ContinueOnMainThread(_DoneMove);
        }

        #endregion

        private void _Move(MovePackage pkg, ISession session)
        {
            var obj = pkg.Object;
            var container = pkg.Container;
            var oldRelUrl = obj.ServerRelativeUrl;
            // Example: NewName empty, FileLeafRef "Report.docx", container folder
            // "/sites/a/Docs/Target" gives newRelUrl "/sites/a/Docs/Target/Report.docx".
            var title = StringExtensions.HasValue(pkg.NewName) ? pkg.NewName : obj["FileLeafRef"];
            var newRelUrl = container.FolderRelativeUrl + "/" + title;
            var samWeb = container.WebRelativeUrl.MatchUrl(obj.WebRelativeUrl);
            if (obj.FolderRelativeUrl.MatchUrl(container.FolderRelativeUrl))
            {
                // This throw sits outside the try below, so it is not turned into a notification
                // but escapes _Move to the parallel runner.
                throw new Exception((string)fNls.CannotMoveWithinFolder);
            }

            _Notify(String.Format(fNls.Move, obj.ServerRelativeUrl));

            try
            {
                using (var spCtx = SpService.CreateContext(session))
                {
                    // Without overwrite, a name clash gets a timestamped name instead of failing;
                    // with overwrite the check is skipped and the move options replace the
                    // existing item.
                    if (!fOverwrite && !_CheckUniqueness(obj, container, spCtx, newRelUrl))
                    {
                        // 如果參數內的 Overwrite = false，時間信息會拼接在檔名末尾，作為搬移或複製後的新檔名
                        newRelUrl = container.FolderRelativeUrl + "/" + title.TimestampfyFileName();
                    }
                    if (obj.IsContainer)
                    {
                        // Sends any requests still queued on the context before the folder branch
                        // runs.
                        spCtx.ExecuteQuery();

                        // The folder move runs only when the context is not a 2013 server;
                        // otherwise no move or rebase entry is made, yet the object is still added
                        // to fMovedMap below.
                        if (!spCtx.Is2013())
                        {
                            _MoveFolder(oldRelUrl, newRelUrl, spCtx);

                            fRebaseMap.Add(new KeyValue(oldRelUrl, newRelUrl));
                        }
                    }
                    else
                    {
                        // Items the package marks as not editable are checked in after the move.
                        var needCheckin = !pkg.IsEditable;
                        var spFile = _CreateSPFile(obj, spCtx);
                        var fileTitle = obj["Title"];
                        // Within one web File.MoveTo is enough; across webs MoveCopyUtil is used
                        // with absolute URLs.
                        if (samWeb)
                        {
                            _MoveFile(newRelUrl, spCtx, spFile, fileTitle, needCheckin);
                        }
                        else
                        {
                            _MoveFileToWeb(oldRelUrl, newRelUrl, spCtx, fileTitle, needCheckin);
                        }

                        fRebaseMap.Add(new KeyValue(oldRelUrl, newRelUrl));
                    }

                    fMovedMap.Add(obj);
                }
            }
            catch (Exception err)
            {
                // Failures are reported per package, so other packages keep running.
                _Notify(err);
            }
        }

        /// <summary>
        /// Returns true when nothing exists yet at the destination URL.
        /// </summary>
        private bool _CheckUniqueness(ICmsObject obj, ICmsObject container, ClientContext spCtx, string newRelUrl)
        {
            // Opens the web of the package's own container, which is the web the destination URL
            // points into.
            var web = spCtx.Site.OpenWeb(container.WebRelativeUrl);

            if (obj.IsContainer)
            {
                try
                {
                    // 搬移、複製目的資料夾不能有同名的資料夾
                    // 如果是在同站台內搬移的時候，只須檢查搬移目的資料夾是否存在，有的話就可以避免了
                    var folder = web.GetFolderByServerRelativeUrl(newRelUrl);
                    spCtx.Load(folder, f => f.Name);
                    spCtx.ExecuteQuery();

                    // Loading a missing folder throws on ExecuteQuery, so success means a folder
                    // of that name already exists, and any exception is read as a free name.
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            else
            {
                // 搬移、複製的目的資料夾不能有同名的文件
                var file = web.GetFileByServerRelativeUrl(newRelUrl);
                spCtx.Load(file, f => f.Exists);
                spCtx.ExecuteQuery();

                return !file.Exists;
            }
        }

        private void _MoveFolder(string srcRelUrl, string newRelUrl, ClientContext spCtx)
        {
            var srcUrl = fSite.ToUrl(srcRelUrl);
            var newUrl = fSite.ToUrl(newRelUrl);
            // The move is only queued here; ExecuteQuery below sends it.
            MoveCopyUtil.MoveFolder(spCtx, srcUrl, newUrl, MoveOptions);

            spCtx.ExecuteQuery();

            // Reads the moved folder from fContainer's web so its data can be collected.
            var newFolder = spCtx.Site.OpenWeb(fContainer.WebRelativeUrl).GetFolderByServerRelativeUrl(newRelUrl);
            _CollectData(newFolder, spCtx);
        }

        private void _MoveFile(string newRelUrl, ClientContext spCtx, File file, string title, bool needCheckin)
        {
            var newUrl = fSite.ToUrl(newRelUrl);
            // Overwrite maps to MoveOperations.Overwrite; otherwise an existing target makes the
            // move fail.
            var options = fOverwrite ? MoveOperations.Overwrite : MoveOperations.None;

            // MoveTo is only queued on spCtx; this method calls no ExecuteQuery of its own, so the
            // move goes to the server with the next request made on the context.
            file.MoveTo(newUrl, options);

            var newFile = _CreateSPFile(null, newRelUrl, spCtx);
            _CollectData(newFile, spCtx, title, needCheckin);
        }

        private void _MoveFileToWeb(string srcRelUrl, string newRelUrl, ClientContext spCtx, string title, bool needCheckin)
        {
            var srcUrl = fSite.ToUrl(srcRelUrl);
            var newUrl = fSite.ToUrl(newRelUrl);

            MoveCopyUtil.MoveFile(spCtx, srcUrl, newUrl, fOverwrite, MoveOptions);
            spCtx.ExecuteQuery();

            var newFile = spCtx.Site.OpenWeb(fContainer.WebRelativeUrl).GetFileByServerRelativeUrl(newRelUrl);
            _CollectData(newFile, spCtx, title, needCheckin);
        }

        /// <summary>
        /// Built fresh on every read: an existing target is not kept beside the new item, original
        /// author and created date are kept, and shared locks on the source do not block the move.
        /// </summary>
        private MoveCopyOptions MoveOptions
        {
            get
            {
                var options = new MoveCopyOptions
                {
                    KeepBoth = false,
                    ResetAuthorAndCreatedOnCopy = false,
                    ShouldBypassSharedLocks = true
                };

                return options;
            }
        }

        private void _CollectData(Microsoft.SharePoint.Client.Folder newFolder, ClientContext spCtx)
        {
            newFolder.LoadAndExecute(spCtx);

            var data = _CreateData(newFolder);
            _CollectData(data);
        }

        private void _CollectData(File newFile, ClientContext spCtx, string title, bool needCheckin)
        {
            newFile.LoadAndExecute(spCtx);
            _UpdateAndCheckin(newFile, spCtx, title, needCheckin);

            var data = _CreateData(newFile);
            _CollectData(data);
        }

        private void _UpdateAndCheckin(File newFile, ClientContext spCtx, string title, bool needCheckin)
        {
            try
            {
                // Move 完之後 check out status 就變成 CheckOutType.None 了
                if (newFile.CheckOutType != CheckOutType.None)
                {
                    // The file is still checked out after the move: Title is set on that checkout,
                    // and the file is checked in as a major version only when needCheckin.
                    if (title.HasValue())
                    {
                        newFile.ListItemAllFields["Title"] = title;
                        newFile.ListItemAllFields.Update();
                    }

                    if (needCheckin)
                    {
                        _Notify(String.Format(fNls.Checkin, newFile.ServerRelativeUrl));

                        // Move 後的檢入類型
                        newFile.CheckIn(String.Empty, CheckinType.MajorCheckIn);
                    }

                    newFile.LoadAndExecute(spCtx);
                }
                else
                {
                    if (title.HasValue())
                    {
                        // The file is not checked out: setting Title needs a checkout first, then
                        // an overwrite check-in so no extra version is added.
                        _Notify(String.Format(fNls.Checkout, newFile.ServerRelativeUrl));
                        
                        newFile.CheckOut();
                        newFile.ListItemAllFields["Title"] = title;
                        newFile.ListItemAllFields.Update();
                        newFile.LoadAndExecute(spCtx);

                        _Notify(String.Format(fNls.Checkin, newFile.ServerRelativeUrl));
                        newFile.CheckIn(String.Empty, CheckinType.OverwriteCheckIn);
                        newFile.LoadAndExecute(spCtx);
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are only logged, so the file's data is still collected and the package
                // still counts as moved.
                _Log(err);
            }
        }

        private void _CollectData(ICmsData data)
        {
            // Called from parallel threads; each call adds the unique id and the data object
            // together.
            fChronicleIds.Add(data.UniqueId);

            fDataMap.Add(data);
        }

        private void _DoneMove(Task t)
        {
            _CheckError(t);

            _NotifyDone();
        }

        private void _NotifyDone()
        {
            // The bags are copied to arrays at publish time, while fChronicleIds is passed as the
            // bag itself.
            PubSub.Publish(new MoveDone(fMessage, fChronicleIds, fDataMap.ToArray()) 
            {
                Errors = _ReleaseErrors(),
                Site = fSite,
                User = fSession.User,
                Container = fContainer,
                MovedMap = fMovedMap.ToArray(),
                RebaseMap = fRebaseMap.ToArray()
            });
        }
    }
}
