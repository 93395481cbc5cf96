/*
 * Dialog window that uses the revert view model as its DataContext and takes the XWindowStyle
 * resource as its style before calling SubscribeCore. FindResource throws if that key is missing.
 * ViewModel yields null if the DataContext holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  /// <summary>
  /// Interaction logic for RevertView.xaml
  /// </summary>
  internal partial class RevertView : XDialog, IView<RevertViewModel>
  {
    #region Constructors

    public RevertView(RevertViewModel vm)
    {
      InitializeComponent();

      DataContext = vm;
      Style = FindResource("XWindowStyle") as Style;
      SubscribeCore();
    }

    #endregion

    #region Interface IView<RevertViewModel>

    public RevertViewModel ViewModel
    {
      get { return DataContext as RevertViewModel; }
    }

    #endregion
  }
}
