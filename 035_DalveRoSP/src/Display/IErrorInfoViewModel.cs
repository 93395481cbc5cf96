/*
 * Error list view model started from an ErrorInfo. Errors are string pairs shown under file and
 * description column titles with a count, and it offers a copy-all command and a settable close
 * command.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Model;

namespace DalveRo.SP.Display {

  internal interface IErrorInfoViewModel {
    bool IsVisible { get; set; }

    string ErrorCount { get; }

    string ErrorTitle { get; }

    string CopyAllCommandTitle { get; }

    string FileColumnTitle { get; }

    string DescriptionColumnTitle { get; }

    ObservableCollection<Tuple<string, string>> Errors { get; }

    ICommand CopyAllCommand { get; }

    ICommand CloseCommand { get; set; }

    void Start(ErrorInfo errorInfo);
  }
}
