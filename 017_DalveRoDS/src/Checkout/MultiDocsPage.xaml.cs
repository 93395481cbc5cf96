/*
 * Code-behind for the multi-document selection page. It attaches grid row-visibility, focus and
 * Tab-key helpers to uxObjectList and moves focus to the checkout button whenever the page becomes
 * visible. Once unloaded, it shuts every helper down and detaches its handlers.
 */
using System.Windows;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Utility;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.DS.Checkout
{
  /// <summary>
  /// MultiDocsPage.xaml の相互作用ロジック
  /// </summary>
  internal partial class MultiDocsPage : System.Windows.Controls.UserControl, IView<MultiDocsPageModel>
  {
    public MultiDocsPage( MultiDocsPageModel vm )
    {
      InitializeComponent();
      DataContext = vm;
      fDataGridRowVisHandler = new DataGridRowVisibilityHandler( uxObjectList );
      fDataGridFocusHandler = new DataGridFocusHandler( uxObjectList );
      fTabKeyHandler = new TabKeyHandler( uxObjectList );
      Unloaded += UserControl_Unloaded;
      IsVisibleChanged += MultiDocsPage_IsVisibleChanged;
    }

    public MultiDocsPageModel ViewModel { get { return DataContext as MultiDocsPageModel; } }
    private DataGridRowVisibilityHandler fDataGridRowVisHandler;
    private DataGridFocusHandler fDataGridFocusHandler;
    private TabKeyHandler fTabKeyHandler;

    /// <summary>
    /// Each helper is shut down and nulled once. The constructor is where they are created, and the
    /// handlers are detached here, so a later reload does not bring them back.
    /// </summary>
    private void UserControl_Unloaded( object sender, RoutedEventArgs e )
    {
      if( fDataGridRowVisHandler != null )
      {
        fDataGridRowVisHandler.ShutDown();
        fDataGridRowVisHandler = null;
      }
      if( fDataGridFocusHandler != null )
      {
        fDataGridFocusHandler.ShutDown();
        fDataGridFocusHandler = null;
      }
      if( fTabKeyHandler != null )
      {
        fTabKeyHandler.ShutDown();
        fTabKeyHandler = null;
      }
      IsVisibleChanged -= MultiDocsPage_IsVisibleChanged;
      uxObjectList.PreviewKeyDown -= uxObjectList_PreviewKeyDown;
      Unloaded -= UserControl_Unloaded;
    }

    private void MultiDocsPage_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
    {
      if( IsVisible ) btnCheckout.BeginFocus();
    }

    private void uxObjectList_PreviewKeyDown( object sender, KeyEventArgs e )
    {
      // PreviewKeyDown tunnels, so key presses in the grid reach the Tab-key helper before the
      // grid itself handles them.
      fTabKeyHandler.Handle( e );
    }
  }
}
