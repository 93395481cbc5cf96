/*
 * Downloads the files and folders listed in an export package from SharePoint into the package's
 * local folder. StartProcess stores the request message and package, then runs every package item
 * in parallel on the session. Each item is exported either as one file or as a folder subtree, in
 * which local folders are created first and files are saved after. Cancellation and overwrite
 * settings are read from the shared package at each step. When all items finish, _DoneExport runs
 * on the main thread and publishes ExportDone.
 */
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.App;
using DalveRo.SPO.App.Export;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.SharePoint;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parallel = DalveRo.SPO.Domain.Parallel;

namespace DalveRo.SPO.Command
{
    internal sealed class Export: OperationBase, IExport, IPurgeable
    {
          #region --------- C o n s t r u c t o r - Public ---------
        
        
        public Export(IOperationServices services): base(services)
        {
            fNls = L10N.Create("Export");
        }
        #endregion
        #region --------- I M P L E M E N T : IExport ---------
        
        
        /// <summary>
        /// Both fields are read by the parallel workers and by the completion handler, so they must
        /// be set before the items start.
        /// </summary>
        public void StartProcess(Message src, ExportPackage pkg, ISession session)
        {
            fMessage = src;
            fPackage = pkg;
            
            Parallel.Execute(pkg.Items, session, _Export)
                    .ContinueOnMainThread(_DoneExport);
        }
        
        #endregion
        #region --------- H E L P E R ---------
        
        
        /// <summary>
        /// Parallel callback: arguments that are not an ExportPackageItem are ignored, and no new
        /// item starts once the package is cancelled.
        /// </summary>
        private void _Export(Object arg, ISession sess)
        {
            if (Cancelled == false)
            {
                if (arg is ExportPackageItem pi)
                {
                    _Export(pi, sess);
                }
            }
        }


        private string LocalBase
        {
            get { return fPackage.FolderPath; }
        }
        
        
        /// <summary>
        /// Each item gets its own session, derived from the item's object, and its own
        /// ClientContext that is disposed afterwards. An exception is reported through _Notify and
        /// caught here, so it does not reach Parallel.Execute.
        /// </summary>
        private void _Export(ExportPackageItem pkgItem, ISession sess)
        {
            var csess = sess.Create(pkgItem.Object);
            using (var spCtx = SpService.CreateContext(csess)) {
                try {
                    if (pkgItem.IsFile) _ExportFile(pkgItem, spCtx);
                    else                _ExportFolder(pkgItem, spCtx);
                } catch (Exception e) {
                    _Notify(e, null);
                }
            }
        }
        
        
        private void _ExportFolder(ExportPackageItem pkgItem, ClientContext spCtx)
        {
            if (Cancelled == false) {
                var items = _FetchFolder(pkgItem, spCtx);
                // The package folder itself is listed first so that its local counterpart is
                // created even when it holds nothing.
                var folderRefs = new List<string> { pkgItem.ServerRelativeUrl };
                var fileItems  = new List<ListItem>();
                _CollectFolderItems(items, ref folderRefs, ref fileItems);
                // Folders are ensured before files are saved, so every target directory exists
                // when a file is written.
                _EnsureFolders(folderRefs);
                _SaveFiles(fileItems, spCtx);
            }
        }
        
        
        private ListItemCollection _FetchFolder(ExportPackageItem pkgItem, ClientContext spCtx)
        {
            _Notify(string.Format(fNls.FetchFolder, pkgItem.ServerRelativeUrl));
            var sdRepo = spCtx.Web.Lists.GetById(pkgItem.ListId);
            // FolderServerRelativeUrl limits the query to the item's folder in the list found by
            // ListId.
            var query  = new CamlQuery {
            	FolderServerRelativeUrl = pkgItem.ServerRelativeUrl,
            	ViewXml                 = SP.ViewXml("FileRef", "RecursiveAll")
            };
            var items = sdRepo.GetItems(query);
            spCtx.LoadAndExecute(items);
            return items;
        }


