/*
 * Code-behind for the term set view; a double-click on uxTermSet passes "Select" to its
 * DataContext through the Invoke extension, and the event is marked handled so it is not routed
 * any further.
 */
#region Imports

using System.Windows.Controls;
using System.Windows.Input;

using DalveRo.Kit.Wpf;
using DalveRo.Kit.Extensions;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  internal partial class TermSetPage : UserControl
  {
    #region Construction

    public TermSetPage()
    {
      InitializeComponent();

      uxTermSet.PreviewMouseDoubleClick += _PreviewMouseDoubleClick;
    }

    private void _PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      this.DataContext.Invoke("Select");
      e.Handled = true;
    }

    #endregion
  }
}
