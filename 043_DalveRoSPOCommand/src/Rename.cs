/*
 * Renames a SharePoint folder or file on a background task, then publishes a RenameDone event from
 * a continuation on the main thread. StartProcess stores the message and a session built from the
 * package object in fields that the background work and the completion handler both read. Folders
 * are renamed by updating their list item fields. Files are checked out if needed, moved to the
 * new location and checked in again. After success or failure the object is reloaded into fData,
 * and the published event takes its new url from that data.
 */
using System;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Command
{
    internal sealed class Rename : OperationBase, IRename, IPurgeable
    {
        dynamic  fNls;
        Message  fMessage;
        ISession fSession;
        ICmsData fData;

        public Rename(IOperationServices services) : base(services) => fNls = L10N.Create("Rename");

        public void StartProcess(Message src, RenamePackage pkg, ISession session)
        {
            // An invalid package returns at once, so no task starts and no RenameDone is
            // published.
            if (!pkg.IsValid)
                return;

            var message = src;
            var sess = session.Create(pkg.Object);

            // These fields are set before the task starts because _Rename, _FetchData and
            // _DoneRename all read them.
            fMessage = message;
            fSession = sess;

            var task = ParallelHelper.StartLongTask(() => _Rename(pkg));
            ParallelHelper.ContinueOnMainThread(task, t => _DoneRename(t, pkg));
        }

        void _Rename(RenamePackage pkg)
        {
            using (var spCtx = SpService.CreateContext(fSession))
                try
                {
                    if (pkg.IsFolder)
                        _RenameFolder(pkg, spCtx);
                    else
                        _RenameFile(pkg, spCtx);
                }
                catch (Exception e)
                {
                    // After a failure the object is reloaded from its old location, so the event
                    // can still carry its current data. If that reload also fails, fData keeps
                    // whatever value it held before.
                    _Notify(e, fMessage);
                    _FetchData(pkg);
                }
        }

        void _RenameFolder(RenamePackage pkg, ClientContext spCtx)
        {
            var folder = _CreateSPFolder(pkg, spCtx);

            _Notify(string.Format(fNls.RenameObject, pkg.Name, pkg.NewName));

            var item         = folder.ListItemAllFields;
            // FileLeafRef is the item's name in the library, so setting it renames the folder.
            // Title is set to the same value.
            item["Title"]    = pkg.NewName;
            item["FileLeafRef"] = pkg.NewName;
            item.Update();

            spCtx.ExecuteQuery();

            _Notify(string.Format(fNls.FetchData, pkg.NewName));

            // The folder is looked up again at pkg.ToLocation, because the old reference points to
            // the old path.
            folder = _CreateSPFolder(pkg.ToLocation, spCtx);

            _FetchFolderData(spCtx, folder);
        }

        void _RenameFile(RenamePackage pkg, ClientContext spCtx)
        {
            _Notify(string.Format(fNls.Inspect, pkg.Name));

            var file = _CreateSPFile(pkg, spCtx);

            spCtx.LoadAndExecute(file);
            // checkOutHere is true only when the file was not checked out, so this method undoes
            // or checks in only a checkout it made itself.
            var checkOutHere = file.CheckOutType == CheckOutType.None;

            if (checkOutHere)
            {
                _Notify(string.Format(fNls.Checkout, pkg.Name));
                file.CheckOut();
                spCtx.ExecuteQuery();
            }

            _Notify(string.Format(fNls.RenameObject, pkg.Name, pkg.NewName));

            try
            {
                file.MoveTo(pkg.ToLocation, MoveOperations.None);
                spCtx.ExecuteQuery();
            }
            catch
            {
                // If the move fails, this method's own checkout is undone before rethrowing, so
                // _Rename's catch can reload the file at its old location.
                if (checkOutHere)
                {
                    file.UndoCheckOut();
                    spCtx.ExecuteQuery();
                }
                throw;
            }

            file = _CreateSPFile(pkg.ChronicleId, pkg.ToLocation, spCtx);

            if (checkOutHere)
            {
                _Notify(string.Format(fNls.Checkin, pkg.NewName));
                // The check-in is only queued here and is sent with the next query on this
                // context.
                file.CheckIn(string.Empty, CheckinType.MinorCheckIn);
            }

            _Notify(string.Format(fNls.FetchData, pkg.NewName));

            _FetchFileData(spCtx, file);
        }

        void _FetchFolderData(ClientContext spCtx, Folder folder)
        {
            folder.LoadAndExecute(spCtx);

            fData = _CreateData(folder);
        }

        void _FetchFileData(ClientContext spCtx, File file)
        {
            file.LoadAndExecute(spCtx);

            fData = _CreateData(file);
        }

        void _FetchData(RenamePackage pkg)
        {
            using (var spCtx = SpService.CreateContext(fSession))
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
                catch (Exception e)
                {
                    _Notify(e, fMessage);
                }
        }

        void _DoneRename(Task t, RenamePackage pkg)
        {
            // Errors are checked before the event is built, and the event is published even when
            // the rename failed.
            _CheckError(t);

            // NewRelUrl comes from the FileRef field of the loaded data and is null when fData is
            // null.
            PubSub.Publish(new RenameDone(fMessage, pkg.ChronicleId)
            {
                IsFolder = pkg.IsFolder,
                OldRelUrl = pkg.ServerRelativeUrl,
                NewRelUrl = fData?["FileRef"],
                Data  = fData,
                User = fSession.User,
                Site = fSession.Site,
                Errors = _ReleaseErrors()
            });
        }
    }
}
