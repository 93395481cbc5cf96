using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Asks the user to confirm a command (cancel check-out, delete a version, a duplicate name).
  /// In cancel-only mode the command cannot be accepted, only dismissed.
  /// </summary>
  internal sealed class ConfirmationViewModel : InlineViewModelBase, IConfirmationViewModel
  {
    public ConfirmationViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
    }

    public string WarningMessage
    {
      get { return fWarningMessage; }
      set { SetValue(ref fWarningMessage, value, () => WarningMessage); }
    }

    public bool CancelOnly
    {
      get { return fCancelOnly; }
      set { SetValue(ref fCancelOnly, value, () => CancelOnly); }
    }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      AcceptCommand = new DelegateCommand(() => _HideAndAccept(evt), () => !CancelOnly);
      base.Start(evt, message);
    }

    public override void Start(OperationRequestedEvent evt, string message = "")
    {
      AcceptCommand = new DelegateCommand(() => _HideAndAccept(evt), () => !CancelOnly);
      base.Start(evt, message);
    }

    private string fWarningMessage;
    private bool fCancelOnly;
  }
}
