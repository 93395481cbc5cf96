using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Confirms a delete and lets the user choose between the recycle bin and a permanent delete;
  /// the choice goes with the command as its "RemoveMode" value.
  /// </summary>
  internal sealed class RecycleViewModel : InlineViewModelBase, IRecycleViewModel
  {
    public RecycleViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
    }

    public RemoveMode RemoveMode
    {
      get { return fRemoveMode; }
      set { SetValue(ref fRemoveMode, value, () => RemoveMode); }
    }

    public string WarningMessage
    {
      get { return fWarningMessage; }
      set { SetValue(ref fWarningMessage, value, () => WarningMessage); }
    }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      AcceptCommand = new DelegateCommand(() =>
      {
        evt.KeyValues = new[] { new KeyValuePair<string, object>("RemoveMode", RemoveMode) };
        _HideAndAccept(evt);
      });
      base.Start(evt, message);
    }

    private RemoveMode fRemoveMode;
    private string fWarningMessage;
  }
}
