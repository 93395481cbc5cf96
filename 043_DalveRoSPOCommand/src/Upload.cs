/*
 * Uploads a local template to a SharePoint location, reads the new file back, downloads its
 * content and publishes it for editing, then announces that the upload finished. StartProcess
 * stores the message and session in fields, runs _Upload as a long task and hands the result to
 * _Done through ParallelHelper.ContinueOnMainThread. Both steps read those fields, so they must be
 * set before the task starts. _Upload runs each SharePoint step on one client context and passes
 * exceptions to _Notify instead of rethrowing them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.SharePoint;
using Microsoft.SharePoint.Client;
using File = Microsoft.SharePoint.Client.File;

namespace DalveRo.SPO.Command
{
    internal sealed class Upload : OperationBase, IUpload, IPurgeable
    {
        private dynamic fNls;
        private Domain.Message fMessage;
        private ISession fSession;
        //============================================================
        // constructor
        //============================================================
        public Upload(IOperationServices services) : base(services)
        {
            fNls = L10N.Create(nameof(Upload));
        }
        //============================================================
        // IUpload
        //============================================================
        public void StartProcess(Domain.Message src, UploadPackage pkg, ISession session)
        {
            {
                fMessage = src;
                fSession = session;
                ICmsData data = null;
                // data is a local captured by both lambdas: _Upload fills it by ref and _Done
                // later reads it, so if any step throws before it is assigned, UploadDone carries
                // null data.
                ParallelHelper.ContinueOnMainThread(ParallelHelper.StartLongTask(() => _Upload(pkg, ref data)), (t) => _Done(t, pkg, data));
            }
        }
        //============================================================
        // upload
        //============================================================
        private void _Upload(UploadPackage pkg, ref ICmsData data)
        {
            _Notify(string.Format(fNls.CreateDocument, pkg.FileName));
            try
            {
                // The context is disposed when the whole upload, fetch and download chain ends, so
                // every step must finish inside this block.
                using (var ctx = SpService.CreateContext(fSession))
                {
                    data = _CreateCore(pkg, ctx);
                }
            }
            catch (Exception error)
            {
                _Notify(error);
            }
        }
        private ICmsData _CreateCore(UploadPackage pkg, ClientContext spCtx)
        {
            // The order matters: the file must exist before it can be fetched, and the data built
            // from the fetched file is then paired with the downloaded content.
            _UploadCore(pkg, spCtx);
            var file = _Fetch(pkg, spCtx);
            var data = _CreateData(file);
            _Edit(file, data, spCtx);
            return data;
        }
        private static void _UploadCore(UploadPackage pkg, ClientContext spCtx)
        {
            using (var stm = new FileStream(pkg.Template, FileMode.Open, FileAccess.Read))
            {
                // Overwrite is false, so an existing file at FileUrl makes this call fail, and the
                // failure reaches the catch in _Upload.
                File.SaveBinaryDirect(spCtx, pkg.FileUrl, stm, false);
            }
        }
        private File _Fetch(UploadPackage pkg, ClientContext spCtx)
        {
            _Notify(string.Format(fNls.FetchObject, pkg.FileUrl));
            // fetch
            spCtx.ClearPendingRequest();
            var web = spCtx.Site.OpenWeb(pkg.Container.WebRelativeUrl);
            var result = web.GetFileByServerRelativeUrl(pkg.FileUrl);
            // load
            result.LoadAndExecute(spCtx);
            return result;
        }
        private void _Edit(File file, ICmsData data, ClientContext spCtx)
        {
            var content = _Download(file, data, spCtx);
            _UpdateEditCache(content);
        }
        private CmsContent _Download(File file, ICmsData data, ClientContext spCtx)
        {
            _Notify(string.Format(fNls.FetchContent, file.ServerRelativeUrl));
            spCtx.ClearPendingRequest();
            var result = file.Download(spCtx);
            // A null download gives null content, which _UpdateEditCache still publishes as the
            // single item.
            return (result == null ? null : new CmsContent(data, result));
        }
        private void _UpdateEditCache(CmsContent content)
        {
            _Notify(string.Format(fNls.UpdateCache));
            PubSub.Publish(new ContentFetched(fMessage) { IsEditing = true, SiteUrl = fSession.SiteUrl, AuthType = fSession.AuthType, LoginName = fSession.UserName, Items = new CmsContent[] { content } });
        }
        private void _Done(Task t, UploadPackage pkg, ICmsData data)
        {
            _CheckError(t);
            // Sent even when the upload failed; the errors gathered during the run travel with the
            // message.
            PubSub.Publish(new UploadDone(fMessage, data, pkg.Container, fSession.User) { Errors = _ReleaseErrors() });
        }
    }
}
