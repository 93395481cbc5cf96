/*
 * View model that runs one wrapped command and closes when it finishes. The constructor subscribes
 * to CommandDoneEvent, and Initialize later publishes the NodeActionRequestedEvent's inner
 * CommandRequestedEvent. The done handler writes the resulting node back onto that
 * NodeActionRequestedEvent and requests close. Closing saves user data and shuts down both this
 * view model and the inline view manager.
 */
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.Shell.Event;
using DalveRo.SP.Shared.Site;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Shell.Action
{
    internal sealed class ActionViewModel : ViewModelBase,
        IActionViewModel
    {
        private readonly IUserDataManager fUserDataManager;
        private readonly NodeActionRequestedEvent fSourceEvent;

        public ActionViewModel(IXspServiceProvider xspProvider,
                               PrismServiceProvider prismProvider,
                               IInlineViewManager viewManager,
                               IUserDataManager userDataManager,
                               NodeActionRequestedEvent evt) : base(xspProvider, prismProvider)
        {
            ViewManager = viewManager;
            ViewManager.Standalone = true;
            fUserDataManager = userDataManager;
            fSourceEvent = evt;
            // Subscribing here, before _InitializeCore publishes the command, means a completion
            // raised during that publish is still received.
            _SubscribeEvents();
        }

        public string DialogTitle
        {
            get
            {
                // NodeActionRequestedEvent's constructor sets this to string.Empty and nothing
                // shown changes it afterwards.
                return fSourceEvent.DialogTitle;
            }
        }

        public IInlineViewManager ViewManager
        {
            get;
            private set;
        }

        protected override void _InitializeCore()
        {
            _ExecuteAction();
        }

        public override bool StartClosing()
        {
            fUserDataManager.Save();

            ShutDown();

            ViewManager.ShutDown();

            return base.StartClosing();
        }

        private void _OnCommandDone(DalveRo.SP.Event.CommandDoneEvent evt)
        {
            // Stores the result on the event object passed in, so code holding that same object
            // can read NewNode after the close.
            fSourceEvent.NewNode = evt.NewNode;
            _RequestClose();
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<DalveRo.SP.Event.CommandDoneEvent>(_OnCommandDone);
        }

        private void _ExecuteAction()
        {
            if (fSourceEvent.SourceEvent != null)
            {
                _PubSub.Publish(fSourceEvent.SourceEvent);
            }
        }

        private void _RequestClose()
        {
			_NotifyClose();
			ShutDown();
		}
    }
}
