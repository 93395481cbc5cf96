/*
 * Base view model for control-panel configuration pages. The constructor builds the help and
 * cancel commands and subscribes the abstract _OnConfigViewRequested to ConfigViewRequestedEvent,
 * so every subclass receives that event. Cancel publishes CloseViewRequestedEvent unless
 * _OnCancelCore returns false, and help uses whatever key _ProvideHelpKeyCore returns.
 * _EnsureLoggedIn publishes a connection request until one completes, passing callbacks that hide
 * the view before login and show it again afterwards.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Work;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.ControlPanel.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.ControlPanel.Base {
  internal abstract class ConfigViewModel : ViewModelBase, IConfigViewModel {
    protected ConfigViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider) {
      _InitializeCommands();
      _SubscribeEvents();
    }

    protected abstract void _OnConfigViewRequested(ConfigViewRequestedEvent evt);

    public string DialogTitle {
      get { return fDialogTitle; }
      protected set { SetValue(ref fDialogTitle, value, () => DialogTitle); }
    } // DialogTitle

    public bool IsSelected {
      get { return fIsSelected; }
      set { SetValue(ref fIsSelected, value, () => IsSelected); }
    } // IsSelected

    public ICommand HelpCommand { get; private set; }
    public ICommand CancelCommand { get; private set; }

    protected virtual bool _OnCancelCore() {
      return true;
    }

    protected virtual HelpKey _ProvideHelpKeyCore() {
      return HelpKey.None;
    }

    protected bool _HasLoggedIn { get; private set; }

    protected void _NotifyViewActivated(IConfigViewModel viewModel) {
      if (_PubSub != null) {
        _PubSub.Publish(new ConfigViewActivatedEvent {ActiveView = viewModel});
      }
    }

    /// <summary>
    /// Publish must set Completed synchronously, because it is read back from the same event object
    /// right away. A failed attempt leaves _HasLoggedIn false, so the next call tries again.
    /// </summary>
    protected bool _EnsureLoggedIn() {
      if (_HasLoggedIn) {
        return true;
      }

      ConnectionRequestedEvent evt = new ConnectionRequestedEvent {
        PreLoginCallback = _PreLogin,
        PostLoginCallback = _PostLogin,
      };
      _PubSub.Publish(evt);
      _HasLoggedIn = evt.Completed;
      return _HasLoggedIn;
    }

    /// <summary>
    /// Hides the view only when the pre-login result is Ok; _PostLogin shows it again whatever the
    /// result.
    /// </summary>
    protected void _PreLogin(ActionResult actionResult) {
      if (actionResult == ActionResult.Ok) {
        _PubSub.Publish(new ChangeViewDisplayRequestedEvent { HideRequested = true });
      }
    }

    protected void _PostLogin(ActionResult actionResult) {
      _PubSub.Publish(new ChangeViewDisplayRequestedEvent {HideRequested = false});
    }

    private void _OnCancel() {
      if (_OnCancelCore()) {
        _PubSub.Publish(new CloseViewRequestedEvent());
      }
    }

    private void _InitializeCommands() {
      // The help key is fetched each time the command runs, not when it is created.
      HelpCommand = new DelegateCommand(() => _ShowHelp(_ProvideHelpKeyCore()));
      CancelCommand = new DelegateCommand(_OnCancel);
    }

    private void _SubscribeEvents() {
      _PubSub.Subscribe<ConfigViewRequestedEvent>(_OnConfigViewRequested);
    }

    private bool fIsSelected;
    private string fDialogTitle;
  } // class - ConfigViewModel
} // namespace - DalveRo.SP.Module.ControlPanel.Base
