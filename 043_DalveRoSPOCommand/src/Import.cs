/*
 * Imports a prepared package into a SharePoint folder on a background task and reports progress,
 * errors and a final summary through one callback. StartProcess stores the package and callback,
 * then runs _Import, which clears the scheme cache, builds TransferData with an analyzer and link
 * fixer, and records how many files were processed. Unless import debugging is on, _Upload then
 * creates the folders depth-first and uploads each file. Depending on package flags, it either
 * skips existing files or checks them out, then optionally checks them in. UniqueIds of root-level
 * items gather in fRootIds and are published with ImportDone; a faulted task publishes
 * OperationFailed instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.SharePoint.Client;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Transfer;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.Command.Transfer;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Link;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.SharePoint;
using DalveRo.Log;

namespace DalveRo.SPO.Command
{
    internal sealed class Import : OperationBase, IImport, IPurgeable
    {
        private readonly ISettings fSettings;
        private readonly ImportScheme fScheme;
        /// <summary>
        /// Accumulates start and end times plus processed and imported counts; it is always
        /// reported once, from the finally block in _Import.
        /// </summary>
        private readonly Summary fSummary = new Summary();
        /// <summary>
        /// Set only by StartProcess, so StartProcess must run before any other member that reads
        /// the package.
        /// </summary>
        private ImportPackage fPackage;
        /// <summary>
        /// Receives plain strings, exceptions, the Summary and ImportedFile objects; every outcome
        /// of the import is reported through it.
        /// </summary>
        private Action<Object> fReport;
        /// <summary>
        /// Filled in _Upload before any checkout, so _Checkout can tell whether an existing lock
        /// belongs to the importing user.
        /// </summary>
        private string fLoginName;
        /// <summary>
        /// Holds root-level item ids for ImportDone. Each root file adds its id exactly once: in
        /// _UploadContent when check-in is off, or in _Checkin when it is on.
        /// </summary>
        private ConcurrentBag<string> fRootIds = new ConcurrentBag<string>();

        public Import(IOperationServices services, ISettings settings, ImportScheme scheme)
            : base(services)
        {
            fSettings = settings;
            fScheme = scheme;
            // Nls is dynamic, so a missing localized string surfaces as a RuntimeBinderException
            // at the point of use, not at compile time.
            Nls = L10N.Create("Import");
        }

        public void StartProcess(Message src, ImportPackage pkg, Action<Object> report)
        {
            fPackage = pkg;
            fReport = report;

            // The import runs off the calling thread. The completion and error continuations
            // receive the task and the source message to pick which event to publish.
            ParallelHelper.StartLongTask(() => _Import())
                        .OnComplete(t => _ImportDone(t, src))
                        .OnError(t => _OperationFailed(t, src));
        }

        private void _Import()
        {
            fSummary.Start = DateTime.Now;

            // The finally block stamps End and reports the summary even when building or uploading
            // throws; the exception still faults the task.
            try
            {
                TransferData data = _Process();

                // In debug mode the data is built and counted, but nothing is sent to SharePoint.
                if (fSettings.ImportDebugEnabled == false)
                {
                    _Upload(data);
                }
            }
            finally
            {
                fSummary.End = DateTime.Now;
                fReport(fSummary);
            }
        }

        private void _ImportDone(Task t, Message src)
        {
            // ImportDone is published only when _CheckError returns null for the finished task.
            if (_CheckError(t) != null)
            {
                return;
            }

            PubSub.Publish(new ImportDone(src, fRootIds.ToArray()));
        }

        private void _OperationFailed(Task t, Message src)
        {
            // Whatever _CheckError yields for the faulted task is forwarded to the callback before
            // OperationFailed is published.
            fReport(_CheckError(t));
            PubSub.Publish(new OperationFailed(src));
        }

        private TransferData _Process()
        {
            // Clears the scheme cache so results from an earlier run cannot feed into this build.
            fScheme.ClearCache();

            TransferDataBuilder builder = _CreateBuilder();
            TransferData data = builder.Build(fPackage, fScheme);
            // The builder is purged right after Build; only the returned TransferData is used
            // afterwards.
            builder.Purge();

            _UpdateSummary(data);

            return data;
        }

        private TransferDataBuilder _CreateBuilder()
        {
            Analyzer analyzer = new Analyzer(fReport, Nls);
            LinkFixer linkFixer = new LinkFixer(new LinkConverter(fScheme.LinkEncoder, fPackage.Site));
            
            return new TransferDataBuilder(fReport, analyzer, linkFixer) { Nls = Nls };
        }

        private void _UpdateSummary(TransferData data)
        {
            // NumOfFilesProcessed counts built file items, including in debug mode.
            // NumOfFilesImported counts only successful uploads.
            if (data?.FileItems != null)
            {
                fSummary.NumOfFilesProcessed = data.FileItems.Count();
            }
        }

#region upload

        private void _Upload(TransferData data)
        {
            ICmsObject container = fPackage.Container;
            string url = container.FolderRelativeUrl;
            DalveRo.SPO.Domain.Connect.ISession sso = fPackage.ContainerSession;

            // Without a session or a folder URL the upload is skipped silently, and the summary is
            // still reported by _Import.
            if (sso == null || url.HasValue() == false)
            {
                return;
            }

            fLoginName = sso.User.LoginName; // Used to check if a checkout is held by the same user

            // One ClientContext serves every folder and file request and is disposed when the
            // upload ends.
            using (ClientContext ctx = SpService.CreateContext(sso))
            {
                try
                {
                    SpFolder spFolder = new SpFolder(ctx, container);
                    if (_EnsureFolderStructure(spFolder.Folder, data.FolderItems) == false)
                    {
                        return; // operation cenceled (rollback required)
                    }

                    _UploadFiles(spFolder, data.FileItems);
                }
                catch (Exception e)
                {
                    fReport(e);
                }
            }
        }

        private bool _EnsureFolderStructure(
            Folder folder, 
            IEnumerable<PathItem> folderItems)
        {
            // Cancellation is checked before each folder; returning false makes _Upload skip all
            // file uploads.
            foreach (PathItem item in folderItems)
            {
                if (fPackage.Cancelled)
                {
                    return false;
                }

                _CreateFolder(folder, item); // folderItems must be sorted by "depth" first
            }

            return true;        // rollback is not needed
        }

        private void _CreateFolder(Folder container, PathItem item)
        {
            try
            {
                // A relative path such as "a/b/c" is split on '/'. Folders.Add is chained from the
                // container for each segment, and one ExecuteQuery sends the whole chain.
                String relPath = item.RelativePath.AsUrl();
                fReport(String.Format(Nls.PrepareFolder, relPath));

                Folder folder = relPath.Tokenize('/')
                                .Aggregate(container, (curr, name) => curr.Folders.Add(name));

                ClientRuntimeContext ctx = folder.Context;
                ctx.ExecuteQuery();

                // Root folders need a second round trip to load UniqueId before it can be read.
                if (item.IsAtRoot)
                {
                    ctx.Load(folder, f => f.ListItemAllFields["UniqueId"]);
                    ctx.ExecuteQuery();

                    _CollectRootId(folder);
                }

                fReport(String.Format(Nls.FolderCreated, item.RelativePath));
            }
            catch (Exception e)
            {
                fReport(String.Format(Nls.FolderNotCreated, item.RelativePath));
                fReport(e);
            }
        }

        private void _UploadFiles(SpFolder spFolder, IEnumerable<FileItem> fileItems)
        {
            foreach (FileItem item in fileItems)
            {
                // Files uploaded before cancellation stay on the server.
                if (fPackage.Cancelled)
                {
                    break; // rollback is not required
                }

                ClientContext context = spFolder.Context;
                String fileUrl = _UploadFile(spFolder, item, context);
                
                // Check-in is attempted only for files whose upload returned a URL.
                if (fileUrl != null && fPackage.CanCheckin)
                {
                    _Checkin(spFolder, fileUrl, item, context);
                }
            }
        }

        private String _UploadFile(SpFolder spFolder, FileItem item, ClientContext ctx)
        {
            // Example: "/sites/x/Docs" plus "a/b.txt" gives "/sites/x/Docs/a/b.txt".
            String fileUrl = spFolder.ServerRelativeUrl + "/" + item.ToRelativePath;

            try
            {
                fReport(String.Format(Nls.InspectFile, fileUrl));
                File file = spFolder.GetFile(fileUrl);
                // When preparation refuses, for example an existing file or a foreign lock, null
                // is returned and nothing is uploaded.
                if (_PrepareUploadFile(spFolder, file, item, ctx))
                {
                    return _UploadContent(fileUrl, file, item, ctx);
                }
            }
            catch (Exception e)
            {
                fReport(String.Format(Nls.UploadFailed, item.Path, fileUrl));
                fReport(e);
            }

            return null;
        }

        private bool _PrepareUploadFile(SpFolder spFolder, File file, FileItem item, ClientContext ctx)
        {
            // Overwrite mode takes the checkout path; otherwise the file must not exist yet.
            return fPackage.CanOverwrite 
                ? _Checkout(file, item, ctx) 
                : _FileNotExists(file, item, ctx);
        }

        private bool _FileNotExists(File file, FileItem item, ClientContext ctx)
        {
            try
            {
                ctx.Load(file, f => f.Exists, f => f.ServerRelativeUrl);
                ctx.ExecuteQuery();

                if (file.Exists)
                {
                    fReport(String.Format(Nls.UploadSkipped, item.Path, file.ServerRelativeUrl));
                }

                // Returns true only when the file is absent; an existing file is reported as
                // skipped.
                return file.Exists == false;
            }
            catch (Exception e)
            {
                // Any failure while checking existence counts as "do not upload".
                _Log(e);
                return false; // we can't check if file exists, serverURL is wrong maybe
            }
        }

        private bool _Checkout(File file, FileItem item, ClientContext ctx)
        {
            try
            {
                ctx.Load(file, 
                    f => f.ServerRelativeUrl, 
                    f => f.CheckOutType, 
                    f => f.CheckedOutByUser.Title, 
                    f => f.CheckedOutByUser.LoginName);

                ctx.ExecuteQuery();                
            }
            catch (Exception)
            {
                // It returns error if the file doesn't exist
                return true; // It is true, the file that we should upload doesn't exist
            }

            try
            {
                // A file that is not checked out is checked out by this user before its content is
                // replaced.
                if (file.CheckOutType == CheckOutType.None)
                {
                    file.CheckOut(); // Upload operation requires checkout in anyway
                    ctx.ExecuteQuery();
                    fReport(String.Format(Nls.FileCheckedout, file.ServerRelativeUrl));
                }
                else
                {
                    // The file is skipped when another user holds the lock, or when this user
                    // holds it but CanModifyMyFiles is false. Only this user's own lock with that
                    // flag set lets the upload proceed.
                    Boolean isMyCheckout = file.CheckedOutByUser.LoginName == fLoginName; // Holded by myself
                    if (isMyCheckout == false || (isMyCheckout && fPackage.CanModifyMyFiles == false))
                    {
                        fReport(String.Format(Nls.SkipLockedFile, item.Path, file.ServerRelativeUrl, file.CheckedOutByUser.Title));
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                _Log(e);
                return false;
            }

            return true;
        }

        private String _UploadContent(String fileUrl, File file, FileItem item, ClientContext ctx)
        {
            item.ContentPath.UploadTo(fileUrl, ctx);

            // With check-in enabled, the root id is collected later in _Checkin, so it is loaded
            // here only when no check-in follows.
            if (item.IsAtRoot && fPackage.CanCheckin == false)
            {
                ctx.Load(file, f => f.ListItemAllFields["UniqueId"]);
                ctx.ExecuteQuery();

                _CollectRootId(file);
            }

            // Counts files whose content upload returned without throwing, whether or not a later
            // check-in succeeds.
            fSummary.NumOfFilesImported++;
            fReport(String.Format(Nls.FileUploaded, item.Path, fileUrl));
            fReport(new ImportedFile(item.Path, fileUrl));

            return fileUrl;
        }

        private void _Checkin(SpFolder spFolder, String fileUrl, FileItem item, ClientContext ctx)
        {
            if (fileUrl == null)
            {
                return;
            }

            try
            {
                File file = spFolder.GetFile(fileUrl);
                // Loads the file again by URL to read its current checkout state and UniqueId
                // together.
                ctx.Load(file, f => f.ListItemAllFields["UniqueId"], f => f.CheckOutType);
                ctx.ExecuteQuery();
                
                // Only checked-out files are checked in; a file already checked in is left as is.
                if (file.CheckOutType != CheckOutType.None)
                {
                    // CanPublish selects a major version, otherwise a minor one. A library without
                    // minor versions always gets major; for example, CanPublish false with
                    // EnableMinorVersions false gives MajorCheckIn.
                    CheckinType checkInType = fPackage.CanPublish ? CheckinType.MajorCheckIn : CheckinType.MinorCheckIn;
                    if (spFolder.EnableMinorVersions == false) 
                    {
                        checkInType = CheckinType.MajorCheckIn;
                    }

                    file.CheckIn(String.Empty, checkInType); 
                    ctx.ExecuteQuery();
                }

                if (item.IsAtRoot)
                {
                    _CollectRootId(file);
                }

                fReport(String.Format(Nls.FileCheckedIn, fileUrl));
            }
            catch (Exception e)
            {
                fReport(String.Format(Nls.CheckinFailed, fileUrl));
                fReport(e);
            }
        }

        private void _CollectRootId(Folder folder)
        {
            // The caller must have loaded ListItemAllFields["UniqueId"] on this object before this
            // call.
            fRootIds.Add(folder.ListItemAllFields["UniqueId"].ToString());
        }

        private void _CollectRootId(File file)
        {
            fRootIds.Add(file.ListItemAllFields["UniqueId"].ToString());
        }

        private dynamic Nls { get; set; }

#endregion upload
    }
}
