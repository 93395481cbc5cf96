/*
 * Shows one pending alert request and turns a button press into its answer. Initialize stores the
 * request and refreshes every bound property. The button texts fall back to localized defaults
 * when the request leaves them empty. Each of the three commands calls _Answer, which records the
 * result on the request, then runs the result action and the exit action.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// The control panel's question board: a message with Yes, No and (when it has a text)
  /// Cancel. The answer goes to the request's result action, then its exit action runs.
  /// </summary>
  internal sealed class AlertBoardViewModel : ViewModelBase, IAlertBoardViewModel
  {
    public AlertBoardViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
      YesCommand = new DelegateCommand(() => _Answer(AlertResult.Yes));
      NoCommand = new DelegateCommand(() => _Answer(AlertResult.No));
      CancelCommand = new DelegateCommand(() => _Answer(AlertResult.Cancel));
    }

    public string Message { get { return fRequest == null ? string.Empty : fRequest.Message; } }

    /// <summary>
    /// A null request and an empty text both give the localized default; for example, a request
    /// whose ButtonYesText is empty shows the text for NlsKey.ButtonTextYes.
    /// </summary>
    public string ButtonYesText { get { return _Text(fRequest?.ButtonYesText, NlsKey.ButtonTextYes); } }
    public string ButtonNoText { get { return _Text(fRequest?.ButtonNoText, NlsKey.ButtonTextNo); } }
    public string ButtonCancelText { get { return _Text(fRequest?.ButtonCancelText, NlsKey.ButtonTextCancel); } }

    /// <summary>
    /// The Cancel button shows only when the request gives it its own text, unlike Yes and No,
    /// which fall back to defaults.
    /// </summary>
    public bool IsButtonCancelVisible { get { return fRequest != null && !string.IsNullOrEmpty(fRequest.ButtonCancelText); } }

    public ICommand YesCommand { get; private set; }
    public ICommand NoCommand { get; private set; }
    public ICommand CancelCommand { get; private set; }

    public void Initialize(AlertBoardRequestedEvent evt)
    {
      fRequest = evt;
      RaiseAllPropertiesChanged();
    }

    private string _Text(string text, NlsKey defaultKey)
    {
      return string.IsNullOrEmpty(text) ? L10NService[defaultKey] : text;
    }

    private void _Answer(AlertResult result)
    {
      // The request is cleared before the callbacks run, so a repeated press, or a callback that
      // answers again, finds null and returns.
      var request = fRequest;
      fRequest = null;
      if (request == null)
        return;
      request.AlertResult = result;
      request.ResultAction?.Invoke(result);
      request.ExitAction?.Invoke();
    }

    private AlertBoardRequestedEvent fRequest;
  }
}
