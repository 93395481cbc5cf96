/*
 * Holds the cache page's inline check-in, confirmation, progress and error views, and a flag for
 * whether an inline view is displayed.
 */
using DalveRo.SP.Display;

namespace DalveRo.SP.Module.ControlPanel.Cache.InlineView {

  internal interface IInlineViewManager {
    bool InlineViewDisplayed { get; set; }

    ICheckinViewModel CheckinViewModel { get; }

    IConfirmationViewModel ConfirmationViewModel { get; }

    IWorkInProgressViewModel ProgressViewModel { get; }

    IErrorInfoViewModel ErrorInfoViewModel { get; }

    void ShutDown();
  }
}
