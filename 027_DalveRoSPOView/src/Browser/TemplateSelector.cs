/*
 * Returns the configured DataTemplate for any item that implements IBrowserViewModel, and defers
 * to the base selector for everything else.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Browser
{
  public sealed class TemplateSelector: DataTemplateSelector
  {
    public DataTemplate DataTemplate { get; set; }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
      if ( item is IBrowserViewModel )
      {
        return this.DataTemplate;
      }
      return base.SelectTemplate( item, container );
    }
  }
}
