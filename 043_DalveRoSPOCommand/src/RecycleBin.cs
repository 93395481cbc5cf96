/*
 * Runs recycle-bin fetch, restore and delete work on a long-running background task, then finishes
 * each one on the main thread. Restore and delete call Restore or Delete on every item, then call
 * Execute once on the first item, and both end by calling Fetch again so RecycleBinFetched is
 * republished. Restore also collects the containers of the restored items and publishes
 * InvalidateContainers for them before that re-fetch. Exceptions in the background work are passed
 * to _Notify, and each completion step calls _CheckError on the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.App.RecycleBin;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.Command {

    internal sealed partial class RecycleBin : OperationBase, IRecycleBin, IPurgeable {

        private ISession fSession;
        private dynamic fNls;

        public RecycleBin(IOperationServices services) : base(services) {
            fNls = L10N.Create("RecycleBin");
        }

        public void Fetch(Message src, ISession session) {

            // _Fetch fills this list on the background task, and _DoneFetch reads it only after
            // that task has completed.
            var items = new List<IRecycledItem>();
            ParallelHelper.StartLongTask(
                () => _Fetch(session, items)
            )
            .ContinueOnMainThread(
                t => _DoneFetch(t, items, src)
            );
        }

        public void Restore(Message src, IEnumerable<IRecycledItem> items, ISession session) {

            fSession = session;
            // Filled by the background _Restore; if restoring throws before the paths are
            // collected, the list stays empty and the invalidation covers no containers.
            var restoredDirs = new List<string>();
            Action w = () => _Restore(items, restoredDirs);
            Action<Task> d = t => _DoneRestore(t, src, session, restoredDirs);
            ParallelHelper.StartLongTask(w).ContinueOnMainThread(d);
        }

        public void Delete(Message src, IEnumerable<IRecycledItem> items, ISession session) {

            fSession = session;
            ParallelHelper.StartLongTask(
                () => _Delete(items)
            )
            .ContinueOnMainThread(
                t => _DoneDelete(t, src, session)
            );
        }

        private void _DoneFetch(Task t, IEnumerable<IRecycledItem> items, Message src) {

            _CheckError(t);
            PubSub.Publish(new RecycleBinFetched(src, items) { Errors = _ReleaseErrors() });
        }

        private void _Restore(IEnumerable<IRecycledItem> items, IList<string> restoredDirs) {

            try {
                IRecycledItem seed = items.FirstOrDefault();
                // Any count other than 1 uses the plural text, so 3 items give RestoreObjects with
                // 3, and 0 items give it with 0. Exactly 1 item uses that item's name.
                int count = items.Count();
                string s = count != 1 ?
                    string.Format(fNls.RestoreObjects, count) :
                    string.Format(fNls.RestoreObject, seed.Name);
                _Notify(s);
                items.ForEach(it => it.Restore());
                // With no items, seed is null and Execute is skipped.
                if (seed != null)
                    seed.Execute();
                // Distinct means two items from the same container add that path only once.
                var dirs = items.Select(it => it.ContainerPath).Distinct();
                restoredDirs.ReplaceRange(dirs);
            }
            catch (Exception e) {
                _Notify(e);
            }
        }

        private void _DoneRestore(Task t, Message src, ISession session, IEnumerable<string> restoredDirs) {

            _CheckError(t);
            // Containers are invalidated before Fetch reloads the bin.
            _Restore(src, restoredDirs);
            Fetch(src, session);
        }

        private void _Restore(Message src, IEnumerable<string> restoredDirs) {

            // The cast binds the string overload of _Notify at compile time, because fNls is
            // dynamic.
            _Notify((string)fNls.UpdateObjects);
            PubSub.Publish(new InvalidateContainers(src, restoredDirs));
        }

        private void _Delete(IEnumerable<IRecycledItem> items) {

            try {
                IRecycledItem seed = items.FirstOrDefault();
                int count = items.Count();
                string s = count != 1 ?
                    string.Format(fNls.DeleteObjects, count) :
                    string.Format(fNls.DeleteObject, seed.Name);
                _Notify(s);
                items.ForEach(it => it.Delete());
                // A single Execute on the first item follows the Delete calls on every item.
                if (seed != null)
                    seed.Execute();
            }
            catch (Exception e) {
                _Notify(e);
            }
        }

        private void _DoneDelete(Task t, Message src, ISession session) {

            _CheckError(t);
            Fetch(src, session);
        }
    }
}
