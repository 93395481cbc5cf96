/*
 * Progress overlay started with a message, optionally tracking an IProgressAware target, with
 * optional cancel support and shutdown.
 */
using System.Windows.Input;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Display {

  internal interface IWorkInProgressViewModel {
    bool IsVisible { get; set; }

    bool IsCancellable { get; set; }

    string CancelOperationHint { get; }

    ICommand CancelOperationCommand { get; }

    void Start(string message);

    void Start(IProgressAware target, string message);

    void ShutDown();
  }

}
