/*
 * Uploads a package to the CMS through a dialog. StartWith asks for a session; only when it is
 * connected does it store the command, set up the view with upload and cancel callbacks, and query
 * the work set. The first matching WorkSetFetched shows the upload page. Confirming resolves the
 * target container, sets the file extension and hands a valid package to the upload machine.
 * UploadDone reports the outcome and publishes selection and completion events, while
 * MessagePosted forwards progress text to the view.
 */
using System;
using Autofac;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Upload
{
    /// <summary>
    /// Uploading documents to SPO CMS.
    /// </summary>
    internal sealed class UploadSaga : Saga
    {
        private readonly IUploadView fView;
        private readonly IUpload fUpload;
        /// <summary>
        /// Dynamic localized text: Title is written and UpdateObjects is read at runtime.
        /// </summary>
        private readonly dynamic fNls;
        /// <summary>
        /// Makes sure only the first matching WorkSetFetched opens the upload page.
        /// </summary>
        private bool fWorkSetFetched;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadSaga"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="view">The view.</param>
        /// <param name="upload">The upload machine.</param>
        public UploadSaga(IServices services, IUploadView view, IUpload upload)
            : base(services)
        {
            var fview = view;
            var fupload = upload;
            var fnls = L10N.Create(nameof(Upload));
            fView = fview;
            fUpload = fupload;
            fNls = fnls;
            // Handlers are registered before StartWith can publish anything.
            _Subscribe();
        }

        #region ISaga{Upload}

        /// <inheritdoc />
        public void StartWith(Domain.Upload.Upload cmd)
        {
            // require upload session
            var newSession = _RequestSession(cmd.Session, cmd);
            if (newSession?.IsConnected == true)
            {
                // Command is assigned only in this branch, so it stays unset when the session is
                // not connected.
                Command = cmd;
                var pkg = cmd.Package;
                fNls.Title = pkg.Title;
                // The callbacks capture pkg and newSession, so the upload later runs on the
                // session obtained here.
                fView.InitializeUpload(pkg, () => _Upload(pkg, newSession), () => fView.Close());
                PubSub.Publish(new QueryWorkSet(cmd, cmd.EntryIdHint));
            }
        }
        #endregion ISaga{Upload}

        #region Implementations

        /// <summary>
        /// Disposes all globally managed resources.
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void _Dispose(bool disposing)
        {
            fView?.Purge();
            // Both the view and the upload machine are purged before the base class disposes.
            fUpload?.Purge();
            base._Dispose(disposing);
        }

        #endregion Implementations

        #region Helpers

        private void _Subscribe()
        {
            PubSub
             .Subscribe<WorkSetFetched>(_Handle)
             .Subscribe<MessagePosted>(_Handle)
             .Subscribe<UploadDone>(_Handle);
        }//_Subscribe

        private void _Handle(MessagePosted e)
        {
            // There is no source check, so messages from any publisher appear in this progress
            // view.
            fView.UpdateProgress(e.Message, e.Type);
        }//_Handle

        private void _Handle(WorkSetFetched e)
        {
            if (!_FromCommand(e) || fWorkSetFetched) return;
            fWorkSetFetched = true;
            _StartUpload(e);
        }//_Handle

        private void _Handle(UploadDone e)
        {
            if (!_FromCommand(e)) return;
            if (!e.HasErrors)
            {
                // The result of the dynamic string.Format call is cast to string to pick the
                // matching UpdateProgress overload.
                fView.UpdateProgress((string)string.Format(fNls.UpdateObjects),
                    TextType.Info);
                // Child objects are announced only when the upload returned a non-empty data map.
                if (!e.DataMap.IsEmpty())
                    PubSub.Publish(new SomeChildObjectsFetched(e, e.DataMap, e.User, e.Container));
            }
            // Called whether or not errors occurred; it gets the close action for the view.
            _Handle(e, fView, fNls, new Action(() => fView.Close()));
            // Selection and completion events are published on success and on error alike, after
            // the shared handling.
            PubSub.Publish(new SelectionRequested(e, e.ChronicleIds)).Publish(new UploadCompleted(e, e.ChronicleId));
        }//_Handle

        private void _Upload(UploadPackage pkg, ISession session)
        {
            // The container is found by publishing FindObject and reading find.Object straight
            // after, so it holds whatever a handler set during Publish.
            pkg.Container = _FindObject(pkg.ContainerId.ChronicleId);
            var ext = pkg.Template.GetSimpleExtension();
            // The name gets the template's extension before IsValid is checked, so validation sees
            // the final file name.
            pkg.FileName = pkg.FileName.EnsureFileExt(ext);
            // An invalid package starts nothing and leaves the view open.
            if (pkg.IsValid)
            {
                fUpload.StartProcess(Command, pkg, session);
            }
        }//_Upload

        private void _StartUpload(WorkSetFetched e)
        {
            fView.ShowUploadPage(e);
            fView.Display();
        }//_StartUpload

        private ICmsObject _FindObject(string uniqueId)
        {
            var find = new FindObject(uniqueId);
            PubSub.Publish(find);
            return find.Object;
        }//_FindObject

        #endregion Helpers
    }//UploadSaga
}//DalveRo.SPO.App.Upload
