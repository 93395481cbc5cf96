/*
 * Shows the single-document check-out page bound to the given model; each time the page becomes
 * visible, focus is requested for the check-out button.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkout
{
  /// <summary>
  /// Interaction logic for OneDocPage.xaml
  /// </summary>
  internal partial class OneDocPage : UserControl, IView<OneDocPageModel>
  {
    public OneDocPage( OneDocPageModel vm )
    {
      InitializeComponent();
      DataContext = vm;
      IsVisibleChanged += OneDocPage_IsVisibleChanged;
    }

    private void OneDocPage_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
    {
      if( IsVisible ) btnCheckout.BeginFocus();
    }

    /// <summary>
    /// Null when the DataContext is not a OneDocPageModel.
    /// </summary>
    public OneDocPageModel ViewModel => DataContext as OneDocPageModel;
  }
}
