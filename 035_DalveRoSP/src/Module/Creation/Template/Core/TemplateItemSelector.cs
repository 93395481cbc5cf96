/*
 * Chooses the item template for template lists: items that are ITemplateItem use
 * NormalItemTemplate, and anything else, including null or recent-list wrappers, uses
 * RecentItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.SP.Domain.Template;

namespace DalveRo.SP.Module.Creation.Template.Core
{
    internal class TemplateItemSelector : DataTemplateSelector
    {
        public DataTemplate NormalItemTemplate
        {
            get; set;
        }
        
        public DataTemplate RecentItemTemplate
        {
            get; set;
        }


        public override DataTemplate SelectTemplate (object item, DependencyObject container)
        {
            return item is ITemplateItem ? 
                NormalItemTemplate : 
                RecentItemTemplate;
        }

    }
}
