/*
 * Reverts a batch of packages in parallel on SharePoint. It first drops their cached edits, then
 * undoes each file's checkout, and deletes the file instead when the server returns one specific
 * error code. Worker tasks add results to shared concurrent bags: chronicle IDs of reverted
 * packages, current data of reverted or failed files, and deleted objects. When every task ends,
 * the main thread checks errors, publishes fetched and deleted objects, and then a done message.
 * StartProcess sets the message and session that this completion step reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;

using DalveRo.SPO.App.Revert;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.SharePoint;


namespace DalveRo.SPO.Command
{
    using SPO = Microsoft.SharePoint.Client;

    sealed class Revert : OperationBase, IRevert, IPurgeable
    {
        ConcurrentBag<string> fChronicleIds = new ConcurrentBag<string>(); // info about revert package process
        ConcurrentBag<ICmsData> fDataMap = new ConcurrentBag<ICmsData>(); // info new cms data after revert process
        /// <summary>
        /// Objects whose server file was deleted instead of reverted, later published as deleted.
        /// </summary>
        ConcurrentBag<ICmsObject> fDelMap = new ConcurrentBag<ICmsObject>();

        ICmsCache fCache;
        dynamic   fNls;
        /// <summary>
        /// Set in StartProcess and read again only in the completion handler on the main thread.
        /// </summary>
        Message   fMessage;
        ISession  fSession;

        public Revert(IOperationServices services, ICmsCache cache) : base(services)
        {
            fCache = cache;
            fNls = L10N.Create(nameof(Revert));
        }

        // ------------------------------------------------------------------------------------------------
        // IRevert

        public void StartProcess(Message src, IEnumerable<RevertPackage> pkgs, ISession session)
        {
            fMessage = src;
            fSession = session;

            // Cached edits are dropped before any revert runs, including for packages whose revert
            // later fails.
            _RemoveCache(pkgs);
            // Each package runs through _Revert on a worker; _DoneRevert runs once, on the main
            // thread, after all of them finish.
            ParallelHelper.ContinueOnMainThread(
                Parallel.Execute(
                    pkgs,
                    session,
                    (object pkg, ISession sess) => _Revert((RevertPackage)pkg, sess)
                ),
                _DoneRevert
            );
        }

        void _RemoveCache(IEnumerable<RevertPackage> pkgs)
        {
            _Notify(fNls.RemoveCache);
            string[] chronicleIds = pkgs.Select(pkg => pkg.ChronicleId).ToArray();
            fCache.RemoveEdit(chronicleIds);
        }

        void _Revert(RevertPackage pkg, ISession session)
        {
            try
            {
                _RevertCore(pkg, session);
            }
            catch (SPO.ServerException x) when (x.ServerErrorCode == -2130239094)
            {
                // For this one server error code the file is deleted instead; a failure while
                // deleting goes through the same handling as any other error.
                try
                {
                    _DeleteCore(pkg, session);
                }
                catch (Exception x3)
                {
                    _HandleException(pkg, session, x3);
                }
            }
            catch (Exception x2)
            {
                // Any other failure is reported, and the file is fetched again so the client still
                // receives its current data.
                _HandleException(pkg, session, x2);
            }
        }

        void _RevertCore(RevertPackage pkg, ISession session)
        {
            // Each package opens its own context, so parallel tasks never share one.
            using (var ctx = SpService.CreateContext(session))
            {
                var file = _CreateSPFile(pkg, ctx);
                _Revert(pkg, ctx, file); // method call
            }
        }

        void _DeleteCore(RevertPackage pkg, ISession session)
        {
            using (var ctx = SpService.CreateContext(session))
            {
                var file = _CreateSPFile(pkg, ctx); // get file by pkg info
                file.DeleteObject(); // delete file
                ctx.ExecuteQuery(); // apply for delete

                // Added only after ExecuteQuery returns, so a failed delete never reaches the
                // deleted list.
                fDelMap.Add(pkg.Object);
            }
        }

        void _HandleException(RevertPackage pkg, ISession session, Exception ex)
        {
            _Notify(ex);
            _FetchFileData(pkg, session, new Action<SPO.File>(_CollectData), fNls); // trying to get actual data and add to collection
        }

        void _Revert(RevertPackage pkg, SPO.ClientContext spCtx, SPO.File file) // @file : on server
        {
            _Notify(string.Format(fNls.RevertObject, pkg.Name));

            // UndoCheckOut is only queued; LoadAndExecute sends it and loads the file's new state,
            // which _CollectData then reads.
            file.UndoCheckOut();
            file.LoadAndExecute(spCtx);
            // The chronicle ID is recorded only once the server call has succeeded.
            fChronicleIds.Add(pkg.ChronicleId);

            _CollectData(file); // try to return to client actual data
        }

        void _CollectData(SPO.File file) // @file : on server
        {
            ICmsData data = _CreateData(file);
            fDataMap.Add(data);
        }


        void _DoneRevert(System.Threading.Tasks.Task t)
        {
            // Task errors are checked before anything is published.
            _CheckError(t);
            _UpdateObjects();
            _NotifyDone();
        }

        void _UpdateObjects()
        {
            _Notify(string.Format(fNls.UpdateObjects));

            // Empty bags publish nothing, so subscribers never get an empty fetch or delete.
            if (!fDataMap.IsEmpty)
                PubSub.Publish(new ObjectsFetched(fMessage, fDataMap.ToArray(), fSession.User));

            if (!fDelMap.IsEmpty)
                PubSub.Publish(new ObjectsDeleted(fMessage, fDelMap.ToArray(), fSession.Site, null));
        }

        void _NotifyDone()
        {
            PubSub.Publish(new RevertDone(fMessage, fChronicleIds) { Errors = _ReleaseErrors() });
        }
    }
}
