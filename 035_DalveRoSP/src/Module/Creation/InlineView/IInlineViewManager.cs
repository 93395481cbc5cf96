/*
 * Holds the creation dialogs' confirmation, progress and error views and a flag for whether one is
 * displayed.
 */
using DalveRo.SP.Display;

namespace DalveRo.SP.Module.Creation.InlineView {

  internal interface IInlineViewManager {
    bool InlineViewDisplayed { get; set; }

    IConfirmationViewModel ConfirmationViewModel { get; }

    IWorkInProgressViewModel ProgressViewModel { get; }

    IErrorInfoViewModel ErrorInfoViewModel { get; }

    void ShutDown();
  }
}
