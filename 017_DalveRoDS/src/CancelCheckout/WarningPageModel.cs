/*
 * Page model of the multi-package warning page. Initialize localizes its texts through the shared
 * key prefix and wires the revert command to the saga's action. A cancel command exists only after
 * Cancellable is turned off, and that command publishes an OperationCancelled event.
 */
using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  internal sealed class WarningPageModel : BindableBase, IPurgeable
  {
    #region Fields

    private INls fNls;
    private IPublisher fPub;

    /// <summary>
    /// Starts true, so CancelCommand stays null until Cancellable is first set to false.
    /// </summary>
    private bool fCancellable = true;

    #endregion

    #region Constructors

    public WarningPageModel(INls nls, IPublisher pub)
    {
      fNls = nls;
      fPub = pub;
    }
    #endregion

    #region Commands

    #endregion

    #region Public Properties

    public object Nls { get; private set; }

    public bool Cancellable
    {
      get { return fCancellable; }
      set
      {
        if (SetProperty(ref fCancellable, value, "Cancellable") && !fCancellable)
        {
          // The command is created once and reused if Cancellable turns false again.
          CancelCommand = CancelCommand ?? new DelegateCommand(_Cancel);
          OnPropertyChanged(() => CancelCommand);
        }
      }
    }

    public ICommand RevertCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }
    #endregion

    #region IPurgeable

    public void Purge()
    {
      fNls = null;
      fPub = null;
    }
    #endregion

    #region Public Methods

    public void Initialize(Action revert)
    {
      _Initialize(revert);
    }
    #endregion

    #region Private Methods

    private void _Cancel()
    {
      // Publishes only while Cancellable is false; otherwise the call does nothing.
      if (!fCancellable)
      {
        fPub.Publish(new OperationCancelled());
      }
    }

    private void _Initialize(Action revert)
    {
      var t = _T(fNls);
      Nls = new
      {
        Warning = t("Warning"),
        Revert = t("Revert"),
        Cancel = t("Cancel")
      };

      RevertCommand = new DelegateCommand(revert);

      OnAllPropertiesChanged();
    }

    private Func<string, string> _T(INls nls)
    {
      // Example: "Revert" looks up "CancelCheckout_Revert".
      return name => nls["CancelCheckout_" + name];
    }
    #endregion
  }
}
