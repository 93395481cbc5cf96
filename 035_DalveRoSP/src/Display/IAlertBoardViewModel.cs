/*
 * Alert board view model initialized from an AlertBoardRequestedEvent, showing a message with yes
 * and no buttons and a cancel button whose visibility is a flag.
 */
using System.Windows.Input;
using DalveRo.SP.Common.Event;

namespace DalveRo.SP.Display {

  internal interface IAlertBoardViewModel {

    string Message { get; }

    string ButtonYesText { get; }

    string ButtonNoText { get; }

    string ButtonCancelText { get; }

    bool IsButtonCancelVisible { get; }

    ICommand YesCommand { get; }

    ICommand NoCommand { get; }

    ICommand CancelCommand { get; }

    void Initialize(AlertBoardRequestedEvent evt);
  }

}
