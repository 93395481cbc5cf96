/*
 * Fills an error list from an ErrorInfo and lets the user copy it. Start replaces the rows, one
 * per entry, joining each entry's messages with spaces. It then announces the new count and shows
 * the panel. CopyAllCommand hands the rows to the shell service as tab-separated lines.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Lists the errors of a failed command, one row per file with its message; the rows can be
  /// copied to the clipboard.
  /// </summary>
  internal sealed class ErrorInfoViewModel : ViewModelBase, IErrorInfoViewModel
  {
    public ErrorInfoViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IShellService shellService)
      : base(xspProvider, prismProvider)
    {
      fShellService = shellService;
      CopyAllCommand = new DelegateCommand(_CopyAll);
    }

    public bool IsVisible
    {
      get { return fIsVisible; }
      set { SetValue(ref fIsVisible, value, () => IsVisible); }
    }

    /// <summary>
    /// Computed from Errors, so Start must raise its change after filling the list.
    /// </summary>
    public string ErrorCount { get { return Errors.Count.ToString(); } }
    public string ErrorTitle { get { return L10NService[NlsKey.DlgTitleError]; } }
    public string CopyAllCommandTitle { get { return L10NService[NlsKey.Command_CopyAll]; } }
    public string FileColumnTitle { get { return L10NService[NlsKey.ColFileName]; } }
    public string DescriptionColumnTitle { get { return L10NService[NlsKey.DlgTitleError]; } }

    public ObservableCollection<Tuple<string, string>> Errors { get; } = new ObservableCollection<Tuple<string, string>>();

    public ICommand CopyAllCommand { get; private set; }

    /// <summary>
    /// Publicly settable, so the owner supplies what closing does.
    /// </summary>
    public ICommand CloseCommand { get; set; }

    public void Start(ErrorInfo errorInfo)
    {
      // Rows from an earlier error are dropped, so the list always holds only the latest
      // ErrorInfo.
      Errors.Clear();
      foreach (var error in errorInfo)
        Errors.Add(Tuple.Create(error.Key, string.Join(" ", error.Value.ToMessages())));
      RaisePropertyChanged(() => ErrorCount);
      IsVisible = true;
    }

    private void _CopyAll()
    {
      // Each row becomes the file name, a tab, then the message, so pasted rows split into two
      // columns.
      fShellService.PasteToClipboard(Errors.Select(e => e.Item1 + "\t" + e.Item2));
    }

    private readonly IShellService fShellService;
    private bool fIsVisible;
  }
}
