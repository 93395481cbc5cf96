/*
 * Coordinates the clipboard, copy and move dialogs. AddToClipboard only stores the item. The other
 * StartWith overloads create a dialog view through the factory, set its title, prepare the error
 * page, show the first page and then open the view as a dialog. Copy and move run through ICopy
 * and IMove under this saga's id. Result messages on the pub/sub either refresh the affected
 * folders, request a selection and close the dialog, or switch to the error page.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Command;
using DalveRo.DS.Pages;
using DalveRo.DS.Query;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Organize
{
    internal sealed class OrganizeSaga : IDisposable
    {
        private ISagaServices fServices;
        private ViewFactory fFactory;
        private OrganizeViewModel fViewModel;
        private IClipboard fClipboard;
        private ICopy fCopy;
        private IMove fMove;
        private CopyPackage fCopyPackage;
        private MovePackage fMovePackage;
        /// <summary>
        /// Each saga instance gets its own id, which is passed with every copy or move request.
        /// </summary>
        private string fId = "OrganizeSaga_" + Guid.NewGuid();

        public OrganizeSaga(ISagaServices services, ViewFactory factory, IClipboard clipboard, ICopy copy, IMove move)
        {
            fServices = services;
            fFactory = factory;
            fClipboard = clipboard;
            fCopy = copy;
            fMove = move;
            _Subscribe();
        }

        public void Dispose()
        {
            // The null check makes a second Dispose skip the purge, which would otherwise fail
            // because _PubSub reads through the cleared services.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }

            if (fViewModel != null)
            {
                fViewModel.Purge();
                fViewModel = null;
            }

            fFactory = null;
            fClipboard = null;
            fCopy = null;
            fMove = null;
            fCopyPackage = null;
            fMovePackage = null;
        }

        private IPubSub _PubSub
        {
            get { return fServices.PubSub; }
        }

        private IViewService _Viewer
        {
            get { return fServices.Viewer; }
        }

        private INls _Nls
        {
            get { return fServices.Nls; }
        }

        public void StartWith(AddToClipboard cmd)
        {
            fClipboard.Set(cmd.Id, cmd.FromId, cmd.BaseType, cmd.Display);
        }

        public void StartWith(ViewClipboard cmd)
        {
            // fViewModel is replaced for each dialog, so the page model accessors below always
            // refer to the latest dialog.
            var view = fFactory.Create();
            fViewModel = view.ViewModel;

            fViewModel.Title = _T()("ViewClipboard");

            // The error page is prepared before any copy or move starts, because an
            // OperationFailed message handled meanwhile switches to it.
            _Initialize();

            _ClipboardPageModel.Initialize(fClipboard);
            _StartWithClipboardPage();

            _Viewer.ShowDialog(view);
        }

        public void StartWith(CopyHere cmd)
        {
            fCopyPackage = cmd.Package;

            var view = fFactory.Create();
            fViewModel = view.ViewModel;

            fViewModel.Title = _T()("CopyHere");

            _Initialize();

            // Only VDMs and folders have options to ask for. Any other object skips the copy page
            // and goes straight to the same handler that CopyReady reaches.
            if (fCopyPackage.IsVdmOrFolder)
            {
                _CopyPageModel.Initialize(fCopyPackage);
                _StartWithCopyPage();
            }
            else
            {
                _Handle(new CopyReady());
            }

            // ShowDialog comes last, so the first page is already set, and any copy already
            // started, when the view appears.
            _Viewer.ShowDialog(view);
        }

        public void StartWith(MoveHere cmd)
        {
            fMovePackage = cmd.Package;

            var view = fFactory.Create();
            fViewModel = view.ViewModel;

            fViewModel.Title = _T()("MoveHere");

            _Initialize();

            _StartWithMoveProgress();
            _Move();

            _Viewer.ShowDialog(view);
        }

        private void _Handle(CopyReady e)
        {
            _StartWithCopyProgress();
            _Copy();
        }

        private void _Handle(CopyHereDone e)
        {
            // A copy only changes the target folder, so only that folder is refreshed. A null
            // IdToSelect skips the selection request.
            _PubSub.Publish(new RefreshFolder { FolderId = e.ToId });

            if (e.IdToSelect != null)
                _PubSub.Publish(new RequestSelection(e.IdToSelect));

            _RequestClose();
        }

        private void _Handle(MoveHereDone e)
        {
            // A move changes both folders, so the source and the target are both refreshed.
            _PubSub.Publish(new RefreshFolder { FolderId = e.FromId });
            _PubSub.Publish(new RefreshFolder { FolderId = e.ToId });

            if (e.IdToSelect != null)
                _PubSub.Publish(new RequestSelection(e.IdToSelect));

            _RequestClose();
        }

        private void _Handle(OperationFailed e)
        {
            // The errors are loaded before the page is shown. The page's close action is
            // _RequestClose, as set up in _Initialize.
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }

        private void _Copy()
        {
            fCopy.Process(fId, fCopyPackage);
        }

        private void _Move()
        {
            fMove.Process(fId, fMovePackage);
        }

        private ClipboardPageModel _ClipboardPageModel
        {
            get { return fViewModel.ClipboardPageModel; }
        }

        private CopyPageModel _CopyPageModel
        {
            get { return fViewModel.CopyPageModel; }
        }

        private ProgressPageModel _ProgressPageModel
        {
            get { return fViewModel.ProgressPageModel; }
        }

        private ErrorPageModel _ErrorPageModel
        {
            get { return fViewModel.ErrorPageModel; }
        }

        private void _Subscribe()
        {
            // Subscriptions are made once in the constructor and shared by every dialog this saga
            // opens. The handlers read fViewModel and the current packages, so they act on the
            // most recent dialog.
            _PubSub
                .Subscribe<CopyReady>(_Handle)
                .Subscribe<CopyHereDone>(_Handle)
                .Subscribe<MoveHereDone>(_Handle)
                .Subscribe<OperationFailed>(_Handle);
        }

        private void _Initialize()
        {
            var nls = _T();

            _ErrorPageModel.Initialize(new { Errors = nls("Errors"), Hint = nls("Hint"), Close = nls("Close") }, _RequestClose);
        }

        private Func<string, string> _T()
        {
            // Text is looked up through the services on each call, with the Clipboard_ prefix
            // added: CopyHere reads Clipboard_CopyHere.
            return (name) => _Nls["Clipboard_" + name];
        }

        private void _StartWithClipboardPage()
        {
            fViewModel.ShowClipboardPage();
        }

        private void _StartWithCopyPage()
        {
            fViewModel.ShowCopyPage();
        }

        private void _StartWithCopyProgress()
        {
            var pkg = fCopyPackage;
            string msg = string.Format(_T()("StartCopyHere"), pkg.Name, pkg.FromName, pkg.ToName);

            fViewModel.ShowProgressPage(msg);
        }

        private void _StartWithMoveProgress()
        {
            var pkg = fMovePackage;
            string msg = string.Format(_T()("StartMoveHere"), pkg.Name, pkg.FromName, pkg.ToName);

            fViewModel.ShowProgressPage(msg);
        }

        private void _RequestClose()
        {
            // The null-conditional call makes a close request after Dispose do nothing.
            fViewModel?.RaiseRequestClose();
        }
    }
}
