/*
 * Picks the row template for the tree. A container gets ContainerOnlyTemplate when its
 * ContainerOnlyChildren flag is set and ContainerTemplate otherwise. Plain items and anything that
 * is not an IObjectItem get NodeTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Docbase
{
    public sealed class ObjectItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NodeTemplate { get; set; }
        public HierarchicalDataTemplate ContainerTemplate { get; set; }
        public HierarchicalDataTemplate ContainerOnlyTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var itemObj = item as IObjectItem;
            if (itemObj?.IsContainer == true)
            {
                return itemObj.ContainerOnlyChildren ? ContainerOnlyTemplate : ContainerTemplate;
            }
            return NodeTemplate;
        }
    }
}
