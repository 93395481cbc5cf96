/*
 * Hosts the property grid uxProps, bound to a PropertyPageModel, and takes over row navigation. Up
 * and Down are caught in the preview phase, move focus by a whole row and are marked handled, so
 * the grid's own cell navigation never sees them. Return moves to the next row when the key is
 * released. Two helper handlers attach to the grid in the constructor. Every grid subscription
 * made there is undone in Unloaded, which also removes itself so that it runs only once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.DS.Property
{
  internal partial class PropertyPage : UserControl, IView<PropertyPageModel>
  {
    public PropertyPage(PropertyPageModel vm)
    {
      InitializeComponent();

      // ViewModel reads back from DataContext, so replacing DataContext changes what ViewModel
      // returns.
      this.DataContext = vm;
      fDataGridRowVisibilityHandler = new DataGridRowVisibilityHandler(uxProps);
      fTabKeyHandler = new TabKeyHandler(uxProps);

      this.Unloaded += UserControl_Unloaded;
      this.IsVisibleChanged += UserControl_IsVisibleChanged;
      uxProps.PreviewKeyDown += uxProps_PreviewKeyDown;
      // для перехода по enter в следующую строку требуется возможность
      // не перехватывать enter кнопками dialog-а
      uxProps.KeyUp += uxProps_KeyUp;
    }

    // IView impl
    public PropertyPageModel ViewModel { get { return this.DataContext as PropertyPageModel; } }

    //
    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      this.Unloaded -= UserControl_Unloaded;

      // Each helper is set to null after ShutDown, so it is shut down at most once.
      if (fDataGridRowVisibilityHandler != null)
      {
        fDataGridRowVisibilityHandler.ShutDown();
        fDataGridRowVisibilityHandler = null;
      }

      if (fTabKeyHandler != null)
      {
        fTabKeyHandler.ShutDown();
        fTabKeyHandler = null;
      }

      uxProps.PreviewKeyDown -= uxProps_PreviewKeyDown;
      uxProps.KeyUp -= uxProps_KeyUp;
    }

    //
    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    // управление перемещением по строкам свойств
    private void uxProps_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      var grid = this.uxProps;
      var view = CollectionViewSource.GetDefaultView(grid.ItemsSource);

      if (e.Key == Key.Down)
      {
        // решение: http://stackoverflow.com/questions/813847/set-focus-on-the-row-not-en-the-cells-within-focus-in-post-selected-in-wpf-datagr       
        grid.FocusNextRow();
        e.Handled = true;
      }
      else if (e.Key == Key.Up)
      {
        grid.FocusPrevRow();
        e.Handled = true;
      }
    }

    //
    private void uxProps_KeyUp(object sender, KeyEventArgs e)
    {
      var grid = this.uxProps;
      if (e.Key == Key.Return)
      {
        // Focus moves only after the key is released, and e.Handled stays false, so the event
        // keeps bubbling.
        grid.FocusNextRow();
      }
    }

    //
    private DataGridRowVisibilityHandler fDataGridRowVisibilityHandler;
    private TabKeyHandler fTabKeyHandler;
  }
}
