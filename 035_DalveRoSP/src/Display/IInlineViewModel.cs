/*
 * Base contract for inline views: a visibility flag, a message, accept and cancel button texts and
 * commands, and a start from either a command request event or an operation request event.
 */
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.SP.Event;

namespace DalveRo.SP.Display {

  internal interface IInlineViewModel : IResetable {
    bool IsVisible { get; }

    string Message { get; }

    string ButtonTextAccept { get; }

    string ButtonTextCancel { get; }

    ICommand AcceptCommand { get; }

    ICommand CancelCommand { get; set; }

    void Start(CommandRequestedEvent evt, string message = "");

    void Start(OperationRequestedEvent evt, string message = "");
  }

}
