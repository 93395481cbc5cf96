/*
 * Inline confirmation view with a settable warning and a switch that limits it to cancel only.
 */
using DalveRo.Library.Feature;

namespace DalveRo.SP.Display {

  internal interface IConfirmationViewModel : IInlineViewModel, IResetable {
    string WarningMessage { get; set; }

    bool CancelOnly { get; set; }
  }

}
