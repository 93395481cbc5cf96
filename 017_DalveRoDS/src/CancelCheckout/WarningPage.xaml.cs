/*
 * Code-behind of the warning page. It uses the warning model as its DataContext and starts
 * focusing the revert button whenever the page becomes visible. ViewModel reads the model back
 * from DataContext and yields null if the context holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  /// <summary>
  /// Interaction logic for WarningPage.xaml
  /// </summary>
  internal partial class WarningPage : UserControl, IView<WarningPageModel>
  {
    #region Constructors

    public WarningPage(WarningPageModel vm)
    {
      InitializeComponent();

      DataContext = vm;
      IsVisibleChanged += WarningPage_IsVisibleChanged;
    }

    #endregion

    #region Event Handlers

    private void WarningPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsVisible)
      {
        btnRevert.BeginFocus();
      }
    }
    #endregion

    #region Interface IView<WarningPageModel>

    public WarningPageModel ViewModel
    {
      get { return DataContext as WarningPageModel; }
    }
    #endregion
  }
}
