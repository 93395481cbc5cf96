/*
 * Hosts the shell view model as data context. On unload it disposes the model if disposable and
 * clears the context so bindings drop it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Taskman.Commands;

namespace DalveRo.DS.Taskman
{
  internal sealed partial class ShellView : UserControl
  {
    // Constructors
    public ShellView(ShellViewModel vm)
    {
      InitializeComponent();

      DataContext = vm;
    }


    // Helpers
    private void uxShellView_Unloaded(object sender, RoutedEventArgs e)
    {
      var disposable = DataContext as IDisposable;
      if (disposable != null)
        disposable.Dispose();

      DataContext = null;
    }
  }
}
