/*
 * Picks the tree template for a term node: nodes without children get NodeTemplate, and nodes with
 * children get ContainerTemplate, a HierarchicalDataTemplate that can show the child nodes.
 */
#region Imports

using System.Windows;
using System.Windows.Controls;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  public sealed class TaxTermItemDataTemplateSelector : DataTemplateSelector
  {
    #region Public properties

    public DataTemplate NodeTemplate { get; set; }

    public HierarchicalDataTemplate ContainerTemplate { get; set; }

    #endregion

    #region DataTemplateSelector

    override public DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var iTaxTerm = item as TaxTermItem;
      if (!iTaxTerm.HasChildren)
      {
        return NodeTemplate;
      }
      return ContainerTemplate;
    }

    #endregion
  }
}
