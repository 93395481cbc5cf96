/*
 * Drives the inline part of an operation dialog: when an operation is requested it picks a
 * progress message, then either starts progress at once for checkouts or hands the request to the
 * checkin or metadata view model. It then listens on the pub/sub bus for completion, cancellation
 * and fetched node properties, turning checkout and checkin completion into a CommandDoneEvent and
 * other outcomes into hiding or closing. Closing goes through CloseCommand, which the owning view
 * model assigns after construction, so every close path checks it for null first.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;


namespace DalveRo.SP.Module.Operation.Core
{
    internal sealed class InlineViewManager: InlineViewManagerBase, IInlineViewManager
    {
        #region BusinessViewModel
        public ICheckinViewModel        CheckinViewModel                { get; private set; }
        public IMetaDataViewModel       MetaDataViewModel               { get; private set; }
        #endregion
        #region Command
        public ICommand CloseCommand { get; set; }
        #endregion


        #region Constructor
        public InlineViewManager(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ICheckinViewModel checkinViewModel, IMetaDataViewModel metaDataViewModel, IWorkInProgressViewModel progressViewModel, IErrorInfoViewModel errorInfoViewModel): base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
        {
            // The base registration returns the view model that is then stored and used.
            this.CheckinViewModel = base._RegisterViewModel(checkinViewModel);
            this.MetaDataViewModel = base._RegisterViewModel(metaDataViewModel);
            // The error view's close button forwards to CloseCommand, read at the moment it runs,
            // so the command OperationViewModel sets later still takes effect.
            this.ErrorInfoViewModel.CloseCommand = new DelegateCommand(this._OnCommandClosed);
            this._SubscribeEvents();
        }
        #endregion


        #region Base class override
        protected override bool _StartViewCore(OperationRequestedEvent evt)
        {
            // The template message is built first; the checkin case below overwrites it and the
            // metadata case passes it on.
            this._InitializeProgressMessage(evt);
            switch(evt.ActionKey)
            {
                case OperationActionKey.AdHocCheckout:
                case OperationActionKey.DefaultCheckout:
                case OperationActionKey.ArchiveCheckout:
                {
                    // Checkouts go straight to acceptance and progress, showing the message built
                    // above.
                    this._AcceptAndStartProgress(evt);
                    break;
                }
                case OperationActionKey.AdHocCheckin:
                {
                    this.CheckinViewModel.Start(evt, base.L10NService[NlsKey.FinalConfirmation_CheckinAttachmentTitle]);
                    // After the checkin view has started with its title, the uploading text built
                    // above is replaced with the completion message.
                    this._ProgressMessage = base.L10NService[NlsKey.Checkin_CompletedAndCreatingCacheMessage];
                    break;
                }
                case OperationActionKey.UpdateMeta:
                {
                    this.MetaDataViewModel.Start(evt, this._ProgressMessage);
                    break;
                }
                default:
                {
                    // Any other action key, including AddOnsUpdate, starts nothing and returns
                    // false.
                    return false;
                }
            }
            return true;
        }
        protected override void _OnCommandCancelledCore()
        {
            this._Close();
        }
        #endregion


        #region Command routing
        private void _OnCommandClosed()
        {
            if(this.CloseCommand != null)
            {
                this.CloseCommand.Execute(null);
            }
        }
        #endregion


        #region Subroutine
        private void _OnCommandCompleted(CommandCompletedEvent evt)
        {
            // Checkout and checkin completion becomes CommandDoneEvent, which OperationViewModel
            // answers by storing the resource URL and closing; other completions, such as
            // UpdateMeta, only hide the views.
            switch(evt.ActionKey)
            {
                case OperationActionKey.AdHocCheckout:
                case OperationActionKey.DefaultCheckout:
                case OperationActionKey.ArchiveCheckout:
                case OperationActionKey.AdHocCheckin:
                {
                    this._PubSub.Publish<CommandDoneEvent>(new CommandDoneEvent(evt.ActionKey));
                    break;
                }
                default:
                {
                    this._HideViews();
                    break;
                }
            }
        }
        private void _OnProgressCancelled(ProgressCancelledEvent evt)
        {
            // Only metadata and add-on updates close on cancellation; cancelling any other action
            // is ignored here.
            switch(evt.ActionKey)
            {
                case OperationActionKey.UpdateMeta:
                case OperationActionKey.AddOnsUpdate:
                {
                    this._Close();
                    break;
                }
            }
        }
        private void _OnNodePropertiesFetched(NodePropertiesFetchedEvent evt)
        {
            // Fetched properties are loaded only while the metadata view is visible, so fetches
            // arriving at other times are dropped.
            if(this.MetaDataViewModel.IsVisible)
            {
                this.MetaDataViewModel.Load(evt.ListId, evt.FieldValues);
            }
        }
        private void _SubscribeEvents()
        {
            base._PubSub.Subscribe<CommandCompletedEvent>(this._OnCommandCompleted);
            base._PubSub.Subscribe<ProgressCancelledEvent>(this._OnProgressCancelled);
            base._PubSub.Subscribe<NodePropertiesFetchedEvent>(this._OnNodePropertiesFetched);
        }
        private void _InitializeProgressMessage(OperationRequestedEvent evt)
        {
            NlsKey progressMessageTemplate = InlineViewManager._FindProgressMessageTemplate(evt);
            // Example: AdHocCheckout selects Checkout_DownloadingMessageTemplate and fills it with
            // the first locator's name; an action without a template, such as AddOnsUpdate, yields
            // an empty message.
            this._ProgressMessage =  (progressMessageTemplate == NlsKey.Undefined) ? string.Empty : base.L10NService.Emplace(progressMessageTemplate, evt.ResourceName);
        }
        private void _Close()
        {
            // CloseCommand is null until an owner assigns it, so a close before that does nothing.
            if(this.CloseCommand != null)
            {
                this.CloseCommand.Execute(null);
            }
        }
        #endregion


        #region Utility
        /// <summary>
        /// Maps each action key to its progress text template; keys without one, including
        /// AddOnsUpdate, map to NlsKey.Undefined.
        /// </summary>
        private static NlsKey _FindProgressMessageTemplate(OperationRequestedEvent evt)
        {
            switch(evt.ActionKey)
            {
                case OperationActionKey.AdHocCheckout:
                {
                    return NlsKey.Checkout_DownloadingMessageTemplate;
                }
                case OperationActionKey.AdHocCheckin:
                {
                    return NlsKey.Checkin_UploadingMessageTemplate;
                }
                case OperationActionKey.DefaultCheckout:
                {
                    return NlsKey.DefaultCheckout_DownloadingMessageTemplate;
                }
                case OperationActionKey.ArchiveCheckout:
                {
                    return NlsKey.ArchiveCheckout_DownloadingMessageTemplate;
                }
                case OperationActionKey.UpdateMeta:
                {
                    return NlsKey.UpdateMeta_UpdatingMessageTemplate;
                }
                default:
                {
                    return NlsKey.Undefined;
                }
            }
        }
        #endregion
    }
} // namespace DalveRo.SP.Module.Operation.Core
