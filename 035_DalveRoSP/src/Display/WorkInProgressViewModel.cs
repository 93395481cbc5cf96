/*
 * Drives a busy overlay: Start shows it with a message and clears any earlier cancellation, Notify
 * sends later messages from any thread through the dispatcher captured at construction, and Close
 * hides it. The cancel command runs the registered CancelAction once, then disables itself through
 * IsCancelled, which also switches the localized hint. Shutdown marks the work cancelled and drops
 * the dispatcher under the shared lock, so later Notify calls do nothing.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
    internal sealed class WorkInProgressViewModel : ViewModelBase
                                                  , IWorkInProgressViewModel
                                                  , IProgressMonitor
    {
        #region Constructors
        public WorkInProgressViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
            : base(xspProvider, prismProvider)
        {
            // Captures the constructing thread's dispatcher, so message updates from Notify run on
            // whichever thread built this object.
            fDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Must run before IsCancelled is first assigned, because that setter casts
            // CancelOperationCommand to DelegateCommand and calls it.
            _InitializeCommands();
        }
        #endregion Constructors

        #region Properties
        public bool IsVisible
        {
            get { return fIsVisible; }
            set { SetValue(ref fIsVisible, value, () => IsVisible); }
        }
        public bool IsCancellable
        {
            get { return fIsCancellable; }
            set { SetValue(ref fIsCancellable, value, () => IsCancellable); }
        }
        public string CancelOperationHint
        {
            get { return fCancelOperationHint; }
            set { SetValue(ref fCancelOperationHint, value, () => CancelOperationHint); }
        }
        public string Message
        {
            get { return fMessage; }
            set { SetValue(ref fMessage, value, () => Message); }
        }
        public ICommand CancelOperationCommand { get; private set; }
        #endregion Properties

        #region IProgressMonitor Implementations
        public void Start(string message)
        {
            Message = message ?? string.Empty;
            IsVisible = true;

            // Resetting the flag re-enables the cancel command for the new run; a previous cancel
            // cleared CancelAction, so it has to be set again for each run.
            IsCancelled = false;
        }
        public void Start(IProgressAware target, string message)
        {
            // Hands the target this monitor before the overlay is shown.
            target.ProgressMonitor = this;
            Start(message);
        }
        public bool IsCancelled
        {
            get { return fIsCancelled; }
            set
            {
                SetValue(ref fIsCancelled, value, () => IsCancelled);

                // The hint and the command's enabled state both follow the flag; the cast requires
                // the command built in _InitializeCommands.
                CancelOperationHint = fIsCancelled ? L10NService[NlsKey.ControlCancellationInProgress]
                                                   : L10NService[NlsKey.ControlCanCancelOperation];

                (CancelOperationCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }
        public Action CancelAction { private get; set; }
        public void Notify(string message)
        {
            // The change is wrapped in a delegate so it runs on the captured dispatcher rather
            // than on the caller's thread; a null message becomes empty text.
            Action delegateAction = () => { Message = message ?? string.Empty; };
            // The lock pairs with _ShutDownCore so the dispatcher cannot be cleared between the
            // null check and BeginInvoke; after shutdown, messages are dropped.
            lock (fLock)
            {
                if (fDispatcher != null)
                {
                    fDispatcher.BeginInvoke(delegateAction);
                }
            }
        }
        public void Close()
        {
            IsVisible = false;
        }
        #endregion IProgressMonitor Implementations

        #region Privates
        private void _CancelOperation()
        {
            // Only the first cancel of a run acts; setting IsCancelled first disables the command,
            // and clearing CancelAction afterwards keeps it from running twice.
            if (IsCancelled == false)
            {
                IsCancelled = true;
                if (CancelAction != null)
                {
                    CancelAction();
                    CancelAction = null;
                }
            }
        }
        private bool _CanCancelOperation()
        {
            return IsCancelled == false;
        }
        protected override void _ShutDownCore()
        {
            // Disables the cancel command and switches the hint before the dispatcher is released.
            IsCancelled = true;
            lock (fLock)
            {
                fDispatcher = null;
                base._ShutDownCore();
            }
        }
        private void _InitializeCommands()
        {
            CancelOperationCommand = new DelegateCommand(_CancelOperation, _CanCancelOperation);
        }
        #endregion Privates

        #region Members
        private readonly object fLock = new object();
        private System.Windows.Threading.Dispatcher fDispatcher;

        private bool fIsVisible;
        private string fMessage;
        private bool fIsCancellable;
        private bool fIsCancelled;
        private string fCancelOperationHint;
        #endregion Members

    } //End of class WorkInProgressViewModel
} //End of namespace DalveRo.SP.Display
