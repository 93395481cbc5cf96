/*
 * Code-behind of the single-document page. It uses the page model as its DataContext and starts
 * focusing the revert button each time the page becomes visible. ViewModel reads the model back
 * from DataContext and yields null if the context holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  /// <summary>
  /// Interaction logic for OneDocPage.xaml
  /// </summary>
  internal partial class OneDocPage : UserControl, IView<OneDocPageModel>
  {
    #region Constructors

    public OneDocPage(OneDocPageModel vm)
    {
      InitializeComponent();

      DataContext = vm;
      IsVisibleChanged += OneDocPage_IsVisibleChanged;
    }

    #endregion

    #region Event Handlers

    private void OneDocPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsVisible)
      {
        btnRevert.BeginFocus();
      }
    }

    #endregion

    #region Interface IView<OneDocPageModel>

    public OneDocPageModel ViewModel
    {
      get { return DataContext as OneDocPageModel; }
    }
    #endregion
  }
}
