/*
 * Holds quick-find state: visibility, the search text, a localized hint, and a start-find command
 * that runs a caller-supplied FindAction. The command is enabled only while SearchText has
 * content. Every SearchText assignment re-raises the command's can-execute check, so bound
 * controls follow the text as it changes.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display.Search {
  internal sealed class QuickFindViewModel : ViewModelBase, IQuickFindViewModel {
    public QuickFindViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider) {
      _InitializeCommands();
    }

    public bool IsVisible {
      get { return fIsVisible; }
      set { SetValue(ref fIsVisible, value, () => IsVisible); }
    } // IsVisible

    public string SearchTextHint {
      // Read from the localization service on every get, not cached.
      get { return L10NService[NlsKey.QuickFindSearchTextHint]; }
    } // SearchTextHint

    public string SearchText {
      get { return fSearchText; }
      // RaiseCanExecuteChanged runs on every assignment after SetValue, so _CanStartFind is
      // re-evaluated against the new text.
      set {
        SetValue(ref fSearchText, value, () => SearchText);
        ((DelegateCommand)StartFindCommand).RaiseCanExecuteChanged();
      }
    } // SearchText

    /// <summary>
    /// Only settable from outside; when it is null, running the command does nothing.
    /// </summary>
    public Action FindAction { private get; set; }

    public ICommand StartFindCommand { get; private set; }

    private void _StartFind() {
      if (FindAction != null) {
        FindAction();
      }
    }

    private void _InitializeCommands() {
      StartFindCommand = new DelegateCommand(_StartFind, _CanStartFind);
    }

    private bool _CanStartFind() {
      return SearchText.HasContent();
    }

    private bool fIsVisible;
    private string fSearchText;
  } // class - QuickFindViewModel
} // namespace - DalveRo.SP.Display.Search
