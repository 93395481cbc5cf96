/*
 * Code-behind for the folder page: it focuses the name box on first load and rejects typed text
 * containing any of a fixed set of characters, detaching its handlers on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.App.View.Create
{
  internal sealed partial class CreateFolderPage : UserControl
  {
    public CreateFolderPage()
    {
      InitializeComponent();

      Loaded   += _Loaded;
      Unloaded += _Unloaded;

      txtName.PreviewTextInput += _txtName_PreviewTextInput;
    }

    private void _Loaded(object sender, RoutedEventArgs e)
    {
      // Unsubscribing here limits the focus call to the first Loaded event.
      Loaded -= _Loaded;

      txtName.BeginFocus();
    }

    private void _Unloaded(object sender, RoutedEventArgs e)
    {
      Unloaded -= _Unloaded;

      txtName.PreviewTextInput -= _txtName_PreviewTextInput;
    }

    private void _txtName_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      const string invalidChars = "<>?:\"*|";

      string t = e.Text;
      for (int i = 0; i < t.Length; i++)
      {
        char c = t[i];
        // One bad character rejects the whole composed text, for example "a*" entered at once is
        // dropped entirely.
        if (invalidChars.IndexOf(c) >= 0)
        {
          e.Handled = true;
        }
      }
    }
  }
}
