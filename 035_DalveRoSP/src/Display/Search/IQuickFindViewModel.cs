/*
 * Quick-find box: a visibility flag, hint, search text, a write-only find callback and a start
 * command.
 */
using System;
using System.Windows.Input;

namespace DalveRo.SP.Display.Search {

  internal interface IQuickFindViewModel {
    bool IsVisible { get; set; }

    string SearchTextHint { get; }

    string SearchText { get; set; }

    Action FindAction { set; }

    ICommand StartFindCommand { get; }
  }
}
