/*
 * Inline remove confirmation with a settable RemoveMode and warning message.
 */
using DalveRo.Library.Feature;
using DalveRo.Library.Model;

namespace DalveRo.SP.Display {

  internal interface IRecycleViewModel : IInlineViewModel, IResetable {
    RemoveMode RemoveMode { get; set; }

    string WarningMessage { get; set; }
  }

}
