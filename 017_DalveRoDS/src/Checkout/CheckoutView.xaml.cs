/*
 * Binds the given view model as the dialog's DataContext, applies the XWindowStyle resource and
 * calls SubscribeCore; ViewModel reads it back, giving null if DataContext holds another type.
 */
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkout
{
  /// <summary>
  /// CheckoutView.xaml の相互作用ロジック
  /// </summary>
  internal partial class CheckoutView : XDialog, IView<CheckoutViewModel>
  {
    public CheckoutView( CheckoutViewModel vm )
    {
      InitializeComponent();
      DataContext = vm;
      Style = FindResource( "XWindowStyle" ) as System.Windows.Style;
      SubscribeCore();
    }

    public CheckoutViewModel ViewModel { get { return DataContext as CheckoutViewModel; } }
  }
}
