/*
 * Deletes or recycles a batch of SharePoint files and folders in parallel, then reports the
 * outcome back on the main thread. Each package is handled in its own client context, built from a
 * session derived for that package's object. An object goes into the trash bag only after its
 * delete succeeds. When a delete fails, the object's current data is fetched instead so it can be
 * republished. StartProcess must store the message, session and parent id before the parallel work
 * starts, because the fetch and completion steps read them. Once every package has run, the
 * completion handler publishes the refreshed data, clears the cache, publishes the deletions and
 * signals that the batch is done.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.App.Delete;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Command
{
    internal sealed class Delete : OperationBase, IDelete, IPurgeable
    {
        public Delete(IOperationServices services, ICmsCache cache) : base(services)
        {
            fCache = cache;
            fNls = L10N.Create(nameof(Delete));
        }

        public void StartProcess(Message src, IEnumerable<DeletePackage> pkgs, ISession session,
            CmsId parentId)
        {
            fMessage = src;
            fSession = session;
            fParentId = parentId;

            // The parallel execution is started here, and _DoneDelete is queued to run on the main
            // thread once the whole batch finishes.
            ParallelHelper.ContinueOnMainThread(
                Domain.Parallel.Execute(pkgs, session, (pkg, sess) => _Delete((DeletePackage) pkg, sess)), _DoneDelete);
        }

        /// <summary>
        /// Runs on a worker thread for each package. An exception here is reported without a
        /// message and then turned into a data fetch, so one failed item does not stop the rest of
        /// the batch.
        /// </summary>
        private void _Delete(DeletePackage pkg, ISession session)
        {
            try
            {
                var sessionF = session.Create(pkg.Object);
                using (var spCtx = SpService.CreateContext(sessionF))
                {
                    if (pkg.IsFolder)
                    {
                        var folder = _CreateSPFolder(pkg, spCtx);
                        _Delete(pkg, spCtx, folder);
                        
                    }
                    else
                    {
                        var file = _CreateSPFile(pkg, spCtx);
                        _Delete(pkg, spCtx, file);
                    }
                }
            }
            catch (Exception ex)
            {
                _Notify(ex, null);
                _FetchData(pkg);
            }
        }

        private void _Delete(DeletePackage pkg, ClientContext spCtx, Folder folder)
        {
            if (pkg.Recycling)
            {
                _Notify(string.Format(fNls.RecycleFolder, pkg.Name));
                folder.Recycle();
            }
            else
            {
                _Notify(string.Format(fNls.DeleteFolder, pkg.Name));
                folder.DeleteObject();
            }
            // Recycle and DeleteObject only queue the request, and ExecuteQuery sends it. If the
            // query throws, the Add below is skipped, so the object stays out of the trash bag.
            spCtx.ExecuteQuery();
            fTrashMap.Add(pkg.Object);
        }

        private void _Delete(DeletePackage pkg,ClientContext spCtx, File file)
        {
            if (pkg.Recycling)
            {
                _Notify(string.Format(fNls.RecycleFile, pkg.Name));
                file.Recycle();
            }
            else
            {
                _Notify(string.Format(fNls.DeleteFile, pkg.Name));
                file.DeleteObject();
            }
            spCtx.ExecuteQuery();
            fTrashMap.Add(pkg.Object);

        }



        /// <summary>
        /// Reads fSession rather than the session passed to the worker, so this relies on
        /// StartProcess having set it. Failures here are reported against fMessage and swallowed.
        /// </summary>
        private void _FetchData(DeletePackage pkg)
        {
            var sessionF = fSession.Create(pkg.Object);
            using (var spCtx = SpService.CreateContext(sessionF))
            {
                try
                {
                    _Notify(string.Format(fNls.FetchData, pkg.Name));
                    if (pkg.IsFolder)
                    {
                        var folder = _CreateSPFolder(pkg, spCtx);
                        _FetchFolderData(spCtx, folder);
                    }
                    else
                    {
                        var file = _CreateSPFile(pkg, spCtx);                       
                        _FetchFileData(spCtx, file);
                    }
                }
                catch (Exception ex)
                {
                    _Notify(ex, fMessage);
                }
            }
        }

        private void _FetchFolderData(ClientContext spCtx, Folder folder)
        {
            folder.LoadAndExecute(spCtx);
            var cmsData = _CreateData(folder);
            fDataMap.Add(cmsData);
        }

        private void _FetchFileData(ClientContext spCtx, File file)
        {
            file.LoadAndExecute(spCtx);
            var cmsData = _CreateData(file);
            fDataMap.Add(cmsData);
        }

        private void _DoneDelete(Task t)
        {
            // The error check runs first and DeleteDone is published last, so listeners see the
            // fetched and deleted objects before the completion message.
            _CheckError(t);
            _UpdateObjects();
            _UpdateCache();
            _RemoveObjects();
            _NotifyDone();
        }

        private void _UpdateObjects()
        {
            if (fDataMap.IsEmpty())
                return;

            _Notify(string.Format(fNls.UpdateObjects));
            if (!fDataMap.IsEmpty())
                PubSub.Publish(new ObjectsFetched(fMessage, fDataMap.ToArray(), fSession.User));
        }

        private void _UpdateCache()
        {
            _Notify(string.Format(fNls.RemoveCache));
            fCache.Remove(fTrashMap.ToArray(), fSession.Site);
        }

        private void _RemoveObjects()
        {
            _Notify(string.Format(fNls.RemoveObjects));
            // Sorting by slash count puts parents before children. For example, /sites/a/f has
            // three slashes and /sites/a/f/x.txt has four, so the folder comes first.
            var cmsObjs = fTrashMap.OrderBy(cmsObj => cmsObj.ServerRelativeUrl.Count(s => s == '/')).ToArray();
            PubSub.Publish(new ObjectsDeleted(fMessage, cmsObjs, fSession.Site, fParentId));
        }

        private void _NotifyDone()
        {
            // The chronicle ids come only from objects whose delete query succeeded.
            PubSub.Publish(new DeleteDone(fMessage, ChronicleIds) {Errors = _ReleaseErrors()});
        }

        private IEnumerable<string> ChronicleIds
        {
            get { return fTrashMap.Select(cmsObj => cmsObj.ChronicleId).ToArray(); }
        }

        #region Fields

        /// <summary>
        /// Concurrent bags are used because parallel workers add to them at the same time. A bag
        /// keeps no order, which is why _RemoveObjects sorts the deleted objects itself.
        /// </summary>
        private ConcurrentBag<ICmsObject> fTrashMap = new ConcurrentBag<ICmsObject>();
        private ConcurrentBag<ICmsData> fDataMap = new ConcurrentBag<ICmsData>();
        private ICmsCache fCache;
        private dynamic fNls;
        private Message fMessage;
        private ISession fSession;
        private CmsId fParentId;

        #endregion Fields
    }
}