        private void _CollectFolderItems(ListItemCollection items,
                                         ref List<string> folderRefs,
                                         ref List<ListItem> fileItems)
        {
            foreach(var e in items) {
                // On cancel, the lists stay partly filled. The folders collected so far are still
                // created, and _SaveFiles then stops on its own check.
                if (Cancelled) return;
                // Only files and folders are collected. Other object types fall through and are
                // ignored.
                switch (e.FileSystemObjectType) {
                    case FileSystemObjectType.File:
                        fileItems.Add(e);
                        break;
                    case FileSystemObjectType.Folder:
                        folderRefs.Add(
                            (string) e.FieldValues["FileRef"]
                        );
                        break;
                };
            }
        }
        
        
        private string _RemoteBase(string remotePath)
        {
            // With no container, the base is the parent of the path, e.g. "/sites/a/Docs/x.txt"
            // gives "/sites/a/Docs". Otherwise the container's URL is used for every path.
            if (fPackage.Container is null && remotePath.HasValue()) {
                int idx = remotePath.LastIndexOf("/");
                return remotePath.Substring(0, idx);
            }
            else    return fPackage.Container.ServerRelativeUrl;
        }
        
        
        private void _EnsureFolders(IEnumerable<string> folderRefs)
        {
            foreach (var e in folderRefs) {
                // Maps each folder's server URL from the remote base onto the package's local
                // folder.
                var lp = e.RebaseToLocalPath(_RemoteBase(null), LocalBase);
                lp.EnsureFolder();
            }
        }
        
        
        private void _SaveFiles(IEnumerable<ListItem> fileItems, ClientContext spCtx)
        {
            foreach (var e in fileItems) {
                // A break here leaves the remaining files unsaved.
                if (Cancelled) break;
                _SaveFile(e, spCtx);
            }
        }
        
        
        private void _ExportFile(ExportPackageItem pkgItem, ClientContext spCtx)
        {
            if (Cancelled) return;
            _Notify(string.Format(fNls.FetchFile, pkgItem.ServerRelativeUrl));
            var sdFile = _CreateSPFile(pkgItem.Object, spCtx);
            // Only the list item's FileRef is loaded, in one round trip, because _SaveFile reads
            // that field.
            spCtx.Load(
                sdFile, 
                f => f.ListItemAllFields["FileRef"]
            );
            spCtx.ExecuteQuery();
            _SaveFile(sdFile.ListItemAllFields, spCtx);
        }
        
        
        private void _SaveFile(Microsoft.SharePoint.Client.ListItem fileItem, ClientContext spCtx)
        {
            if (Cancelled) return;
            // FileRef is the server-relative URL. It is used both to build the local path and to
            // download the content.
            var remoteFPath = (string) fileItem.FieldValues["FileRef"];
            var localFPath = remoteFPath.RebaseToLocalPath(_RemoteBase(remoteFPath), LocalBase);
            // An existing local file is kept and reported as skipped unless the package allows
            // overwriting.
            if (Overwritable is false && localFPath.FileExists()) {
                _Notify(string.Format(fNls.SkipFile, remoteFPath));
                return;
            }
            _Notify(string.Format(fNls.SaveFile, localFPath));
            // The response is disposed once its stream has been read and saved.
            using (var r = File.OpenBinaryDirect(spCtx, remoteFPath)) {
                localFPath.SaveFile(r.Stream.ReadAll());
            }
        }
        
        
        private void _DoneExport(Task t) 
        {
            // The finished task is checked first, then ExportDone carries the original message and
            // the released errors.
            _CheckError(t);
            PubSub.Publish<ExportDone>(new ExportDone(fMessage) {
                Errors = _ReleaseErrors()
            });
        }
        #endregion
        #region --------- C O L U M N S ---------


        /// <summary>
        /// Localized strings. The formats used here each take one path argument.
        /// </summary>
        private dynamic fNls;
        private Message fMessage;
        private ExportPackage fPackage;
        #endregion
        #region --------- P R O P E R T I E S ---------
        
        
        /// <summary>
        /// Read from the package each time, so a cancel set during the export is seen at the next
        /// check.
        /// </summary>
        private bool Cancelled
        {
        	get { return fPackage.IsCancelled; }
        }


        private bool Overwritable
        {
            get { return fPackage.Overwritable; }
        }
        #endregion
    } // end of class
}
